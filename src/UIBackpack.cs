/*
 * When OverrideSlotCountByInventory is set, sizes the backpack's slots from InventoryManager's
 * MaximumBackpack. It regenerates them at startup and again whenever that property reports a
 * change. The subscription made in Awake is removed in OnDestroy if the manager still exists.
 */
using System.ComponentModel;

public class UIBackpack : SlotManager
{
	public UIDropSlotGenerator SlotGenerator;
	public bool OverrideSlotCountByInventory = true;

	#region Unity Lifecycle

	void Awake()
	{
		if (OverrideSlotCountByInventory)
		{
			SlotGenerator.SlotCount = Singleton<InventoryManager>.Instance.MaximumBackpack;
			SlotGenerator.Generate();

			Singleton<InventoryManager>.Instance.PropertyChanged += Instance_PropertyChanged;
		}
	}

	void OnDestroy()
	{
		// Checked first so that unsubscribing is skipped when the manager no longer exists.
		if (Singleton<InventoryManager>.HasInstance)
		{
			Singleton<InventoryManager>.Instance.PropertyChanged -= Instance_PropertyChanged;
		}
	}

	void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// Other property changes are ignored, and the name must match this string exactly.
		if (e.PropertyName == "MaximumBackpack")
		{
			SlotGenerator.SlotCount = Singleton<InventoryManager>.Instance.MaximumBackpack;
			SlotGenerator.Generate();
		}
	}

	#endregion
}
