using System;
using UnityEngine;

//Emulating c++ union for the purpose of getting meshes that are instantiated and can be modified without influencing the underlying models.

/// <summary>
/// For the purpose of using SharedMesh data with blendshapes for animations
/// </summary>
[Serializable]
public class RenderableMeshContainer{

  /// <summary>
  /// Exactly one of skm and mf is set, depending on which implicit conversion built this container.
  /// </summary>
  [SerializeField] private SkinnedMeshRenderer skm;
  [SerializeField] private MeshFilter mf;

  private RenderableMeshContainer(SkinnedMeshRenderer skinnedMeshRenderer){
    skm = skinnedMeshRenderer;
    mf = null;
  }
  private RenderableMeshContainer(MeshFilter meshFilter){
    mf = meshFilter;
    skm = null;
  }

  /// <summary>
  /// The getter returns a new instantiated copy every time, so edits reach the renderer only when
  /// assigned back through the setter.
  /// </summary>
  public Mesh mesh{
    get{
      if(skm == null){
          return GameObject.Instantiate(mf.mesh);
      }else{
          return GameObject.Instantiate(skm.sharedMesh);
      }
    }
    set{
      if(skm == null){
          mf.mesh = value;
      }else{
          skm.sharedMesh = value;
      }
    }
  }

  /// <summary>
  /// This also returns a copy, not the shared asset itself. A skinned renderer uses its sharedMesh
  /// for both properties.
  /// </summary>
  public Mesh sharedMesh{
    get{
      if(skm == null){
          return GameObject.Instantiate(mf.sharedMesh);
      }else{
          return GameObject.Instantiate(skm.sharedMesh);
      }
    }
    set{
      if(skm == null){
          mf.sharedMesh = value;
      }else{
          skm.sharedMesh = value;
      }
    }
  }

  public static implicit operator RenderableMeshContainer(SkinnedMeshRenderer s){
      return new RenderableMeshContainer(s);
  }
  public static implicit operator RenderableMeshContainer(MeshFilter m){
      return new RenderableMeshContainer(m);
  }
}
