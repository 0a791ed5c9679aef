/*
 * Builds the one object that persists across scenes, carrying the ServerManager, inventory, item
 * and protein components, with the whole inventory screen beneath it. The ServerManager receives
 * the item list, the drop list and the store products, and ItemManager is given the server's item
 * list, so both refer to the same item prefabs. The backpack and loadout slot lists, the silo, the
 * drop targets, the item info panel, the store, the drag layer, the confirm box and the alert box
 * are made in that order and attached to UIInventory, UIIAP and their dialog components.
 * SlotGenerator and DropTarget build the pieces that repeat.
 */
using IAP;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The player's items and the mock server, and the inventory screen, kept across scenes.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Made with the splash; a progress reset destroys it, and the splash made again makes it anew.
    /// </summary>
    private static void BuildInventory(StoreProductList storeProducts)
    {
        GameObject inventory = new GameObject("Inventory");
        // Kept alive through scene loads, so every level reaches the same managers and screen.
        Object.DontDestroyOnLoad(inventory);
        ServerManager server = inventory.AddComponent<ServerManager>();
        server.ItemsToServer = ItemList();
        server.DropsToServer = DropList();
        server.ChanceToDrop = 0.5f;
        // Rises from 0 at time 0 to 1 at time 1; keyframes made this way have zero tangents, so
        // the curve eases in and out, giving 0.5 at 0.5 but only about 0.16 at 0.25.
        server.DropQualityCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        server.StoreProducts = storeProducts;
        inventory.AddComponent<InventoryManager>().ItemQualities = ItemQualities();
        // Given the server's own item list rather than a list of its own.
        inventory.AddComponent<ItemManager>().ItemPrefabs = server.ItemsToServer;
        inventory.AddComponent<ProteinManager>();

        UIInventory ui = inventory.AddComponent<UIInventory>();
        ui.Container = Panel("InventoryScreen", inventory.transform, false);
        Transform screen = ui.Container.transform;
        // The backpack's slot list; the variable is reused for the loadout below, and each
        // following line stores the new container in the UI and then hands it its slot list.
        UIDropSlotGenerator slots = SlotGenerator<UIDropSlotInventory>("Backpack", screen);
        (ui.BackpackSlotContainer = slots.gameObject.AddComponent<UIBackpack>()).SlotGenerator = slots;
        slots = SlotGenerator<UIDropSlotLoadout>("Loadout", screen);
        (ui.LoadoutSlotContainer = slots.gameObject.AddComponent<UILoadout>()).SlotGenerator = slots;
        ui.ComplexityValueElement = Label("ComplexityValue", screen);
        ui.ProteinValueElement = Label("ProteinValue", screen);
        Transform silo = Panel("Silo", screen).transform;
        // The silo shows its fill and its next batch as two sliders, with a button that calls
        // CollectSilo.
        ui.SiloValueElement = Add<Slider>("SiloFill", silo);
        ui.SiloNextBatchValueElement = Add<Slider>("SiloNextBatch", silo);
        Button("SiloCollectButton", silo, ui.CollectSilo, "COLLECT");
        // Dropping a dragged item on each target calls the matching UIInventory method.
        DropTarget("RecycleTarget", screen, ui.RecycleFromDragLayer, "RECYCLE");
        DropTarget("StabilizeTarget", screen, ui.StabilizeFromDragLayer, "STABILIZE");
        DropTarget("UpgradeTarget", screen, ui.UpgradeFromDragLayer, "UPGRADE");
        Button("InventoryCloseButton", screen, ui.Close, "CLOSE");

        ui.Info = Panel("ItemInfo", screen, false).AddComponent<UIInfo>();
        ui.Info.NameElement = Label("InfoName", ui.Info.transform);
        ui.Info.DescriptionElement = Label("InfoDescription", ui.Info.transform);
        ui.Info.StatTitleElement = Label("InfoStatsTitle", ui.Info.transform, "STATS");
        ui.Info.DynamicStatsElement = Label("InfoStats", ui.Info.transform);
        Button("InfoCloseButton", ui.Info.transform, ui.Info.Hide, "CLOSE");

        // Template for each item shown in a slot: picture, name, complexity, a stability meter
        // with a cooldown label on it, and a stabilized mark that starts hidden.
        GameObject item = EngineLoop.CreatePrefab("Item");
        item.AddComponent<RectTransform>();
        item.AddComponent<CanvasGroup>();
        UIItem view = item.AddComponent<UIItem>();
        view.ItemImageElement = item.AddComponent<Image>();
        view.ItemNameText = Label("ItemName", item.transform);
        view.ItemComplexityValueText = Label("ItemComplexity", item.transform);
        view.ItemStabilityMeter = Add<Slider>("ItemStabilityMeter", item.transform);
        view.ItemStabilityMeterValue = Label("ItemCooldown", view.ItemStabilityMeter.transform);
        view.ItemStabilityImage = Add<Image>("ItemStabilized", item.transform);
        view.ItemStabilityImage.gameObject.SetActive(false);
        ui.ItemPrefab = item;

        // Awake with the splash, as the store answers there; its panel shows on the inventory screen.
        UIIAP store = Add<UIIAP>("Store", inventory.transform);
        // The store object sits under the root, but its opening button and its panel sit on the
        // inventory screen.
        Button("StoreButton", screen, store.Open, "STORE");
        store.Container = Panel("StorePanel", screen, false);
        store.ContainerStoreProducts = Panel("StoreProducts", store.Container.transform);
        Button("StoreCloseButton", store.Container.transform, store.Close, "CLOSE");
        UIProduct product = EngineLoop.CreatePrefab("StoreProduct").AddComponent<UIProduct>();
        // Button returns the new object; the Button component is taken from it so UIProduct holds
        // the clickable itself.
        product.ButtonElement = Button("StoreProductBuy", product.transform, product.Buy, "BUY").GetComponent<Button>();
        product.TextElement = Label("StoreProductPrice", product.transform);
        Sounds(product.gameObject);
        store.ProductButtonPrefab = product.gameObject;

        // Created after the slots, targets, info panel and store, so it comes later in sibling
        // order than all of them.
        ui.ItemDragLayer = Panel("ItemDragLayer", screen);
        ui.ConfirmContainer = Add<UIConfirm>("InventoryConfirm", screen);
        // Stores the box panel in the confirm component and keeps its transform for the labels and
        // buttons that follow.
        Transform box = (ui.ConfirmContainer.Container = Panel("ConfirmBox", ui.ConfirmContainer.transform, false)).transform;
        ui.ConfirmContainer.TitleText = Label("ConfirmTitle", box);
        ui.ConfirmContainer.MessageText = Label("ConfirmMessage", box);
        Button("ConfirmYes", box, ui.ConfirmContainer.Yes, "YES");
        Button("ConfirmNo", box, ui.ConfirmContainer.No, "NO");
        // One alert serves both the store and the inventory screen.
        store.Alert = ui.AlertContainer = Add<UIAlert>("InventoryAlert", screen);
        box = (ui.AlertContainer.Container = Panel("InventoryAlertBox", ui.AlertContainer.transform, false)).transform;
        ui.AlertContainer.TitleText = Label("InventoryAlertTitle", box);
        ui.AlertContainer.MessageText = Label("InventoryAlertMessage", box);
        Button("InventoryAlertOk", box, ui.AlertContainer.Ok, "OK");
    }

    /// <summary>
    /// A slot list that makes its slots (the slot prefab named after it) as its own children.
    /// </summary>
    private static UIDropSlotGenerator SlotGenerator<T>(string name, Transform parent) where T : UIDropSlot
    {
        // The generator's own panel is its slot container, so its slots become children of that
        // panel.
        UIDropSlotGenerator generator = Panel(name, parent).AddComponent<UIDropSlotGenerator>();
        generator.SlotContainer = generator.GetComponent<RectTransform>();
        // Named after the list, for example BackpackSlot or LoadoutSlot.
        generator.SlotPrefab = EngineLoop.CreatePrefab(name + "Slot");
        generator.SlotPrefab.AddComponent<RectTransform>();
        T slot = generator.SlotPrefab.AddComponent<T>();
        slot.SlotImageElement = generator.SlotPrefab.AddComponent<Image>();
        slot.SlotImage = Sprite("Slot");
        slot.HighlightedSlotImage = Sprite("SlotHighlighted");
        // Each slot is its own item container.
        slot.ItemContainer = slot.transform;
        return generator;
    }

    /// <summary>
    /// An object that calls the action when an item is dropped on it, with its label.
    /// </summary>
    private static void DropTarget(string name, Transform parent, UnityAction onDrop, string label)
    {
        Image target = Add<Image>(name, parent);
        // An EventTrigger entry for the Drop event runs the action; the label is a child of the
        // target image.
        target.gameObject.AddComponent<EventTrigger>().triggers.Add(Trigger(EventTriggerType.Drop, onDrop));
        Label(name + "Label", target.transform, label);
    }
}
