/*
 * Scales the affected unit's maximum hit points by a multiplier, adds a flat amount, then heals by
 * the matching gains so current health keeps pace.
 */
using Gamelogic.Grids;
using UnityEngine;

namespace Effects.Units.Modifiers
{
	/// <summary>
	/// Multiplies target unit's hit points.
	/// </summary>
	public class HealthBoost : UnitModifier
	{
		public float hitPointsMultiplier = 2.0f;
		public float hitPointsAddition;

		HealthSystem targetHealthSystem;

		protected override void OnActivate()
		{
			targetHealthSystem = AffectedUnit.HealthSystem;
			
			var oldHealth = targetHealthSystem.GetHealth();

			// Using multiplication
			targetHealthSystem.MaxHitpoints *= hitPointsMultiplier;

			// Using addition
			targetHealthSystem.MaxHitpoints += hitPointsAddition;

				// Example: health 30 of 50 with multiplier 2 and addition 10 gives a max of 110;
				// the heals of 30 and then 10 bring health to 70.
				targetHealthSystem.Heal(hitPointsMultiplier * oldHealth - oldHealth);

			//Heal hitpoints added:
			targetHealthSystem.Heal(hitPointsAddition);
		} 
        protected override void OnDeactivate()
        {
        }	
    }
}
