/*
 * Keeps one shared registry of live enemies and infections and answers targeting queries over the
 * hex grid. Most queries filter the Enemies list by exact runtime type, reserved state and a
 * neighbour cell set taken from GridDataContainer, then pick one result where needed. Results are
 * lazy LINQ sequences, so they are evaluated against the lists as they are when enumerated, not as
 * they were when the method was called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Gamelogic.Grids;

/// <summary>
/// Shared access goes through Instance, which creates the object on first read.
/// </summary>
public class EnemyContainer
{
    //Singelton Pattern -------------------------------------
    private static EnemyContainer instance = null;

    public EnemyContainer()
    {

    }

    /// <summary>
    /// Returns instance of Singleton
    /// </summary>
    public static EnemyContainer Instance
    {
        get
        {
            //if static instance is nonexistent, create the instance
            if (instance == null)
            {
                instance = new EnemyContainer();
            }

            //return the instance
            return instance;
        }
    }
    //--------------------------------------------------------

    private List<Enemy> enemies;
    /// <summary>
    /// Both lists are created lazily by their properties, so callers never see null through them.
    /// </summary>
    private List<Infection> infections;

    public List<Enemy> Enemies
    {
        get
        {
            if (enemies == null)
            {
                enemies = new List<Enemy>();
            }
            return this.enemies;
        }
    }

    /// <summary>
    /// Leaves out only untracked enemies; reserved enemies are still included here.
    /// </summary>
    public IEnumerable<Enemy> TrackedEnemies{
        get {
            return this.Enemies.Where(e => !e.Untracked);
        }
    }

    public List<Infection> Infections
    {
        get
        {
            if (infections == null)
            {
                infections = new List<Infection>();
            }
            return this.infections;
        }
    }

    /// <summary>
    /// Matches GetType() exactly, so a subclass of a requested type is not returned. Passing a type
    /// twice yields its enemies twice.
    /// </summary>
    public IEnumerable<Enemy> GetEnemiesOfType(params System.Type[] types)
    {
        IEnumerable<Enemy> allEnemiesOfTypes = new List<Enemy>();

        // Reads the field rather than Enemies, so an empty sequence comes back without creating
        // the list.
        if (enemies == null)
        {
            return allEnemiesOfTypes;
        }

        foreach (var type in types)
        {
            // Each lazy Where closure needs its own copy of the loop type, because the sequences
            // are only filtered after the loop ends.
            var comptype = type;
            var enemiesOfType = enemies.Where(x => x.GetType() == comptype && !x.IsReserved);
            allEnemiesOfTypes = allEnemiesOfTypes.Concat(enemiesOfType);
        }

        return allEnemiesOfTypes;
    }

    public IEnumerable<Enemy> GetEnemiesInNeighborhood(System.Type[] types, FlatHexPoint point)
    {
        var neighborhood = Singleton<GridDataContainer>.Instance.Grid.GetNeighbors(point);
        IEnumerable<Enemy> allEnemiesOfTypes = GetEnemiesOfType(types);
        return GetEnemiesInNeighborhood(allEnemiesOfTypes, neighborhood);

    }

    public IEnumerable<Enemy> GetEnemiesInNeighborHood(FlatHexPoint point)
    {

        var neighborhood = Singleton<GridDataContainer>.Instance.Grid.GetNeighbors(point);

        return GetEnemiesInNeighborhood(Enemies, neighborhood);
    }

    /// <summary>
    /// return all Enemies in the Neighborhood
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public IEnumerable<Enemy> GetEnemiesInNeighborhoodAllTypes(FlatHexPoint point)
    {
        var neighborhood = Singleton<GridDataContainer>.Instance.Grid.GetNeighbors(point);

        return GetEnemiesInNeighborhood(Enemies, neighborhood);
    }

    /// <summary>
    /// Uses exact type equality, so subclasses of excluded types are kept.
    /// </summary>
    public IEnumerable<Enemy> GetAllEnemiesBut(System.Type[] types)
    {
        return Enemies.Where(x => !types.Contains(x.GetType()) && !x.IsReserved);
    }

    /// <summary>
    /// Keeps non-null, unreserved enemies whose cell is in the given set; the enemy's own cell
    /// counts only if the set contains it.
    /// </summary>
    static IEnumerable<Enemy> GetEnemiesInNeighborhood(IEnumerable<Enemy> allEnemiesOfTypes, IEnumerable<FlatHexPoint> neighborhood)
    {
        return allEnemiesOfTypes.Where(enemy =>
            (enemy != null) &&
            neighborhood.Contains(enemy.MyFlatHexPoint) &&
            !enemy.IsReserved
        );
    }

    public IEnumerable<Enemy> GetEnemiesInCellExcludeTypes(System.Type[] types, FlatHexPoint point)
    {
        return GetEnemiesInCell(GetAllEnemiesBut(types), point);
    }

    /// <summary>
    /// Unlike the neighbourhood filter, this does not drop reserved enemies itself;
    /// GetEnemiesInCellExcludeTypes gets that from GetAllEnemiesBut.
    /// </summary>
    static IEnumerable<Enemy> GetEnemiesInCell(IEnumerable<Enemy> allEnemiesOfTypes, FlatHexPoint point)
    {
        return allEnemiesOfTypes.Where(enemy =>
            (enemy != null) &&
            (enemy.MyFlatHexPoint == point)
        );
    }

    /// <summary>
    /// Returns null for an empty input, and otherwise always takes the first enemy.
    /// </summary>
    Enemy CalculateClosestEnemy(IEnumerable<Enemy> enemiesInTheNeighborhood, FlatHexPoint myPosition)
    {
        var shortestDistance = 0f;
        Enemy closestEnemy = null;

        foreach (var enemy in enemiesInTheNeighborhood)
        {
            var distanceToEnemy = Vector2.Distance(enemy.transform.position.V3toV2(), Singleton<GridDataContainer>.Instance.Map[myPosition].V3toV2());

            // Example: distances 3.0 then 0.8 take the first enemy, then replace it with the
            // second and return at once, since 0.8 is under 1.1.
            if (distanceToEnemy < shortestDistance || closestEnemy == null)
            {
                closestEnemy = enemy;
                shortestDistance = distanceToEnemy;

                //enemy is always within cell, alwas return here
                if (shortestDistance < 1.1f)//values larger than 1.0 calculcated on lab to respect floating calc precission
                {
                    return closestEnemy;
                }
            }
        }

        return closestEnemy;
    }

    /// <summary>
    /// Measures world distance from each infection to the centre of the cell at myPosition and
    /// returns the nearest one's GameObject, or null if none qualify.
    /// </summary>
    public GameObject GetClosestInfection(FlatHexPoint myPosition, bool ignoreTargetedByNKCell)
    {
        var shortestDistance = 0f;
        GameObject closestInfection = null;

        foreach (var infection in this.Infections)
        {
            if (infection == null)
                continue;

            var distanceToEnemy = Vector2.Distance(infection.transform.position.V3toV2(), Singleton<GridDataContainer>.Instance.Map[myPosition].V3toV2());

            // A skipped targeted infection leaves closestInfection null, so the next infection is
            // accepted whatever its distance.
            if (distanceToEnemy < shortestDistance || closestInfection == null)
            {
                // When asked to, infections already targeted by an NK cell are passed over without
                // changing the best distance.
                if (ignoreTargetedByNKCell && infection.gameObject.GetComponent<Infection>().TargetedByNKCell)
                    continue;

                closestInfection = infection.gameObject;
                shortestDistance = distanceToEnemy;

                //enemy is always within cell, alwas return here
                if (shortestDistance < 1.1f)//values larger than 1.0 calculcated on lab to respect floating calc precission
                {
                    return closestInfection;
                }

            }
        }

        return closestInfection;
    }

    public void KillAllEnemies() {
        // Walking backwards keeps the indices that are left valid if an enemy leaves Enemies while
        // it is being damaged.
        for (int i = Enemies.Count - 1; i >= 0; i--)
        {
            var enemy = Enemies[i];
            var hs = enemy.GetComponent<HealthSystem>();
            // Deals one point more than full health, so it is enough even for an enemy at maximum
            // hitpoints.
            hs.DamageEnemy(hs.MaxHitpoints + 1.0f);
        }
    }

    public IEnumerable<Enemy> GetEnemiesInDoubleNeighborHood(System.Type[] types, FlatHexPoint point)
    {
        // Uses an extension on FlatHexPoint rather than the grid's neighbour query.
        var doubleNeighborhood = point.GetDoubleNeighborhood();
        return GetEnemiesInNeighborhood(GetEnemiesOfType(types), doubleNeighborhood);
    }

    public Enemy GetEnemyInNeighborhoodPrioritizeAntibodyOfType(System.Type[] types, FlatHexPoint point)
    {
        IEnumerable<Enemy> allEnemiesOfTypes = GetEnemiesOfType(types);
        return this.GetEnemyInNeighborhoodPrioritizeAntibody(point, allEnemiesOfTypes);
    }

    public Enemy GetEnemyInNeighborhoodPrioritizeAntibody(FlatHexPoint point)
    {
        return this.GetEnemyInNeighborhoodPrioritizeAntibody(point, this.Enemies);
    }

    /// <summary>
    /// return a enemy, wich is closer to the antibody, but not one of the given types
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public Enemy GetEnemyInNeighborhoodPrioritizeAntibodyButExclude(System.Type[] types, FlatHexPoint point)
    {
        IEnumerable<Enemy> allEnemiesOfTypes = GetAllEnemiesBut(types);
        return this.GetEnemyInNeighborhoodPrioritizeAntibody(point, allEnemiesOfTypes);
    }

    /// <summary>
    /// Picks the first enemy in list order that is marked by an antibody, or else the first
    /// neighbouring enemy, or returns null when none are nearby.
    /// </summary>
    Enemy GetEnemyInNeighborhoodPrioritizeAntibody(FlatHexPoint point, IEnumerable<Enemy> filteredEnemies)
    {
        var neighborhood = Singleton<GridDataContainer>.Instance.Grid.GetNeighbors(point);
        var enemiesInNeighborhoodOfType = GetEnemiesInNeighborhood(filteredEnemies, neighborhood);

        // The lazy query is enumerated again by each FirstOrDefault, so it is filtered again each
        // time.
        if (enemiesInNeighborhoodOfType.Any())
        {
            var enemyWithAntibody = enemiesInNeighborhoodOfType.FirstOrDefault(x => x.IsMarkedByAntibody);

            // The truthiness test relies on Enemy's conversion to bool.
            return enemyWithAntibody ? enemyWithAntibody : enemiesInNeighborhoodOfType.FirstOrDefault();
        }

        return null;
    }
}
