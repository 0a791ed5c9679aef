/*
 * Lose condition that is met only when the current stem cell's HealthSystem reports it dead,
 * storing the blocking or met reason in ReasonConditionIsBlocked.
 */
namespace GameEndConditions
{
	internal class NormalLoseCondition : GameEndCondition
	{
		private const string BelieveMeIAmStillAlive = "Stem cell is still alive";

		public NormalLoseCondition(ConditionType type, float timeoutDuration)
			: base(type, timeoutDuration)
		{
		}

		public override bool IsRequirementMet()
		{
			ReasonConditionIsBlocked = Unset;
			if (!StemCell.CurrentStemCell.GetComponent<HealthSystem>().IsDead())
			{
				ReasonConditionIsBlocked = BelieveMeIAmStillAlive;
				return false;
			}
			ReasonConditionIsBlocked = ConditionMet;
			return true;
		}
	}
}
