/*
 * Sends pointer input at board hexes through the queued input and engine frames, then checks
 * walls, the upgrade menu, sounds and sugar in Level02. Hex converts a grid point to its world
 * position through the grid's map. Press, Release and Tap turn world positions into screen pointer
 * events with one frame each, and Drag starts from the world origin. Each test first runs to 2 s
 * so the board is ready; Other is the hex most drags and taps aim at.
 */
using System.Linq;
using Gamelogic.Grids;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Placing walls on the board, the upgrade menu, and the sugar, in Level02 (no units at its start).
/// </summary>
public class PlacingTests : GameTest
{
    private static readonly FlatHexPoint Free = new FlatHexPoint(0, -3), Other = new FlatHexPoint(2, 1);

    [Fact]
    public void HoldingOnAFreeHexGrowsTheGhostCellThenPlacesAWallWithAPieceOfTheStock()
    {
        Play("Level02");
        RunTo(2f);
        // Holding the pointer grows a ghost cell. Half a second in, it is partly scaled and no
        // wall exists yet; by about 1.1 s the wall is placed and its hex reserved.
        Press(Hex(Free));
        EngineLoop.Run(0.5f);
        float growth = GameObject.Find("GhostCell").transform.localScale.x;
        Assert.True(growth > 0f && growth < 1f);
        Assert.Null(Grid(Free).AntidoteObject);
        EngineLoop.Run(0.6f);
        Assert.NotNull(Grid(Free).AntidoteObject.GetComponent<CellWall>());
        Assert.True(Grid(Free).IsReserved);
        // Releasing after the placement takes one wall from the stock, 3 to 2, and does not open
        // the upgrade menu.
        Release(Hex(Free));
        EngineLoop.Step();
        Assert.Equal("2", TextOf("WallStock"));
        Assert.False(Shown("UpgradeMenu"));
    }

    [Fact]
    public void ADragFromTheStemCellPlacesAWallWhereReleasedOrOnTheNearestFreeHexAndOffTheBoardNothing()
    {
        Play("Level02");
        RunTo(2f);
        Drag(Hex(Other));
        GameObject wall = Grid(Other).AntidoteObject;
        Assert.NotNull(wall);
        // A second drag onto the now occupied hex keeps the first wall and puts the new one on a
        // neighbouring hex, which makes two friendlies.
        Drag(Hex(Other));
        Assert.Equal(wall, Grid(Other).AntidoteObject);
        Assert.Equal(2, FriendlyContainer.Instance.Friendlies.Count);
        Assert.Contains(GridDataContainer.Instance.Grid.GetNeighbors(Other), point => Grid(point).AntidoteObject != null);

        // A point far off the board places nothing and plays the invalid placement sound.
        Drag(new Vector3(30f, 0f, 0f));
        Assert.True(Played("InvalidCellWallPlacementSound"));
        // Holding on an occupied hex for longer than the placement time adds no unit either.
        Press(Hex(Other));
        EngineLoop.Run(1.5f);
        Release(Hex(Other));
        Assert.Equal(2, FriendlyContainer.Instance.Friendlies.Count);
    }

    [Fact]
    public void TappingAWallOpensItsUpgradesWhichNeedTheirSugarAndBuyingOneTurnsTheWallIntoTheUnit()
    {
        Play("Level02");
        RunTo(2f);
        Drag(Hex(Other));
        // With 4 sugar the monocyte is shown as 6 short, a cost of 10; the later purchase from 30
        // down to 20 confirms it.
        SugarBank.Instance.SetSugarAmount(4);
        Tap(Hex(Other));
        Assert.True(Shown("MonocyteButton") && Shown("LymphocyteButton") && !Shown("M1MacrophageButton"));
        Assert.Equal("6", TextOf("MonocyteSugarMissing"));
        // Clicking an upgrade without enough sugar leaves the wall a leukocyte, plays the refusal
        // sound and turns the sugar icon red.
        Click("MonocyteButton");
        CellWall wall = Grid(Other).AntidoteObject.GetComponent<CellWall>();
        Assert.Equal(UnitNames.Leukocyte, wall.CurrentState.Identifier);
        Assert.True(Played("OnCannotUpgrade"));
        Assert.Equal(Color.red, GameObject.Find("SugarIcon").GetComponent<Image>().color);

        SugarBank.Instance.SetSugarAmount(30);
        Click("MonocyteButton");
        // With enough sugar the wall itself changes state and gains MonocyteLogic; the amount
        // spent is shown and the menu closes.
        Assert.Equal(UnitNames.Monocyte, wall.CurrentState.Identifier);
        Assert.NotNull(wall.GetComponentInChildren<MonocyteLogic>());
        Assert.Equal(20, SugarBank.Instance.GetSugarAmount());
        Assert.Equal("10", TextOf("SugarSpent"));
        Assert.False(Shown("UpgradeMenu"));
        // The menu now offers the next tier instead of the one just bought.
        Tap(Hex(Other));
        Assert.True(Shown("M1MacrophageButton") && !Shown("MonocyteButton"));
    }

