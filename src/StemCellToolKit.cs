using Gamelogic.Grids;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class StemCellToolKit
{
	/// <summary>
	/// Indicates if the given FlatHexPoint is a valid placement location for a new cell wall
	/// </summary>
	/// <param name="point"></param>
	/// <returns></returns>
	public static bool IsValidPlacementLocation(this FlatHexPoint point)
	{
		// A cell qualifies only if it is on the grid, passable, not reserved and holds no enemy
		// other than a Toxin or Allergen; those two types never block placement.
		return Singleton<GridDataContainer>.Instance.Grid.Contains(point)
											&& Singleton<GridDataContainer>.Instance.Grid[point].IsPassable
											&& !Singleton<GridDataContainer>.Instance.Grid[point].IsReserved
											&& !EnemyContainer.Instance.GetEnemiesInCellExcludeTypes(new System.Type[] { typeof(Toxin), typeof(Allergen) }, point).Any();
	}

	/// <summary>
	/// Returns cursor location as 3d hit in virtual (non-ui) space.
	/// </summary>
	/// <param name="cursorPosition"></param>
	/// <param name="hit"></param>
	/// <returns></returns>
	public static bool RayCastHit(Vector3 cursorPosition, out RaycastHit hit)
	{
		Ray ray = Camera.main.ScreenPointToRay(cursorPosition);
		// Hits beyond 10000 units along the ray are ignored and return false.
		return Physics.Raycast(ray, out hit, 10000);
	}

	/// <summary>
	/// <para>Converts a Vector3 to a corresponding FlatHexPoint</para>
	/// </summary>
	/// <param name="v3Coordinate"></param>
	/// <returns></returns>
	public static FlatHexPoint HexPointCoordinate(this Vector3 v3Coordinate)
	{
		return Singleton<GridDataContainer>.Instance.Map[v3Coordinate];
	}

	/// <summary>
	/// Returns nearest point to cell on grid, null if none valid and withing neighborhood
	/// </summary>
	/// <param name="vec"></param>
	/// <returns></returns>
	public static FlatHexPoint? GetClosestValidCell(Vector3 vec, bool doubleNeighborhood)
	{
		// The cell under the point itself wins outright, before any neighbour is measured.
		if (IsValidPlacementLocation(Singleton<GridDataContainer>.Instance.Map[vec]))
		{
			return Singleton<GridDataContainer>.Instance.Map[vec];
		}

		IEnumerable<FlatHexPoint> neighborhood = doubleNeighborhood
			? Singleton<GridDataContainer>.Instance.Map[vec].GetDoubleNeighborhood()
			: Singleton<GridDataContainer>.Instance.Grid.GetNeighbors(Singleton<GridDataContainer>.Instance.Map[vec]);

		// The seed of 1000 is never compared on its own, because the first valid neighbour is
		// always taken while HexCandidate is null.
		float min_value = 1000;
		FlatHexPoint? HexCandidate = null;
		foreach (FlatHexPoint point in neighborhood)
		{
			if (!IsValidPlacementLocation(point)) { continue; }
			float dist = Vector3.Distance(vec, Singleton<GridDataContainer>.Instance.Map[point]);
			// Ties keep the earlier neighbour, since only a strictly smaller distance replaces the
			// candidate.
			if (HexCandidate != null && dist >= min_value) { continue; }
			min_value = dist;
			HexCandidate = point;
		}
		// Null when neither the cell nor any neighbour is a valid placement location.
		return HexCandidate;
	}
}
