using System;
using UnityEngine;

public static class PrefabAsserter
{
	/// <summary>
	/// True for a prefab asset: an object that is not part of the loaded scenes.
	/// </summary>
	public static bool IsPrefabOriginal(GameObject go)
	{
		return Array.IndexOf(UnityEngine.Object.FindObjectsOfType<GameObject>(), go) < 0;
	}
}
