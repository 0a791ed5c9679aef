/*
 * Makes SlotContainer hold SlotCount children by instantiating SlotPrefab or destroying surplus
 * children. This runs in Awake and on each Generate call.
 */
using System;
using UnityEngine;

public class UIDropSlotGenerator : MonoBehaviour {
	[Header("Slot Generation Options")]
	public uint SlotCount;
	public GameObject SlotPrefab;
	public RectTransform SlotContainer;

	#region Unity Lifecycle

	void Awake()
	{
		Generate();
	}
	#endregion

	public void Generate()
	{
		// Counts, adds and removes the slots in SlotContainer.
		int slotDelta = (int)SlotCount - SlotContainer.childCount;

		if (slotDelta > 0)
		{
			for (int i = 0; i < slotDelta; i++)
			{
				// Add slots
				GameObject slot = GameObject.Instantiate(SlotPrefab);

				slot.transform.SetParent(SlotContainer, false);
			}
		}
		else if (slotDelta < 0)
		{
			// Removes from the front: with -2, children 1 and then 0 are destroyed. Destroy is
			// deferred, so childCount stays the same until the frame ends.
			for (int i = Math.Abs(slotDelta) - 1; i >= 0; i--)
			{
				// Remove arbitrary slots
				Destroy(SlotContainer.GetChild(i).gameObject);
			}
		}
	}
}
