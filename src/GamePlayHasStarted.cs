/*
 * Condition that latches true the first time the game manager announces gameplay start; an
 * announcement raised before Awake subscribes is not seen.
 */
using UnityEngine;

[AddComponentMenu("iCommand/Conditions/Gameplay has started")]
public class GamePlayHasStarted : ICondition
{
    private bool hasStarted;

    // Use this for initialization
    void Awake()
    {
        GameManager.Instance.OnGamePlayStarted += GameManager_OnGamePlayStarted;
    }

    public override bool IsMet()
    {
        return hasStarted;
    }

    void GameManager_OnGamePlayStarted()
    {
        hasStarted = true;
    }

    void OnDestroy()
    {
        GameManager.Instance.OnGamePlayStarted -= GameManager_OnGamePlayStarted;
    }
}
