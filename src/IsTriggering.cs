/*
 * Condition whose IsMet is true while theOtherCollider's GameObject is inside this object's
 * trigger, tracked through Unity's trigger callbacks.
 */
using UnityEngine;

[AddComponentMenu("iCommand/Conditions/Is Triggering")]
[RequireComponent( typeof( Collider ) )]
public class IsTriggering : ICondition {


    public Collider theOtherCollider;
    private bool isColliding;

    protected void Start(){
        if(theOtherCollider == null){
            Debug.LogWarning("The other collider for this ontrigger was not set!", this);
            Destroy(this);
        }
    }

    protected void OnTriggerEnter(Collider other){
            // Matching is by GameObject, so any collider on that object sets the flag, not only
            // theOtherCollider itself.
            if(theOtherCollider.gameObject == other.gameObject){
                isColliding = true;
            }
    }

    protected void OnTriggerStay(Collider other){
            if(theOtherCollider.gameObject == other.gameObject){
                isColliding = true;
            }
    }

    /// <summary>
    /// Only an exit clears the flag; Stay sets it again on every physics step while the two
    /// overlap.
    /// </summary>
    protected void OnTriggerExit(Collider other){
        if(theOtherCollider.gameObject == other.gameObject){
            isColliding = false;
        }
    }

    override public bool IsMet(){
        return isColliding;
    }
}
