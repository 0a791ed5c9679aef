/*
 * Condition that is met when the level currently selected in LevelManager is marked completed.
 */
using UnityEngine;

[AddComponentMenu("iCommand/Conditions/Current level is completed")]
public class CurrentLevelIsCompleted : ICondition
{
    public override bool IsMet()
    {
        return LevelManager.Instance.CurrentlySelectedLevel.Completed;
    }
}
