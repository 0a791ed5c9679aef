/*
 * On each hooked event, spawns Amount copies of EnemyPrefab where the passing unit stood, one
 * every 0.35 seconds.
 */
using System;
using Effects.Modifiers;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

namespace Effects.Modifiers
{ 
    public class SpawningModifier : UnitAffectingModifier
    {
        public Enemy EnemyPrefab;

        public ModifierStat Amount;

        protected override void EventHandler(Unit unit)
        {
			// The position is captured now, so later spawns stay at this point even if the unit
			// moves or is destroyed.
			StartCoroutine(Spawn(unit.transform.position));
        }

        private IEnumerator Spawn(Vector3 position)
		{
			// Amount is truncated, so a value of 2.9 spawns 2.
			for (int i = 0; i < (int)Amount.Value; i++)
			{
				EnemyInstantiator.InstantiateEnemy(EnemyPrefab, position, 0);

                yield return new WaitForSeconds(0.35f);
			}

            yield return null;
		}
    }
}
