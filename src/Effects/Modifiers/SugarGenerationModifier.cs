using System;

using UnityEngine;

namespace Effects.Modifiers
{
    /// <summary>
    /// Modifier that modifies how quickly and how much a unit generates sugar. Filters units by SugarGenerationModifier.Filter and modifies all units that pass the filter.
    /// </summary>
    public class SugarGenerationModifier : UnitAffectingModifier
    {
        public ModifierStat SugarGenerationIntervalMultiplier;

        public ModifierStat SugarGenerationAmountMultiplier;

        protected override void EventHandler(Unit unit)
        {
            var generator = unit.GetComponent<SugarGenerator>();
            if (generator != null)
            {
                var oldInterval = generator.DripInterval;
                if (SugarGenerationIntervalMultiplier.Enabled)
                {
                    // Scales the base interval. A multiplier below 1 drips faster.
                    generator.BaseDripInterval *= SugarGenerationIntervalMultiplier.Value;
                }

                if (SugarGenerationAmountMultiplier.Enabled)
                {
                    // Adds the truncated value as a flat amount. 2.7 adds 2.
                    generator.SugarDripAmount += (int)SugarGenerationAmountMultiplier.Value;
                }

                Debug.Log("Sugar Generation rate increased for " + unit.name + " from " + oldInterval + " to " + generator.DripInterval);
            }
        }
    }
}
