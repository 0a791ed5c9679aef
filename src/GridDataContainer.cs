using System.Collections.Generic;
using Gamelogic.Grids;
using UnityEngine;

/// <summary>
/// The level's board: a hexagon of hexes around (0, 0), each with a FloorCell tile, and the map between hexes
/// and world positions on the ground plane. Built in Awake, before any unit starts.
/// </summary>
public class GridDataContainer : Singleton<GridDataContainer>
{
	[Tooltip("Hexes from the centre hex (0, 0) to the edge of the board.")]
	public int Radius = 6;
	[Tooltip("A hex's width corner to corner (world x) and height side to side (world z).")]
	public Vector2 CellDimensions = new Vector2(2f, 1.7320508f);

	public IGrid<FloorCell, FlatHexPoint> Grid { get; private set; }
	public FlatHexMap Map { get; private set; }

	private void Awake()
	{
		Map = new FlatHexMap(CellDimensions);
		List<FlatHexPoint> points = new List<FlatHexPoint>();
		for (int x = -Radius; x <= Radius; x++)
		{
			for (int y = Mathf.Max(-Radius, -x - Radius); y <= Mathf.Min(Radius, Radius - x); y++)
			{
				points.Add(new FlatHexPoint(x, y));
			}
		}
		Grid = new FlatHexGrid<FloorCell>(points);
		foreach (FlatHexPoint point in points)
		{
			GameObject tile = new GameObject("FloorCell " + point);
			tile.transform.SetParent(transform);
			tile.transform.position = Map[point];
			Grid[point] = tile.AddComponent<FloorCell>();
		}
	}

	/// <summary>
	/// The tile of the hex under a world position.
	/// </summary>
	public Component GetGridPointFromWorldPosition(Vector3 position)
	{
		return Grid[Map[position]];
	}

	/// <summary>
	/// Sets what stands on a hex and its step cost; occupied keeps walls off it. Callers announce path changes.
	/// </summary>
	public void UpdateFloorCell(FlatHexPoint point, GameObject antidoteObject, GameObject infection, int weight, bool occupied)
	{
		FloorCell cell = Grid[point];
		cell.AntidoteObject = antidoteObject;
		cell.Infection = infection;
		cell.Weight = weight;
		cell.IsReserved = occupied;
	}
}
