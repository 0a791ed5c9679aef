/*
 * Command that plays the default clip of an Animation component and ends one frame later, without
 * waiting for the clip; when selected, it draws a red editor line to the animated object.
 */
using System.Collections;
using UnityEngine;


[AddComponentMenu("iCommand/Commands/Start Animation")]
public class StartAnimation : ICommand {
    public Animation objectToAnimate;
    override public IEnumerator ExecuteCommand()
    {
        // Only warns and ends, without playing anything.
        if(objectToAnimate == null) {
            Debug.LogWarning("Animation not set", this.gameObject);
            yield break;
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
