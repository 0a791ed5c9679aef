/*
 * Places immune units beside the Level02 path with Put, lets the waves run, and checks each unit's
 * effect on enemies, neighbours and score. Put waits for the build phase and builds a PreBuiltUnit
 * at the hex's world position using the stem cell's wall prefab. It then lets the unit come into
 * existence and returns the CellWall left on the hex.
 */
using Gamelogic.Grids;
using UnityEngine;
using Xunit;

/// <summary>
/// The immune units at work in Level02, whose enemies walk (6,-3) (5,-2) (4,-1) (3,0) (2,0) (1,0) to the stem cell.
/// </summary>
public class UnitTests : GameTest
{
    [Fact]
    public void AMacrophageEatsTheEnemiesPassingItAndEachKillScores()
    {
        Play("Level02");
        // (3,-1) borders the path hexes (4,-1) and (3,0).
        Put(UnitNames.M1Macrophage, new FlatHexPoint(3, -1));
        RunTo(20f);
        Assert.True(ScoreTracker.Instance.EnemiesKilled > 2);
        // Each kill is worth 5, so the score is five times the kill count.
        Assert.Equal(5 * ScoreTracker.Instance.EnemiesKilled, ScoreTracker.Instance.Score);
    }

    [Fact]
    public void ALymphocyteSlowsTheEnemiesNextToIt()
    {
        Play("Level02");
        Put(UnitNames.Lymphocyte, new FlatHexPoint(3, -1));
        RunTo(8.5f);
        Enemy enemy = EnemyContainer.Instance.Enemies[0];
        // At 8.5 s the first enemy stands on (4,-1), beside the lymphocyte, and is slowed.
        Assert.Equal(new FlatHexPoint(4, -1), enemy.MyFlatHexPoint);
        Assert.True(enemy.Slowed);
    }

    [Fact]
    public void TheBCellsAntibodiesMarkTheEnemiesAround()
    {
        Play("Level02");
        Put(UnitNames.BCell, new FlatHexPoint(3, -1));
        RunTo(14f);
        Assert.Contains(EnemyContainer.Instance.Enemies, enemy => enemy.IsMarkedByAntibody);
    }

    [Fact]
    public void ATHelperBuffsItsNeighboursAndAnM2FortifiesTheWallsAroundIt()
    {
        Play("Level02");
        CellWall macrophage = Put(UnitNames.M1Macrophage, new FlatHexPoint(3, -1));
        Put(UnitNames.THelper, new FlatHexPoint(3, -2));
        // A T helper on (3,-2) gives the macrophage's hex a buff of 1 and raises its maximum to
        // 31; an M2 beside a plain wall raises that wall's maximum to 20.
        Assert.Equal(1, GridDataContainer.Instance.Grid[new FlatHexPoint(3, -1)].THelperBuff);
        Assert.Equal(31f, macrophage.Health.MaxHitpoints);

        CellWall wall = Put(UnitNames.CellWall, new FlatHexPoint(-2, 1));
        Put(UnitNames.M2Macrophage, new FlatHexPoint(-2, 2));
        Assert.Equal(20f, wall.Health.MaxHitpoints);
    }

    [Fact]
    public void TheNeutrophilStationsCellsMendAHurtWall()
    {
        Play("Level02");
        Put(UnitNames.Neutrophil, new FlatHexPoint(-2, 2));
        CellWall wall = Put(UnitNames.CellWall, new FlatHexPoint(-3, 3));
        wall.Health.DamageFriendly(4f);
        RunTo(16f);
        // The wall loses 4 hitpoints and is back at 10 by 16 s.
        Assert.Equal(10f, wall.Health.CurrentHitpoints);
    }

    /// <summary>
    /// A wall on the hex turned into the unit, as a pre-built unit comes into existence at a level's start (once the build
    /// phase has set the level up).
    /// </summary>
    private CellWall Put(UnitNames type, FlatHexPoint hex)
    {
        // Running to 2 s first lets the level finish setting up before the unit appears.
        RunTo(2f);
        PreBuiltUnit unit = new GameObject("Put" + type).AddComponent<PreBuiltUnit>();
        unit.transform.position = GridDataContainer.Instance.Map[hex];
        unit.UnitType = type;
        unit.CellWallPrefab = StemCell.CurrentStemCell.GetComponent<CellWallPlacer>().CellWallPrefab;
        unit.ComeIntoExistence();
        // A second of frames passes before the CellWall is read from the hex.
        EngineLoop.Run(1f);
        return GridDataContainer.Instance.Grid[hex].AntidoteObject.GetComponent<CellWall>();
    }
}
