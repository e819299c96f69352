using System;
using System.Collections;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Telnobex.Common.DomainTypes;

namespace Telnobex.Pathfind
{
    public static partial class JPSPlus
    {
        public static partial class Detail
        {
            /// record comparison after Position: F, G, then Parent
            internal static int compare(Node a, Node b, Microsoft.FSharp.Core.Unit _) =>
                compare(LanguagePrimitives.GenericComparer, a, b, null);

            /// <summary>
            /// Reached only when positions are equal. Ties then fall to F, then G, and last to the
            /// parent chain, which is compared recursively.
            /// </summary>
            internal static int compare(IComparer comp, Node a, Node b, Microsoft.FSharp.Core.Unit _)
            {
                // float CompareTo puts NaN below every number, so a NaN cost sorts first.
                int c = a.FCost.CompareTo(b.FCost);
                if (c != 0) return c;
                c = a.GCost.CompareTo(b.GCost);
                if (c != 0) return c;
                return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, a.ParentNode, b.ParentNode);
            }
        }

        public partial class PathGrid
        {
            /// A grid over the map tiles (true = walkable). With precompute the jumps go through the
            /// per-tile jump-distance cache, each distance filled the first time it is asked for.
            public PathGrid(bool[,] tiles, bool precompute)
            {
                // Tiles are indexed [x, y]: the first array dimension is the width.
                this.tiles = tiles;
                size = new VecI(tiles.GetLength(0), tiles.GetLength(1));
                // Every tile starts with an empty distance map, filled one direction at a time.
                jumpCache = Array2DModule.Initialize(size.x, size.y, new NewEmptyCache());
                jumpFn = precompute ? new CachedJumpInvoker { grid = this } : new JumpInvoker { grid = this };
            }

            /// jump point search step: the first jump point from cur in direction, or None
            internal FSharpOption<VecI> jump(VecI cur, VecI direction, VecI goal)
            {
                while (true)
                {
                    VecI next = cur + direction;
                    // A wall or an off-grid tile ends the jump with None, which is null here.
                    if (!isTraversable(next)) return null;
                    if (next.Equals(goal) || hasForcedNeighbors(next, direction)) return FSharpOption<VecI>.Some(next);
                    // A diagonal step stops wherever either straight component would reach a jump
                    // point, so turns off the diagonal are not missed.
                    if (Telnobex.Common.VecI.isDiagonal(direction)
                        && (jump(next, new VecI(direction.x, 0), goal) != null || jump(next, new VecI(0, direction.y), goal) != null))
                        return FSharpOption<VecI>.Some(next);
                    // The run itself is walked in a loop; only the diagonal probes recurse.
                    cur = next;
                }
            }

            /// the same through the jump-distance cache; the goal is taken when it lies on the way
            internal FSharpOption<VecI> cachedJump(VecI cur, VecI direction, VecI goal)
            {
                FSharpMap<VecI, int> dists = jumpCache[cur.x, cur.y];
                // Maps are immutable. Add returns a new map, which must be written back or the
                // distance is computed again next time.
                if (!dists.ContainsKey(direction))
                {
                    dists = dists.Add(direction, distTo(cur, direction));
                    jumpCache[cur.x, cur.y] = dists;
                }
                // A distance of 4 from (2, 3) going (1, 0) gives the target (6, 3).
                VecI target = cur + direction * dists[direction];
                // With that target, a goal at (4, 3) is found at k 2 and returned before the run's
                // end.
                for (int k = 1; k < dists[direction]; k++)
                    if ((cur + direction * k).Equals(goal)) return FSharpOption<VecI>.Some(goal);
                // A run that ends on a wall measures up to the wall itself, so a blocked target
                // means no jump point.
                return isTraversable(target) ? FSharpOption<VecI>.Some(target) : null;
            }
        }
    }
}
