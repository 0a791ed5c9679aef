/*
 * Condition that is met when at least NumberRequired friendly units have a CellWall whose current
 * state identifier equals EnemyTypeToDetect; friendlies without a CellWall are filtered out first
 * and never count.
 */
using UnityEngine;
using System.Linq;

[AddComponentMenu("iCommand/Conditions/Friendlies in scene")]
public class FriendliesInScene : ICondition
{
    public UnitNames EnemyTypeToDetect;
    public int NumberRequired = 1;

    public override bool IsMet()
    {
        return FriendlyContainer.Instance.Friendlies.Where(unit => unit.GetComponent<CellWall>() != null).
            Where(unit => unit.GetComponent<CellWall>().CurrentState.Identifier == EnemyTypeToDetect).Count() >= NumberRequired;
    }
}
