/*
 * Builds a mesh that keeps the source's triangles, UVs and vertex order but takes each vertex
 * position from the target. Both meshes are first pushed onto spherical shells around their
 * centers. Each source vertex is then paired with the target vertex nearest to it on those shells.
 * The output copies the unspherified target position at each paired index. Spherify can also be
 * called on its own to clamp a mesh's vertices into a shell.
 */
using System;
using System.Linq;
using UnityEngine;

public static class MorphMeshGenerator {
  //suppose submesh 0 is used? equal vertice counts and has blendshape
  private struct V1V3Pair{
    public int vertex;
    public int[] fakeTri;
    public Vector2 baryc;
    public V1V3Pair(int vertex, int tv1, int tv2, int tv3, Mesh m1, Mesh m2){
      this.vertex = vertex;
      this.fakeTri = new int[]{tv1, tv2, tv3};
      this.baryc = calcBaryc(m1.vertices[vertex], m2.vertices[tv1], m2.vertices[tv2], m2.vertices[tv3]);
    }
    private static Vector2 calcBaryc(Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4){
      float n = 1/(Mathf.Pow(Vector3.Distance(v1,v2),2)+Mathf.Pow(Vector3.Distance(v1,v3),2)+Mathf.Pow(Vector3.Distance(v1,v4),2));
      float x = n * Mathf.Pow(Vector3.Distance(v1,v2),2);
      float y = n * Mathf.Pow(Vector3.Distance(v1,v3),2);
      return new Vector2(x,y);
    }
  }

  private const float power = 2f;

  public static Mesh CreateMorphMesh(Mesh source, Mesh target){
    // Spherify overwrites the vertices of the mesh it is given, so it works on the results of
    // Copy; pairing uses the shell positions, while Morph reads positions from the unchanged
    // target.
    return Morph(Pair(Spherify(source.Copy()),Spherify(target.Copy())), source, target); //preserve source's ordering to allow overlaying.
  }

  /// <summary>
  /// Returns, for each m1 vertex, the index of the closest m2 vertex. Each m1 vertex sorts all of
  /// m2, so the cost grows with the product of the two counts. Where equal positions repeat,
  /// IndexOf gives the lowest index.
  /// </summary>
  private static int[] Pair(Mesh m1, Mesh m2){
    int[] pairs = new int[m1.vertexCount];
    for(int v = 0; v < m1.vertexCount; v++){
      pairs[v] = Array.IndexOf(m2.vertices, m2.vertices.OrderBy(x => Vector3.Distance(m1.vertices[v], x)).FirstOrDefault() );
    }
    return pairs;
  }

  private static V1V3Pair[] Pair3(Mesh m1, Mesh m2){
    V1V3Pair[] pairs = new V1V3Pair[m1.vertexCount];
    var m2Distinct = m2.vertices.Distinct().ToArray();
    for(int v = 0; v<m1.vertexCount;v++){
      Vector3 vert = m1.vertices[v];
      var pts = m2Distinct.OrderBy(x => Vector3.Distance(vert, x)).Take(3).ToArray();
      int[] ps = new int[3];
      for(int i = 0; i < pts.Length; i++){
        int p = 0;
        do{
          p++;

          if(m2.vertices[p].Equals(pts[i])) break;
        }while(p < m2.vertexCount-1);
        ps[i] = p;
      }
      pairs[v] = new V1V3Pair(v, ps[0], ps[1], ps[2], m1, m2);
    }
    return pairs;
  }

  private static Mesh Morph3(V1V3Pair[] pairs, Mesh source, Mesh target){
    Mesh mesh = new Mesh();
    Vector3[] vertices = new Vector3[pairs.Length];
    for(int v = 0; v < pairs.Length; v++){
        vertices[v] = (target.vertices[pairs[v].fakeTri[0]]) * pairs[v].baryc.x + (target.vertices[pairs[v].fakeTri[1]]) * pairs[v].baryc.y + (target.vertices[pairs[v].fakeTri[2]]) * (1f - (pairs[v].baryc.x + pairs[v].baryc.y));
    }
    mesh.vertices = vertices;
    mesh.triangles = source.triangles;
    mesh.RecalculateNormals();
    mesh.uv = source.uv;
    mesh.uv2 = source.uv2;
    mesh.RecalculateBounds();
    return mesh;
  }
  /// <summary>
  /// The output has one vertex per pair and reuses the source triangles, which stay valid because
  /// pairs is in source vertex order; several source vertices may land on the same target point.
  /// </summary>
  private static Mesh Morph(int[] pairs, Mesh source, Mesh target){
    Mesh mesh = new Mesh();
    Vector3[] vertices = new Vector3[pairs.Length];

    Vector3[] tv = target.vertices;

    for(int v = 0; v < vertices.Length; v++){
      vertices[v] = tv[pairs[v]];
    }

    mesh.vertices = vertices;
    mesh.triangles = source.triangles;
    mesh.RecalculateNormals();
    mesh.uv = source.uv;
    mesh.uv2 = source.uv2;
    mesh.RecalculateBounds();
    return mesh;
  }

  /// <summary>
  /// Changes the given mesh in place and also returns it.
  /// </summary>
  public static Mesh Spherify(Mesh mesh, Vector3 center, float maxDist, float minDist){
    Vector3[] vertices = new Vector3[mesh.vertexCount];
    Vector3[] tv = mesh.vertices;

    for (int i = 0; i < mesh.vertexCount; i++){
      vertices[i] = center - tv[i];
      // The vertex keeps its direction from the center, with its distance clamped to [minDist,
      // maxDist]. For example, distance 2 with (1, 0.6) becomes 1, and distance 0.3 becomes 0.6.
      vertices[i] = center - vertices[i].normalized*Mathf.Clamp(vertices[i].magnitude, minDist,maxDist);
    }
    mesh.vertices = vertices;
    mesh.RecalculateNormals();

    return mesh;
  }

  public static Mesh Spherify(Mesh mesh, float maxDist, float minDist){
    return Spherify(mesh, mesh.AverageCenter(), maxDist, minDist);
  }

  public static Mesh Spherify(Mesh mesh){
    return Spherify(mesh, mesh.AverageCenter(), 1, 0.6f);
  }
}
