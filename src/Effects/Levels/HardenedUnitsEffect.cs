using Effects.Filters;
using Effects.Modifiers;

namespace Effects.Levels
{
    /// <summary>
    /// Hardens enemy units (i.e. gives them resistance towards mutagen) after they instantiate.
    /// </summary>
	public class HardenedUnitsEffect : LevelEffect
	{
		public HardenedFilter CastingFilter;

        public UnitEffectCaster Caster;
		
		/// <summary>
		/// Replaces the base activation, so Modifier components on this object are not activated.
		/// Only new enemies are hardened.
		/// </summary>
		public override void Activate()
		{
			EnemyInstantiator.OnEnemyInstantiated += HardenUnit;
		}

        /// <summary>
        /// Unsubscribes the same handler that Activate added. Calling Activate twice without this
        /// would harden each new enemy twice.
        /// </summary>
        public override void Deactivate()
        {
            EnemyInstantiator.OnEnemyInstantiated -= HardenUnit;
        }

        private void HardenUnit(Enemy unit)
        { 
            if (CastingFilter.TryPass(unit))
            {
                Caster.Cast(unit);
            }   
        }
	}
}
