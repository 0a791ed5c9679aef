/*
 * Condition that is met when at least NumberRequired enemies of the chosen type are in
 * EnemyContainer; with the default of 1, a single match is enough.
 */
using UnityEngine;
using System.Linq;

[AddComponentMenu("iCommand/Conditions/Enemies in scene")]
public class EnemiesInScene : ICondition
{
    public EnemyUnitNames EnemyTypeToDetect;
    public int NumberRequired = 1;

    public override bool IsMet()
    {
        return EnemyContainer.Instance.Enemies.Where(enemy => enemy.TypeName == EnemyTypeToDetect).Count() >= NumberRequired;
    }
}
