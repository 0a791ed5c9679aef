/*
 * Command that unlocks a unit through the upgrade manager, passing Sync through, and completes
 * after one frame.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("iCommand/Conditions/UnlockAntidoteUnit")]
public class UnlockAntidoteUnit : ICommand
{
    public UnitNames UnitToUnlock;
    [Tooltip("If sync is set to true the unit will immediately save as unlocked. Could be useful in tutorials if you want to temporarily unlock a unit")]
    public bool Sync = true;

    public override IEnumerator ExecuteCommand()
    {
        UpgradeManager.Instance.UnlockUnit(UnitToUnlock, Sync);
        yield return null;
    }
}
