/*
 * Base for the stem cell's input handlers. Start hooks the static mouse down and mouse up events
 * to the virtual Activate and Deactivate, which inheritors override. It also caches the
 * CellWallPlacer, stores the cell's own hex plus its neighbours, and hides the ghost cell.
 */
using Gamelogic.Grids;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StemCellUI : MonoBehaviour
{
	protected CellWallPlacer Placer;
	public GameObject GhostCell;
	protected Enlargen GhostCellEnlargen;
	protected List<FlatHexPoint> Neighborhood;

	public bool GetClosestValidCellInDoubleNeighborhood;

	// Use this for initialization
	private void Start()
	{
		InputShouter.OnMouseDown += Activate;
		InputShouter.OnMouseUp += Deactivate;
		Placer = GetComponent<CellWallPlacer>();
		Neighborhood = Singleton<GridDataContainer>.Instance.Grid.GetNeighbors(Singleton<GridDataContainer>.Instance.Map[gameObject.transform.position]).ToList();
		Neighborhood.Add(Singleton<GridDataContainer>.Instance.Map[gameObject.transform.position]);

		if (GhostCell == null)
		{
			// Returning here leaves GhostCellEnlargen null while the input events stay subscribed.
			Debug.LogError($"GhostCell not set", this);
			return;
		}
		GhostCellEnlargen = GhostCell.GetComponent<Enlargen>();
		GhostCell.SetActive(false);
	}

	protected virtual void Activate(CellInteractionEventArgs args)
	{
	}

	protected virtual void Deactivate(CellInteractionEventArgs args)
	{
	}

	private void OnDestroy()
	{
		InputShouter.OnMouseDown -= Activate;
		InputShouter.OnMouseUp -= Deactivate;
	}
}
