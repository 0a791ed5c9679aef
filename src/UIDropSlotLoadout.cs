/*
 * A loadout slot that accepts an item only if InventoryManager adds it to the loadout or already
 * has it there, and then hides its name and complexity texts. Otherwise it shows an alert and
 * refuses.
 */
using UnityEngine;

public class UIDropSlotLoadout : UIDropSlot {

	#region Actions

	public override bool InsertItem(UIItem item)
	{
		// The HasItemInLoadout check lets an item that is already in the loadout be reinserted,
		// such as one put back during a swap.
		if (Singleton<InventoryManager>.Instance.AddToLoadout(item.Context) || Singleton<InventoryManager>.Instance.HasItemInLoadout(item.Context))
		{
			base.InsertItem(item);

			// If an item is in Loadout, we don't care anymore about its name and the ID
			item.ItemNameText.gameObject.SetActive(false);
			item.ItemComplexityValueText.gameObject.SetActive(false);

			return true;
		}

		// Any remaining stability cooldown selects the instability message. Every other refusal is
		// reported as a same-type conflict.
		string title = item.Context.StabilityCooldownTimeLeft > 0 ? "Not stable enough" : "Whoops...!";
		string message = item.Context.StabilityCooldownTimeLeft > 0 ? "That item isn't stable to be used in Loadout. You have to wait until it is stable again or permanently stabilize it!" : "You already have item of the same type in your Loadout. Try a different combination!";

		Singleton<UIInventory>.Instance.AlertContainer.Open(title, message);

		return false;
	}
		
	#endregion
}
