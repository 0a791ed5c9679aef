/*
 * Base for the rules that end a level by winning or losing. An inheritor supplies IsRequirementMet
 * and sets ReasonConditionIsBlocked to say why it is not yet met, and ToString reports that
 * reason. ResetTimer marks the start of a delay, and TryTrigger ends the level only after that
 * delay has passed and the requirement holds. A Win condition kills all enemies before calling
 * WinGame, and any other type calls LoseGame.
 */
using UnityEngine;

namespace GameEndConditions
{
    /// <summary>
    /// Parent class.
    /// If timer is over and is requirement is met -> Game ends without any delay.
    /// </summary>
    public abstract class GameEndCondition
    {
        protected const string Unset = "No specific reason. Check logic!";
        protected const string ConditionMet = "Condition is met!";
        protected string ConditionName = "Unknown condition: ";

        /// <summary>
        /// Stays 0 until ResetTimer is called, so until then the delay counts from Time.time zero.
        /// </summary>
        float delayStartTime;
        string reasonBlocked = "No reason ever set (set in inheritors?)";

        public float DelayTimeDuration { get; private set; }
        public ConditionType Type { get; private set; }
        protected string ReasonConditionIsBlocked
        {
            get { return ConditionName + reasonBlocked; }
            set { reasonBlocked = value; }
        }

        public GameEndCondition(ConditionType type, float delayTimeDuration)
        {
            ConditionName = GetType().Name + ": "; //We can use reflection to always start with the name of the class - in case messages are different.
            DelayTimeDuration = delayTimeDuration;
            Type = type;
        }

        public void ResetTimer()
        {
            delayStartTime = Time.time;
        }

        public bool IsDelayTimeOver()
        {
            float delayTime = Time.time - delayStartTime;
            // Example: with a duration of 3 and a reset at 10, this returns false at 12.5 and true
            // from 13 on, because reaching the duration exactly counts as over.
            if (delayTime < DelayTimeDuration) { return false; }

            return true;
        }

        public bool TryTrigger()
        {
            if (IsDelayTimeOver() && IsRequirementMet())
            {
                if (Type == ConditionType.Win)
                {
                    EnemyContainer.Instance.KillAllEnemies();
                    CurrentLevelStateManager.Instance.WinGame();
                }
                else
                {
                    CurrentLevelStateManager.Instance.LoseGame();
                }
                return true;
            }
            return false;
        }

        public abstract bool IsRequirementMet();

        public override string ToString()
        {
            return ReasonConditionIsBlocked;
        }
    }
}
