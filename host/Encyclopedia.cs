using Encyclopedia;
using UnityEngine;

/// <summary>
/// The encyclopedia: its friendly, enemy and story pages, kept across scenes.
/// </summary>
public static partial class Scenes
{
    private static void BuildEncyclopedia()
    {
        GameObject encyclopedia = new GameObject("Encyclopedia");
        encyclopedia.AddComponent<CanvasGroup>();
        Transform panel = Panel("EncyclopediaPanel", encyclopedia.transform, false).transform;
        UIEncyclopedia pages = encyclopedia.AddComponent<UIEncyclopedia>();
        pages.FriendlyUnitsView = ListView("FriendlyUnitsView", panel);
        pages.FriendlyUnitsItemContainer = pages.FriendlyUnitsView.transform.Find("Viewport").Find("Content");
        pages.EnemyUnitsView = ListView("EnemyUnitsView", panel);
        pages.ScrollItemsView = ListView("StoryView", panel);
    }
}
