/*
 * Scene-changing handlers for menu buttons: leaving for level select unpauses first, and
 * restarting either reloads directly or goes through the charge replay UI.
 */
using UnityEngine;

public class BaseMenuController : MonoBehaviour
{
    public void ChangeSceneToLevelSelect()
    {
        GameManager.Instance.GamePaused = false;
        GameManager.Instance.LoadLevelSelect();
    }

    public void RestartCurrentLevel()
    {
        // A restart is free only when a ChargeManager exists and has charges disabled; otherwise
        // it goes to ReplayChargeUI, and nothing happens if that is also absent.
        if (ChargeManager.Instance != null && ChargeManager.Instance.Disabled)
        {
            GameManager.Instance.GamePaused = false;
            GameManager.Instance.ReloadLevel();
        }
        else
        {
            if (ReplayChargeUI.Instance != null)
                ReplayChargeUI.Instance.TryToReplay();
        }
    }
}
