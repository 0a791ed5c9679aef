// A small working replacement of the hex-grid library the board uses: flat-topped hex points, a grid of cells and the world map.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gamelogic.Grids
{
    /// <summary>
    /// Axial point of a flat-topped hex grid: +Y is up (north, world +Z), +X is up-right (north-east).
    /// </summary>
    public struct FlatHexPoint : IEquatable<FlatHexPoint>
    {
        public readonly int X;
        public readonly int Y;

        public FlatHexPoint(int x, int y)
        {
            X = x;
            Y = y;
        }

        public bool Equals(FlatHexPoint other) => X == other.X && Y == other.Y;
        public override bool Equals(object obj) => obj is FlatHexPoint p && Equals(p);
        public override int GetHashCode() => unchecked(X * 397 ^ Y);
        public override string ToString() => "(" + X + ", " + Y + ")";
        public static bool operator ==(FlatHexPoint a, FlatHexPoint b) => a.Equals(b);
        public static bool operator !=(FlatHexPoint a, FlatHexPoint b) => !a.Equals(b);
    }

    /// <summary>A grid: one cell per point, enumerated as its points.</summary>
    public interface IGrid<TCell, TPoint> : IEnumerable<TPoint>
    {
        TCell this[TPoint point] { get; set; }
        bool Contains(TPoint point);
        /// <summary>The point's neighbours that are in the grid.</summary>
        IEnumerable<TPoint> GetNeighbors(TPoint point);
    }

    public static class GridMethods
    {
        public static IEnumerable<TPoint> GetNeighbors<TCell, TPoint>(this IGrid<TCell, TPoint> grid, TPoint point) => grid.GetNeighbors(point);
    }

    /// <summary>
    /// A grid holding the given points, in that order; reading or writing a point outside it throws KeyNotFoundException.
    /// </summary>
    public class FlatHexGrid<TCell> : IGrid<TCell, FlatHexPoint>
    {
        /// <summary>Clockwise from north-east: NE, SE, S, SW, NW, N.</summary>
        private static readonly FlatHexPoint[] Directions =
        {
            new FlatHexPoint(1, 0), new FlatHexPoint(1, -1), new FlatHexPoint(0, -1),
            new FlatHexPoint(-1, 0), new FlatHexPoint(-1, 1), new FlatHexPoint(0, 1)
        };

        private readonly List<FlatHexPoint> points = new List<FlatHexPoint>();
        private readonly Dictionary<FlatHexPoint, int> index = new Dictionary<FlatHexPoint, int>();
        private readonly TCell[] cells;

        public FlatHexGrid(IEnumerable<FlatHexPoint> gridPoints)
        {
            foreach (FlatHexPoint p in gridPoints)
            {
                if (index.TryAdd(p, points.Count))
                {
                    points.Add(p);
                }
            }
            cells = new TCell[points.Count];
        }

        public TCell this[FlatHexPoint point]
        {
            get => cells[index[point]];
            set => cells[index[point]] = value;
        }

        public bool Contains(FlatHexPoint point) => index.ContainsKey(point);

        public IEnumerable<FlatHexPoint> GetNeighbors(FlatHexPoint point) =>
            Directions.Select(d => new FlatHexPoint(point.X + d.X, point.Y + d.Y)).Where(Contains).ToArray();

        public IEnumerator<FlatHexPoint> GetEnumerator() => points.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Places flat-topped hexes on the XZ plane (y 0) with the centre of (0, 0) at the origin, and finds the hex under
    /// a world position.
    /// </summary>
    public class FlatHexMap
    {
        private readonly float width;
        private readonly float height;

        /// <param name="cellDimensions">A hex's width corner to corner (world X) and height flat side to flat side
        /// (world Z); a regular hex of side s is (2 s, √3 s).</param>
        public FlatHexMap(Vector2 cellDimensions)
        {
            width = cellDimensions.x;
            height = cellDimensions.y;
        }

        public Vector3 this[FlatHexPoint point] => new Vector3(0.75f * width * point.X, 0f, height * (point.Y + 0.5f * point.X));

        public FlatHexPoint this[Vector3 position]
        {
            get
            {
                // Fractional cube coordinates (q, r, s), each rounded; the one rounded furthest is rebuilt from the others.
                double q = position.x / (0.75 * width), r = position.z / height - q / 2, s = -q - r;
                double rq = Math.Round(q), rr = Math.Round(r), rs = Math.Round(s);
                double dq = Math.Abs(rq - q), dr = Math.Abs(rr - r), ds = Math.Abs(rs - s);
                if (dq > dr && dq > ds)
                {
                    rq = -rr - rs;
                }
                else if (dr > ds)
                {
                    rr = -rq - rs;
                }
                return new FlatHexPoint((int)rq, (int)rr);
            }
        }
    }
}
