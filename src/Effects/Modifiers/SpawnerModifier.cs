/*
 * On activation, walks every spawner of the current level and rewrites, in place, each spawn
 * pattern whose enemy passes the EnemyTypeFilter. It scales the enemy count, spawn interval and
 * wave start time by whichever stats are enabled, and can swap the spawned enemy prefab.
 * Deactivation only logs, so the rewritten patterns keep their values, and activating again scales
 * them again.
 */
using UnityEngine;

namespace Effects.Modifiers
{
    /// <summary>
    /// Modifies Spawner objects (already existing in a level) in many ways. For example, multiplies their spawn amounts or magnifies their spawning times. Filters spawners by EnemyTypeFilter.
    /// </summary>
    public class SpawnerModifier : Modifier
    {
        public Filters.EnemyTypeFilter Filter;

        /// <summary>
        /// Each stat is created with a name and a percent-change unit; only stats marked Enabled
        /// are applied.
        /// </summary>
        public ModifierStat AmountMultiplier = new ModifierStat("Amount", ValueUnit.PercentChange);

        public ModifierStat SpawnIntervalMultiplier = new ModifierStat("Spawning Interval", ValueUnit.PercentChange);

        public ModifierStat WaveDelayMultiplier = new ModifierStat("Wave Delay", ValueUnit.PercentChange);

        /// <summary>
        /// Leave empty to not change the spawned enemy type.
        /// </summary>
        [Tooltip("Leave empty to not change the spawned enemy type.")]
        public Enemy Replacement;

        protected override void OnActivate()
        {
            Debug.Log("Enabling spawner modifier");
            var spawners = CurrentLevelStateManager.Instance.Spawners;
            foreach (var spawner in spawners)
            {
                foreach (var pattern in spawner.SpawnPatterns)
                {
                    if (IsMatchingSpawnPattern(pattern))
                    {
                        ApplySpawnerModifications(pattern);
                    }
                }
            }
        }

        protected override void OnDeactivate()
        {
            Debug.Log("Disabling spawner modifier");
        }

        private bool IsMatchingSpawnPattern(EnemySpawnPattern pattern)
        {
            // The filter sees the enemy the pattern spawns before any replacement, so matching is
            // by the original type.
            return Filter.TryPass(pattern.EnemyToSpawn);
        }

        private void ApplySpawnerModifications(EnemySpawnPattern pattern)
        {
            int oldAmount = pattern.HowManyEnemiesTotal;

            if (AmountMultiplier.Enabled)
            {
                // Rounds up so the count never drops through truncation: 5 enemies at 1.3 gives
                // 6.5, stored as 7.
                pattern.HowManyEnemiesTotal = Mathf.CeilToInt(pattern.HowManyEnemiesTotal * AmountMultiplier.Value);
            }

            if (SpawnIntervalMultiplier.Enabled)
            {
                pattern.SpawnInterval *= SpawnIntervalMultiplier.Value;
            }

            if (WaveDelayMultiplier.Enabled)
            {
                pattern.WaveStartTime *= WaveDelayMultiplier.Value;
            }

            if (Replacement != null)
            {
                // After replacement, the pattern spawns this prefab for its whole count.
                pattern.EnemyToSpawn = Replacement;
            }

            Debug.Log(pattern.EnemyToSpawn.TypeName + " in " + pattern.name + " from " + oldAmount + " to "  + pattern.HowManyEnemiesTotal);
        }
    }
}
