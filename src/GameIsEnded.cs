/*
 * Condition that becomes met once the game-end event reports the chosen end type, and then stays
 * met; it subscribes in Awake and unsubscribes when destroyed.
 */
using GameEndConditions;
using UnityEngine;

[AddComponentMenu("iCommand/Conditions/Game is ended")]
public class GameIsEnded : ICondition
{
    public GameEndConditions.ConditionType EndTypeToDetect;

    private bool hasOccured;

    private void Awake()
    {
        GameEndManager.OnGameEnded += OnGameEnd;
    }

    public override bool IsMet()
    {
        return hasOccured;
    }

    private void OnGameEnd(GameEndConditions.ConditionType type)
    {
        if(type == EndTypeToDetect)
        {
            hasOccured = true;
        }
    }

    private void OnDestroy()
    {
        GameEndManager.OnGameEnded -= OnGameEnd;
    }
}
