using System.Linq;
using UnityEngine;

public class NeutrophilStationAnimation : MonoBehaviour {

  public float Strength = 0.1f;
  public float MinSpeed = 0.5f;
  public float MaxSpeed = 1.5f;
  public bool ShrinkOnly;
  public Transform Rig;
  public Transform[] Exclude;

  private float[] speeds;
  private Transform[] bones;

  void Start() {

    if(Rig == null){
      Rig = this.transform;
    }
    var tr = this.transform;
    // Gathers every child transform except the rig holder itself and anything listed in Exclude.
    bones = Rig.GetComponentsInChildren<Transform>().Where(x => !x.Equals(tr) && !Exclude.Contains(x)).ToArray();//some of these aren't bones, like the particle effect attached to the chest
    Exclude = null;//For some reason the array of excluded transforms is not being destroyed automatically

    speeds = new float[bones.Length];//theres probably a better way to do this, but no idea what it is

    for (int i = 0; i < speeds.Length; i++) {
      // Each transform gets its own speed, so they wobble out of step.
      speeds[i] = Random.Range(MinSpeed,MaxSpeed);
    }
  }

  void Update() {
    if(ShrinkOnly){
      for (int i = 0; i < bones.Length; i++) {
        // With ShrinkOnly, y scale stays within [1 - Strength, 1]. Otherwise it swings within [1 -
        // Strength, 1 + Strength]. The speed-based time offset also shifts each phase.
        bones[i].localScale = new Vector3(1,1-Mathf.Abs(Mathf.Sin((Time.time + speeds[i] * 310.2f)*speeds[i])*Strength),1);
      }
    }else{
      for (int i = 0; i < bones.Length; i++) {
        bones[i].localScale = new Vector3(1,1+Mathf.Sin((Time.time + speeds[i] * 310.2f)*speeds[i])*Strength,1);
      }
    }
  }
}
