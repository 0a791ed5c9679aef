/*
 * Places a cell-wall object on a hex floor cell and controls who may start placing one.
 * PlaceCellWall rejects invalid points with a sound. Otherwise it spawns the prefab at the cell's
 * map position and registers it as a friendly. It then writes it into the grid with its unit
 * weight, signals a path change and tells the spawner the wall was used.
 * RegisterCellWallPlacementMethod hands out only one Package at a time, filled from the spawner's
 * GetCellWall. DeRegisterCellWallPlacementMethod frees it when the matching ID returns it.
 */
using System;
using Gamelogic.Grids;
using UnityEngine;
using Object = UnityEngine.Object;

public class Package
{
    public DummyCellScript CurrentDummyCellScript;
    public int ID;
    /// <summary>
    /// Set true only when the spawner reported a positive wait time.
    /// </summary>
    public bool WaitingForCellWall;
    public float WaitTime;
}

public class CellWallPlacer : MonoBehaviour
{
    /// <summary>
    /// Deals with placing cellwalls on a FLOORCELL - There is a SOLUTION for WALLS: GridDataContainer.UpdateFloorCell(flathexpoint, gameObjectToPlace, secondaryObjectToWhichToAttachT?, Weight of THIS walktype? (aka allTwos), true place it)
    /// </summary>
	public CellWallSpawner CellWallSpawner;
	[HideInInspector]
	public GameObject CellWallParent;
	public GameObject CellWallPrefab;
	public AudioEvent InvalidCellWallPlacementSound;

    /// <summary>
    /// Non-null while a package is out; every further registration gets null until it is returned.
    /// </summary>
    private Package handedOutPackage;

	protected void Start()
	{
		CellWallSpawner = this.GetComponent<CellWallSpawner>();
		if (CellWallSpawner == null)
		{
			Debug.LogError("Attach the StemCellSpawner script to the StemCell game object", this);
		}
        if (CellWallParent == null)
        {
            // When no parent is assigned in the inspector, one is created so placed walls are
            // grouped under it.
            CellWallParent = Instantiate(new GameObject());
        }
        CellWallParent.name = "CellWallParent";
	}

	public void PlaceCellWall(FlatHexPoint point)
	{
		if (!StemCellToolKit.IsValidPlacementLocation(point))
		{
			PlayInvalidPlacementSound();
			return;
		}

        // Only x and z come from the cell; the wall always sits at height 0.5.
        Vector3 position = new Vector3(GridDataContainer.Instance.Map[point].x,
									   0.5f,
                                       GridDataContainer.Instance.Map[point].z);
        GameObject newCellWall = Instantiate(CellWallPrefab, position, Quaternion.identity);
        FriendlyContainer.Instance.Friendlies.Add(newCellWall.GetComponent<FriendlyUnit>());
        
		newCellWall.transform.parent = CellWallParent.transform;
		// The wall's FriendlyUnit weight goes into the floor cell, and the path change is raised
		// only after the grid holds the wall.
		GridDataContainer.Instance.UpdateFloorCell(point, newCellWall, null,  newCellWall.GetComponent<FriendlyUnit>().Weight, true);
		UpdateStamp.PathChanged(point);

        CellWallSpawner.ConfirmCellWallPlacement();
		AntidoteAnalyticLogger.Log(AntidoteEventType.CellWallBuilt);
	}

	public void PlayInvalidPlacementSound()
	{
		if (InvalidCellWallPlacementSound != null)
		InvalidCellWallPlacementSound.PlaySound(this.transform);
	}

    public Package RegisterCellWallPlacementMethod(StemCellUI candidate)
    {
        if (handedOutPackage != null)
            return null;
        float waitTime = 0f;
        DummyCellScript d = CellWallSpawner.GetCellWall(ref waitTime);
        // The candidate's instance ID is what deregistration matches on.
        handedOutPackage = new Package { CurrentDummyCellScript = d, ID = candidate.GetInstanceID(), WaitingForCellWall = waitTime > 0f, WaitTime = waitTime };
        return handedOutPackage;
    }
    public void DeRegisterCellWallPlacementMethod(Package pack)
    {
        // A package from another caller leaves the outstanding one in place.
        if (pack.ID != handedOutPackage.ID)
            return;
        handedOutPackage = null;
    }
}
