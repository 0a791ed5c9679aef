/*
 * Kills one randomly chosen friendly unit each time a game-time timer of RandomDeathInterval
 * expires. Activation starts the timer and Update restarts it on each expiry.
 */
using UnityEngine;

namespace Effects.Modifiers
{
    /// <summary>
    /// Could be applied as an upgrade effect.
    /// Kills a random friendly unit every interval in RandomDeathInterval.
    /// </summary>
    public class RandomDeaths : Modifier
    {
        public ModifierStat RandomDeathInterval;


        private ObdeliaTimer timer;

        protected override void OnDeactivate()
        {
        }

        protected override void OnActivate()
        {
            ResetTimer();
        }

        private void Update()
        {
            if (IsEnabled && timer.TimerHasExpired)
            {
                // Restarting before the kill keeps the period fixed, and the timer restarts even
                // when there is nothing to kill.
                ResetTimer();
                KillRandomFriendly();
            }
        }

        private void ResetTimer()
        {
            timer = ObdeliaTimer.StartGametimeTimer(RandomDeathInterval.Value);
        }

        private void KillRandomFriendly()
        {
            var friendlies = FriendlyContainer.Instance.Friendlies;

            if (friendlies.Count > 0)
            {
                // The integer overload excludes the upper bound, so with 4 friendlies the index is
                // 0 to 3.
                int random = Random.Range(0, friendlies.Count);
                
                            
                var friendly = friendlies[random];
                friendly.HealthSystem.InstakillFriendly();
                Debug.Log("Killed a friendly");
            }
            else
            {
                Debug.Log("No friendlies to kill this time.");
            }
            
        }
    }
}
