/*
 * Draws one inventory Item in a slot and lets the player drag it between slots. It shows the
 * sprite, name and complexity, tints the image by item quality when the Seed changes, and shows a
 * stability cooldown meter each frame until the cooldown completes. Dragging moves the view onto a
 * shared drag layer and highlights the slot under the pointer; a drop that leaves it outside any
 * slot sends it back to its starting slot.
 */
using System.ComponentModel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIItem : MonoBehaviour, IPointerClickHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    [Header("Dynamic UI Elements")]
    public Image ItemImageElement;
    public Text ItemNameText;
    public Text ItemComplexityValueText;
    public Slider ItemStabilityMeter;
    public Text ItemStabilityMeterValue;
    public Image ItemStabilityImage;

    [HideInInspector]
    public RectTransform ItemDragLayer;
    [HideInInspector]
    public Item Context;

    public UIDropSlot SlotDraggedFrom { get; private set; }
    public UIDropSlot PreviouslyHoveredSlot
    {
        get;
        set;
    }

    public RectTransform RectTransform
    {
        get
        {
            return transform as RectTransform;
        }
    }

    public UIDropSlot CurrentSlot
    {
        get
        {
            // Searches this object and its parents, so it is null while the view sits on the drag
            // layer, unless that layer is inside a slot.
            return transform.GetComponentInParent<UIDropSlot>();
        }
    }

    private void Start()
    {
        // Context must already be set; CreateItem sets it right after Instantiate, which is before
        // Unity calls Start.
        SetSprite(Context.UISprite);
        ItemNameText.text = Context.Name;
        ItemComplexityValueText.text = Context.Complexity.ToString();
        Context.PropertyChanged += Context_PropertyChanged;
    }

    private void OnDestroy()
    {
        // The item data outlives this view, so the handler is removed with it.
        Context.PropertyChanged -= Context_PropertyChanged;
    }

    private void Context_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(Item.Seed))
        {
            if (ItemImageElement != null)
            {
                ItemImageElement.color = InventoryManager.Instance.GetItemQuality(Context).Color;
            }
        }
    }

    private void Update()
    {
        // Progress below 1 means the cooldown is running: the meter shows the fraction done and
        // the time left.
        if (Context.StabilityCooldownProgress < 1)
        {
            ItemStabilityMeter.gameObject.SetActive(true);
            ItemStabilityMeter.value = Context.StabilityCooldownProgress;
            ItemStabilityMeterValue.text = Formats.Time(Context.StabilityCooldownTimeLeft);
        }
        else
        {
            ItemStabilityMeter.gameObject.SetActive(false);

            if (Context.Stabilized)
            {
                ItemStabilityImage.gameObject.SetActive(true);
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        SlotDraggedFrom = CurrentSlot;
        // Stops the dragged view from catching raycasts, so pointer hits during the drag land on
        // the slots beneath it.
        GetComponent<CanvasGroup>().blocksRaycasts = false;

        transform.SetParent(ItemDragLayer, false);
        transform.position = eventData.position;

        ItemNameText.gameObject.SetActive(false);
        ItemComplexityValueText.gameObject.SetActive(false);
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = eventData.position;

        // When the raycast hits nothing, no highlight changes, so the last hovered slot stays lit.
        if (eventData.pointerCurrentRaycast.gameObject != null)
        {
            UIDropSlot hoveredSlot = eventData.pointerCurrentRaycast.gameObject.GetComponentInParent<UIDropSlot>();
            HoverHighlightSlot(hoveredSlot);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        // No slot took the view during the drop, so it goes back to its starting slot.
        if (CurrentSlot == null)
        {
            SlotDraggedFrom.InsertItem(this);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        TriggerOnClicked(eventData);
    }

    private void TriggerOnClicked(PointerEventData eventData)
    {
        if (OnClicked != null)
        {
            OnClicked(eventData);
        }
    }

    private void HoverHighlightSlot(UIDropSlot slot)
    {
        // Example: moving from slot A to B stops A and lights B; moving onto a non-slot object
        // stops B but keeps it as the previous slot, so returning to B only lights it again.
        if (slot != PreviouslyHoveredSlot)
        {
            if (PreviouslyHoveredSlot != null)
            {
                PreviouslyHoveredSlot.StopHighlight();
            }
        }

        if (slot != null)
        {
            slot.Hightlight();
            PreviouslyHoveredSlot = slot;
        }
    }

    public void SetSprite(Sprite sprite)
    {
        if (ItemImageElement != null)
        {
            ItemImageElement.sprite = sprite;
            ItemImageElement.color = InventoryManager.Instance.GetItemQuality(Context).Color;
        }
    }

    public event OnClickedHandler OnClicked;
    public delegate void OnClickedHandler(PointerEventData eventData);
}
