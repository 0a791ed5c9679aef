/*
 * Plays music through two sources: a one-shot source for single clips and menu intros, and a
 * looping source for level themes and the menu loop. Themes start once a game-time delay expires.
 * Fades run in Update from a real-time timer and lower both sources together; a clip requested
 * mid-fade waits for the fade to end. Mute state comes from saved settings.
 */
using UnityEngine;

public class MusicManager : Singleton<MusicManager>
{
    private const float MusicFadeDuration = 0.2f;
    private const string MusicMutedKey = "MusicMuted";

    public AudioSource NoLoopAudioSource;
    public AudioSource LoopingAudioSource;

    public AudioClip MainMenuIntro;
    public AudioClip MainMenuLoop;

    public AudioClip ThemeDefault;
    public AudioClip ThemeCardiovascular;
    public AudioClip ThemeSkeletal;
    public AudioClip ThemeDigestive;
    public AudioClip ThemeNervous;

    private ObdeliaTimer themeStartTimer;
    private ObdeliaTimer musicFadeTimer;
    /// <summary>
    /// Set when PlayMusic arrives during a fade, so Update starts the one-shot clip after stopping
    /// both sources.
    /// </summary>
    private bool playAfterFade;

    /// <summary>
    /// Backed by saved settings; setting it logs the value as 1 or 0 and reapplies mute to both
    /// sources.
    /// </summary>
    [HideInInspector]
    public bool MusicMuted
    {
        get
        {
            return Persistence.AntidoteData.Instance.SettingsData.MusicMuted;
        }
        set
        {
            AntidoteAnalyticLogger.Log(AntidoteEventType.ToggleMusicMute, value ? 1 : 0);
            Persistence.AntidoteData.Instance.SettingsData.MusicMuted = value;
            EnforceSavedMuteStatus();
        }
    }

    private void Awake()
    {
        EnforceSavedMuteStatus();
    }

    public void PlayMusic(AudioClip clip)
    {
        NoLoopAudioSource.clip = clip;
        // During a fade the clip is only queued; playing it now would get faded down and stopped
        // with the rest.
        if(musicFadeTimer != null)
        {
            playAfterFade = true;
        }
        else
        {
            NoLoopAudioSource.volume = 1;
            NoLoopAudioSource.Play();
        }
    }

    public void PlayInGameMusic(LevelTheme theme, float delay)
    {
        switch(theme)
        {
            case LevelTheme.Cardiovascular:
                LoopingAudioSource.clip = ThemeCardiovascular;
                break;
            case LevelTheme.Skeletal:
                LoopingAudioSource.clip = ThemeSkeletal;
                break;
            case LevelTheme.Digestive:
                LoopingAudioSource.clip = ThemeDigestive;
                break;
            case LevelTheme.Nervous:
                LoopingAudioSource.clip = ThemeNervous;
                break;
            default:
                LoopingAudioSource.clip = ThemeDefault;
                break;
        }

        // A theme slot left empty in the inspector falls back to the default theme.
        if(LoopingAudioSource.clip == null)
        {
            LoopingAudioSource.clip = ThemeDefault;
        }

        // Playback waits until Update sees this timer expire, so the theme starts after a
        // game-time delay.
        themeStartTimer = ObdeliaTimer.StartGametimeTimer(delay);
    }

    public void FadeOut(float seconds)
    {
        musicFadeTimer = ObdeliaTimer.StartRealtimeTimer(MusicFadeDuration);
    }

    private void Update()
    {
        if(themeStartTimer != null && themeStartTimer.TimerHasExpired)
        {
            LoopingAudioSource.volume = 1;
            LoopingAudioSource.Play();
            themeStartTimer = null;
        }
        if(musicFadeTimer != null)
        {
            if(musicFadeTimer.TimerHasExpired)
            {
                LoopingAudioSource.volume = 0;
                LoopingAudioSource.Stop();
                NoLoopAudioSource.volume = 0;
                NoLoopAudioSource.Stop();
                musicFadeTimer = null;
                if(playAfterFade)
                {
                    NoLoopAudioSource.volume = 1f;
                    NoLoopAudioSource.Play();
                    playAfterFade = false;
                }
            }
            else
            {
                // Linear ramp: at progress 0.25 both sources sit at volume 0.75.
                NoLoopAudioSource.volume = 1 - musicFadeTimer.NormalizedProgress;
                LoopingAudioSource.volume = 1 - musicFadeTimer.NormalizedProgress;
            }
        }
    }

    public void StartLevelSelectMusic()
    {
        NoLoopAudioSource.volume = 1f;
        NoLoopAudioSource.clip = MainMenuIntro;
        // The intro is scheduled 0.1 s ahead on the DSP clock, and the loop at that same point
        // plus the intro's length, so the loop begins as the intro ends with no gap.
        NoLoopAudioSource.PlayScheduled(AudioSettings.dspTime + 0.1f);

        LoopingAudioSource.volume = 1f;
        LoopingAudioSource.clip = MainMenuLoop;
        LoopingAudioSource.PlayScheduled(AudioSettings.dspTime + 0.1f + MainMenuIntro.length);
    }

    public void EnforceSavedMuteStatus()
    {
        LoopingAudioSource.mute = MusicMuted;
        NoLoopAudioSource.mute = MusicMuted;
    }
}
