/*
 * Runs the inventory screen, which stays alive across scene loads: Open fills backpack and loadout
 * slots with new UIItem views once ItemManager is ready and pauses the game, and Close hides the
 * screen, reloads the loadout, empties both slot sets and unpauses only if Open did the pausing.
 * While open, actions on the item being dragged (recycle, stabilize, upgrade) check protein, ask
 * for confirmation and call InventoryManager. Protein and complexity labels update from the
 * managers' PropertyChanged events, and the silo progress slider is set every frame.
 */
using Persistence;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIInventory : Singleton<UIInventory>
{
    public GameObject Container;

    public GameObject ItemDragLayer;
    public UIBackpack BackpackSlotContainer;
    public UILoadout LoadoutSlotContainer;
    public UIConfirm ConfirmContainer;
    public UIAlert AlertContainer;
    public UIInfo Info;

    /// <summary>
    /// True when Open found the game running and paused it, so Close restores only what Open
    /// changed.
    /// </summary>
    private bool resumeGameOnClose;
    public Text ComplexityValueElement;
    public Slider SiloValueElement;
    public Slider SiloNextBatchValueElement;
    public Text ProteinValueElement;

    public GameObject ItemPrefab;
    public UIItem SelectedItem { get; private set; }
    /// <summary>
    /// Follows the Container's own active flag, which Open and Close toggle.
    /// </summary>
    public bool IsOpen
    {
        get
        {
            return Container.activeSelf;
        }
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        // Subscribed once for the component's lifetime; Open refreshes protein itself, while
        // complexity is refreshed only through these events.
        ProteinManager.Instance.PropertyChanged += ProteinManager_PropertyChanged;
        InventoryManager.Instance.PropertyChanged += Instance_PropertyChanged;
    }

    private void Update()
    {
        // Generation may be null, in which case the slider keeps its last value.
        if (ProteinManager.Instance.Generation != null)
        {
            SiloNextBatchValueElement.value = ProteinManager.Instance.Generation.ProgressForNext;
        }
    }

    private void OnDestroy()
    {
        // HasInstance is checked so teardown skips a manager that no longer exists.
        if (ProteinManager.HasInstance)
        {
            ProteinManager.Instance.PropertyChanged -= ProteinManager_PropertyChanged;
        }

        if (InventoryManager.HasInstance)
        {
            InventoryManager.Instance.PropertyChanged -= Instance_PropertyChanged;
        }
    }

    private void ProteinManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only Protein and ProteinMax affect the label; other property changes are ignored.
        if (e.PropertyName == nameof(ProteinManager.Protein) || e.PropertyName == nameof(ProteinManager.ProteinMax))
        {
            UpdateProtein();
        }
    }

    private void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(InventoryManager.MaximumLoadoutComplexity) || e.PropertyName == nameof(InventoryManager.CurrentLoadoutComplexity))
        {
            UpdateComplexity();
        }
    }

    public void Open()
    {
        // Does nothing when this GameObject is inactive, including not waiting for ItemManager.
        if (gameObject.activeSelf)
        {
            if (ItemManager.Instance.IsReady)
            {
                Container.SetActive(true);

                PopulateSlots(BackpackSlotContainer, InventoryManager.Instance.Backpack);
                PopulateSlots(LoadoutSlotContainer, InventoryManager.Instance.Loadout);
                UpdateProtein();

                // Example: opening during play stores true and pauses; opening while already
                // paused stores false, so Close leaves the game paused.
                resumeGameOnClose = !GameManager.Instance.GamePaused;

                if (!GameManager.Instance.GamePaused)
                {
                    GameManager.Instance.GamePaused = true;
                }
            }
            else
            {
                // Removed first, so opening again before the data is ready still opens once.
                ItemManager.Instance.OnReady -= ItemManager_OnReady;
                ItemManager.Instance.OnReady += ItemManager_OnReady;
                Debug.Log("UIInventory waiting for data to be loaded. Opening once ready.");
            }
        }
    }

    private void ItemManager_OnReady(object sender, EventArgs e)
    {
        // Unsubscribed before calling Open, so the handler runs once per wait; Open checks IsReady
        // again and waits anew if needed.
        ItemManager.Instance.OnReady -= ItemManager_OnReady;
        Open();
    }

    public void Close()
    {
        Container.SetActive(false);
        InventoryManager.Instance.ReloadLoadout();
        BackpackSlotContainer.EmptySlots();
        LoadoutSlotContainer.EmptySlots();

        if (resumeGameOnClose)
        {
            GameManager.Instance.GamePaused = false;
        }
    }

    public void RecycleFromDragLayer()
    {
        // Works on whatever item is on the drag layer; nothing happens if none is there.
        UIItem draggedItem = GetItemFromDragLayer();

        if (draggedItem != null)
        {
            Item item = draggedItem.Context;

            ConfirmContainer.Open(
                "Confirm recycling",
                "You are about to recycle '" + item.Name + "'. Are you sure you want to recycle this?\n\n" +
                "You will be refunded " + item.RefundAmount + " protein.",
                () =>
                {
                    // Runs only on confirmation: the item leaves the inventory and its view is
                    // destroyed; cancelling only logs an analytics event.
                    InventoryManager.Instance.RemoveItem(item);
                    Destroy(draggedItem.gameObject);
                },
                () =>
                {
                    AntidoteAnalyticLogger.Log(AntidoteEventType.ItemRecyclingCancel);
                }
            );
        }
    }

    public void StabilizeFromDragLayer()
    {
        UIItem draggedItem = GetItemFromDragLayer();

        if (draggedItem != null)
        {
            Item item = draggedItem.Context;

            // Already stabilized items skip the cost check and go straight back to the slot they
            // were dragged from.
            if (!item.Stabilized)
            {
                uint playerProtein = ProteinManager.Instance.Protein;

                if (item.StabilizationCost <= playerProtein)
                {
                    ConfirmContainer.Open(
                        "Confirm stabilization",
                        "The permanent stabilization of " + item.Name + " costs " + item.StabilizationCost + " protein. Are you sure you want to stabilize this?",
                        () =>
                        {
                            // On confirmation the item is stabilized and its view returns to the
                            // slot it was dragged from.
                            InventoryManager.Instance.StabilizeItem(item);
                            draggedItem.SlotDraggedFrom.InsertItem(draggedItem);
                        },
                        () =>
                        {
                            AntidoteAnalyticLogger.Log(AntidoteEventType.ItemStabilizationCancel);
                        }
                    );
                }
                else
                {
                    // The shortfall is computed only in this branch, where the cost exceeds the
                    // protein, so it is positive: a cost of 50 with 30 protein reports 20 more.
                    AlertContainer.Open(
                        "Protein needed",
                        item.Name + " costs " + item.StabilizationCost + " protein to be stablized permanently. You need " + (item.StabilizationCost - playerProtein) + " more protein."
                    );
                }
            }
            else
            {
                draggedItem.SlotDraggedFrom.InsertItem(draggedItem);
                AlertContainer.Open(
                    "Already stabilized",
                    "Your '" + item.Name + "' is already stabilized permanently. You can use it as many times as you like!"
                );
            }

        }
    }

    public void UpgradeFromDragLayer()
    {
        UIItem draggedItem = GetItemFromDragLayer();

        if (draggedItem != null)
        {
            Item item = draggedItem.Context;

            // A Seed of 1 or more counts as the highest level and only shows an alert; below 1,
            // the upgrade is offered or its shortfall reported.
            if (item.Seed < 1)
            {
                // Appended to both the confirmation and the shortage message.
                string extra = "\n\nUpgrading increases the quality of the modifier.";
                uint playerProtein = ProteinManager.Instance.Protein;

                if (item.UpgradeCost <= playerProtein)
                {
                    ConfirmContainer.Open(
                        "Confirm upgrade",
                        "Upgrading of " + item.Name + " costs " + item.UpgradeCost + " protein. Are you sure you want to upgrade this?" + extra,
                        () =>
                        {
                            InventoryManager.Instance.UpgradeItem(item);
                            draggedItem.SlotDraggedFrom.InsertItem(draggedItem);
                        },
                        () =>
                        {
                        }
                    );
                }
                else
                {
                    AlertContainer.Open(
                        "Protein needed",
                        item.Name + " costs " + item.UpgradeCost + " protein to upgrade. You need " + (item.UpgradeCost - playerProtein) + " more protein." + extra
                    );
                }
            }
            else
            {
                AlertContainer.Open(
                    "Highest tier",
                    item.Name + " is already at the highest level. No more upgrades for this!"
                );
            }
        }
    }

    private UIItem GetItemFromDragLayer()
    {
        // Uses only the first child of the drag layer; returns null when the layer is empty or
        // that child has no UIItem.
        return ItemDragLayer.transform.childCount > 0 ? ItemDragLayer.transform.GetChild(0).gameObject.GetComponent<UIItem>() : null;
    }

    public UIItem CreateItem(Item context)
    {
        // A null context gives an error log and a null result, with nothing instantiated.
        if (context != null)
        {
            GameObject itemGO = Instantiate(ItemPrefab);
            UIItem uiItem = itemGO.GetComponent<UIItem>();
            uiItem.Context = context;
            // Every view's click goes to Item_OnClickedHandler, and the view is given the drag
            // layer it moves to while dragged.
            uiItem.OnClicked += Item_OnClickedHandler;
            uiItem.ItemDragLayer = ItemDragLayer.transform as RectTransform;
            return uiItem;
        }

        Debug.LogError("Creating UIItem without context!");
        return null;
    }

    public void CollectSilo()
    {
        // Logged before collecting, so the event carries the silo amount as it stood before
        // CollectSilo.
        AntidoteAnalyticLogger.Log(AntidoteEventType.ProteinSiloCollect, ProteinManager.Instance.Generation.Silo);
        ProteinManager.Instance.CollectSilo();
    }

    public void UpdateComplexity()
    {
        // Shown as current over maximum, for example "7 / 10".
        ComplexityValueElement.text = InventoryManager.Instance.CurrentLoadoutComplexity + " / " + InventoryManager.Instance.MaximumLoadoutComplexity;
    }

    private void UpdateProtein()
    {
        ProteinValueElement.text = ProteinManager.Instance.Protein + " / " + ProteinManager.Instance.ProteinMax;
    }
    
    private void Item_OnClickedHandler(PointerEventData eventData)
    {
        // The pressed object's UIItem becomes the selection, and the info panel is refilled for it
        // and shown.
        SelectedItem = eventData.pointerPress.GetComponent<UIItem>();
        Info.UpdateInfo(SelectedItem);
        Info.Show();
    }

    private void PopulateSlots(SlotManager slotManager, List<Item> items)
    {
        // Creates a new view per item and places it in the next free slot; an empty list adds
        // nothing.
        foreach (Item item in items)
        {
            UIItem uiItem = CreateItem(item);
            slotManager.InsertoAvailableSlot(uiItem);
        };
    }
}
