/*
 * Shows a one-button message box by filling its texts and activating Container. On Ok it runs the
 * stored callback, then hides the box and clears the callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAlert : MonoBehaviour {
	[SerializeField] public GameObject Container;
	[SerializeField] public Text TitleText;
	[SerializeField] public Text MessageText;

	System.Action okCallback;

	#region Public Methods

	public void Open(string title, string message, System.Action okCallback)
	{
		TitleText.text = title;
		MessageText.text = message;
		// A later Open replaces any callback still pending, so only the latest alert's action
		// runs.
		this.okCallback = okCallback;
		Container.SetActive(true);
	}

	public void Open(string title, string message)
	{
		Open(title, message, null);
	}

	public void Close()
	{
		ResetCallbacks();
		Container.SetActive(false);
	}

	public void Ok()
	{
		if (okCallback != null)
		{
			okCallback();
		}

		// Close runs after the callback, so it clears whatever callback and visibility the
		// callback itself set on this alert.
		Close();
	}

	#endregion

	#region Private Methods

	void ResetCallbacks()
	{
		okCallback = null;
	}

	#endregion
}
