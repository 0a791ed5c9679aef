using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This view contains the selected unit page content
/// </summary>
public class UIEncyclopediaUnitView : MonoBehaviour
{
    [Header("Dynamic UI Parts")]
    public Text     UnitNameText;
    public Text     ContentText;
    public Image    UnitImage;
    public Image    InstructionImage;
    public RectTransform guideAnimationParent;
    public GameObject guideAnimation;
}
