/*
 * Swells a skinned blob into a sphere and then bursts it. Setup adds a blend shape toward a
 * spherified copy of the renderer's mesh. Each unpaused frame raises the shape's weight and
 * jitters the object. At the end it spawns the death effect, shakes the main camera and removes
 * itself.
 */
using UnityEngine;

public class NeutrophilExplode: MonoBehaviour {
  private SkinnedMeshRenderer rend;

  private Mesh blobMesh;
  private float time = 0f;
  private float duration;
  private GameObject deathEffect;
  private float power = 4;
  private float shakeRange = 0.05f;
  private int blendShapeIndex;

  public void Setup(float duration = 1.0f, Material mat = null, GameObject deathEffect = null){
    rend = GetComponentInChildren<SkinnedMeshRenderer>();
    this.deathEffect = deathEffect;
    this.duration = duration;
    if(rend == null) {
      Debug.Log("No renderer found!");
      Destroy(this);
    }else{
      if(mat == null){
        mat = new Material(Shader.Find("Hidden/InternalErrorShader"));//debug stuff, this will happen if you don't specify the material
      }
      rend.material = mat;
      blobMesh = rend.sharedMesh.Copy().ScaleMesh(0.01f);
      // Equal limits put every vertex 0.5 from the center.
      Mesh sphereMesh = MorphMeshGenerator.Spherify(blobMesh.Copy(), 0.5f, 0.5f);
      // Blend shape deltas move each vertex and normal toward the spherified shape, and the frame
      // is full at weight 1, the most Update sets.
      blobMesh.AddBlendShapeFrame("blob", 1, blobMesh.vertices.VertexDeltas(sphereMesh.vertices), blobMesh.normals.VertexDeltas(sphereMesh.normals), null);
      rend.sharedMesh = blobMesh;

      blendShapeIndex = blobMesh.GetBlendShapeIndex("blob");
    }
  }

  void Update() {
    if(Time.timeScale > 0.01f){
      time += Time.deltaTime;
      // The weight is (time/duration)^4, so growth is slow and then sudden; with duration 1, half
      // a second gives 0.0625.
      rend.SetBlendShapeWeight(blendShapeIndex, Mathf.Pow(time/duration, power));
      transform.position += new Vector3(UnityEngine.Random.Range(-shakeRange,shakeRange),UnityEngine.Random.Range(-shakeRange,shakeRange),UnityEngine.Random.Range(-shakeRange,shakeRange));
      if(time>duration){
        if(deathEffect != null){
          Instantiate(deathEffect, transform.position, deathEffect.transform.rotation);
        }
        // The shake strength of 30 is raised to the 1/1.08 power on every 0.05-second bump, after
        // a 0.2-second wait.
        Camera.main.gameObject.AddComponent<CameraShake>().Setup(Camera.main.transform, 30, 1.08f, 0.05f, 0.2f);
        Destroy(this);
      }
    }
  }
}
