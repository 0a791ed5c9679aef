using UnityEngine;

/// <summary>
/// Shakes the transform around a stored rest position, one bump every elasticity seconds, until
/// strength decays to about 1.
/// </summary>
public class CameraShake : MonoBehaviour {
  [HideInInspector]public Vector3 originalPosition;//store the original position for the purpose of returning to it after the shake is done
  private Transform tr;//store the transform
  public float strength;//movement intensity
  public float direction;//direction of the shake
  public float dampen;//by how much the shake should dampen since it starts at max strength
  public float elasticity;//the length of a single bump of shake
  public float delay;//optional delay to wait before shaking
  private float bounceTime;//time elapsed since last bounce
  public CameraShake(Transform camera, float strength, float dampen, float elasticity, float delay = 0){// a parametrized constructor to avoid having to set attributes and initialize
    this.strength = strength;
    this.tr = camera;
    this.dampen = dampen;
    this.elasticity = elasticity;
    this.delay = delay;
    bool foundOtherShake = false;
    foreach (CameraShake shake in gameObject.GetComponents<CameraShake>()) {// Find other, still active CameraShake instances, to retain the original position of them all (since if a shake originates while another one is running, the original position would be that of the one that's already shaking).
      if(shake != this && shake != null){
        originalPosition = gameObject.GetComponent<CameraShake>().originalPosition;
        foundOtherShake = true;
        break;
      }
    }
    if(!foundOtherShake){
      originalPosition = tr.position;
    }
  }
  public CameraShake(Transform camera, float strength) : this(camera, strength, 1.5f, 0.5f, 0) {
  }

  public void Setup(Transform camera, float strength, float dampen, float elasticity, float delay = 0){// sets the attributes and initializes in one call
      this.strength = strength;
      this.tr = camera;
      this.dampen = dampen;
      this.elasticity = elasticity;
      this.delay = delay;
      bool foundOtherShake = false;
      // More than 8 shakes on one object means this one removes itself at once.
      if(gameObject.GetComponents<CameraShake>().Length>8){//Limit the amount of shakes at once to 8, to avoid unneeded insantaneous shakes from framerate lags.
        Destroy(this);
        return;
      }
      // The rest position is copied from an existing shake, so stacked shakes all return to the
      // same unshaken point.
      foreach (CameraShake shake in gameObject.GetComponents<CameraShake>()) {// Find other, still active CameraShake instances, to retain the original position of them all (since if a shake originates while another one is running, the original position would be that of the one that's already shaking).
        if(shake != this && shake != null){
          originalPosition = gameObject.GetComponent<CameraShake>().originalPosition;
          foundOtherShake = true;
          break;
        }
      }
      if(!foundOtherShake){
        originalPosition = tr.position;
      }
    }

  void Start () {
      if(tr == null) {
          tr = GetComponent<Transform>();
      }
      if(tr == null) {
          Destroy(this);
      }
      if(delay > 0.01f){
        direction = Random.Range(0f, 360f);//give the camera a random direction to start with
        Bounce();
      }
  }

  void Update () {
      if(delay < 0.01f){//do the shaking only if there is no 'delay'
          // The offset factor is (elasticity^2 - (bounceTime - elasticity/2)^2) * (strength - 1),
          // applied along world x and the camera's up. At the start of a bump with elasticity 0.05
          // it is 0.001875 * (strength - 1).
          tr.position = new Vector3(
            (originalPosition.x + (-Mathf.Pow(bounceTime-0.5f*elasticity,2)+Mathf.Pow(elasticity,2))*(strength-1)*Mathf.Sin(direction*Mathf.PI/180)),
            (originalPosition.y),
            (originalPosition.z))+tr.up*
            ((-Mathf.Pow(bounceTime-0.5f*elasticity,2)+Mathf.Pow(elasticity,2))*(strength-1))*Mathf.Cos(direction*Mathf.PI/180);
          bounceTime -= Time.deltaTime;
          if(bounceTime <= 0){
              // Raising strength to the power 1/dampen pulls it toward 1 when dampen > 1. For
              // example, 30 with dampen 1.08 gives about 23.3.
              strength = Mathf.Pow(strength, 1/dampen);
              Bounce();
          }
      }else{
        delay -= Time.deltaTime;
      }
      // At strength near 1 the (strength - 1) factor is about zero, so the camera snaps back to
      // rest and the shake ends.
      if(strength < 1.001f){
          tr.position = originalPosition;
          Destroy(this);
      }
  }
  void Bounce(){//a single bump in the shaking
      bounceTime = elasticity;
      // Each bump turns 100 to 140 degrees from the last one, so the shake zigzags instead of
      // drifting one way.
      direction += UnityEngine.Random.Range(100f,140f);
  }
}
