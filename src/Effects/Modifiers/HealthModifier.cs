/*
 * On each hooked event, multiplies the max health of the unit that passed the filter by
 * HealthMultiplier.
 */
using System;

using UnityEngine;

namespace Effects.Modifiers
{
    /// <summary>
    /// Modifies the max health of a unit.
    /// </summary>
    public class HealthModifier : UnitAffectingModifier
    {
        public ModifierStat HealthMultiplier;

        protected override void EventHandler(Unit unit)
        {
            var oldMaxHealth = unit.HealthSystem.GetMaxHealth();
            // Scales the current maximum, so repeated events on one unit compound: 100 with 1.2
            // becomes 120, then 144.
            unit.HealthSystem.SetMaxHealth(unit.HealthSystem.GetMaxHealth() * HealthMultiplier.Value);

            Debug.Log("Increased Health for " + unit.name + " from " + oldMaxHealth + " to " + unit.HealthSystem.GetMaxHealth());
        }
    }
}
