// Stand-in for the package "EpPathFinding.cs" (not served by any registry here),
// written from its callers in this tree (Telnobex.Environment.Pathfind.JPS in
// src/Environment/Pathfind.cs). Only the members used there.
// The search is a plain A* over the 8-connected grid; the result, like a
// jump-point search, is the list of turning points from start to end
// (start and end included), so walking straight from one point to the next
// crosses exactly the cells of the found path.
using System;
using System.Collections.Generic;

namespace EpPathFinding.cs
{
    public struct GridPos : IEquatable<GridPos>
    {
        public int x;
        public int y;

        public GridPos(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public bool Equals(GridPos other) => x == other.x && y == other.y;
        public override bool Equals(object obj) => obj is GridPos other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(x, y);
        public static bool operator ==(GridPos a, GridPos b) => a.Equals(b);
        public static bool operator !=(GridPos a, GridPos b) => !a.Equals(b);
        public override string ToString() => "(" + x + ", " + y + ")";
    }

    public enum EndNodeUnWalkableTreatment
    {
        ALLOW,
        DISALLOW
    }

    public enum DiagonalMovement
    {
        Always,
        Never,
        IfAtLeastOneWalkable,
        OnlyWhenNoObstacles
    }

    public enum HeuristicMode
    {
        MANHATTAN,
        EUCLIDEAN,
        CHEBYSHEV
    }

    public abstract class BaseGrid
    {
        public abstract int width { get; }
        public abstract int height { get; }
        public abstract bool IsWalkableAt(int x, int y);
        public abstract void SetWalkableAt(int x, int y, bool walkable);

        internal bool IsInside(int x, int y) => x >= 0 && y >= 0 && x < width && y < height;
    }

    /// <summary>A fixed-size grid; every cell starts unwalkable.</summary>
    public class StaticGrid : BaseGrid
    {
        private readonly bool[,] walkable;

        public StaticGrid(int width, int height)
        {
            walkable = new bool[width, height];
        }

        public override int width => walkable.GetLength(0);
        public override int height => walkable.GetLength(1);

        public override bool IsWalkableAt(int x, int y) => IsInside(x, y) && walkable[x, y];

        public override void SetWalkableAt(int x, int y, bool walkable)
        {
            this.walkable[x, y] = walkable;
        }
    }

    public class JumpPointParam
    {
        internal BaseGrid Grid;
        internal GridPos Start;
        internal GridPos End;
        internal EndNodeUnWalkableTreatment EndTreatment;
        internal DiagonalMovement Diagonal;
        internal HeuristicMode Heuristic;

        public JumpPointParam(BaseGrid grid, GridPos start, GridPos end,
            EndNodeUnWalkableTreatment endTreatment, DiagonalMovement diagonalMovement, HeuristicMode heuristic)
        {
            Grid = grid;
            Start = start;
            End = end;
            EndTreatment = endTreatment;
            Diagonal = diagonalMovement;
            Heuristic = heuristic;
        }

        /// <summary>Set new start and end positions for the next search on the same grid.</summary>
        public void Reset(GridPos start, GridPos end)
        {
            // Only start and end are replaced here; the library's Reset also takes an optional
            // grid to search next, which this stub has no parameter for.
            Start = start;
            End = end;
        }
    }

    public static class JumpPointFinder
    {
        private static readonly double Sqrt2 = Math.Sqrt(2.0);

        /// <summary>
        /// The path from param's start to its end as turning points (start and end included);
        /// empty if there is none. Start == end gives a one-element list.
        /// </summary>
        public static List<GridPos> FindPath(JumpPointParam param)
        {
            var result = new List<GridPos>();
            BaseGrid grid = param.Grid;
            GridPos start = param.Start;
            GridPos end = param.End;
            if (!grid.IsInside(start.x, start.y) || !grid.IsInside(end.x, end.y))
                return result;
            if (!grid.IsWalkableAt(end.x, end.y) && param.EndTreatment == EndNodeUnWalkableTreatment.DISALLOW)
                return result;

            var cost = new Dictionary<GridPos, double> { [start] = 0.0 };
            var parent = new Dictionary<GridPos, GridPos>();
            var closed = new HashSet<GridPos>();
            var open = new PriorityQueue<GridPos, (double f, double h)>();
            open.Enqueue(start, (Heuristic(param.Heuristic, start, end), Heuristic(param.Heuristic, start, end)));

            while (open.Count > 0)
            {
                GridPos current = open.Dequeue();
                if (!closed.Add(current))
                    continue;
                if (current == end)
                    return TurningPoints(parent, start, end);

                for (int dx = -1; dx <= 1; dx++)
                {
                    for (int dy = -1; dy <= 1; dy++)
                    {
                        if (dx == 0 && dy == 0)
                            continue;
                        var next = new GridPos(current.x + dx, current.y + dy);
                        if (!CanStep(param, current, dx, dy, next, end) || closed.Contains(next))
                            continue;
                        double g = cost[current] + (dx != 0 && dy != 0 ? Sqrt2 : 1.0);
                        if (cost.TryGetValue(next, out double known) && known <= g)
                            continue;
                        cost[next] = g;
                        parent[next] = current;
                        double h = Heuristic(param.Heuristic, next, end);
                        open.Enqueue(next, (g + h, h));
                    }
                }
            }
            return result;
        }

        private static bool CanStep(JumpPointParam param, GridPos from, int dx, int dy, GridPos to, GridPos end)
        {
            BaseGrid grid = param.Grid;
            if (!grid.IsInside(to.x, to.y))
                return false;
            bool targetOk = grid.IsWalkableAt(to.x, to.y)
                || (to == end && param.EndTreatment == EndNodeUnWalkableTreatment.ALLOW);
            if (!targetOk)
                return false;
            if (dx == 0 || dy == 0)
                return true;
            // Diagonal step: the two orthogonal cells it passes between.
            bool sideA = grid.IsWalkableAt(from.x + dx, from.y);
            bool sideB = grid.IsWalkableAt(from.x, from.y + dy);
            switch (param.Diagonal)
            {
                case DiagonalMovement.Always: return true;
                case DiagonalMovement.Never: return false;
                case DiagonalMovement.IfAtLeastOneWalkable: return sideA || sideB;
                default: return sideA && sideB;
            }
        }

        private static double Heuristic(HeuristicMode mode, GridPos a, GridPos b)
        {
            int dx = Math.Abs(a.x - b.x);
            int dy = Math.Abs(a.y - b.y);
            switch (mode)
            {
                case HeuristicMode.MANHATTAN: return dx + dy;
                case HeuristicMode.EUCLIDEAN: return Math.Sqrt(dx * dx + dy * dy);
                default: return Math.Max(dx, dy);
            }
        }

        private static List<GridPos> TurningPoints(Dictionary<GridPos, GridPos> parent, GridPos start, GridPos end)
        {
            var cells = new List<GridPos> { end };
            GridPos at = end;
            while (at != start)
            {
                at = parent[at];
                cells.Add(at);
            }
            cells.Reverse();

            var points = new List<GridPos> { cells[0] };
            for (int i = 1; i < cells.Count - 1; i++)
            {
                int inX = cells[i].x - cells[i - 1].x, inY = cells[i].y - cells[i - 1].y;
                int outX = cells[i + 1].x - cells[i].x, outY = cells[i + 1].y - cells[i].y;
                if (inX != outX || inY != outY)
                    points.Add(cells[i]);
            }
            if (cells.Count > 1)
                points.Add(cells[cells.Count - 1]);
            return points;
        }
    }
}
