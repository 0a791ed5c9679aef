/*
 * Plays one clip picked by weight from a list. The clip goes to the music manager, or to the
 * sound-effect manager at the caller's position. When no clip comes back, the miss is logged and
 * nothing plays.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

[Serializable]
public class AudioEvent
{
	public bool Music;
	public List<AudioWithWeight> Clips;
    public float volume = 1f;
    public string AudioDescription = "DescriptionlessAudio";
		
	public void PlaySound(Transform callingTransform)
	{
		AudioClip clip = SelectRandomClip();

        if (clip == null)
        {
            AntidoteAnalyticLogger.Log(AntidoteEventType.MissingAudio);
            return;
        }

		if (Music)
		{
			MusicManager.Instance.PlayMusic(clip);
		}
		else
		{
			SFXManager.Instance.AudioAction(clip, callingTransform.position, volume);
		}
	}

	private AudioClip SelectRandomClip()
	{
		// A single entry is returned whatever its weight.
		if (Clips.Count == 1)
		{
			return Clips.First().Clip;
		}
		float totalWeight = Clips.Sum(f => f.Weight);
		
		float roll = UnityEngine.Random.Range(0f, totalWeight);
		
		float current = 0;
		
		foreach (AudioWithWeight c in Clips)
		{
			current += c.Weight;
			// This walks a running total. With weights 1 and 3 the total is 4; a roll of 2.5 skips
			// the first entry (1 < 2.5) and returns the second.
			if (current < roll)
				continue;
			
			return c.Clip;
		}
		return null;
	}
}

[Serializable]
public class AudioWithWeight
{
	public AudioClip Clip;
	public float Weight;

	public AudioWithWeight(AudioClip clip, float weight)
	{
		Clip = clip;
		Weight = weight;
	}
}
