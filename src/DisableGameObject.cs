/*
 * Command that deactivates the target and draws a red editor line to it when selected.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("iCommand/Commands/Disable GameObject")]
public class DisableGameObject : ICommand {
    public GameObject target;

    override public IEnumerator ExecuteCommand()
    {
        // activeSelf reads only the target's own flag, so a target hidden only by an inactive
        // parent does not trigger this warning.
        if(target.activeSelf == false) {
            Debug.Log("Disabling " + target.name + " but it's already disabled. Check logic?", gameObject);
        }
        target.SetActive(false);
        yield return null;
    }
    void OnDrawGizmosSelected(){
        Gizmos.color = Color.red;
        if(target != null){
            Gizmos.DrawLine(transform.position,target.transform.position);
        }
    }
}
