/*
 * Walks the first scene and the level select through timed engine runs and clicks, checking which
 * panels show and what persists across Restart. On the first run the splash shows a prefs notice
 * and advances on its own. On a later run the notice is absent and a click skips ahead. The level
 * select tests cover paging both ways, wrapping, unlocks and the hidden progress controls.
 */
using Persistence;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The start, the main menu and the level select, from the host's first scene.
/// </summary>
public class StartTests : GameTest
{
    [Fact]
    public void TheSplashShowsItsPanelsInTurnThenConnectsToTheLevelSelectAndStoresTheVersion()
    {
        Load(Scenes.First);
        // The studio panel shows first with the notice, the title panel a second later, then the
        // connecting text, and by 3.5 s the level select is active.
        EngineLoop.Run(0.5f);
        Assert.True(Shown("StudioPanel") && !Shown("TitlePanel") && Shown("PPrefsNotice"));
        EngineLoop.Run(1f);
        Assert.True(Shown("TitlePanel") && !Shown("StudioPanel"));
        EngineLoop.Run(1f);
        Assert.StartsWith("-- Connecting to MUI ", TextOf("ConnectingToMUI"));
        EngineLoop.Run(1f);
        Assert.Equal(Scenes.LevelSelect, SceneManager.GetActiveScene().name);

        // After a restart the notice no longer shows, and clicking the studio panel skips straight
        // to the title.
        Restart();
        Load(Scenes.First);
        EngineLoop.Run(0.5f);
        Assert.False(Shown("PPrefsNotice"));
        Click("StudioPanel");
        Assert.True(Shown("TitlePanel") && !Shown("StudioPanel"));
    }

    [Fact]
    public void TheSoundAndMusicTogglesFlipAndStayAfterARestartAndEscapeClosesTheExitWindow()
    {
        ToLevelSelect();
        // Both toggles are read back after the restart, and one more click on sound unmutes it.
        Click("SoundButton");
        Click("MusicButton");
        Assert.True(Shown("SoundsMutedIcon") && Shown("MusicMutedIcon"));
        Click("ExitButton");
        Assert.True(Shown("ExitWindow"));
        Input.QueueKeyPress(KeyCode.Escape);
        EngineLoop.Step();
        Assert.False(Shown("ExitWindow"));

        Restart();
        ToLevelSelect();
        Assert.True(Shown("SoundsMutedIcon") && Shown("MusicMutedIcon"));
        Click("SoundButton");
        Assert.False(Shown("SoundsMutedIcon"));
    }

    [Fact]
    public void TenQuickTapsOnTheFaceUnlockEveryLevelAndTheHiddenResetWipesProgress()
    {
        ToLevelSelect();
        for (int i = 0; i < 10; i++)
        {
            // Each tap gets its own frame, and ten in a row unlock every level.
            Click("Face");
            EngineLoop.Step();
        }
        Click("NextButton");
        EngineLoop.Run(1f);
        Assert.Equal("BONE MARROW", TextOf("LevelName"));
        Assert.False(Shown("LevelLocked"));

        // Reset needs the toggle first. It then reloads the first scene, with the second level
        // locked again.
        Click("ClearProgressToggle");
        Click("ResetProgressButton");
        EngineLoop.Step();
        Assert.Equal(Scenes.First, SceneManager.GetActiveScene().name);
        Assert.True(AntidoteData.Instance.LevelData.Levels[1].Locked);
    }

    [Fact]
    public void TheLevelSelectTurnsBothWaysWrappingAtTheEndsAndShowsEachLevelsState()
    {
        ToLevelSelect();
        EngineLoop.Run(1f);
        Assert.Equal(new[] { "LEVEL 01", "BLOODSTREAM" }, new[] { TextOf("LevelNumber"), TextOf("LevelName") });
        Assert.True(Shown("LevelNew") && Shown("PlayButton") && !Shown("LevelLocked"));

        // Going back from the first level wraps to the last, LEVEL 03, which is locked, has no
        // name and offers no Play button.
        Click("PreviousButton");
        EngineLoop.Run(1f);
        Assert.Equal(new[] { "LEVEL 03", "" }, new[] { TextOf("LevelNumber"), TextOf("LevelName") });
        Assert.True(Shown("LevelLocked") && !Shown("PlayButton") && !Shown("LevelNew"));

        // A right-to-left swipe moves forward, wrapping from the last level back to LEVEL 01.
        Input.QueuePointerDown(new Vector2(1000f, 300f));
        Input.QueuePointerMove(new Vector2(600f, 300f));
        Input.QueuePointerUp(new Vector2(100f, 300f));
        EngineLoop.Run(1f);
        Assert.Equal("LEVEL 01", TextOf("LevelNumber"));
    }

    [Fact]
    public void TheLevelSelectOpensAtTheNewestUnlockedLevel()
    {
        ToLevelSelect();
        // With Level01 won, the select opens on the second level after a restart; the first two
        // locks are gone and the third remains.
        LevelManager.Instance.MarkLevelWon("Level01");

        Restart();
        ToLevelSelect();
        EngineLoop.Run(1.5f);
        Assert.Equal(new[] { "LEVEL 02", "BONE MARROW" }, new[] { TextOf("LevelNumber"), TextOf("LevelName") });
        Assert.True(GameObject.Find("Lock1") == null && GameObject.Find("Lock2") == null && Shown("Lock3"));
    }
}
