/*
 * Traversability closures over a rigid grid, and the set of positions reachable from a start found
 * by flood fill over any traversability predicate.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using VecI = Telnobex.Common.DomainTypes.VecI;

namespace Telnobex.Grid
{
    public static partial class Rigid
    {
        internal sealed partial class GridTraversable
        {
            /// <summary>
            /// Both closures ask isTraversable about the grid they captured.
            /// </summary>
            public override bool Invoke(VecI pos) => isTraversable(pos, grid);
        }

        internal sealed partial class GridCheck
        {
            public override bool Invoke(VecI pos) => isTraversable(pos, grid);
        }
    }

    public static partial class Abstract
    {
        /// every position reachable from pos through traversable positions
        public static FSharpSet<VecI> allReachable(VecI pos, FSharpFunc<VecI, bool> isTraversable) =>
            FloodFill(isTraversable, SetModule.Singleton(pos), SetModule.Empty<VecI>());
    }
}
