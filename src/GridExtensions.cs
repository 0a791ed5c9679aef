using System.Collections.Generic;
using Gamelogic.Grids;
using UnityEngine;

public static class GridExtensions
{
	/// <summary>
	/// The 18 hexes one or two steps from the point, without the point itself; not clipped to the grid.
	/// </summary>
	public static List<FlatHexPoint> GetDoubleNeighborhood(this FlatHexPoint point)
	{
		List<FlatHexPoint> neighborhood = new List<FlatHexPoint>();
		for (int x = -2; x <= 2; x++)
		{
			for (int y = Mathf.Max(-2, -x - 2); y <= Mathf.Min(2, 2 - x); y++)
			{
				if (x != 0 || y != 0)
				{
					neighborhood.Add(new FlatHexPoint(point.X + x, point.Y + y));
				}
			}
		}
		return neighborhood;
	}
}
