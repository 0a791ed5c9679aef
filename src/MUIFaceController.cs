/*
 * Shows a message panel as a coroutine, optionally with a tap-to-continue button that can be
 * pressed only after a delay. ShowMessage polls each frame until its show timer expires or, for a
 * skippable message, until the button's object is deactivated.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Stores;

public class MUIFaceController : Singleton<MUIFaceController>
{
	[SerializeField]
	CanvasGroup MUIPanel = null;
	[SerializeField]
	Text MUITextElement = null;
	[SerializeField]
	Button TapToContinue = null;

    public Image MUIFace;

    [SerializeField]
    GameObject TapToContinuePanel = null;

	ObdeliaTimer showTime;
	ObdeliaTimer unskippableDelayTimer;

	private void Awake()
	{
		Singleton<MUIFaceController>.instance = this;
	}

	public IEnumerator ShowMessage(string messageToShow, float duration, bool skippable, float unskippableDelay)
	{
		MUIPanel.gameObject.SetActive(true);

        // A duration within a tiny band around zero means no time limit, so the timer gets
        // float.MaxValue.
        if(duration < 0.0001f && duration > -0.00001f)
        {
            showTime = ObdeliaTimer.StartGametimeTimer(float.MaxValue);
        }
        else
        {
            showTime = ObdeliaTimer.StartGametimeTimer(duration);
        }
		

		bool currentlyUnskippable = true;
		// The delay uses the realtime timer while the show time uses the game-time timer.
		unskippableDelayTimer = ObdeliaTimer.StartRealtimeTimer(unskippableDelay);

		if(skippable)
		{
			TapToContinue.gameObject.SetActive(true);
			TapToContinue.interactable = false;
            TapToContinuePanel.SetActive(false);
        }

		MUITextElement.text = messageToShow;

		// For a skippable message the loop also ends once the button's object is no longer active
		// in the hierarchy.
		while(((skippable && TapToContinue.gameObject.activeInHierarchy == true) || !skippable) && showTime.TimerHasExpired == false)
		{
			if(skippable && currentlyUnskippable == true && unskippableDelayTimer.TimerHasExpired == true)
			{
				TapToContinue.interactable = true;
                TapToContinuePanel.SetActive(true);
            }

			yield return null;
		}

		// A non-skippable message with a duration of zero or less leaves the panel visible.
		if(skippable == true || duration > 0.0f)
		{
			TapToContinue.gameObject.SetActive(false);
			MUIPanel.gameObject.SetActive(false);
		}
	}
}
