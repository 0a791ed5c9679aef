/*
 * Exercises the inventory and store through Level01's loadout screen: drag rules, complexity
 * limits, recycling, stabilising, upgrading, the silo, item drops, loadout effects and purchases.
 * Items are found by their name text and dragged onto slot or target objects with the event
 * system. Server-side actions such as recycling or collecting take effect only after about 1.6
 * seconds of engine time, and later checks after a restart show which of these results were saved.
 */
using System.Linq;
using IAP;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The items: the inventory screen opened in Level01, drops picked up there, the loadout's effects and the store.
/// </summary>
public class InventoryTests : GameTest
{
    [Fact]
    public void TheInventoryPausesAndMovesItemsToTheLoadoutByItsRulesAndShowsAnItemsStats()
    {
        Play("Level01");
        MenuController.Instance.OpenLoadout();
        float pausedAt = Time.time;
        EngineLoop.Run(0.5f);
        // Opening the loadout pauses the game, so game time does not advance.
        Assert.Equal(pausedAt, Time.time);
        Assert.Equal("0 / 200", TextOf("ProteinValue"));
        Assert.True(Shown("Backpack") && Shown("Loadout") && Shown("Silo"));

        Drag("Adrenaline", 1);
        Drag("Adrenaline", 2);
        // A second Adrenaline is refused with an alert and the loadout keeps one.
        Assert.Equal("Whoops...!", TextOf("InventoryAlertTitle"));
        Click("InventoryAlertOk");
        Assert.Single(InventoryManager.Instance.Loadout);
        foreach (string item in new[] { "Growth Factor", "Culture", "Mucus", "Glycogen" })
        {
            Drag(item, InventoryManager.Instance.Loadout.Count + 1);
        }
        // Adrenaline plus Growth Factor, Culture and Mucus reach the complexity cap of 15, so
        // Glycogen is refused.
        Assert.Equal(15u, InventoryManager.Instance.CurrentLoadoutComplexity);
        Assert.DoesNotContain(InventoryManager.Instance.Loadout, item => item.Name == "Glycogen");
        Click("InventoryAlertOk");

        // Dragging a loadout item to the last backpack slot takes the loadout from four items to
        // three.
        Assert.True(EventSystem.Drag(GameObject.Find("LoadoutSlot(Clone)").GetComponentInChildren<UIItem>().gameObject, Slots("BackpackSlot(Clone)").Last()));
        Assert.Equal(3, InventoryManager.Instance.Loadout.Count);
        // The label shows the current complexity out of the cap of 15.
        Assert.Equal(InventoryManager.Instance.CurrentLoadoutComplexity + " / 15", TextOf("ComplexityValue"));
        Assert.True(EventSystem.Click(Item("Lysozyme")));
        Assert.Equal("Lysozyme", TextOf("InfoName"));
        // Clicking an item fills the info panel with its name and stats.
        Assert.StartsWith("• Fine quality.", TextOf("InfoStats"));

        Click("InventoryCloseButton");
        EngineLoop.Run(0.5f);
        // Closing the inventory resumes game time.
        Assert.True(Time.time > pausedAt);
    }

    [Fact]
    public void OpenedTwiceBeforeTheItemsAreReadyItFillsItsSlotsOnceAndClosingResumes()
    {
        // Only the first scene is loaded, so both opens happen before the items are ready.
        Load(Scenes.First);
        UIInventory.Instance.Open();
        UIInventory.Instance.Open();
        EngineLoop.Run(2f);
        // The second open adds no duplicates: one UIItem per backpack and loadout item.
        Assert.Equal(InventoryManager.Instance.Backpack.Count + InventoryManager.Instance.Loadout.Count, Object.FindObjectsOfType<UIItem>().Length);
        Click("InventoryCloseButton");
        Assert.False(GameManager.Instance.GamePaused);
    }

