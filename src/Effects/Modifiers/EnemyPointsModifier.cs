using System;

using UnityEngine;

namespace Effects.Modifiers
{
    /// <summary> 
    /// Modifier that modifies the point amount a player gets from eating an enemy unit.
    /// </summary>
    public class EnemyPointsModifier : UnitAffectingModifier
    {
        public ModifierStat PointsMultiplier;
        
        protected override void EventHandler(Unit unit)
        {
            var enemy = (Enemy)unit;
            // Truncates toward zero. With a multiplier of 1.5, 5 points becomes 7.
            enemy.PointsValue = (int)(enemy.PointsValue * PointsMultiplier.Value);
        }
    }
}
