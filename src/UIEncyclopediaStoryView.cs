using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This view contains the selected unit page content
/// </summary>
public class UIEncyclopediaStoryView : MonoBehaviour
{
    [Header("Dynamic UI Parts")]
    public Text     TitleText;
    public Text     ContentText;
}
