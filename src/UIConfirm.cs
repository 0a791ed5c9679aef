/*
 * Shows a yes/no dialog and keeps one callback per answer until the dialog is answered or closed.
 * Yes and No copy their callback, close the dialog (which clears both fields), then run the copy.
 * Only that one callback runs for the answer given.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIConfirm : MonoBehaviour {
	[SerializeField] public GameObject Container;
	[SerializeField] public Text TitleText;
	[SerializeField] public Text MessageText;

	System.Action yesCallback;
	System.Action noCallback;

	#region Public Methods

	public void Open(string title, string message, System.Action yesCallback, System.Action noCallback)
	{
		TitleText.text = title;
		MessageText.text = message;
		this.yesCallback = yesCallback;
		this.noCallback = noCallback;
		Container.SetActive(true);
	}

	public void Open(string title, string message, System.Action yesCallback)
	{
		// Without a no callback, No just closes the dialog.
		Open(title, message, yesCallback, null);
	}

	public void Close()
	{
		// Because the callbacks are cleared here, calling Close on its own drops both of them
		// without running either.
		ResetCallbacks();
		Container.SetActive(false);
	}

	public void Yes()
	{
		// Closed before the callback runs, so a dialog the callback opens stays open.
		System.Action callback = yesCallback;
		Close();

		if (callback != null)
		{
			callback();
		}
	}

	public void No()
	{
		// Mirrors Yes: the copy survives Close clearing the field.
		System.Action callback = noCallback;
		Close();

		if (callback != null)
		{
			callback();
		}
	}

	#endregion

	#region Private Methods

	void ResetCallbacks()
	{
		yesCallback = null;
		noCallback = null;
	}

	#endregion
}
