// Plain stand-in of the UI Extensions library's NicerOutline: it holds its colour.
namespace UnityEngine.UI.Extensions
{
    public class NicerOutline : MonoBehaviour
    {
        [field: SerializeField] public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }
}
