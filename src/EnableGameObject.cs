/*
 * Command that activates the target and draws a red editor line to it when selected.
 */
using System.Collections;
using UnityEngine;


[AddComponentMenu("iCommand/Commands/Enable GameObject")]
public class EnableGameObject : ICommand {
    public GameObject target;

    override public IEnumerator ExecuteCommand()
    {
        // activeInHierarchy also needs active parents, so under an inactive parent no warning is
        // logged and the target stays hidden after SetActive.
        if(target.activeInHierarchy) {
            Debug.Log("Enabling " + target.name + " but it's already enabled. Check logic?", target);
        }
        target.SetActive(true);
        yield return null;
    }
    void OnDrawGizmosSelected(){
        Gizmos.color = Color.red;
        if(target != null){
            Gizmos.DrawLine(transform.position,target.transform.position);
        }
    }
}
