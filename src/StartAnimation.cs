using System.Collections;
using UnityEngine;


[AddComponentMenu("iCommand/Commands/Start Animation")]
public class StartAnimation : ICommand {
    public Animation objectToAnimate;
    override public IEnumerator ExecuteCommand()
    {
        // Only warns; the Play call below still runs.
        if(objectToAnimate == null) {
            Debug.LogWarning("Animation not set", this.gameObject);
        }
        objectToAnimate.Play();
        yield return null;
    }
    void OnDrawGizmosSelected(){
        Gizmos.color = Color.red;
        if(objectToAnimate != null){
            Gizmos.DrawLine(transform.position,objectToAnimate.transform.position);
        }
    }
}
