/*
 * Drives Level01 and Level02 frame by frame through the engine loop and checks what each stage of
 * a level leaves in the game's singletons and UI. It covers the charge and sugar at Play, the wave
 * timing, the enemies' hex-by-hex walk, the stem cell's health, the win and loss screens with
 * their analytics lines, pausing and speed, scoring, and path finding. Most tests reach a state by
 * running to a level time and then reading the singletons' instances. Win clears Level01's waves
 * with the debug menu, and Output captures console text so the analytics lines can be asserted.
 */
using System;
using System.IO;
using System.Linq;
using Gamelogic.Grids;
using Persistence;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// A level's play, from the level select: the build phase, the waves, the path, win and lose, the menus and the score.
/// Level01 has a monocyte standing by the path; Level02 has none.
/// </summary>
public class LevelTests : GameTest
{
    [Fact]
    public void PlaySpendsTheChargeResetsTheSugarAndTheWavesComeAtTheirTimesAnnounced()
    {
        ToLevelSelect();
        // The charge count is read at the level select before Play, so the decrement asserted
        // after the load is the one Play spent. The sugar is set to 99 so that the check at 1.7 s
        // shows the level put the bank back to its default.
        int charges = ChargeManager.Instance.AmountOfCharge;
        SugarBank.Instance.SetSugarAmount(99);
        Click("PlayButton");
        WaitForLevel("Level01");
        Assert.Equal(charges - 1, ChargeManager.Instance.AmountOfCharge);
        RunTo(0.1f);
        Assert.Equal("3", TextOf("WallStock"));
        // Early in the build phase, the coming enemy's sprite is already on screen as its
        // announcement.
        Assert.Contains(Object.FindObjectsOfType<Image>(), image => image.sprite != null && image.sprite.name == "Salmonella");

        RunTo(1.7f);
        Assert.Equal(SugarBank.DefaultStartingSugar, SugarBank.Instance.GetSugarAmount());
        // These two probes bracket the first spawn: no enemies at 6.3 s, and exactly one
        // Salmonella at 6.7 s.
        RunTo(6.3f);
        Assert.Empty(EnemyContainer.Instance.Enemies);
        RunTo(6.7f);
        Assert.Equal(EnemyUnitNames.Salmonella, Assert.Single(EnemyContainer.Instance.Enemies).TypeName);
    }

