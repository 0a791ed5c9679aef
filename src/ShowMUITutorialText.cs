/*
 * Command that shows a tutorial message on the face controller and, by yielding the returned
 * value, waits for that display to finish before completing.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("iCommand/Commands/Show MUI tutorial text")]
public class ShowMUITutorialText : ICommand
{
	public bool Skippable;
	public float RealTimeDelayBeforeTapToSkip = 1;
	public string MUIMessage;
	public float MessageDuration;

	public override IEnumerator ExecuteCommand()
	{
		yield return MUIFaceController.Instance.ShowMessage(MUIMessage, MessageDuration, Skippable, RealTimeDelayBeforeTapToSkip);
	}
}
