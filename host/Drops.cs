using Effects.Units;
using Effects.Units.Modifiers;
using UnityEngine;

/// <summary>
/// What enemies drop in a level: items and protein, and the effect that marks an enemy carrying a drop.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// The mock server's drops, three item drops to two of protein.
    /// </summary>
    private static DropList DropList()
    {
        DropList drops = ScriptableObject.CreateInstance<DropList>();
        Set(drops, "DropPrefabs", new[] { Drop<ItemDrop>("Item", 0.6f), Drop<ProteinDrop>("Protein", 0.4f) });
        return drops;
    }

    private static ItemDrop Drop<T>(string type, float share) where T : ItemDrop
    {
        GameObject prefab = EngineLoop.CreatePrefab(type + "Drop");
        // Floating over the hex, above a wall standing there.
        SphereCollider collider = prefab.AddComponent<SphereCollider>();
        collider.center = new Vector3(0f, 1.5f, 0f);
        collider.radius = 0.6f;
        T drop = prefab.AddComponent<T>();
        drop.TypeIdentifier = type;
        drop.DropTypeSelectionChance = share;
        Set(drop, "ItemAnimator", prefab.AddComponent<Animator>());
        return drop;
    }

    /// <summary>
    /// Glows on the enemy carrying a drop, which shows where it dies.
    /// </summary>
    private static UnitEffect ItemDropperEffect()
    {
        UnitEffect effect = EngineLoop.CreatePrefab("ItemDropperEffect").AddComponent<UnitEffect>();
        effect.gameObject.AddComponent<ItemDropper>().VisualisationParticles = effect.gameObject.AddComponent<ParticleSystem>();
        return effect;
    }
}
