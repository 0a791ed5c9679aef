/*
 * A drop target that holds UIItems as children of ItemContainer, up to MaximumItemCount. A drop
 * inserts the dragged item, or swaps it with the current one if the slot is occupied, and either
 * way ends the highlight. Subclasses override InsertItem to tie placement to inventory state.
 * SwapItem's insertions therefore go through those rules too.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIDropSlot : MonoBehaviour, IDropHandler {

	#region Unity

	void Start()
	{
		SetSprite(SlotImage);
	}

	#endregion

	public bool HasSpaceLeft
	{
		get
		{
			return ItemContainer.childCount < MaximumItemCount;
		}
	}

	public UIItem CurrentItem
	{
		get 
		{
			// Only the first child counts as the current item. The result is null when the slot is
			// empty or that child has no UIItem.
			return ItemContainer.childCount > 0 ? ItemContainer.GetChild(0).GetComponent<UIItem>() : null;
		}
	}

	public List<UIItem> CurrentItems
	{
		get
		{
			List<UIItem> items = new List<UIItem>();

			for (int index = 0; index < ItemContainer.childCount; index++)
			{
				UIItem item = ItemContainer.GetChild(index).GetComponent<UIItem>();

				if (item != null)
				{
					items.Add(item);
				}
			}

			return items;
		}
	}

	public void OnDrop(PointerEventData eventData)
	{
		UIItem draggedItem = eventData.pointerDrag.GetComponent<UIItem>();

		if (draggedItem != null)
		{
			if (CurrentItem != null)
			{
				SwapItem(draggedItem);
			}
			else
			{
				InsertItem(draggedItem);
			}
		}

		StopHighlight();
	}

	#region HighLighting

	public void Hightlight()
	{
		SetSprite(HighlightedSlotImage);
	}

	public void StopHighlight()
	{
		SetSprite(SlotImage);
	}

	#endregion

	public void SwapItem(UIItem item)
	{
		if (CurrentItem != null)
		{
			// By default the dragged item enters this slot and this slot's item moves out. When
			// the drag came from a loadout slot the roles flip: the dragged item is put back
			// first, this slot's item heads into that loadout slot, and the dragged item is the
			// one moved out.
			UIDropSlot slot = this;
			UIItem currentItem = item;

			if (item.SlotDraggedFrom is UIDropSlotLoadout)
			{
				slot = item.SlotDraggedFrom;
				currentItem = CurrentItem;

				// We don't care if the user forgets an item in Loadout.
				item.SlotDraggedFrom.InsertItem(item);
			}

			UIItem moved = slot.CurrentItem;
			UIDropSlot from = currentItem.CurrentSlot ?? currentItem.SlotDraggedFrom;

			// Parks the outgoing item in the first free slot of the origin's SlotManager so the
			// target has room. A SlotManager must exist above that slot.
			from.GetComponentInParent<SlotManager>().InsertoAvailableSlot(moved);

			// If the target refuses the incoming item, the outgoing one goes back into it.
			// Otherwise the outgoing item lands in the origin slot, completing the swap.
			if (!slot.InsertItem(currentItem))
			{
				slot.InsertItem(moved);
			}
			else
			{
				from.InsertItem(moved);
			}
		}
	}

	public virtual bool InsertItem(UIItem item)
	{
		// The item is reparented without keeping its world position and is then centred. A full
		// slot leaves the item where it is and returns false.
		if (HasSpaceLeft)
		{
			item.transform.SetParent(ItemContainer, false);
			item.RectTransform.anchoredPosition = Vector2.zero;

			// Put back the components which rely on id value texts 
			item.ItemNameText.gameObject.SetActive(true);
			item.ItemComplexityValueText.gameObject.SetActive(true);

			return true;
		}

		// A move refreshes complexity through InventoryManager's change; a slot without space refreshes it here.
		Singleton<UIInventory>.Instance.UpdateComplexity();

		return false;
	}

	void SetSprite(Sprite sprite)
	{
		if (SlotImageElement != null)
		{
			SlotImageElement.sprite = sprite;
		}
	}

	[Header("Dynamic UI Elements")]
	public Image SlotImageElement;
	public Sprite SlotImage;
	public Sprite HighlightedSlotImage;
	public Transform ItemContainer;
	public uint MaximumItemCount = 1;
}
