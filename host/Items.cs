using Effects.Levels;
using UnityEngine;

/// <summary>
/// The loadout items, as prefabs, and their effects on a level.
/// </summary>
public static partial class Scenes
{
    private static ItemList ItemList()
    {
        ItemList items = ScriptableObject.CreateInstance<ItemList>();
        Item item = EngineLoop.CreatePrefab("ScoreItem").AddComponent<Item>();
        item.Effect = Add<LevelEffect>("ScoreEffect", item.transform);
        Set(items, "ItemPrefabs", new[] { item });
        return items;
    }
}
