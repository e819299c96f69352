using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Telnobex.Environment
{
    public static partial class Pathfind
    {
        public static partial class Detail
        {
            /// cost of one step: 10 straight, 14 diagonal
            public static int offsetDistance(int dx, int dy) => dx != 0 && dy != 0 ? 14 : 10;

            /// octile distance from (x, y) to the goal (gx, gy), in step-cost units
            public static int heuristic(int gx, int gy, int x, int y)
            {
                int dx = Math.Abs(gx - x), dy = Math.Abs(gy - y);
                // The 4 is the extra a diagonal adds over a straight step (14 - 10). For dx=3,
                // dy=1 this gives 30 + 4 = 34, which is two straight steps plus one diagonal. On
                // an empty grid this equals the cheapest cost and never exceeds it.
                return 10 * Math.Max(dx, dy) + 4 * Math.Min(dx, dy);
            }

            /// the tiles from pos back to the start, following the parent links
            public static FSharpList<Tuple<int, int>> reconstruct(Tuple<int, int> pos, NodeData node) =>
                FSharpList<Tuple<int, int>>.Cons(pos, node.parent == null ? FSharpList<Tuple<int, int>>.Empty : reconstruct(node.parent.Value.Item1, node.parent.Value.Item2));

            /// pos is not open yet, or this way to it is shorter
            public static bool notOpenOrRedundant(Dictionary<Tuple<int, int>, NodeData> open, Tuple<int, int> pos, NodeData node) =>
                !open.TryGetValue(pos, out NodeData known) || node.g < known.g;
        }
    }
}
