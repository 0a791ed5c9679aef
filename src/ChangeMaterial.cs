/*
 * Command that swaps the material on the target's Renderer, then ends one frame later; when
 * selected in the editor, it draws a red line to the target.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("iCommand/Commands/Change Material")]
public class ChangeMaterial : ICommand {
    public GameObject target;
    public Material NewMaterial;

    override public IEnumerator ExecuteCommand()
    {
        target.GetComponent<Renderer>().material = NewMaterial;
        yield return null;
    }
    void OnDrawGizmosSelected(){
        Gizmos.color = Color.red;
        if(target != null){
            Gizmos.DrawLine(transform.position,target.transform.position);
        }
    }
}
