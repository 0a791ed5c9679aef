using System;
using UnityEngine;

/// <summary>
/// Tells the board's listeners when the pointer goes down on the board and when it is released, with what it hits.
/// </summary>
public class InputShouter : MonoBehaviour
{
	public static event Action<CellInteractionEventArgs> OnMouseDown = delegate { };
	public static event Action<CellInteractionEventArgs> OnMouseUp = delegate { };

	/// <summary>
	/// A press counts only on something the pointer hits; a release is always told, so held placements end.
	/// </summary>
	private void Update()
	{
		RaycastHit hit;
		bool hitSomething = StemCellToolKit.RayCastHit(Input.mousePosition, out hit);
		CellInteractionEventArgs args = new CellInteractionEventArgs
		{
			HitObject = hitSomething ? hit.collider.gameObject : null,
			HitPoint = hit.point,
			Time = Time.time
		};

		if (Input.GetMouseButtonDown(0) && hitSomething)
		{
			OnMouseDown(args);
		}
		if (Input.GetMouseButtonUp(0))
		{
			OnMouseUp(args);
		}
	}
}
