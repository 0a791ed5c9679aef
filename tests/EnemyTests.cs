/*
 * Plays Level02 or Level03 and checks enemy behaviour against walls placed by the stem cell's wall
 * placer: toxins, virus infections, NK cell cures, allergens and strain-wide hardening. Most tests
 * build a ring of walls round the stem cell, then step the engine until an infection or enemy
 * appears and assert on the grid and enemy container afterwards. Destroyed objects are checked
 * with Unity's overloaded == against null.
 */
using System.Linq;
using Gamelogic.Grids;
using UnityEngine;
using Xunit;

/// <summary>
/// The enemies at work: held up by a ring of walls two hexes round the stem cell, bacteria emit toxins that eat into the
/// walls and a virus infects one; allergens die under a wall.
/// </summary>
public class EnemyTests : GameTest
{
    [Fact]
    public void BacteriaHeldUpByWallsEmitToxinsThatHurtTheWalls()
    {
        Play("Level02");
        FlatHexPoint[] ring = Ring();
        RunTo(20f);
        // At least one ring wall has fallen under 10 hit points after 20 seconds of toxins.
        Assert.Contains(ring, point => Wall(point).Health.CurrentHitpoints < 10f);
    }

    [Fact]
    public void AVirusInfectsTheWallBlockingItAndTheInfectionSpawnsVirusesTillItDies()
    {
        Play("Level02");
        Ring();
        while (EnemyContainer.Instance.Infections.Count == 0)
        {
            EngineLoop.Step();
        }
        Infection infection = EnemyContainer.Instance.Infections[0];
        // The infection's world position converts to the hex whose floor cell records it.
        FloorCell cell = GridDataContainer.Instance.Grid[infection.transform.position.HexPointCoordinate()];
        Assert.Equal(infection.gameObject, cell.Infection);
        int spawned = 0;
        // Only Virus spawns are counted, so other enemies from the level's waves do not disturb
        // the count.
        EnemyInstantiator.OnEnemyInstantiated += enemy => spawned += enemy is Virus ? 1 : 0;
        EngineLoop.Run(10.5f);
        // Over 10.5 seconds the infection spawns exactly one virus and then dies, clearing its
        // cell and the container.
        Assert.Equal(1, spawned);
        Assert.True(infection == null && cell.Infection == null && EnemyContainer.Instance.Infections.Count == 0);
    }

    [Fact]
    public void AnNKCellCuresAnInfectionNearIt()
    {
        NKCellInTheRing();
        while (EnemyContainer.Instance.Infections.Count == 0)
        {
            EngineLoop.Step();
        }
        Infection infection = EnemyContainer.Instance.Infections[0];
        EngineLoop.Run(5f);
        Assert.True(infection == null && EnemyContainer.Instance.Infections.Count == 0);
    }

    [Fact]
    public void AnNKCellKilledWhileItsShotFliesFreesTheInfectionForAnother()
    {
        NKCellInTheRing();
        while (GameObject.Find("CureShot(Clone)") == null)
        {
            EngineLoop.Step();
        }
        // Killing the wall that carries the NK cell while its CureShot flies must free the
        // infection's target flag.
        Wall(new FlatHexPoint(-3, 1)).Health.InstakillFriendly();
        EngineLoop.Step();
        Assert.False(EnemyContainer.Instance.Infections[0].TargetedByNKCell);
    }

    [Fact]
    public void AnAllergenDiesWhenAWallIsPutOnItsHex()
    {
        Play("Level03");
        Enemy allergen = null;
        while (allergen == null)
        {
            EngineLoop.Step();
            allergen = EnemyContainer.Instance.Enemies.FirstOrDefault(enemy => enemy is Allergen);
        }
        // The allergen is given a second to move before a wall is placed on its current hex.
        EngineLoop.Run(1f);
        StemCell.CurrentStemCell.GetComponent<CellWallPlacer>().PlaceCellWall(allergen.MyFlatHexPoint);
        EngineLoop.Step();
        Assert.True(allergen == null);
    }

    [Fact]
    public void AnEnemyHardeningAgainstAnAntibioticHardensItsWholeStrain()
    {
        Play("Level02");
        RunTo(9.5f);
        // The hardening effect is taken from the Eosinophil's prefab in the saved upgrade tree.
        AntibioticShooter shooter = UpgradeManager.Instance.SavedUpgradeTree.Find(unit => unit.Identifier == UnitNames.Eosinophil).Prefab.GetComponent<AntibioticShooter>();
        Enemy[] strain = EnemyContainer.Instance.Enemies.Where(enemy => enemy.TypeName == EnemyUnitNames.Salmonella).ToArray();
        // Spreading needs a second member of the strain to receive it.
        Assert.True(strain.Length > 1);
        strain.Last().AddEffect(shooter.HardeningEffectPrefab);
        EngineLoop.Run(2.5f);
        // Hardening reaches the rest of the strain between 2.5 and 3.3 seconds after the last
        // member gets it.
        Assert.False(strain[1].HasEffect(Effects.Units.UnitEffectType.HardenedEffect));
        EngineLoop.Run(0.8f);
        Assert.True(strain[1].HasEffect(Effects.Units.UnitEffectType.HardenedEffect));
    }

    /// <summary>
    /// Walls on every hex two steps from the stem cell, once the build phase has set the level up.
    /// </summary>
    private FlatHexPoint[] Ring()
    {
        RunTo(2f);
        FlatHexPoint centre = new FlatHexPoint(0, 0);
        // Removing the direct neighbours leaves the hexes next to the stem cell free for the stem
        // cell itself.
        FlatHexPoint[] ring = centre.GetDoubleNeighborhood().Except(GridDataContainer.Instance.Grid.GetNeighbors(centre)).ToArray();
        foreach (FlatHexPoint point in ring)
        {
            StemCell.CurrentStemCell.GetComponent<CellWallPlacer>().PlaceCellWall(point);
        }
        return ring;
    }

    /// <summary>
    /// Level02 with the ring of walls and an NK cell on the wall at (-3, 1).
    /// </summary>
    private void NKCellInTheRing()
    {
        Play("Level02");
        Ring();
        StemCell.CurrentStemCell.GetComponent<CellWallPlacer>().PlaceCellWall(new FlatHexPoint(-3, 1));
        // The placed wall exists only after a frame, so the upgrade is applied after this step.
        EngineLoop.Step();
        Wall(new FlatHexPoint(-3, 1)).UpgradeNoCost(UpgradeManager.Instance.SavedUpgradeTree.Find(unit => unit.Identifier == UnitNames.NKCell));
    }

    private static CellWall Wall(FlatHexPoint point)
    {
        // Returns null when nothing stands on the hex.
        GameObject wall = GridDataContainer.Instance.Grid[point].AntidoteObject;
        return wall != null ? wall.GetComponent<CellWall>() : null;
    }
}
