using System;

using UnityEngine;

namespace Effects.Modifiers
{
    /// <summary>
    /// Modifier that modifies most kinds of damage enemy units deal. Filters units by EnemyDamageModifier.Filter and modifies all units that pass the filter.
    /// </summary>
    public class EnemyDamageModifier : UnitAffectingModifier
    {
        public ModifierStat DamageMultiplier;

        protected override void EventHandler(Unit unit)
        {
            // The Filter has to let through only enemies, or this cast throws.
            var enemy = (Enemy)unit;
            // Only these three enemy types are scaled. Other Enemy subclasses are left unchanged.
            if (enemy is Toxin)
            {
                MultiplyDamage(ref ((Toxin)enemy).Damage);
            }
            else if (enemy is Bacteria)
            {
                MultiplyDamage(ref ((Bacteria)enemy).Damage);
            }
            else if (enemy is Virus)
            {
                MultiplyDamage(ref ((Virus)enemy).DamageDone);
            }
        }

        /// <summary>
        /// The field is passed by ref so the subtype's own field is scaled in place.
        /// </summary>
        private void MultiplyDamage(ref float damageField)
        {
            damageField *= DamageMultiplier.Value;
        }
    }
}
