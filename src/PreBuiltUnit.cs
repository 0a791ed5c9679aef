using Gamelogic.Grids;
using UnityEngine;

/// <summary>
///   This component should be added to objects
///   that represent units that are suppose to
///   be pre-built without the player's
///   input.
/// </summary>
public class PreBuiltUnit : MonoBehaviour
{
	#region Editor
	public GameObject CellWallPrefab;
    public Mesh PreviewMesh;
	public UnitNames UnitType;
	#endregion

	// Cell wall spawned.
	private CellWall cellWallInstance;

	/// <summary>
	/// Draws the preview mesh at this object's position so the pre-built unit is visible in the
	/// scene view before play.
	/// </summary>
	private void OnDrawGizmos()
	{
		Gizmos.DrawWireMesh(PreviewMesh, transform.position);
	}

	public void ComeIntoExistence()
	{
		// This method should be called
		// at the end of the banner fly in.
		PlaceCellWall();
		// No wall was placed on an invalid hex, so there is nothing to upgrade.
		if (UnitType != UnitNames.CellWall && cellWallInstance != null)
		{
			// Upgrades go through Invoke rather than a direct call, so the freshly spawned wall's
			// components get a chance to initialise first.
			this.TypeSafeInvoke(Upgrade, 0f);
		}
	}

	public void Remove()
	{
		// This method should be called
		// when the player wants to remove
		// the cell.
		if (cellWallInstance)
		{
			Destroy(cellWallInstance.gameObject);
		}
	}

	/// <summary>
	/// Spawns a wall on the hex under this object, registers it as a friendly and updates the floor
	/// grid and path stamp; an invalid cell logs an error and spawns nothing.
	/// </summary>
	private void PlaceCellWall()
	{
		FlatHexPoint cell = transform.position.HexPointCoordinate();
		if (!cell.IsValidPlacementLocation())
		{
			Debug.LogError("Prebuilt cell is in an invalid location", this);
			return;
		}
		// Snaps to the grid cell's centre instead of the raw transform position, at a fixed height
		// of 0.5.
		var worldTarget = new Vector3(GridDataContainer.Instance.Map[cell].x, 0.5f, GridDataContainer.Instance.Map[cell].z);
		var placedCellWall = Instantiate(CellWallPrefab, worldTarget, Quaternion.identity);
		cellWallInstance = placedCellWall.GetComponent<CellWall>();

		FriendlyContainer.Instance.Friendlies.Add(placedCellWall.GetComponent<FriendlyUnit>());

		// All placed walls share one parent object, created on first use if the scene lacks it.
		var parentObject = GameObject.Find("CellWallParent");
		if (parentObject == null)
		{
			parentObject = new GameObject("CellWallParent");
		}

		placedCellWall.transform.parent = parentObject.transform;

		GridDataContainer.Instance.UpdateFloorCell(cell, placedCellWall, null, placedCellWall.GetComponent<FriendlyUnit>().Weight, true);
		// Must follow the floor update so path consumers see the new blocking weight.
		UpdateStamp.PathChanged(cell);
	}

	/// <summary>
	/// Applies the saved upgrade for this unit type without charging the player.
	/// </summary>
	private void Upgrade()
	{
		var upgradeForType = UpgradeManager.Instance.SavedUpgradeTree.Find(x => x.Identifier == UnitType);
		cellWallInstance.UpgradeNoCost(upgradeForType);
	}
}
