using UnityEngine;

public static class ToolClass
{
	/// <summary>
	/// The ground-plane part of a world position: (x, z).
	/// </summary>
	public static Vector2 V3toV2(this Vector3 v)
	{
		return new Vector2(v.x, v.z);
	}
}
