using UnityEngine;

namespace Effects.Units
{
    /// <summary>
    /// Effect enum types that target units can have.
    /// </summary>
    public enum UnitEffectType
    {
        None,
        Damage,
        Infection,
        Burning,
        Armor,
        HardeningEffect,
        HardenedEffect
    }

    public class UnitEffect : Effect<UnitEffectType>
    {
        /// <summary>
        /// Resolved from the parent hierarchy on every read.
        /// </summary>
        public Unit AffectedUnit { get { return GetComponentInParent<Unit>(); } }
    }
}
