// Plain stand-in of Unity's Canvas and CanvasGroup: they hold what is set.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }

    /// <summary>interactable = false makes the Selectables under it not interactable.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        [field: SerializeField] public float alpha { get; set; } = 1f;
        [field: SerializeField] public bool interactable { get; set; } = true;
        [field: SerializeField] public bool blocksRaycasts { get; set; } = true;
    }
}