    [Fact]
    public void RecyclingRefundsProteinAfterAConfirmWhichStabilisingAndUpgradingCostAndAllOfItStays()
    {
        Play("Level01");
        MenuController.Instance.OpenLoadout();
        EngineLoop.Step();
        // The item is kept before recycling so the refund and its removal can be checked.
        Item lysozyme = InventoryManager.Instance.Backpack.First(item => item.Name == "Lysozyme");
        Assert.True(EventSystem.Drag(Item("Lysozyme"), GameObject.Find("RecycleTarget")));
        Assert.Equal("Confirm recycling", TextOf("ConfirmTitle"));
        Click("ConfirmYes");
        // Protein changes only after the server's delay.
        EngineLoop.Run(1.6f);
        // Protein starts at zero here, so it equals the refund.
        Assert.Equal(lysozyme.RefundAmount, ProteinManager.Instance.Protein);
        Assert.DoesNotContain(lysozyme, InventoryManager.Instance.Backpack);

        // Client and server protein are set together so the server accepts the costs that follow.
        ProteinManager.Instance.Protein = ServerManager.Instance.Server.PlayerProtein = 200;
        Item opsonin = InventoryManager.Instance.Backpack.First(item => item.Name == "Opsonin");
        Assert.True(EventSystem.Drag(Item("Opsonin"), GameObject.Find("StabilizeTarget")));
        Click("ConfirmYes");
        EngineLoop.Run(1.6f);
        Assert.True(opsonin.Stabilized);
        // Stabilising takes its cost from the 200 protein.
        Assert.Equal(200u - opsonin.StabilizationCost, ProteinManager.Instance.Protein);

        uint protein = ProteinManager.Instance.Protein, cost = InventoryManager.Instance.Backpack.First(item => item.Name == "Fever").UpgradeCost;
        float seed = InventoryManager.Instance.Backpack.First(item => item.Name == "Fever").Seed;
        Assert.True(EventSystem.Drag(Item("Fever"), GameObject.Find("UpgradeTarget")));
        Click("ConfirmYes");
        EngineLoop.Run(1.6f);
        Item fever = InventoryManager.Instance.Backpack.First(item => item.Name == "Fever");
        // An upgrade raises the item's seed.
        Assert.True(fever.Seed > seed);
        Assert.Equal(protein - cost, ProteinManager.Instance.Protein);

        Restart();
        ToLevelSelect();
        // After a restart the protein, the stabilised Opsonin and the recycled Lysozyme are read
        // back from saved data.
        Assert.Equal(protein - cost, ProteinManager.Instance.Protein);
        Assert.True(InventoryManager.Instance.Backpack.Single(item => item.Name == "Opsonin").Stabilized);
        Assert.DoesNotContain(InventoryManager.Instance.Backpack, item => item.Name == "Lysozyme");
    }

    [Fact]
    public void TheSiloGivesItsProteinOnceEnoughHasGrown()
    {
        Play("Level01");
        MenuController.Instance.OpenLoadout();
        EngineLoop.Step();
        Click("SiloCollectButton");
        EngineLoop.Run(1.6f);
        // Right after the level starts the silo has grown nothing to collect.
        Assert.Equal(0u, ProteinManager.Instance.Protein);
        // Moving the server's last collect five hours back lets enough protein grow.
        ServerManager.Instance.Server.SiloLastCollect = System.DateTime.UtcNow.AddHours(-5);
        Click("SiloCollectButton");
        EngineLoop.Run(1.6f);
        Assert.True(ProteinManager.Instance.Protein > 100);
    }

    [Fact]
    public void EnemiesLeaveDropsWhereTheyDieWhichATapPicksUpAfterTheServersLag()
    {
        Play("Level01");
        ItemDrop drop = null;
        while (drop == null)
        {
            EngineLoop.Step();
            drop = Object.FindObjectOfType<ItemDrop>();
        }
        int items = InventoryManager.Instance.Backpack.Count;
        uint protein = ProteinManager.Instance.Protein;
        // The tap lands where the drop appears on screen.
        Vector2 screen = Camera.main.WorldToScreenPoint(drop.transform.position);
        Input.QueuePointerDown(screen);
        Input.QueuePointerUp(screen);
        EngineLoop.Run(1.6f);
        Assert.True(drop == null);
        // A drop yields either an item or protein.
        Assert.True(InventoryManager.Instance.Backpack.Count == items + 1 || ProteinManager.Instance.Protein > protein);
    }

