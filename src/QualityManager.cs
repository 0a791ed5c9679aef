/*
 * Restores the saved quality level at start, or saves the current one, then adjusts the level from
 * a FrameCounter on the same object. Once the counter is warmed, below 15 FPS lowers the level and
 * above 50 raises it, at most one step per second of game time. Each change goes through
 * IncreaseQuality or DecreaseQuality, which keep the level within 0 to 5, raise OnQualityChanged
 * and store the new level.
 */
using JetBrains.Annotations;
using UnityEngine;

public class QualityManager : Singleton<QualityManager>
{
    private const string PlatformQualityPreference = "PlatformQualityPreference";
    private bool autoQuality;
    private FrameCounter frameCounter;
	
    private float timeLastAutoChangedQuality = 0;
    public static int CurrentQualitySetting { get { return QualitySettings.GetQualityLevel(); } }

    public delegate void QualityChangedEvent(int qualityLevel);

    public static event QualityChangedEvent OnQualityChanged;

    [UsedImplicitly]
    void Start()
    {
        if( PlayerPrefs.HasKey(PlatformQualityPreference) )
        {
            // The stored level is applied with expensive changes allowed.
            QualitySettings.SetQualityLevel(PlayerPrefs.GetInt(PlatformQualityPreference), true);
        }
        else
        {
            PlayerPrefs.SetInt(PlatformQualityPreference, QualitySettings.GetQualityLevel());
        }
        
        frameCounter = GetComponent<FrameCounter>();
        // Without a FrameCounter no automatic changes happen; the public methods still work.
        if (frameCounter == null)
        {
            Debug.Log("FrameCounter not found, autoquality disabled.");
            autoQuality = false;
        }
        else
        {
            autoQuality = true;
        }
		
        Instance = this;
    }

    [UsedImplicitly]
    void Update()
    {
        if (autoQuality && NotReWarming)
        {
            // Lower quality
            if (frameCounter.Warmed && frameCounter.FrameRate < 15)
            {
                // The counter's window is not reset, so the next decision still uses samples from
                // before this change.
                DecreaseQuality();
                timeLastAutoChangedQuality = Time.time;
                return;
            }
			
            // Higher quality
            if (frameCounter.Warmed && frameCounter.FrameRate > 50)
            {
                IncreaseQuality();
                timeLastAutoChangedQuality = Time.time;
                return;
            }
        }
    }

    // Some delay after adjustment so multiple quality settings don't stack
    protected bool NotReWarming
    {
        // True once more than one second of Time.time has passed since the last automatic change;
        // the stamp starts at 0, so the first second is skipped.
        get { return Time.time > timeLastAutoChangedQuality + 1f ? true : false; }
    }

    public void IncreaseQuality(bool expensive = false)
    {
        // The upper bound is fixed at 5 here rather than read from the project's quality list.
        if (QualitySettings.GetQualityLevel() >= 5)
            return;

        QualitySettings.IncreaseLevel(expensive);
        if (OnQualityChanged != null)
            OnQualityChanged(QualitySettings.GetQualityLevel());
        PlayerPrefs.SetInt(PlatformQualityPreference, QualitySettings.GetQualityLevel());
    }

    public void DecreaseQuality(bool expensive = false)
    {
        if (QualitySettings.GetQualityLevel() <= 0)
            return;
		
        QualitySettings.DecreaseLevel(expensive);
        
        if (OnQualityChanged != null)
            OnQualityChanged(QualitySettings.GetQualityLevel());
        PlayerPrefs.SetInt(PlatformQualityPreference, QualitySettings.GetQualityLevel());
    }
}
