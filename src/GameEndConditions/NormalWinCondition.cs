/*
 * Decides when a level is won the normal way: all waves spawned first, then no survivors, leaving
 * in ReasonConditionIsBlocked why the check passed or failed.
 */
using System.Linq;

namespace GameEndConditions
{
	internal class NormalWinCondition : GameEndCondition
	{
		private const string WavesStillComing = "Not all waves are spawned yet";
		private const string EnemiesStillAlive = "Tracked enemies or infections are still alive";

		public NormalWinCondition(ConditionType type, float delaySeconds)
			: base(type, delaySeconds)
		{
		}

		/// <summary>
		/// Met once every wave is spawned and no tracked enemy or infection is left.
		/// </summary>
		public override bool IsRequirementMet()
		{
			// Cleared at the start of each check; every return below sets its own reason.
			ReasonConditionIsBlocked = Unset;
			if (!CurrentLevelStateManager.Instance.IsAllWavesSpawned())
			{
				ReasonConditionIsBlocked = WavesStillComing;
				return false;
			}
			// Infections count as well as tracked enemies, so a level is not won while an
			// infection stands.
			if (EnemyContainer.Instance.TrackedEnemies.Any() || EnemyContainer.Instance.Infections.Any())
			{
				ReasonConditionIsBlocked = EnemiesStillAlive;
				return false;
			}
			ReasonConditionIsBlocked = ConditionMet;
			return true;
		}
	}
}
