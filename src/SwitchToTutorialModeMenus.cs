/*
 * Command that switches tutorial mode. With Invert false it hides the in-game overlay and sets the
 * tutorial flag; with Invert true it shows the overlay and clears the flag.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("iCommand/Conditions/Switch to tutorial mode menus")]
public class SwitchToTutorialModeMenus : ICommand
{
    [Tooltip("If true, the menus will be switched back to NOT tutorial mode")]
    public bool Invert;

    public override IEnumerator ExecuteCommand()
    {
        MenuController.Instance.InGameOverlay.SetActive(Invert);
        GameManager.Instance.InTutorial = !Invert;
        yield return null;
    }
}
