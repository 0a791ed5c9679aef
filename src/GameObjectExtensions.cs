/*
 * Adds helpers for finding components by interface type, invoking methods by delegate instead of a
 * name string, switching all renderers under an object, and measuring or moving hierarchy. The
 * interface lookups ask Unity for components of the type and filter with OfType into a new list;
 * the single-item forms take the first or the default.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
// ReSharper disable UnusedMemberInSuper.Global
// ReSharper disable UnusedMember.Global

public static class GameObjectExtensions
{
	#region GetIComponents

	/// <summary>
	/// An empty list when nothing matches, so GetIComponent then returns the default, null for an
	/// interface.
	/// </summary>
	public static List<InterfaceType> GetIComponents<InterfaceType>(this GameObject go)
	{
		return new List<InterfaceType> (go.GetComponents(typeof(InterfaceType)).OfType<InterfaceType>());
	}

	public static InterfaceType GetIComponent<InterfaceType>(this GameObject go)
	{
		return go.GetIComponents<InterfaceType>().FirstOrDefault();
	}

	#endregion

	#region GetIComponentsInChildren
	public static List<InterfaceType> GetIComponentsInChildren<InterfaceType>(this GameObject go)
	{
		return new List<InterfaceType> (go.GetComponentsInChildren(typeof(InterfaceType)).OfType<InterfaceType>());
	}
	
	public static InterfaceType GetIComponentInChildren<InterfaceType>(this GameObject go)
	{
		return go.GetIComponentsInChildren<InterfaceType>().FirstOrDefault();
	}

	#endregion

	#region invoke voodoo
	// This could be improved with reflection, but I can't get the MethodInfo to be accepted by Invoke
	public delegate void InvokeMethod();
	public static void TypeSafeInvoke(this MonoBehaviour behaviour, InvokeMethod invocation, float time)
	{
		// Only the method name is passed on, so the delegate's target is ignored and the method is
		// looked up on behaviour.
		behaviour.Invoke(invocation.Method.Name, time);
	}
	
	/// <summary>
	/// Same name-only lookup as TypeSafeInvoke; the first call comes after time seconds, then every
	/// repeatRate seconds.
	/// </summary>
	public static void TypeSafeInvokeRepeating(this MonoBehaviour behaviour, InvokeMethod invocation, float time, float repeatRate)
	{
		behaviour.InvokeRepeating(invocation.Method.Name, time, repeatRate);
	}
	
	public static void TypeSafeCancelInvoke(this MonoBehaviour behaviour, InvokeMethod invocation)
	{
		// Cancels pending Invoke and InvokeRepeating calls on behaviour that use this method's
		// name.
		behaviour.CancelInvoke(invocation.Method.Name);
	}
	#endregion
	
	#region renderer extensions
	public static void SetRenderers(this GameObject go, bool value)
	{
		// ToList forces the lazy Select to run, which is what actually sets each renderer; this
		// covers the object itself and its active children.
		go.GetComponentsInChildren<Renderer> ().Select (x => {
			x.enabled = value;
			return x;
		}).ToList ();
	}
	#endregion

	#region depth extensions
	/// <summary>
	/// Counts parents up to the root by recursion: a root gives 0, a child of a root gives 1.
	/// </summary>
	public static int AncestryDepth(Transform t){
		if(t.parent == null)
		{
			return 0;
		}
		return 1 + AncestryDepth(t.parent);
	}
	
	public static void TransferChildren(Transform from, Transform to)
	{
		Debug.LogError("Fix this before using it");
		// Children are copied out first because reparenting while iterating the transform would
		// change the set being enumerated.
		var children = new List<Transform>();
		foreach(Transform child in from)
		{
			children.Add(child);
		}
		foreach(Transform child in children)
		{
			child.parent = to;
		}
	}

	#endregion
}
