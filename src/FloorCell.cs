using System.Collections.Generic;
using Gamelogic.Grids;
using UnityEngine;

/// <summary>
/// One hex of the board, on its own tile object at the hex centre. It knows what stands on it and keeps its
/// step of the cheapest route to the goal, recomputed for every cell after a path change.
/// </summary>
public class FloorCell : MonoBehaviour
{
	/// <summary>The wall standing here.</summary>
	public GameObject AntidoteObject;
	public GameObject Infection;
	/// <summary>Paths never enter a hex that is not passable.</summary>
	public bool IsPassable = true;
	/// <summary>No wall may be placed here (the stem cell's hexes, a wall or an infection).</summary>
	public bool IsReserved;
	public bool IsBeingBuiltOn;
	/// <summary>Number of neighbouring T-helpers.</summary>
	public int THelperBuff;
	/// <summary>Cost of stepping onto this hex.</summary>
	public int Weight = 1;

	private int pathStamp = -1;
	private FlatHexPoint pathGoal;
	private FlatHexPoint nextPathPoint;
	private int pathLength;

	/// <summary>
	/// The next hex on the cheapest route from current (this cell's point) to goal; current itself when there is none.
	/// </summary>
	public FlatHexPoint GetNextPathPoint(FlatHexPoint current, FlatHexPoint goal)
	{
		UpdatePath(goal);
		return nextPathPoint;
	}

	/// <summary>
	/// Steps on the cheapest route from this cell to goal; 0 when there is none.
	/// </summary>
	public int GetPathLength(FlatHexPoint from, FlatHexPoint goal)
	{
		UpdatePath(goal);
		return pathLength;
	}

	private void UpdatePath(FlatHexPoint goal)
	{
		if (UpdateStamp.IsPathChanged(pathStamp) || pathGoal != goal)
		{
			FindPaths(goal);
		}
	}

	/// <summary>
	/// Dijkstra outward from the goal: a route costs the Weights of the hexes it steps onto.
	/// </summary>
	private static void FindPaths(FlatHexPoint goal)
	{
		IGrid<FloorCell, FlatHexPoint> grid = GridDataContainer.Instance.Grid;
		foreach (FlatHexPoint p in grid)
		{
			FloorCell cell = grid[p];
			cell.pathStamp = UpdateStamp.CurrentUpdateStamp;
			cell.pathGoal = goal;
			cell.nextPathPoint = p;
			cell.pathLength = 0;
		}

		Dictionary<FlatHexPoint, int> cost = new Dictionary<FlatHexPoint, int> { { goal, 0 } };
		List<FlatHexPoint> open = new List<FlatHexPoint> { goal };
		while (open.Count > 0)
		{
			FlatHexPoint point = open[0];
			foreach (FlatHexPoint p in open)
			{
				if (cost[p] < cost[point])
				{
					point = p;
				}
			}
			open.Remove(point);

			// A hex that is not passable can be left, but no route leads through it.
			FloorCell cell = grid[point];
			if (point != goal && !cell.IsPassable)
			{
				continue;
			}
			int costFromNeighbor = cost[point] + cell.Weight;
			foreach (FlatHexPoint neighbor in grid.GetNeighbors(point))
			{
				int known;
				if (cost.TryGetValue(neighbor, out known) && known <= costFromNeighbor)
				{
					continue;
				}
				if (!cost.ContainsKey(neighbor))
				{
					open.Add(neighbor);
				}
				cost[neighbor] = costFromNeighbor;
				grid[neighbor].nextPathPoint = point;
				grid[neighbor].pathLength = cell.pathLength + 1;
			}
		}
	}
}