    [Fact]
    public void ALockedUnitStaysLockedUnlessTheCheatUnlocksItAndAWallTakesTwoUpgrades()
    {
        Debug.MakeDevelopmentBuildForTest();
        Play("Level02");
        RunTo(2f);
        SugarBank.Instance.SetSugarAmount(100);
        Drag(Hex(Other));
        Tap(Hex(Other));
        Click("MonocyteButton");
        Tap(Hex(Other));
        // Without the cheat, the M2 macrophage shows its lock.
        Assert.True(Shown("M2MacrophageLocked"));
        Click("M2MacrophageButton");
        Click("M2MacrophageLocked");
        Image image = GameObject.Find("M2MacrophageButton").GetComponent<Image>();
        int returns = 0;
        // Over 50 frames, this counts each change on the button image from a tinted colour back to
        // white.
        for (int frame = 0; frame < 50; frame++)
        {
            bool tinted = image.color != Color.white;
            EngineLoop.Step();
            returns += tinted && image.color == Color.white ? 1 : 0;
        }
        // Each of the three flashes fades back to the button's colour.
        Assert.Equal(3, returns);
        Assert.Equal(Color.white, image.color);
        CellWall wall = Grid(Other).AntidoteObject.GetComponent<CellWall>();
        // The locked clicks bought nothing, and the wall is still a monocyte.
        Assert.Equal(UnitNames.Monocyte, wall.CurrentState.Identifier);

        // After the UnlockUnits debug button, the wall takes its second upgrade; a tap then shows
        // MaxUpgrades instead of the menu.
        Click("UnlockUnits");
        Tap(Hex(Other));
        Tap(Hex(Other));
        Assert.False(Shown("M2MacrophageLocked"));
        Click("M2MacrophageButton");
        EngineLoop.Run(1f);
        Assert.Equal(UnitNames.M2Macrophage, wall.CurrentState.Identifier);
        Tap(Hex(Other));
        Assert.True(Shown("MaxUpgrades") && !Shown("UpgradeMenu"));
    }

    [Fact]
    public void TheStemCellDripsSugarAndSellingAWallRefundsItsCostShownOnce()
    {
        Play("Level02");
        RunTo(2f);
        int sugar = SugarBank.Instance.GetSugarAmount();
        // Between 2 s and 6.1 s the stem cell adds 2 sugar.
        RunTo(6.1f);
        Assert.Equal(sugar + 2, SugarBank.Instance.GetSugarAmount());

        Drag(Hex(Other));
        Tap(Hex(Other));
        Click("MonocyteButton");
        sugar = SugarBank.Instance.GetSugarAmount();
        Tap(Hex(Other));
        Click("SellButton");
        // Selling the monocyte returns its 10 sugar, shows that refund and empties the hex.
        Assert.Equal(sugar + 10, SugarBank.Instance.GetSugarAmount());
        Assert.Equal("10", TextOf("SugarRefunded"));
        Assert.Null(Grid(Other).AntidoteObject);
    }

    private static FloorCell Grid(FlatHexPoint point)
    {
        return GridDataContainer.Instance.Grid[point];
    }

    private static Vector3 Hex(FlatHexPoint point)
    {
        return GridDataContainer.Instance.Map[point];
    }

    private static void Press(Vector3 world)
    {
        Input.QueuePointerDown(Camera.main.WorldToScreenPoint(world));
        EngineLoop.Step();
    }

    private static void Release(Vector3 world)
    {
        Input.QueuePointerUp(Camera.main.WorldToScreenPoint(world));
        EngineLoop.Step();
    }

    private static void Tap(Vector3 world)
    {
        Press(world);
        Release(world);
    }

    /// <summary>
    /// Presses on the stem cell, moves to the point and releases there.
    /// </summary>
    private static void Drag(Vector3 to)
    {
        // The drag reaches the target in 20 evenly spaced moves from the origin, one frame each,
        // before releasing on it.
        Press(Vector3.zero);
        for (int i = 1; i <= 20; i++)
        {
            Input.QueuePointerMove(Camera.main.WorldToScreenPoint(to * (i / 20f)));
            EngineLoop.Step();
        }
        Release(to);
    }

    private static bool Played(string sound)
    {
        // True when any AudioSource is playing a clip of that name.
        return Object.FindObjectsOfType<AudioSource>().Any(source => source.isPlaying && source.clip.name == sound);
    }
}
