using System.Linq;
using UnityEngine;

/// <summary>
/// Helpers for building morph and blob shapes out of meshes.
/// </summary>
public static class MeshExtensions
{
	/// <summary>
	/// An independent copy with all of the mesh's data, blend shapes included, so editing it leaves
	/// the shared asset alone.
	/// </summary>
	public static Mesh Copy(this Mesh mesh)
	{
		return Object.Instantiate(mesh);
	}

	/// <summary>
	/// Scales every vertex about the mesh origin, in place, and returns the same mesh.
	/// </summary>
	public static Mesh ScaleMesh(this Mesh mesh, float factor)
	{
		mesh.vertices = mesh.vertices.Select(v => v * factor).ToArray();
		mesh.RecalculateBounds();
		return mesh;
	}

	/// <summary>
	/// The mean of the vertex positions.
	/// </summary>
	public static Vector3 AverageCenter(this Mesh mesh)
	{
		Vector3 sum = Vector3.zero;
		foreach (Vector3 v in mesh.vertices)
		{
			sum += v;
		}
		return sum / mesh.vertexCount;
	}

	/// <summary>
	/// Per-element offsets to[i] - from[i], as blend shape frames take them.
	/// </summary>
	public static Vector3[] VertexDeltas(this Vector3[] from, Vector3[] to)
	{
		return from.Select((v, i) => to[i] - v).ToArray();
	}
}
