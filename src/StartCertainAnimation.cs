/*
 * Command that adds a clip to the target's Animation component and blends it in, then waits the
 * clip's length, so a blocking system pauses until the clip ends.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("iCommand/Commands/Start Certain Animation")]
public class StartCertainAnimation : ICommand {
    public GameObject objectToAnimate;
    public AnimationClip animationclip;

    override public IEnumerator ExecuteCommand()
    {
        if(objectToAnimate == null) {
            Debug.LogWarning("Animation not set");
            yield break;
        }

        objectToAnimate.GetComponent<Animation>().AddClip(animationclip, animationclip.name);
        // wrapMode is set on the whole Animation component, not only this clip, and layer 1 places
        // the clip above clips on layer 0.
        objectToAnimate.GetComponent<Animation>().wrapMode = WrapMode.Once;
        objectToAnimate.GetComponent<Animation>()[animationclip.name].layer = 1;
        objectToAnimate.GetComponent<Animation>().Blend(animationclip.name);
        yield return new WaitForSeconds(animationclip.length);
    }
    void OnDrawGizmosSelected(){
        Gizmos.color = Color.red;
        if(objectToAnimate != null){
            Gizmos.DrawLine(transform.position,objectToAnimate.transform.position);
        }
    }
}
