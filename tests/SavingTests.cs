/*
 * Checks that settings and level progress survive a restart through the saved prefs, and that
 * empty or corrupt saved data loads as defaults.
 */
using System.IO;
using Persistence;
using UnityEngine;
using Xunit;

public class SavingTests : GameTest
{
    [Fact]
    public void ProgressIsWrittenByAutoSaveAndReadBackAfterARestart()
    {
        Load(Scenes.First);
        AntidoteData.Instance.SettingsData.MusicMuted = true;
        // Auto-save writes within the 1.5 s run after the score change, so the prefs file already
        // holds 1234 before the restart.
        EngineLoop.Run(0.5f);
        SingleLevelData level = AntidoteData.Instance.LevelData.Levels[0];
        level.Completed = true;
        level.Score = 1234;
        EngineLoop.Run(1.5f);
        Assert.Contains("1234", File.ReadAllText(PrefsPath));

        Restart();

        Assert.True(AntidoteData.Instance.SettingsData.MusicMuted);
        level = AntidoteData.Instance.LevelData.Levels.Find(l => l.Id == "Level01");
        Assert.True(level.Completed);
        Assert.Equal(1234, level.Score);

        // Reset returns to defaults, with music unmuted and an empty level list.
        AntidoteData.Reset();
        Assert.False(AntidoteData.Instance.SettingsData.MusicMuted);
        Assert.Empty(AntidoteData.Instance.LevelData.Levels);
    }

    [Fact]
    public void AnEmptyOrCorruptSaveGivesTheDefaults()
    {
        PlayerPrefs.SetString("antidoteLocalData", "");
        AntidoteData.Reload();

        Assert.False(AntidoteData.Instance.SettingsData.MusicMuted);
        Assert.Empty(AntidoteData.Instance.LevelData.Levels);

        ToLevelSelect();
        // Truncated JSON in either key loads as defaults; the loadout falls back to a protein
        // maximum of 200.
        PlayerPrefs.SetString("antidoteLocalData", "{\"SettingsData\":{\"MusicMuted\":tr");
        PlayerPrefs.SetString("antidoteServerLoadoutData", "{\"Protein\":");
        Restart();
        ToLevelSelect();

        Assert.False(AntidoteData.Instance.SettingsData.MusicMuted);
        Assert.Equal(200u, ServerManager.Instance.Server.PlayerProteinMax);
    }
}
