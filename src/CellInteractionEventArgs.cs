using System;
using UnityEngine;

/// <summary>
/// A press or a release on the board: the object whose collider the pointer hit, the world point hit and the game
/// time of the input.
/// </summary>
public class CellInteractionEventArgs : EventArgs
{
	public GameObject HitObject;
	public Vector3 HitPoint;
	public float Time;
}
