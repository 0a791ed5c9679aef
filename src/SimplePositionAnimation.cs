/*
 * Offsets the object's position by three curves sampled at the time since start, on top of any
 * other movement. When the longest curve ends, it repeats or removes itself.
 */
using UnityEngine;

public class SimplePositionAnimation : MonoBehaviour
{
    public AnimationCurve AnimationX;
    public AnimationCurve AnimationY;
    public AnimationCurve AnimationZ;

    public bool Looping;
    float length;
    float startTime;

    Transform transform;
    Vector3 positionDelta;

    void Start()
    {
        startTime = Time.time;
        transform = GetComponent<Transform>();
        // The length is the latest final key time among the curves; an empty curve counts as 0.
        length = Mathf.Max(AnimationX.length < 1 ? 0 : AnimationX.keys[AnimationX.length - 1].time,
                           AnimationY.length < 1 ? 0 : AnimationY.keys[AnimationY.length - 1].time,
                           AnimationZ.length < 1 ? 0 : AnimationZ.keys[AnimationZ.length - 1].time);
        AnimationX.postWrapMode = WrapMode.ClampForever;
        AnimationY.postWrapMode = WrapMode.ClampForever;
        AnimationZ.postWrapMode = WrapMode.ClampForever;
    }

    void Update ()
    {
        // Removing last frame's offset before adding the new one keeps changes made elsewhere, and
        // it leaves the object at its base position when the component is destroyed.
        transform.position -= positionDelta;
        if(Time.time-startTime>length){
            if(Looping){
                startTime = Time.time;
            }else{
                Destroy(this);
                return;
            }
        }

        positionDelta = new Vector3(
            AnimationX.Evaluate(Time.time - startTime),
            AnimationY.Evaluate(Time.time - startTime),
            AnimationZ.Evaluate(Time.time - startTime));
        transform.position += positionDelta;
    }
}
