using UnityEngine;

public static class PlatformConstants
{
	/// <summary>
	/// Phones are played with a finger.
	/// </summary>
	public static bool IsTouch
	{
		get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; }
	}

	/// <summary>
	/// How far a fingertip covers the screen, in inches.
	/// </summary>
	public const float FingetipSizeInches = 0.4f;
}
