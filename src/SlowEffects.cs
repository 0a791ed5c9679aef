/*
 * Shows a slowed state by toggling a particle object and by appending or removing a material on
 * each listed renderer.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SlowEffects {
  public Material SlowMat;
  public GameObject SlowParticles;
  public Renderer[] RenderersToSlow;

  public void Enable(){
    if (SlowParticles != null) SlowParticles.SetActive(true);
    if (SlowMat != null)
    {
      foreach (var renderer in RenderersToSlow)
      {
        // The check keeps repeated Enable calls from adding the material twice.
        if (!renderer.sharedMaterials.Contains(SlowMat))
        {
          var materials = new Material[renderer.sharedMaterials.Length + 1];
          renderer.sharedMaterials.CopyTo(materials, 0);
          materials[renderer.sharedMaterials.Length] = SlowMat;
          renderer.sharedMaterials = materials;
        }
      }
    }
  }

  public void Disable(){
    if (SlowParticles != null) SlowParticles.SetActive(false);
    if (SlowMat != null)
    {
      foreach (var renderer in RenderersToSlow)
      {
        // If SlowMat is in the last slot, the loop ends before reaching it, and that slot is
        // dropped.
        if (renderer.sharedMaterials.Contains(SlowMat))
        {
          var materials = new Material[renderer.sharedMaterials.Length - 1];
          var offset = 0;
          // Copies all but the first slot holding SlowMat and shifts later ones down; for example,
          // [A, Slow, B] becomes [A, B].
          for (int i = 0; i < materials.Length; i++)
          {
            if (renderer.sharedMaterials[i].Equals(SlowMat)) offset = 1;
            materials[i] = renderer.sharedMaterials[i + offset];
          }
          renderer.sharedMaterials = materials;
        }
      }
    }
  }
}
