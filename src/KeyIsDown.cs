/*
 * Condition met while key, or altKey unless altKey is None, is held.
 */
using UnityEngine;

[AddComponentMenu("iCommand/Conditions/Key Is Down")]
public class KeyIsDown : ICondition {
    public KeyCode key = KeyCode.Return;
    public KeyCode altKey = KeyCode.KeypadEnter;
    public bool allowAndroidNearnessOverride = false;
    private bool isOnAndroid = true;

    override public bool IsMet() {
        // && binds tighter than ||, and isOnAndroid never changes from true, so enabling
        // allowAndroidNearnessOverride makes IsMet always true.
        if(allowAndroidNearnessOverride && isOnAndroid || Input.GetKey(key) || (altKey != KeyCode.None && Input.GetKey(altKey))){
            return true;
        }
        return false;
    }
}
