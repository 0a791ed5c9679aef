using System;
using Effects.Modifiers;

using UnityEngine;

namespace Effects.Modifiers
{ 
    /// <summary>
    /// Modifier that modifies the movement speed of enemies. Filters units by EnemySpeedModifier.Filter and modifies all units that pass the filter.
    /// </summary>
    public class EnemySpeedModifier : UnitAffectingModifier
    { 
        public ModifierStat SpeedMultiplier;

        protected override void EventHandler(Unit unit)
        { 
            // The Filter has to let through only enemies, or this cast throws. The multiplier is
            // applied to OriginalSpeed, so the change persists on that unit.
            var enemy = (Enemy)unit;
            enemy.OriginalSpeed *= SpeedMultiplier.Value;
        } 
    } 
}
