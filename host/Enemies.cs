using UnityEngine;

/// <summary>
/// The enemies the spawners send, as prefabs.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// A bacterium that walks to the stem cell, emitting toxins on the way; an antibody's mark shakes and mutates it.
    /// </summary>
    private static Enemy Bacteria(EnemyUnitNames type, float speed, float hitpoints, int points, float damage = 1f)
    {
        Bacteria bacteria = EnemyPrefab<Bacteria>(type, speed, hitpoints, points);
        bacteria.Damage = damage;
        bacteria.AntibodyShakeBone = Child("ShakeBone", bacteria.transform);
        Strains(bacteria, bacteria.AntibodyShakeBone);
        Toxin toxin = EnemyPrefab<Toxin>(EnemyUnitNames.Toxin, 3f, 1f, 1);
        toxin.CanWander = true;
        toxin.WanderChance = 0.2f;
        Set(toxin, "wanderVisualizerPivot", Child("WanderPivot", toxin.transform));
        bacteria.Toxin = toxin;
        return bacteria;
    }

    /// <summary>
    /// A virus that infects the unit blocking its path; the infection spawns the enemy given (else the virus) till it dies.
    /// </summary>
    private static Enemy Virus(EnemyUnitNames type, float speed, float hitpoints, int points, float damage = 1f, Enemy spawns = null)
    {
        Virus virus = EnemyPrefab<Virus>(type, speed, hitpoints, points);
        virus.DamageDone = damage;
        Strains(virus, virus.transform);
        GameObject targeting = Add<ParticleSystem>("TargetingEffect", virus.transform).gameObject;
        targeting.SetActive(false);
        Set(virus, "attackEffects", new[] { targeting });
        GameObject infection = EngineLoop.CreatePrefab(type + "Infection");
        infection.AddComponent<HealthSystem>().MaxHitpoints = 1f;
        Add<MeshRenderer>("Graphics", infection.transform);
        Add<ParticleSystem>("InfectedParticles", infection.transform);
        infection.AddComponent<Infection>().SpawnedEnemies.Add(spawns ?? virus);
        Sounds(infection);
        virus.InfectionPrefab = infection;
        return virus;
    }

    /// <summary>
    /// An allergen (typed as the toxins it is grouped with): hurts the stem cell it reaches, dies when a wall is put on it.
    /// </summary>
    private static Enemy Allergen(float speed, float hitpoints, int points, float damage = 1f)
    {
        Allergen allergen = EnemyPrefab<Allergen>(EnemyUnitNames.Toxin, speed, hitpoints, points, "Allergen");
        allergen.Damage = damage;
        return allergen;
    }

    /// <summary>
    /// The strains an antibody's mark mutates the enemy through, coloured on a body under the parent.
    /// </summary>
    private static void Strains(Enemy enemy, Transform parent)
    {
        enemy.AntibodyAffectable = true;
        Mutation mutation = enemy.gameObject.AddComponent<Mutation>();
        mutation.BaseMutationTime = 2f;
        mutation.VisualIdentifier = Add<MeshRenderer>("Body", parent).gameObject;
        Color[] colors = { Color.green, new Color(1f, 1f, 0f, 1f), Color.red };
        for (int i = 0; i < colors.Length; i++)
        {
            mutation.Strains.Add(new Strain { StrainIdentifier = i, Color = colors[i] });
        }
    }

    private static T EnemyPrefab<T>(EnemyUnitNames type, float speed, float hitpoints, int points, string name = null) where T : Enemy
    {
        GameObject prefab = EngineLoop.CreatePrefab(name ?? type.ToString());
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
