/*
 * Takes the item out of the loadout, then always reports the insert as done.
 */
using UnityEngine;

public class UIDropSlotInventory : UIDropSlot {


	#region Actions

	public override bool InsertItem(UIItem item)
	{
		Singleton<InventoryManager>.Instance.RemoveFromLoadout(item.Context);
		base.InsertItem(item);
		return true;
	}

	#endregion
}
