/*
 * Condition whose IsMet reports whether other was closer than distanceThatIsNear at the last
 * Update; if other is missing, Start removes the component.
 */
using UnityEngine;

[AddComponentMenu("iCommand/Conditions/Is Near")]
public class IsNear : ICondition {
    public GameObject other;
    public float distanceThatIsNear;
    private  bool isMet;

    void Start(){
        if(other == null){
            Debug.LogWarning("Other not set of this isnear", this);
            Destroy(this);
        }
    }

    void Update(){
        // The comparison is strict: at a distance of exactly 2 with a threshold of 2, isMet is
        // false.
        if(Vector3.Distance(other.transform.position, this.transform.position) < distanceThatIsNear){
            isMet = true;
        } else {
            isMet = false;
        }
    }

    override public bool IsMet(){
        return isMet;
    }

    void OnDrawGizmosSelected(){
        Color c = Color.green;
        c.a = 0.5f;
        Gizmos.color = c;
        Gizmos.DrawSphere(transform.position, distanceThatIsNear);
    }

}
