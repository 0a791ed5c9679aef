using Effects.Units;

using UnityEngine;

namespace Effects.Modifiers
{
    /// <summary>
    /// Component made for casting UnitEffects to Units. In many cases extending UnitAffectingModifier might be a good idea. This is quite a special use-case that is only used with the HardeningEffect.
    /// </summary>
    public class UnitEffectCaster : MonoBehaviour
    {
        public UnitEffect EffectPrefabToCast;

        /// <summary>
        /// Adds the effect without checking whether the target already has it. Callers such as
        /// HardenedFilter do that check.
        /// </summary>
        public void Cast(Unit target)
        {
            target.AddEffect(EffectPrefabToCast);
        }
    }
}
