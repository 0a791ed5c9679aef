/*
 * Creates enemies and infections under one shared scene parent. InstantiateEnemy sets the strain
 * on any Mutation component and optionally marks the enemy untracked. It then registers the enemy
 * in EnemyContainer, logs the spawn, snaps it to floor height 0 and finally raises
 * OnEnemyInstantiated. Infections only get the parenting.
 */
using System;
using System.Collections.Generic;
using Gamelogic.Grids;
using UnityEngine;

/// <summary>
/// Two types are equal only when they are the same Type instance.
/// </summary>
public class EnemyTypeComparer : IEqualityComparer<Type>
{
    public EnemyTypeComparer()
    {
    }

    public bool Equals(Type x, Type y)
    {
        if (x == y)
            return true;
        return false;
    }

    public int GetHashCode(Type obj)
    {
        return obj.GetHashCode();
    }
}

public static class EnemyInstantiator
{
    public delegate void EnemyInstantiatedEventHandler(Enemy unit);

    public static event EnemyInstantiatedEventHandler OnEnemyInstantiated;

    private const int FloorHeight = 0;
    /// <summary>
    /// This is created lazily on first spawn and recreated if it has been destroyed, such as after
    /// a scene change.
    /// </summary>
    private static GameObject EnemySpawnParent;

    public static Enemy InstantiateEnemy(Enemy prefab, Vector3 position, int strain)
    {
        return InstantiateEnemy(prefab, position, strain, false);
    }

    public static Enemy InstantiateEnemy(Enemy prefab, Vector3 position, int strain, bool untracked)
    {
        InstantiateEnemySpawnParent();
        var entity = UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);
        var mutation = entity.gameObject.GetComponent<Mutation>();
        if (mutation != null)
        {
            mutation.StartingStrain = strain;
        }
        if (untracked)
        {
            entity.Untracked = true;
        }
        EnemyContainer.Instance.Enemies.Add(entity);
        AntidoteAnalyticLogger.Log(AntidoteEventType.EnemySpawned);
        entity.transform.parent = EnemySpawnParent.transform;
        // The event fires last, so subscribers see an enemy that is already registered, parented
        // and on the floor.
        ForceEnemyToFloor(entity);
        if (OnEnemyInstantiated != null)
            OnEnemyInstantiated(entity);
        return entity;
    }

    private static void ForceEnemyToFloor(Enemy spawnEnemy)
    {
        var pos = spawnEnemy.transform.position;
        pos.y = FloorHeight;
        spawnEnemy.transform.position = pos;
    }

    /// <summary>
    /// Unlike enemies, infections are not registered, logged, floored or announced.
    /// </summary>
    public static GameObject InstantiateInfection(GameObject prefab, Vector3 position)
    {
        InstantiateEnemySpawnParent();

        var result = UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);
        result.transform.parent = EnemySpawnParent.transform;
        return result;
    }

    private static void InstantiateEnemySpawnParent()
    {
        if (EnemySpawnParent == null)
        {
            EnemySpawnParent = new GameObject();
            EnemySpawnParent.name = "EnemySpawnParent";
        }
    }
}
