/*
 * Plays Level01's tutorial, pressing keys at set times and clicking through its slides. It checks
 * MUI's text, the slide pages, the time scale and the unlocks the tutorial grants.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Level01's tutorial scripting: its condition-command systems run their commands when their conditions hold.
/// </summary>
public class TutorialTests : GameTest
{
    [Fact]
    public void MuiGreetsThenAKeyOpensTheSlideShowWhichPausesAndAnotherSetsTheSpeed()
    {
        Play("Level01");
        RunTo(1.5f);
        Assert.StartsWith("Hi, I'm MUI!", TextOf("MUIText"));
        // At 1.5 s the T key opens nothing; at 2.5 s it opens the slides and stops time.
        Input.QueueKeyPress(KeyCode.T);
        EngineLoop.Step();
        Assert.False(Shown("SlideShow"));

        RunTo(2.5f);
        Input.QueueKeyPress(KeyCode.T);
        EngineLoop.Run(0.5f);
        Assert.True(Shown("Slide1") && !Shown("SlidePrevious"));
        Assert.Equal(0f, Time.timeScale);
        Click("SlideNext");
        Assert.True(Shown("Slide2") && Shown("SlidePrevious"));
        Click("SlidePrevious");
        Assert.True(Shown("Slide1"));
        // Closing the slides restores time and MUI moves on to the building prompt; Return then
        // doubles the speed.
        Click("SlideDone");
        EngineLoop.Run(1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Now build a wall by the path.", TextOf("MUIText"));

        Input.QueueKeyPress(KeyCode.Return);
        EngineLoop.Step();
        Assert.Equal(2f, Time.timeScale);
    }

    [Fact]
    public void TheFirstEnemyOpensItsPageAndAWallUnlocksTheNeutrophil()
    {
        Play("Level01");
        RunTo(2.5f);
        Input.QueueKeyPress(KeyCode.T);
        EngineLoop.Run(0.5f);
        Click("SlideDone");
        // Frames run until the first enemy opens the encyclopedia on its own page.
        while (!Encyclopedia.UIEncyclopedia.Instance.IsOpen)
        {
            EngineLoop.Step();
        }
        Assert.Equal("Salmonella", TextOf("UnitName"));
        Click("EncyclopediaBackButton");

        Assert.True(UpgradeManager.Instance.SavedUpgradeTree.Find(unit => unit.Identifier == UnitNames.Neutrophil).IsLocked);
        // Placing a wall through the stem cell's placer unlocks the neutrophil in the saved
        // upgrade tree within a second.
        StemCell.CurrentStemCell.GetComponent<CellWallPlacer>().PlaceCellWall(new Gamelogic.Grids.FlatHexPoint(0, -3));
        EngineLoop.Run(1f);
        Assert.False(UpgradeManager.Instance.SavedUpgradeTree.Find(unit => unit.Identifier == UnitNames.Neutrophil).IsLocked);
    }
}
