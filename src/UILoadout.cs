/*
 * Sizes the loadout slot set from InventoryManager.MaximumLoadout at Awake and regenerates the
 * slots whenever that value changes, unless OverrideSlotCountByInventory is off.
 */
using System.ComponentModel;
using UnityEngine;

public class UILoadout : SlotManager
{
    public UIDropSlotGenerator SlotGenerator;
    public bool OverrideSlotCountByInventory = true;

    private void Awake()
    {
        if (OverrideSlotCountByInventory)
        {
            SlotGenerator.SlotCount = InventoryManager.Instance.MaximumLoadout;
            SlotGenerator.Generate();
            InventoryManager.Instance.PropertyChanged += Instance_PropertyChanged;
        }

    }

    private void OnDestroy()
    {
        // Removing a handler that was never added, as when the override is off, has no effect.
        if (InventoryManager.HasInstance)
        {
            InventoryManager.Instance.PropertyChanged -= Instance_PropertyChanged;
        }
    }

    private void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(InventoryManager.MaximumLoadout))
        {
            SlotGenerator.SlotCount = InventoryManager.Instance.MaximumLoadout;
            SlotGenerator.Generate();
        }
    }
}
