/*
 * Command that destroys the target GameObject; Unity carries out Destroy at the end of the frame.
 * When selected, it draws a red editor line to the target.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("iCommand/Commands/Destroy GameObject")]
public class DestroyGameObject : ICommand {
    public GameObject target;

    override public IEnumerator ExecuteCommand()
    {
        Destroy(target);
        yield return null;
    }
    void OnDrawGizmosSelected(){
        Gizmos.color = Color.red;
        if(target != null){
            Gizmos.DrawLine(transform.position,target.transform.position);
        }
    }
}
