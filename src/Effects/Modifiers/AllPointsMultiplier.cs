/*
 * Scales score gains through ScoreTracker's OnScoreAdding hook, which passes the amount by
 * reference so the handler can change it in place.
 */
using UnityEngine;

namespace Effects.Modifiers
{ 
    /// <summary>
    /// Multiplies all points that the player gains.
    /// </summary>
    public class AllPointsMultiplier : Modifier
    {
        public ModifierStat PointsMultiplier; 

        protected override void OnDeactivate()
        {
            if (Singleton<ScoreTracker>.HasInstance)
            {
                Singleton<ScoreTracker>.Instance.OnScoreAdding -= Instance_OnScoreAdding;
            }
        }

        protected override void OnActivate()
        {
            Singleton<ScoreTracker>.Instance.OnScoreAdding += Instance_OnScoreAdding;
        }

        private void Instance_OnScoreAdding(ref float amount)
        {
            // Only positive amounts are scaled: with a value of 1.5, 10 becomes 15 while -5 stays
            // -5.
            amount *= amount > 0 ? PointsMultiplier.Value : 1;
        }
    }

    
}
