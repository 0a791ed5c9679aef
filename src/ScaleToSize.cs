/*
 * Scales the transform from its starting scale by a curve over duration seconds, then removes
 * itself.
 */
using UnityEngine;

public class ScaleToSize : MonoBehaviour {
  public AnimationCurve size;
  public float duration;
  private float time;
  public Transform tr;

  private Vector3 originalScale;
  public ScaleToSize(AnimationCurve size, float duration){
    this.size = size;
    this.duration = duration;
  }
   public ScaleToSize(float startSize, float targetSize, float duration){
     size = new AnimationCurve(new Keyframe(0, startSize), new Keyframe(1, targetSize));
     this.duration = duration;
   }

  void Start(){
    if(tr == null) {
        tr = GetComponent<Transform>();
    }
    if(tr == null) {
        Destroy(this);
    }
    time = duration;
    originalScale = tr.localScale;
  }

  void Update(){
    time -= Time.deltaTime;
    // The curve input runs from 0 to 1 as time counts down; with duration 2, after 0.5 seconds it
    // samples at 0.25.
    tr.localScale = originalScale*size.Evaluate(1-time/duration);
    if(time<=0)Destroy(this);
  }
}
