using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Effects.Filters;
using Effects.Modifiers;
using Effects.Levels;

namespace Effects.Units
{
	/// <summary>
	/// Counts down HardeningDuration on one enemy while shading its material. When time is up and
	/// the enemy is free, it hardens every other enemy of the same class, type name and mutation
	/// strain that is not yet hardened, optionally adds a level effect that hardens such enemies
	/// spawned later, and then removes itself. Start fills CasterFilter from the affected enemy,
	/// and both the immediate casting and the level effect reuse those values.
	/// </summary>
	public class HardeningEffect : UnitEffect
	{
		public float HardeningDuration;

		[Tooltip("Filter of this Effect is controlled by the HardeningEffect. Changing filtering options won't do anything.")]
		public LevelEffect HardenedUnitsEffectPrefab;

		public Effects.Units.Modifiers.MaterialChanger HardeningVisualEffect;

		public UnitEffectCaster Caster;

        [Tooltip("This filter is controlled by the HardeningEffect. Changing filtering options won't do anything.")]
        public HardenedFilter CasterFilter;

        public bool HardenNewUnitsOfSameType = true;

        private ObdeliaTimer timer;

        private Material hardeningMat;

        private Enemy AffectedEnemy;

        private void Start()
        {
            AffectedEnemy = (Enemy)AffectedUnit;

            CasterFilter.FilterTypeName = AffectedEnemy.TypeName;
            // The strain comes from the Mutation on this object or a parent, so the effect must
            // sit under an enemy that has one.
            CasterFilter.FilterMutationStrainIdentifier = GetComponentInParent<Mutation>().CurrentMutation.StrainIdentifier;

            timer = ObdeliaTimer.StartGametimeTimer(HardeningDuration);

            hardeningMat = HardeningVisualEffect.HardeningMaterial;

            if (hardeningMat && HardeningVisualEffect.modifierRenderer)
            {
                // Masks the hardening material with the base texture of the first shared material
                // that has one.
                hardeningMat.SetTexture("_Mask", HardeningVisualEffect.modifierRenderer.sharedMaterials
                    .Where(x => x.HasProperty("_BaseTexture"))
                    .First()
                    .GetTexture("_BaseTexture"));
            }
        }

        private void Update()
        {
            if (hardeningMat)
            {
                // The cutoff falls from 1 to 0 as the timer runs; halfway through it is 0.5.
                hardeningMat.SetFloat("_Cutoff", 1f - timer.NormalizedProgress);    
            }

            // Hardening waits while the enemy is being eaten or held, even after the timer has
            // expired.
            if (timer != null && timer.TimerHasExpired && !AffectedEnemy.IsBeingEaten && !AffectedEnemy.Holder)
            {
                // Clearing the timer keeps this block from running again on later frames.
                timer = null;

                HardenCurrentUnits();

                HardenNewUnits();

                AffectedUnit.RemoveEffect(UnitEffectType.HardeningEffect);
            }
        }

        private void HardenCurrentUnits()
        {
            var targets = GetTargets();
            foreach (var target in targets)
            {
                // Removing their own hardening effects stops those units from running a second
                // countdown.
                target.RemoveEffect(UnitEffectType.HardeningEffect);
                Caster.Cast(target);
            }
        }

        private void HardenNewUnits()
        {
            if (HardenNewUnitsOfSameType)
            {
                // AddEffect runs this initializer before Activate, so the copied strain and type
                // are in place before the level effect subscribes.
                LevelEffectsManager.Instance.AddEffect(HardenedUnitsEffectPrefab, (effect) =>
                {
                    var newFilter = ((HardenedUnitsEffect)effect).CastingFilter;
                    newFilter.FilterMutationStrainIdentifier = CasterFilter.FilterMutationStrainIdentifier;
                    newFilter.FilterTypeName = CasterFilter.FilterTypeName;
                });
            }
        }

        private IEnumerable<Enemy> GetTargets()
        {
            // Matches on the exact runtime class, then CasterFilter drops units already hardened
            // or of another strain or type name.
            return EnemyContainer.Instance.GetEnemiesOfType(AffectedUnit.GetType()).Where(o => CasterFilter.TryPass(o));
        }
    }
}
