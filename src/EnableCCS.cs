/*
 * Command that switches a ConditionCommandSystem on, so one system's run can start the polling of
 * another.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("iCommand/Commands/Enable CCS")]
public class EnableCCS : ICommand {
    public ConditionCommandSystem ccs;

    override  public IEnumerator ExecuteCommand()
    {
        ccs.EnableCCS();
        yield return null;
    }
    void OnDrawGizmosSelected(){
        Gizmos.color = Color.red;
        if(ccs != null){
            Gizmos.DrawLine(transform.position,ccs.transform.position);
        }

    }
}
