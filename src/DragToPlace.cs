/*
 * Lets the player drag a cell wall from the stem cell onto the hex grid. A press on the stem cell
 * registers with Placer, and focus is kept only when the returned package is not waiting for a
 * cell wall. While focused, Update raycasts the cursor each frame and moves the package's dummy
 * and the ghost cell. On release, a drag over a valid cell places the wall; anything else calls
 * FinishSpawning on the dummy and plays the invalid sound.
 */
using UnityEngine;
using Gamelogic.Grids;
using GamelogicExtra;

/// <summary>
/// The cell is placed by holding the left mouse button down, and dragging it along the land to the desited spot.
/// </summary>
public class DragToPlace : StemCellUI {


	[Tooltip("Any movement less that this will prevent the cell placement.")]
	public float MinimumDragDuration;
	[Tooltip("If you drag this far, the cell wall can be placed.")]
	public float SignificantDragDistanceInches;

	private float cellWallSelectedTime;
	private Vector3 cellWallSelectPoint;

    private FlatHexPoint? currentCursorPosition;

    private bool focusOnMe;

    Package package;

    protected override void Activate(CellInteractionEventArgs args)
    {
        //not me, can't rotate or place cells OR UpgradeGUI is actively preventing mouse hit logic on stem cell.
        if (args.HitObject != StemCell.CurrentStemCell || Singleton<UpgradeGUI>.Instance.IsActive || focusOnMe)
        {
            return;
        }

        package = Placer.RegisterCellWallPlacementMethod(this);
        // When the package is waiting for a cell wall it is deregistered at once. The earlier
        // return on focusOnMe keeps a second press from registering again.
        focusOnMe = !package.WaitingForCellWall;
        if (!focusOnMe) {
            Placer.DeRegisterCellWallPlacementMethod(package);
        }


        cellWallSelectedTime = args.Time;
        cellWallSelectPoint = Input.mousePosition;
    }

    protected override void Deactivate(CellInteractionEventArgs args)
    {
        if (!focusOnMe) {
            return;
        }

        // currentCursorPosition is null when the last raycast missed, and MoveGhostCell may have
        // snapped it, so the wall goes where the ghost was shown.
        if (IsDrag && currentCursorPosition.HasValue && StemCellToolKit.IsValidPlacementLocation(currentCursorPosition.Value))
		{
			Placer.PlaceCellWall(currentCursorPosition.Value);
            package.CurrentDummyCellScript.Solidify();
		}
		else
		{
			package.CurrentDummyCellScript.FinishSpawning();
			Placer.PlayInvalidPlacementSound();
		}

        GhostCell.SetActive(false);

        focusOnMe = false;

		Placer.DeRegisterCellWallPlacementMethod(package);

    }

	private void Update() {
        if (focusOnMe) {
			currentCursorPosition = DetermineHit();
		}
    }

	private FlatHexPoint? DetermineHit()
	{
		Vector3 checkFor = Input.mousePosition;
		if (PlatformConstants.IsTouch) {
			// Raises the probe by the fingertip size in pixels (0.3 in at 200 dpi is 60 px), so
			// the checked spot sits above the finger.
			checkFor += new Vector3(0, PlatformConstants.FingetipSizeInches * Screen.dpi, 0);
		}
		RaycastHit hit;
        if (!StemCellToolKit.RayCastHit(checkFor, out hit)) {
            return null;
        }

		package.CurrentDummyCellScript.transform.position = GhostCell.transform.position;

        package.CurrentDummyCellScript.transform.position = hit.point - Camera.main.transform.forward * 5;

        FlatHexPoint point = StemCellToolKit.HexPointCoordinate(hit.point);

		MoveGhostCell(ref point, hit.point);

        return point;
	}



   


    #region DragInput methods - WINDOWS
    /// <summary>
    /// True once the press is held past MinimumDragDuration or the pointer has moved more than
    /// SignificantDragDistanceInches times dpi pixels; 0.25 in at 96 dpi is 24 px.
    /// </summary>
    protected bool IsDrag {
        get {
            bool timeBased = Time.time > cellWallSelectedTime + MinimumDragDuration;
			return timeBased || Vector3.Distance(cellWallSelectPoint, Input.mousePosition) > SignificantDragDistanceInches * Screen.dpi;
        }
    }
    #endregion

	#region
	public void MoveGhostCell(ref FlatHexPoint point, Vector3 hitPoint) {
		if (StemCellToolKit.IsValidPlacementLocation(point))
		{
            GhostCell.SetActive(true);

            Vector3 pos = new Vector3(Singleton<GridDataContainer>.Instance.Map [point].x, 0.4f, Singleton<GridDataContainer>.Instance.Map [point].z);
            GhostCell.transform.position = pos;
        }
		else if (!Neighborhood.Contains(point) && IsDrag) {
            //try to find closest valid cell to this one if the cursor is not reticent.

            FlatHexPoint? closestCell = StemCellToolKit.GetClosestValidCell(hitPoint, GetClosestValidCellInDoubleNeighborhood);
            if (closestCell != null) {
                GhostCell.SetActive(true);
                Vector3 pos = new Vector3(Singleton<GridDataContainer>.Instance.Map[closestCell.Value].x, 0.4f, Singleton<GridDataContainer>.Instance.Map[closestCell.Value].z);
                GhostCell.transform.position = pos;
                point = closestCell.Value;
            } else  {
                GhostCell.SetActive(false);
            }
			
		}
		else {
            GhostCell.SetActive(false);
		}
	}
    #endregion
}
