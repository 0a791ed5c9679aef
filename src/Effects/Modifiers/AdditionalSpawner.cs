/*
 * While active, spawns copies of the Unit prefab at the level's main spawner on a repeating
 * game-time timer. Activation records the position and starts the timer, Update spawns and
 * restarts it on expiry, and deactivation drops the timer so Update stops.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace Effects.Modifiers
{
    public class AdditionalSpawner : Modifier
    {
        public Enemy Unit;

        public ModifierStat SpawnInterval;

        private Vector3 spawnPosition;

        private ObdeliaTimer timer;

        
        protected override void OnActivate()
        {
            DetermineSpawnPosition();
            StartSpawning();
        }

        protected override void OnDeactivate()
        {
            StopSpawning();
        }

        private void Update()
        {
            // A null timer means spawning is stopped, so this check is what makes OnDeactivate
            // take effect.
            if (IsEnabled && timer != null && timer.TimerHasExpired)
            {
                Spawn(Unit, spawnPosition);
                StartSpawning();
            }
        }

        private void DetermineSpawnPosition()
        {
            var mainSpawner = CurrentLevelStateManager.Instance.GetSpawner();
            // The position is read once at activation, so a spawner that moves later does not
            // change where these units appear.
            spawnPosition = mainSpawner.transform.position;
        }

        private void StartSpawning()
        {
            timer = ObdeliaTimer.StartGametimeTimer(SpawnInterval.Value);
        }

        private void StopSpawning()
        {
            timer = null;
        }

        private void Spawn(Enemy unit, Vector3 position)
        {
            EnemyInstantiator.InstantiateEnemy(unit, position, 0, true);
        }
    }
}
