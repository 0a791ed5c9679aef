/*
 * Treats each child that carries a UIDropSlot as a slot, in child order. New items fill the first
 * empty slot, and every slot's current item can be cleared at once.
 */
using UnityEngine;

public class SlotManager : MonoBehaviour {

	#region Public Methods
	public void InsertoAvailableSlot(UIItem item)
	{
		int count = transform.childCount;

		for (int i = 0; i < count; i++)
		{
			UIDropSlot slot = transform.GetChild(i).GetComponent<UIDropSlot>();

			if (slot != null && slot.CurrentItem == null)
			{
				slot.InsertItem(item);

				return;
			}
		}

		// This is reached when every slot already holds an item or no child has a UIDropSlot. The
		// item is then left where it was.
		Debug.Log("Not enough UI slots to display all items.");
	}

	public void EmptySlots()
	{
		int count = transform.childCount;

		for (int i = 0; i < count; i++)
		{
			UIDropSlot slot = transform.GetChild(i).GetComponent<UIDropSlot>();

			if (slot != null && slot.CurrentItem != null)
			{
				// Only each slot's first item is destroyed, because CurrentItem returns child 0.
				// Destroy is deferred to the end of the frame, so the items still exist right
				// after this call.
				Destroy(slot.CurrentItem.gameObject);
			}
		}
	}

	#endregion
}
