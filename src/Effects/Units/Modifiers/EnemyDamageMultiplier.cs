/*
 * On activation, matches the affected enemy's type name against toxin, the listed bacteria and the
 * listed viruses. It then multiplies that subclass's damage field in place. Other types are left
 * unchanged, and deactivation does not undo the change.
 */
using System.Linq;
using UnityEngine;
using Effects.Units.Modifiers;

namespace Effects.Units.Modifiers
{
	/// <summary>
	/// Multiplies enemy unit's damage output.
	/// </summary>
	public class EnemyDamageMultiplier : UnitModifier
	{
		public  float DamageMultiplier;
		protected override void OnActivate()
		{
			var enemyUnit = AffectedUnit as Enemy;

			var baterialUnitNames = new [] 
			{							
				EnemyUnitNames.AeromonasHydrophila, EnemyUnitNames.Cholera, EnemyUnitNames.ClostridiumTetani, EnemyUnitNames.Mycobacterium,
				EnemyUnitNames.Salmonella, EnemyUnitNames.TheKingBacteria, EnemyUnitNames.Gefilus
			};
			var virusUnitNames = new [] 
			{
				EnemyUnitNames.VirusCold, EnemyUnitNames.VirusEbola, EnemyUnitNames.VirusFlu
			};
			
			// Check for toxin unit 
			if (enemyUnit.TypeName == EnemyUnitNames.Toxin) {
				var toxinUnit = (Toxin)enemyUnit;
				// The cast depends on the type name matching the subclass. Passing the field by
				// ref writes the product back: damage 1 with multiplier 1.5 becomes 1.5, and a
				// second activation makes it 2.25.
				MultiplyDamage (ref toxinUnit.Damage);
			}
			else if (baterialUnitNames.Contains(enemyUnit.TypeName))
			{
				var bacteria = (Bacteria)enemyUnit;
				MultiplyDamage(ref bacteria.Damage);			
			}
			else if (virusUnitNames.Contains(enemyUnit.TypeName))
			{
				var virus = (Virus)enemyUnit;
				MultiplyDamage(ref virus.DamageDone);			
			}
		} 
        void MultiplyDamage(ref float damage) {
			damage *= DamageMultiplier;	
			Debug.Log("Just multiplied damage to: " + damage + "(multiplier: " + DamageMultiplier + ")");
        } 
        protected override void OnDeactivate()
        {
        }	
    }
}
