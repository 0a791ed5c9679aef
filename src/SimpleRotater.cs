using UnityEngine;

// just a simple component to make rays, shields, and star slowly rotate
public class SimpleRotater : MonoBehaviour {
    public Vector3 eulerSpeeds;
    private Transform tr;
    public bool randomizeStart;
    // Use this for initialization
    void Start(){
      tr = transform;
      if(randomizeStart){
        // The random fraction of one second's rotation puts multiple rotaters out of phase.
        tr.Rotate(eulerSpeeds * Random.Range(0f, 1f));
      }
    }

    // Update is called once per frame
    void Update () {
        tr.Rotate(eulerSpeeds * Time.deltaTime);
    }
}
