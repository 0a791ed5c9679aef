using UnityEngine;

/// <summary>
/// The enemies the spawners send, as prefabs.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// A bacterium that walks to the stem cell, emitting toxins on the way.
    /// </summary>
    private static Enemy Bacteria(EnemyUnitNames type, float speed, float hitpoints, int points, float damage = 1f)
    {
        Bacteria bacteria = EnemyPrefab<Bacteria>(type, speed, hitpoints, points);
        bacteria.gameObject.AddComponent<Mutation>();
        bacteria.Damage = damage;
        Toxin toxin = EnemyPrefab<Toxin>(EnemyUnitNames.Toxin, 3f, 1f, 1);
        Transform pivot = new GameObject("WanderPivot").transform;
        pivot.SetParent(toxin.transform, false);
        Set(toxin, "wanderVisualizerPivot", pivot);
        bacteria.Toxin = toxin;
        return bacteria;
    }

    private static T EnemyPrefab<T>(EnemyUnitNames type, float speed, float hitpoints, int points) where T : Enemy
    {
        GameObject prefab = EngineLoop.CreatePrefab(type.ToString());
        prefab.AddComponent<HealthSystem>().MaxHitpoints = hitpoints;
        T enemy = prefab.AddComponent<T>();
        enemy.TypeName = type;
        enemy.OriginalSpeed = speed;
        enemy.PointsValue = points;
        enemy.MovePattern = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
        Sounds(prefab);
        return enemy;
    }
}
