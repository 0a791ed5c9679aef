/*
 * Drives an analog clock: on every fixed step it reads the local time and rotates the hour, minute
 * and second hands about their z axis to match.
 */
using System;

using UnityEngine;

public class ClockScript : MonoBehaviour
{
    private const float HoursToHourHandDegrees = 360f / 12f;
    private const float MinutesToHourHandDegrees = 360f / (12f * 60f);
    private const float SixtyTickHandToDegrees = 360f / 60f;

	public Transform HourHand;
	public Transform MinuteHand;
	public Transform SecondHand;

	public void FixedUpdate()
	{
		// Angles are negated so the hands turn clockwise, since a positive z rotation is
		// counterclockwise from the default view.
		HourHand.localRotation = Quaternion.Euler(0, 0, -HourHandAngle(DateTime.Now));
		MinuteHand.localRotation = Quaternion.Euler(0, 0, -MinuteHandAngle(DateTime.Now));
		SecondHand.localRotation = Quaternion.Euler(0, 0, -SecondHandAngle(DateTime.Now));
	}

	public static float HourHandAngle(DateTime time)
	{
		// Hour % 12 folds 24-hour time onto the dial, so 15:30 gives 3*30 + 30*0.5 = 105 degrees.
		return (time.Hour % 12) * HoursToHourHandDegrees + (time.Minute * MinutesToHourHandDegrees);
	}
	public static float MinuteHandAngle(DateTime time)
	{
		// Only whole minutes count, so this hand steps 6 degrees at a time.
		return time.Minute * SixtyTickHandToDegrees;
	}
	public static float SecondHandAngle(DateTime time)
	{
		return time.Second * SixtyTickHandToDegrees;
	}
}
