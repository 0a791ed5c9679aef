using System;
using UnityEngine;

/// <summary>
/// The level-select table: one step of the turn per saved level, turned a step at a time or straight
/// to a step, StepDuration seconds per step passed.
/// </summary>
public class Rotator : MonoBehaviour
{
	public float StepDuration = 0.3f;

	public event Action<int> OnRotateCompleted;
	public event Action OnNotRotating;

	private float angle;
	private float fromAngle;
	private float startTime;
	private float duration;

	public int RotationCount { get; private set; }

	public int RotationStepCount
	{
		get { return LevelManager.Instance.SavedLevels.Count; }
	}

	public bool IsRotating { get; private set; }

	private float StepAngle
	{
		get { return 360f / RotationStepCount; }
	}

	/// <summary>
	/// Turns to the step at once, without events.
	/// </summary>
	public void SetRotation(int step)
	{
		RotationCount = step;
		IsRotating = false;
		SetAngle(step * StepAngle);
	}

	public void RotateRight()
	{
		RotateTo(RotationCount + 1);
	}

	public void RotateLeft()
	{
		RotateTo(RotationCount - 1);
	}

	/// <summary>
	/// A step outside the table, or the one it already stands at, turns nothing and raises OnNotRotating.
	/// </summary>
	public void RotateTo(int step)
	{
		if (step < 0 || step >= RotationStepCount || (step == RotationCount && !IsRotating))
		{
			if (OnNotRotating != null)
			{
				OnNotRotating();
			}
			return;
		}

		fromAngle = angle;
		RotationCount = step;
		duration = StepDuration * Mathf.Abs(step * StepAngle - fromAngle) / StepAngle;
		startTime = Time.time;
		IsRotating = true;
	}

	private void Update()
	{
		if (!IsRotating)
		{
			return;
		}

		float progress = duration > 0f ? Mathf.Clamp01((Time.time - startTime) / duration) : 1f;
		SetAngle(Mathf.Lerp(fromAngle, RotationCount * StepAngle, progress));

		if (progress >= 1f)
		{
			IsRotating = false;
			if (OnRotateCompleted != null)
			{
				OnRotateCompleted(RotationCount);
			}
		}
	}

	private void SetAngle(float degrees)
	{
		angle = degrees;
		transform.localEulerAngles = new Vector3(0f, degrees, 0f);
	}
}
