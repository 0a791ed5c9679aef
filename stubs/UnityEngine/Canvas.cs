// Plain stand-in of Unity's Canvas and CanvasGroup: they hold what is set.
namespace UnityEngine
{
    /// <summary>Disabled, it hides what is under it: clicks and drags do not reach it.</summary>
    public sealed class Canvas : Behaviour
    {
        /// <summary>Stand-in only: whether a disabled canvas over the object hides it.</summary>
        public static bool Hides(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c != null && !c.enabled) return true;
            }
            return false;
        }
    }

    /// <summary>interactable = false makes the Selectables under it not interactable.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        [field: SerializeField] public float alpha { get; set; } = 1f;
        [field: SerializeField] public bool interactable { get; set; } = true;
        [field: SerializeField] public bool blocksRaycasts { get; set; } = true;
    }
}
