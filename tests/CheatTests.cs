/*
 * Checks the debug menu and its cheats, the frame-rate driven quality setting, the pause menu's
 * mute toggles and the achievements button. Each check presses buttons found by name in the active
 * scenes and then runs the engine loop long enough for the effect to show.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The debug menu's cheats, the settings and the achievements button.
/// </summary>
public class CheatTests : GameTest
{
    [Fact]
    public void APlayersBuildHasNoDebugMenu()
    {
        Play("Level01");
        // Without MakeDevelopmentBuildForTest neither the menu nor its button exists.
        Assert.False(Shown("DebugMenu") || Shown("DebugButton"));
    }

    [Fact]
    public void EachDebugHandlerDoesWhatItSays()
    {
        Debug.MakeDevelopmentBuildForTest();
        Play("Level01");
        RunTo(2f);
        Click("InfiniteCharges");
        Assert.True(ChargeManager.Instance.Disabled);
        Click("NegativeSugar");
        // After NegativeSugar, spending 1000 sugar succeeds even early in the level.
        Assert.True(SugarBank.Instance.UseSugar(1000));
        Click("StemCellHealth");
        Assert.Equal(100f, StemCell.CurrentStemCell.GetComponent<HealthSystem>().CurrentHitpoints);
        Click("KillAllFriendlies");
        // Destroyed friendlies leave the container only after a frame has run.
        EngineLoop.Step();
        Assert.Empty(FriendlyContainer.Instance.Friendlies);
        Click("FastWalls");
        EngineLoop.Run(0.5f);
        // Half a second after FastWalls the wall stock has refilled to six.
        Assert.Equal("6", TextOf("WallStock"));
        Click("FastSpeed");
        EngineLoop.Run(0.5f);
        Assert.Equal(4f, Time.timeScale);
        Click("NormalSpeed");
        EngineLoop.Run(0.5f);
        Assert.Equal(1f, Time.timeScale);
        Click("LagOn");
        Assert.True(ArtificalLag.Instance.enabled);
        Click("LagOff");
        Assert.False(ArtificalLag.Instance.enabled);

        // Unlocking every level lets Next on the level select reach the second level, BONE MARROW,
        // with its Play button shown.
        Click("UnlockLevels");
        Click("PauseButton");
        Click("MenuButton");
        EngineLoop.Run(1f);
        Click("NextButton");
        EngineLoop.Run(1f);
        Assert.Equal("BONE MARROW", TextOf("LevelName"));
        Assert.True(Shown("PlayButton"));
    }

    [Fact]
    public void TheQualityStepsDownWhileTheFrameRateStaysLowAndIsSaved()
    {
        Debug.MakeDevelopmentBuildForTest();
        Play("Level01");
        // At the host's steady frame rate the warmed-up counter keeps the highest quality.
        Assert.True(GameManager.Instance.GetComponent<FrameCounter>().Warmed);
        Assert.Equal(5, QualitySettings.GetQualityLevel());
        Click("FastSpeed");
        // Four seconds at fast speed push the quality below 5, and the lower level is written to
        // PlatformQualityPreference.
        EngineLoop.Run(4f);
        int quality = QualitySettings.GetQualityLevel();
        Assert.True(quality < 5);
        Assert.Equal(quality, PlayerPrefs.GetInt("PlatformQualityPreference"));
    }

    [Fact]
    public void ThePauseMenusMuteTogglesSilenceTheSoundsAndStay()
    {
        Play("Level01");
        Click("PauseButton");
        Click("PauseSoundButton");
        Assert.True(Shown("PauseSoundsMuted") && !Shown("PauseSoundOn"));
        Click("PauseMusicButton");
        Assert.True(MusicManager.Instance.MusicMuted && SFXManager.Instance.SoundMuted);
        // Muting reaches every AudioSource in the loaded scenes, not only the managers' flags.
        Assert.All(Object.FindObjectsOfType<AudioSource>(), source => Assert.True(source.mute));

        // The muted state survives a restart, so it is read back from this test's prefs file.
        Restart();
        ToLevelSelect();
        Assert.True(Shown("SoundsMutedIcon") && Shown("MusicMutedIcon"));
    }

    [Fact]
    public void OffAndroidTheAchievementsButtonPlaysTheErrorSound()
    {
        ToLevelSelect();
        Click("AchievementsButton");
        // Away from Android the button only plays the GlobalError clip.
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), source => source.isPlaying && source.clip.name == "GlobalError");
    }
}
