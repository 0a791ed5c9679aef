/*
 * Plays sound effects through a growing pool of reused AudioSources, applies the saved mute
 * setting to all of them, and during gameplay plays an occasional passive sound from a random
 * virus. Repeated plays of a clip are quieter. Each clip name keeps a counter that grows with each
 * play and divides the volume. A real-time timer halves every counter each time it expires, so the
 * volume recovers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Persistence;

public class SFXManager : Singleton<SFXManager>
{
	const string SoundMutedKey = "SoundMuted";

	public AudioSource	AudioSourceGameObjectTemplate;

	private List<AudioSource>	audioSources					= new List<AudioSource>();

	public bool DebugAudioMessages;

	private List<AudioPlaying> audioPlaying;
	private ObdeliaTimer audioPlayingTimer;
	private List<AudioEvent> passiveSounds;
	private ObdeliaTimer passiveSoundsTimer;

	#region Global Sounds
	[Header("Global Sounds")]
	public AudioEvent GlobalWindowClosed;
	public AudioEvent GlobalError;
	public AudioEvent GlobalButtonPress;

	[Header("Encyclopedia Sounds")]
	public AudioEvent EncyclopediaDetailsTabChange;
	#endregion


	/// <summary>
	/// One entry per clip name; an entry is added on the clip's first play and kept afterward.
	/// </summary>
	private class AudioPlaying
	{
		public AudioPlaying(string name)
		{
			Name = name;
			Count = 1;
		}

		public int Count;
		public string Name;
	}

	private void Awake()
	{
		// enforce savedMuteStatus
		this.EnforceSavedMuteStatus();
		// The first decay waits 0.1 seconds; later restarts use 0.05 seconds.
		this.audioPlayingTimer = ObdeliaTimer.StartRealtimeTimer(0.1f);
		this.audioPlaying = new List<AudioPlaying>();
		this.passiveSounds = new List<AudioEvent>();
		this.passiveSoundsTimer = ObdeliaTimer.StartGametimeTimer(UnityEngine.Random.Range(2.0f, 10.0f));
	}

	private void Update()
	{
		if (audioPlayingTimer.TimerHasExpired && audioPlaying.Count > 0)
		{
			foreach (AudioPlaying audio in this.audioPlaying)
			{
				// Integer halving turns 3 into 1 and 1 into 0, so a clip at 0 plays at full volume
				// next time.
				audio.Count = audio.Count / 2;
			}

			this.audioPlayingTimer = ObdeliaTimer.StartRealtimeTimer(0.05f);
		}
		if (GameManager.Instance.CurrentGameState == GameDefines.GameState.GameplayScreen
			&& passiveSoundsTimer.TimerHasExpired)
		{
			var enemies = EnemyContainer.Instance.GetEnemiesOfType(typeof(Virus));
			if (enemies.Count() >= 1)
			{
				// The integer Random.Range excludes its upper bound, so the index always falls
				// inside the sequence.
				var randomIndex = UnityEngine.Random.Range(0, enemies.Count());
				var randomEnemy = enemies.ElementAt(randomIndex);
				
				randomEnemy.PassiveSound.PlaySound(randomEnemy.transform);
			}

			// Later gaps are 2 to 5 seconds of game time, shorter than the first gap of 2 to 10.
			this.passiveSoundsTimer = ObdeliaTimer.StartGametimeTimer(UnityEngine.Random.Range(2.0f, 5.0f));
		}
	}

	/// <summary>
	/// Plays an audioclip on a free or newly-instantiated AudioSource
	/// </summary>
	public void AudioAction(AudioClip clip, Vector3 position, float volume)
	{
		AudioSource freeAudioSource = GetFreeAudioSource();

		// make new AudioSource, if necessary
		if (freeAudioSource == null)
		{
			freeAudioSource = Instantiate(AudioSourceGameObjectTemplate);
			// Pooled sources persist across scene loads and are parented under this manager.
			DontDestroyOnLoad(freeAudioSource);
			freeAudioSource.transform.parent = transform;
			audioSources.Add(freeAudioSource);
		}

		// plays sound on audiosource
		freeAudioSource.transform.position = position;
		if (clip != null)
		{
			bool isInAudioPlayingList = false;
			freeAudioSource.volume = volume;

			foreach (AudioPlaying audio in this.audioPlaying)
			{
				if (audio.Name == clip.name)
				{
					audio.Count++;
					// The first play adds an entry at full volume; the second play has count 2 and
					// plays at volume / 2, and the third plays at volume / 3.
					freeAudioSource.volume = volume / audio.Count;
					isInAudioPlayingList = true;
				}
			}
			if (!isInAudioPlayingList)
			{
				audioPlaying.Add(new AudioPlaying(clip.name));
			}

			freeAudioSource.clip = clip;
			freeAudioSource.Play();
		}
		else
		{
			Debug.LogError("Tried to play a null AudioClip");
		}
	}

	/// <summary>
	/// Gets a free AudioSource from the rotating AudioSource Pool
	/// </summary>
	/// <returns>A free Audio Source, or null, if none are available</returns>
	private AudioSource GetFreeAudioSource()
	{
		// A source counts as free once it has stopped playing; sources are never removed from the
		// pool here.
		return audioSources.FirstOrDefault(t => !t.isPlaying);
	}

	public void EnforceSavedMuteStatus()
	{
		// The template is muted too, so sources later cloned from it start with the same setting.
		AudioSourceGameObjectTemplate.mute = SoundMuted;
		foreach(AudioSource audSource in audioSources)
		{
			audSource.mute = SoundMuted;
		}
	}

	[HideInInspector]
	public bool SoundMuted
	{
		get
		{
			return AntidoteData.Instance.SettingsData.SoundMuted;
		}

		set
		{
			AntidoteAnalyticLogger.Log(AntidoteEventType.ToggleSFXMute, value ? 1 : 0);

			AntidoteData.Instance.SettingsData.SoundMuted = value;
			EnforceSavedMuteStatus();
		}
	}
}