    [Fact]
    public void DropsShownAndLeftWhenTheLevelEndsAreCollected()
    {
        Play("Level01");
        while (Object.FindObjectOfType<ItemDrop>() == null)
        {
            EngineLoop.Step();
        }
        int items = InventoryManager.Instance.Backpack.Count;
        uint protein = ProteinManager.Instance.Protein;
        // Killing the stem cell ends the level, which collects any drops left shown.
        StemCell.CurrentStemCell.GetComponent<HealthSystem>().DamageFriendly(100f);
        EngineLoop.Run(1.6f);
        Assert.True(InventoryManager.Instance.Backpack.Count > items || ProteinManager.Instance.Protein > protein);
    }

    [Fact]
    public void AProteinDropTheServerNoLongerHasLeavesTheProtein()
    {
        Play("Level01");
        RunTo(2f);
        ProteinManager.Instance.Protein = 50;
        ProteinDrop drop = ServerManager.Instance.Server.PlayerLevelDrops.OfType<ProteinDrop>().First();
        // Once picked up and refreshed from the server, the drop is gone there, so the client must
        // not add its protein.
        drop.PickUp();
        ServerManager.Instance.Server.GetLevelDrops();
        EngineLoop.Run(1.6f);
        Assert.Equal(50u, ProteinManager.Instance.Protein);
    }

    [Fact]
    public void ALoadoutItemChangesTheNextLevelAsItsEffectSays()
    {
        ToLevelSelect();
        // The first Score item goes into the loadout before Level01 is loaded.
        Assert.True(InventoryManager.Instance.AddToLoadout(InventoryManager.Instance.Backpack.First(item => item.TypeIdentifier == Loadout.ItemType.Score)));
        GameManager.Instance.LoadLevel("Level01");
        WaitForLevel("Level01");
        while (ScoreTracker.Instance.EnemiesKilled == 0)
        {
            EngineLoop.Step();
        }
        // With the Score item the first kill gives more than 5 points.
        Assert.True(ScoreTracker.Instance.Score > 5);
    }

    [Fact]
    public void TheStoreListsItsProductsAndAPurchaseAddsLoadoutSlotsThatStayOnlyWhenPaid()
    {
        Play("Level01");
        MenuController.Instance.OpenLoadout();
        EngineLoop.Step();
        Click("StoreButton");
        EngineLoop.Step();
        Assert.Equal("($1.99)", TextOf("StoreProductPrice"));
        Click("StoreProductBuy");
        EngineLoop.Step();
        // The unpaid purchase fails with an alert, and the slot count is read afterwards as the
        // baseline.
        Assert.Equal("Purchase failed", TextOf("InventoryAlertTitle"));
        uint slots = InventoryManager.Instance.MaximumLoadout;

        StandInStore.MarkBoughtForTest("LoadoutSlot");
        IAPManager.Instance.BuyProduct(IAPManager.Instance.StoreProducts.GetProduct("LoadoutSlot"));
        EngineLoop.Step();
        // Once paid, the purchase adds one loadout slot.
        Assert.Equal(slots + 1, InventoryManager.Instance.MaximumLoadout);
        Restart();
        ToLevelSelect();
        // The extra slot is saved and survives a restart.
        Assert.Equal(slots + 1, InventoryManager.Instance.MaximumLoadout);
    }

    [Fact]
    public void AStoreThatFailsToInitialiseShowsItsAlert()
    {
        // The failure is set before the level loads, so the store fails as it first initialises.
        StandInStore.FailInitializationForTest = true;
        Play("Level01");
        MenuController.Instance.OpenLoadout();
        EngineLoop.Step();
        Assert.Equal("Store Initialization failed", TextOf("InventoryAlertTitle"));
    }

    /// <summary>
    /// Drags the backpack item with that name onto the loadout's slot (from 1).
    /// </summary>
    private static void Drag(string item, int slot)
    {
        // Slots count from 1, and the list follows the order FindObjectsOfType returns.
        Assert.True(EventSystem.Drag(Item(item), Slots("LoadoutSlot(Clone)")[slot - 1]));
    }

    private static GameObject Item(string name)
    {
        // The first Text showing that name; its parent is the draggable item object.
        return Object.FindObjectsOfType<UnityEngine.UI.Text>().First(text => text.text == name).transform.parent.gameObject;
    }

    private static GameObject[] Slots(string name)
    {
        // Every active object with that clone name, such as backpack or loadout slots.
        return Object.FindObjectsOfType<Transform>().Where(t => t.name == name).Select(t => t.gameObject).ToArray();
    }
}
