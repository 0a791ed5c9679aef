/*
 * Places a cell wall where the player presses. A press on a valid hex registers with the
 * CellWallPlacer for a package, marks the hex as being built on and grows a ghost cell there over
 * the wait time. When growth ends, TimeOver places the wall if the dummy cell has reached the
 * base. Releasing first finishes the dummy's spawn if the ghost has stopped growing. In every case
 * TapToPlaceCancel clears the state, hides the ghost and deregisters the package.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TapToPlace : StemCellUI
{
	public float TapToPlaceConfirmTime;

	private bool focusOnMe = false;
	private Vector3 tapToPlaceSpawnPosition;
	private Package package;
	private bool waitingSpawn;
	private float waitTime;

	protected override void Activate(CellInteractionEventArgs args)
	{
		// Presses on the stem cell, on item or protein drops, over UI elements, or while the
		// upgrade GUI is open are ignored.
		if (args.HitObject == StemCell.CurrentStemCell || args.HitObject.GetComponent<ItemDrop>() != null || args.HitObject.GetComponent<ProteinDrop>() != null || EventSystem.current.IsPointerOverGameObject() || Singleton<UpgradeGUI>.Instance.IsActive)
		{
			return;
		}

		// Only one placement runs at a time.
		if (focusOnMe) 
		{ 
			return; 
		}

		tapToPlaceSpawnPosition = args.HitPoint;
		if (!StemCellToolKit.IsValidPlacementLocation(StemCellToolKit.HexPointCoordinate(tapToPlaceSpawnPosition)))
		{
			return;
		}

		package = Placer.RegisterCellWallPlacementMethod(this);
		if (package == null)
		{
			return;
		}

		focusOnMe = true;
		// The longer of the two times is used: a package wait of 0.5 and a confirm time of 1.2
		// give 1.2.
		waitTime = Mathf.Max(package.WaitTime, TapToPlaceConfirmTime);

		StartCellWallCounter(tapToPlaceSpawnPosition);
		waitingSpawn = true;
	}

	protected override void Deactivate(CellInteractionEventArgs args)
	{
		if (!focusOnMe || !waitingSpawn) { return; }

		if (!GhostCellEnlargen.IsEnlargening)
		{
			package.CurrentDummyCellScript.FinishSpawning();
		}

		TapToPlaceCancel();
	}

	public void ActivateGhostCellAt(Vector3 pos, float tapToPlaceConfirmTime)
	{
		if (GhostCell.activeSelf) { return; }
		
		GhostCell.SetActive(true);

		GhostCell.transform.position = pos;
		GhostCellEnlargen.StartEnlargening(waitTime, TimeOver);
	}

	public void StartCellWallCounter(Vector3 pos)
	{
		var hexCoords = StemCellToolKit.HexPointCoordinate(pos);
		Singleton<GridDataContainer>.Instance.Grid[hexCoords].IsBeingBuiltOn = true;
		// The ghost goes to the map position of the stored spawn hex, with y set to 0.
		var hexcell = new Vector3(Singleton<GridDataContainer>.Instance.Map[StemCellToolKit.HexPointCoordinate(tapToPlaceSpawnPosition)].x, 0,
			Singleton<GridDataContainer>.Instance.Map[StemCellToolKit.HexPointCoordinate(tapToPlaceSpawnPosition)].z);
		ActivateGhostCellAt(hexcell, TapToPlaceConfirmTime);
	}

	public void TryToPlaceCellWallAt(Vector3 pos)
	{
		var spawnFlatHexPoint = StemCellToolKit.HexPointCoordinate(tapToPlaceSpawnPosition);
		var endFlatHexPoint = StemCellToolKit.HexPointCoordinate(pos);

		// Validity is checked again because the hex may have become blocked during the wait.
		if (spawnFlatHexPoint == endFlatHexPoint && CanPlaceCellWallAt(tapToPlaceSpawnPosition))
		{
			package.CurrentDummyCellScript.SlurpAway();

			package.CurrentDummyCellScript.transform.position = GhostCell.transform.position;

			package.CurrentDummyCellScript.Solidify();
			Placer.PlaceCellWall(spawnFlatHexPoint);
		}
		else
		{
			package.CurrentDummyCellScript.FinishSpawning();
		}

		TapToPlaceCancel();
	}

	private bool CanPlaceCellWallAt(Vector3 pos)
	{
		return !Singleton<UpgradeGUI>.Instance.IsActive && StemCellToolKit.IsValidPlacementLocation(StemCellToolKit.HexPointCoordinate(pos));
	}

	private void TapToPlaceCancel()
	{
		focusOnMe = false;
		waitingSpawn = false;
		Singleton<GridDataContainer>.Instance.Grid[StemCellToolKit.HexPointCoordinate(tapToPlaceSpawnPosition)].IsBeingBuiltOn = false;

		// If Start found no ghost cell, the ghost and package steps are skipped.
		if (GhostCellEnlargen != null)
		{
			GhostCellEnlargen.CancelEnlargening();
			GhostCell.SetActive(false);
			Placer.DeRegisterCellWallPlacementMethod(package);
		}
	}

	/// <summary>
	/// Passed to the ghost's StartEnlargening together with waitTime.
	/// </summary>
	public void TimeOver()
	{
		// The wall is placed only once its piece is ready at the base; otherwise the timer finishing does nothing.
		if (package.CurrentDummyCellScript.CurrentState != DummyCellScript.DummyCellState.SpawnedAtBase)
		{
			return;
		}
		waitingSpawn = false;
		TryToPlaceCellWallAt(tapToPlaceSpawnPosition);
	}
}