    [Fact]
    public void EnemiesWalkHexByHexToTheStemCellWhichLosesHealthShownAndCounted()
    {
        Play("Level02");
        RunTo(6.7f);
        Enemy enemy = EnemyContainer.Instance.Enemies[0];
        FlatHexPoint at = enemy.MyFlatHexPoint;
        // A destroyed Unity object compares equal to null, so the loop ends on the frame the enemy
        // is removed.
        while (enemy != null)
        {
            // Within one frame the enemy either stays on its hex or moves to an adjacent one, so a
            // skip over a hex fails here.
            Assert.True(at == enemy.MyFlatHexPoint || GridDataContainer.Instance.Grid.GetNeighbors(at).Contains(enemy.MyFlatHexPoint));
            at = enemy.MyFlatHexPoint;
            EngineLoop.Step();
        }

        HealthSystem stem = StemCell.CurrentStemCell.GetComponent<HealthSystem>();
        // One enemy reaching the stem cell costs one hitpoint, and the score tracker counts that
        // same 1 as damage taken.
        Assert.Equal(stem.MaxHitpoints - 1f, stem.CurrentHitpoints);
        Assert.Equal(1f, ScoreTracker.Instance.DamageTaken);
        // The chunk display is read after a short run, and a chunk counts as shown while its scale
        // is non-zero. With one point lost, nine remain shown.
        EngineLoop.Run(0.2f);
        Assert.Equal(9, StemCell.CurrentStemCell.GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("HealthChunk") && t.localScale != Vector3.zero));
    }

    [Fact]
    public void AStemCellWithoutHealthLosesTheLevelWhichIsLogged()
    {
        Play("Level02");
        string log = Output(() =>
        {
            // The loop stops on the lost screen or after 60 real seconds from the load. A level
            // that never ends therefore fails the asserts below instead of hanging.
            while (!Shown("LostTitle") && Time.realtimeSinceStartup < loadedAt + 60f)
            {
                EngineLoop.Step();
            }
        });
        Assert.True(StemCell.CurrentStemCell.GetComponent<HealthSystem>().IsDead());
        Assert.True(Shown("LostTitle") && !Shown("InGameOverlay"));
        // The log holds what the game printed to the console during the loop, which is where the
        // analytics event line appears.
        Assert.Contains("Analytics.CustomEvent GameLost", log);
    }

    [Fact]
    public void ClearingTheLastWaveWinsAfterTheDelayWithTheScoreSavedAndTheNextLevelUnlocked()
    {
        // Development mode is set before the level loads, because Win clicks the KillAllEnemies
        // debug button.
        Debug.MakeDevelopmentBuildForTest();
        Play("Level01");
        string log = Output(() =>
        {
            Win(false);
            // Right after the last wave is cleared the won screen is still held back; by 30.5 s it
            // shows.
            Assert.False(Shown("WonTitle"));
            RunTo(30.5f);
        });
        Assert.True(Shown("WonTitle"));
        Assert.Contains("Analytics.CustomEvent GameWon", log);
        int score = ScoreTracker.Instance.Score;
        // A first completion shows the record banner, with the score on the next line.
        Assert.Equal("New Record! \n" + score, TextOf("ScoreCurrent"));
        Assert.StartsWith("Time 2", TextOf("TimeTaken"));
        SingleLevelData level = AntidoteData.Instance.LevelData.Levels[0];
        // Winning stores the completion and the same score on the first level entry and unlocks
        // the second.
        Assert.True(level.Completed && level.Score == score && !AntidoteData.Instance.LevelData.Levels[1].Locked);

        // Leaving through the won menu lands on the level select at the newly unlocked second
        // level, with Play offered.
        Click("WonMenuButton");
        EngineLoop.Run(1f);
        Assert.Equal("BONE MARROW", TextOf("LevelName"));
        Assert.True(Shown("PlayButton"));

        // After a restart the saved score is read back unchanged.
        Restart();
        Assert.Equal(score, AntidoteData.Instance.LevelData.Levels[0].Score);
    }

    [Fact]
    public void TheWonMenuReplaysForAChargeAfterAsking()
    {
        Debug.MakeDevelopmentBuildForTest();
        Play("Level01");
        Win(true);
        // Charges are read after the win, so the decrement below is the one the replay spent once
        // it was confirmed on the GameOverReplayYes prompt.
        int charges = ChargeManager.Instance.AmountOfCharge;
        Click("WonRestartButton");
        Click("GameOverReplayYes");
        WaitForLevel("Level01");
        Assert.Equal(charges - 1, ChargeManager.Instance.AmountOfCharge);
    }

    [Fact]
    public void PauseFreezesTheGameUntilResumedRestartsOrGoesBackAndTheSpeedButtonDoublesTime()
    {
        Play("Level01");
        Click("PauseButton");
        // While the pause menu is up, a whole second of engine frames leaves Time.time where it
        // was.
        float pausedAt = Time.time;
        EngineLoop.Run(1f);
        Assert.True(Shown("PauseMenu"));
        Assert.Equal(pausedAt, Time.time);
        // Escape closes the menu, and game time then advances by nearly the full second that
        // follows.
        Input.QueueKeyPress(KeyCode.Escape);
        EngineLoop.Run(1f);
        Assert.False(Shown("PauseMenu"));
        Assert.True(Time.time > pausedAt + 0.9f);

        // The speed button doubles time only while held: pressing it gives a time scale of 2 and
        // releasing it gives 1.
        Assert.True(EventSystem.Press(GameObject.Find("SpeedButton")));
        EngineLoop.Run(1f);
        Assert.Equal(2f, Time.timeScale);
        EventSystem.Release(GameObject.Find("SpeedButton"));
        Assert.Equal(1f, Time.timeScale);

        // Restart from the pause menu asks for confirmation, and the reloaded level starts
        // unpaused.
        Click("PauseButton");
        Click("RestartButton");
        Click("PauseReplayYes");
        WaitForLevel("Level01");
        Assert.False(GameManager.Instance.GamePaused);
        Click("PauseButton");
        // Going back to the menu from a paused game leaves the time scale at 1 in the level
        // select.
        Click("MenuButton");
        EngineLoop.Run(0.1f);
        Assert.Equal(Scenes.LevelSelect, SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void EnemiesEatenByTheMonocyteScoreTheirPointsAndTheScoreTextFollows()
    {
        Play("Level01");
        // In Level01 the monocyte by the path makes the first kill without help, and that one
        // Salmonella is worth 5.
        while (ScoreTracker.Instance.EnemiesKilled == 0)
        {
            EngineLoop.Step();
        }
        Assert.Equal(5, ScoreTracker.Instance.Score);
        // The score text updates one frame after the tracker's value changes.
        EngineLoop.Step();
        Assert.Equal("Score: 5", TextOf("Score"));
    }

    [Fact]
    public void AKillScoresItsPointsTimesEachMultiplierThatApplies()
    {
        Play("Level02");
        RunTo(6.7f);
        Enemy enemy = EnemyContainer.Instance.Enemies[0];
        // ScoreEnemy is called directly on a live enemy. Slowed and with the second argument true,
        // it adds 20, of which 15 is effective score. Unslowed with both flags false, it adds the
        // plain 5, so Score becomes 25 while EnemyScore totals 10.
        enemy.Slowed = true;
        ScoreTracker.Instance.ScoreEnemy(enemy, true, false);
        Assert.Equal(20, ScoreTracker.Instance.Score);
        Assert.Equal(15, ScoreTracker.Instance.EffectiveScore);
        enemy.Slowed = false;
        ScoreTracker.Instance.ScoreEnemy(enemy, false, false);
        Assert.Equal(25, ScoreTracker.Instance.Score);
        Assert.Equal(10, ScoreTracker.Instance.EnemyScore);
    }

    [Fact]
    public void ThePathGoesAroundAWallAndNeverThroughAHexThatIsNotPassable()
    {
        Play("Level02");
        RunTo(2f);
        // From (6,-3), the path to the goal (0,0) is six hexes long.
        FlatHexPoint start = new FlatHexPoint(6, -3), goal = new FlatHexPoint(0, 0);
        FloorCell cell = GridDataContainer.Instance.Grid[start];
        FlatHexPoint next = cell.GetNextPathPoint(start, goal);
        int length = cell.GetPathLength(start, goal);
        Assert.Equal(6, length);

        // Walling the next hex and stamping the path change forces a new first step, yet the route
        // around the wall is still six long.
        GridDataContainer.Instance.UpdateFloorCell(next, new GameObject("Wall"), null, 20, true);
        UpdateStamp.PathChanged(next);
        Assert.NotEqual(next, cell.GetNextPathPoint(start, goal));
        Assert.Equal(6, cell.GetPathLength(start, goal));

        // With every neighbour of the goal impassable there is no route: the next point is the
        // start itself and the length is 0.
        foreach (FlatHexPoint around in GridDataContainer.Instance.Grid.GetNeighbors(goal))
        {
            GridDataContainer.Instance.Grid[around].IsPassable = false;
        }
        UpdateStamp.PathChanged(next);
        Assert.Equal(start, cell.GetNextPathPoint(start, goal));
        Assert.Equal(0, cell.GetPathLength(start, goal));
    }

    [Fact]
    public void ALossReplacesAPendingWin()
    {
        Debug.MakeDevelopmentBuildForTest();
        Play("Level01");
        Win(false);
        // The stem cell dies while the win is pending. Past the win delay only the lost screen
        // shows, and the level is not marked completed.
        StemCell.CurrentStemCell.GetComponent<HealthSystem>().DamageFriendly(100f);
        RunTo(31.5f);
        Assert.True(Shown("LostTitle") && !Shown("WonTitle"));
        Assert.False(AntidoteData.Instance.LevelData.Levels[0].Completed);
    }

    [Fact]
    public void AUnitDiesOnceAndAFriendlyGivesUpItsHexAndCostsScore()
    {
        Play("Level01");
        RunTo(6.7f);
        HealthSystem enemy = EnemyContainer.Instance.Enemies[0].GetComponent<HealthSystem>();
        int deaths = 0;
        // The killing damage, a further hit and an instakill all land, but the death event fires
        // only for the first.
        enemy.OnUnitDeath += unit => deaths++;
        enemy.DamageEnemy(enemy.MaxHitpoints);
        enemy.DamageEnemy(1f);
        enemy.InstakillEnemy();
        Assert.Equal(1, deaths);
        Assert.Empty(EnemyContainer.Instance.Enemies);

        FlatHexPoint hex = new FlatHexPoint(2, -1);
        // Destroying the wall at (2,-1) removes it from the hex, drops the reservation, empties
        // the friendly list and costs 10 points.
        CellWall wall = GridDataContainer.Instance.Grid[hex].AntidoteObject.GetComponent<CellWall>();
        wall.GetComponent<HealthSystem>().DamageFriendly(100f);
        // One frame is run so the removal takes effect before it is checked.
        EngineLoop.Step();
        Assert.True(wall == null && GridDataContainer.Instance.Grid[hex].AntidoteObject == null && !GridDataContainer.Instance.Grid[hex].IsReserved);
        Assert.Empty(FriendlyContainer.Instance.Friendlies);
        Assert.Equal(-10, ScoreTracker.Instance.Score);
    }

    /// <summary>
    /// Level01 from its start: the debug menu kills the enemies as the waves come, and after the last one has spawned;
    /// when asked, waits out the win's delay.
    /// </summary>
    private void Win(bool wait)
    {
        // The times must rise, since each RunTo moves forward; at each one, KillAllEnemies clears
        // whatever has spawned by then.
        foreach (float at in new[] { 15f, 22f, 26.8f })
        {
            RunTo(at);
            Click("KillAllEnemies");
        }
        if (wait)
        {
            // 30.5 s is past the win delay, as the won test shows.
            RunTo(30.5f);
        }
    }

    private static string Output(Action run)
    {
        // Console.Out is swapped for a string writer and restored in finally, so an assert failing
        // inside run cannot leave later tests writing into it.
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            run();
        }
        finally
        {
            Console.SetOut(console);
        }
        // Returns everything written to the console while run executed.
        return output.ToString();
    }
}
