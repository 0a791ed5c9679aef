using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Script for in-game speedup/slowdown button. NOTE: Now written to work either as a hold button, or as an on off switch.
/// </summary>
public class SpeedChanger : MonoBehaviour
{
	private TimeModifier myTimeModifier;
	public float TimeScaleMultiplier { get { return timeScaleMultiplier; } }
	[SerializeField]
	private float timeScaleMultiplier = 2.0f;
	public float transitionSpeed = 0.15f;

	public void Activate()
	{
		if (myTimeModifier != null)
		{
			// Calling this a second time revokes the previous modifier first, so speed-ups never
			// stack.
			myTimeModifier.Revoke();
			Debug.LogWarning("SpeedChanger.Activate called again without resetting!");
		}
		// Registering the modifier recalculates Time.timeScale straight away.
		myTimeModifier = TimeModifier.NewTimeModifier(TimeModifier.ModifierType.Multiply, timeScaleMultiplier);
	}
	
	public void Reset()
	{
		if (myTimeModifier != null)
		{
			myTimeModifier.Revoke();
			myTimeModifier = null;
		}
	}

	/// <summary>
	/// This changes the timeScaleMultiplier once done. The speed changer is reactivated (if it was active) so players feel a difference straighttaway
	/// </summary>
	public void ChangeMultiplier(float newMultiplier)
	{
		// Reset followed by Activate gives an active button the new value at once; an inactive
		// one takes it when next pressed.
		bool wasActive = myTimeModifier != null;
		Reset();
		timeScaleMultiplier = newMultiplier;
		if (wasActive)
		{
			Activate();
		}
	}
	
	public void OnPointerDown()
	{
		Activate();
	}
	
	public void OnPointerUp()
	{
		Reset();
	}

	private void OnDestroy()
    {
	    // Prevents a revoked-less modifier from outliving the button and keeping the game sped up.
	    Reset();
    }
}
