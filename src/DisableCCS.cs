/*
 * Command that turns off a ConditionCommandSystem; if it targets its own system, the commands
 * after it in the current run still execute.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("iCommand/Commands/Disable CCS")]
public class DisableCCS : ICommand {
    public ConditionCommandSystem ccs;

    override  public IEnumerator ExecuteCommand()
    {
        ccs.DisableCCS();
        yield return null;
    }
    void OnDrawGizmosSelected(){
        Gizmos.color = Color.red;
        if(ccs != null){
            Gizmos.DrawLine(transform.position,ccs.transform.position);
        }

    }
}
