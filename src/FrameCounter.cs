/*
 * Estimates frames per second from a sliding window of frame durations. It collects Smoothing + 1
 * samples before reporting anything, then each frame drops the oldest, adds the newest and divides
 * the sample count by their summed time.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

public class FrameCounter : MonoBehaviour
{
	private float frameRate;
	public int Smoothing = 100;
	private List<float> records = new List<float>();
	private bool warmed = false;
	public float FrameRate
	{
		get
		{
			return frameRate;
		}
	}

	public bool Warmed
	{
		get
		{
			return warmed;
		}
	}

	/// <summary>
	/// Clears the window; FrameRate keeps its last value while Warmed is false again.
	/// </summary>
	public void Reset()
	{
		records = new List<float>();
		warmed = false;
	}

	[UsedImplicitly]
	private void Update ()
	{
		if(!Warmed)
		{
			records.Add(Time.deltaTime);
			if(records.Count > Smoothing)
				warmed = true;
			else
				return;
		}
		else
		{
			records.RemoveAt(0);
			records.Add(Time.deltaTime);
		}

		var total = 0f;
		foreach(var record in records)
		{
			total += record;
		}

		// Frames in the window over their time; e.g. 101 frames of 0.02s give 50 FPS.
		frameRate = records.Count / total;
	}
	
	[UsedImplicitly]
	public override string ToString ()
	{
		return Warmed ? FrameRate + " FPS" : "Calculating FPS";
	}
}
