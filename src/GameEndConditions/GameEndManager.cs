/*
 * Decides when the game ends by polling registered end conditions: each TryToEndGame call picks a
 * met condition, makes it current, and raises OnGameEnded with its type once that condition's
 * TryTrigger returns true. Switching to a different non-null condition logs an analytics event and
 * resets that condition's timer, so a condition that stays current keeps its running timer across
 * calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameEndConditions
{
	public class GameEndManager
	{
		public delegate void GameEndedHandler(ConditionType type);

		public static event GameEndedHandler OnGameEnded = delegate
		{
		};

		private List<GameEndCondition> conditions = new List<GameEndCondition>();

		private GameEndCondition currentGameEndCondition;

		public void TryToEndGame()
		{
			GameEndCondition passingGameEndCondition = GetPassingGameEndCondition();
			SetCurrentGameEndCondition(passingGameEndCondition);
			if (currentGameEndCondition != null && currentGameEndCondition.TryTrigger())
			{
				if (OnGameEnded != null)
				{
					OnGameEnded(currentGameEndCondition.Type);
				}
				Debug.Log("Game ended with condition: " + currentGameEndCondition.GetType());
			}
		}

		public void AddCondition(GameEndCondition condition)
		{
			conditions.Add(condition);
			// Keeps the list ordered by Type, highest value first, so GetPassingGameEndCondition
			// checks higher-valued types before lower ones.
			conditions.Sort((GameEndCondition c1, GameEndCondition c2) => c2.Type.CompareTo(c1.Type));
		}

		private void SetCurrentGameEndCondition(GameEndCondition condition)
		{
			if (currentGameEndCondition != condition)
			{
				currentGameEndCondition = condition;
				if (currentGameEndCondition != null)
				{
					AntidoteAnalyticLogger.Log(AntidoteEventType.GameEndConditionMet);
					Debug.Log("About to end game: " + currentGameEndCondition.GetType());
					currentGameEndCondition.ResetTimer();
				}
			}
		}

		private GameEndCondition GetPassingGameEndCondition()
		{
			foreach (GameEndCondition condition in conditions)
			{
				if (!condition.IsRequirementMet())
				{
					continue;
				}
				if (currentGameEndCondition == null || condition == currentGameEndCondition)
				{
					return condition;
				}
				// A met condition that differs from the current one replaces it only when a Lose
				// displaces a Win; if nothing qualifies the method returns null, which clears the
				// current condition.
				if (condition.Type == ConditionType.Lose && currentGameEndCondition.Type == ConditionType.Win)
				{
					return condition;
				}
			}
			return null;
		}

		public override string ToString()
		{
			string text = string.Empty;
			foreach (GameEndCondition condition in conditions)
			{
				text = text + condition.ToString() + "\n";
			}
			return text;
		}
	}
}
