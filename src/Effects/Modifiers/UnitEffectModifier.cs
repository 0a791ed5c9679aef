using Effects.Units;

namespace Effects.Modifiers
{
    /// <summary>
    /// Adds the defined unit effect to all the units that pass the filter.
    /// </summary>
    public class UnitEffectModifier : UnitAffectingModifier
    {
        public UnitEffect Effect;
        

        /// <summary>
        /// Every unit that passes gets another AddEffect call. Duplicates are handled inside
        /// AddEffect.
        /// </summary>
        protected override void EventHandler(Unit unit)
        {
            unit.AddEffect(Effect);
            
        }
    }
}
