using UnityEngine;

namespace Effects.Modifiers
{ 
    /// <summary>
    /// Modifier that modifies DigestionRate. Filters units by DigestionModifier.Filter and modifies all units that pass the filter.
    /// </summary>
    public class DigestionModifier : UnitAffectingModifier
    { 
        public ModifierStat DigestionRateMultiplier;

        /// <summary>
        /// Units without a Digester are skipped. Values are read before and after only for the log.
        /// </summary>
        protected override void EventHandler(Unit unit)
        {
            var digester = unit.GetComponent<Digester>();
            if (digester != null)
            {
                var oldDR = digester.DigestionRate;
                if (DigestionRateMultiplier.Enabled)
                {
                    // Scales the base rate. With a multiplier of 1.5, a base of 2 becomes 3.
                    // Repeated events compound.
                    digester.DigestionRateBase *= DigestionRateMultiplier.Value;
                }

                Debug.Log("Digestion rate increased for " + unit.name + " from " + oldDR + " to " + digester.DigestionRate);
            }
        }
    }
}
