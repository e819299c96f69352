/*
 * Reachability over a boolean grid where true marks a passable cell. isTraversable treats any
 * index outside the array as blocked and otherwise reads grid[x, y], with x as the first
 * dimension. FloodFill expands a frontier layer by layer. Each round it takes the neighbours of
 * every frontier cell and keeps those that are traversable and in neither the frontier nor the
 * closed set. It then moves the frontier into closed and continues with the new cells until none
 * remain.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using static Microsoft.FSharp.Collections.SeqModule;
using System.Collections.Generic;

namespace Telnobex.Grid {
  public static partial class Rigid {
    public static bool isTraversable(Telnobex.Common.DomainTypes.VecI pos, bool[,] grid) {
      return (
        Telnobex.Extensions.Array2D.isValidIndex<bool>(
          pos,
          grid
        )
      )
        ? grid[pos.x, pos.y]
        : false;
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[]{ 1, 1 })]
    public static FSharpSet<Telnobex.Common.DomainTypes.VecI> allReachable(Telnobex.Common.DomainTypes.VecI pos, bool[,] grid) {
      return Abstract.allReachable(
        pos,
        new GridTraversable(grid)
      );
    }

    internal sealed partial class GridTraversable : FSharpFunc<Telnobex.Common.DomainTypes.VecI, bool> {
      /// <summary>
      /// Holds a reference to the caller's array, so later edits to the grid are seen by this
      /// predicate.
      /// </summary>
      public bool[,] grid;

      internal GridTraversable(bool[,] grid) {
        this.grid = grid;
      }
    }

    internal sealed partial class GridCheck : FSharpFunc<Telnobex.Common.DomainTypes.VecI, bool> {
      /// <summary>
      /// Holds a reference to the caller's array rather than a snapshot of it.
      /// </summary>
      public bool[,] grid;

      internal GridCheck(bool[,] grid) {
        this.grid = grid;
      }
    }
  }

  public static partial class Abstract {
    /// <summary>
    /// The starting open cells enter closed without a traversable check. Example: start with open
    /// {A} and closed {}. If A's traversable neighbours are B and C, next is {B, C} and closed
    /// becomes {A}, and the following round skips A, B and C. Each new frontier is disjoint from
    /// closed and closed only grows, so the loop ends once a finite connected region is exhausted.
    /// </summary>
    internal static FSharpSet<Telnobex.Common.DomainTypes.VecI> FloodFill(FSharpFunc<Telnobex.Common.DomainTypes.VecI, bool> isTraversable, FSharpSet<Telnobex.Common.DomainTypes.VecI> open_, FSharpSet<Telnobex.Common.DomainTypes.VecI> closed) {
      while (true) {
        if (open_.IsEmpty) {
          return closed;
        }

        FSharpSet<Telnobex.Common.DomainTypes.VecI> next =
          new FSharpSet<Telnobex.Common.DomainTypes.VecI>(
            Filter<Telnobex.Common.DomainTypes.VecI>(
              new OpenNeighborFilter(isTraversable, open_, closed),
              Collect<Telnobex.Common.DomainTypes.VecI, FSharpList<Telnobex.Common.DomainTypes.VecI>, Telnobex.Common.DomainTypes.VecI>(
                new NeighborsOf(),
                open_
              )
            )
          );

        closed = open_ + closed;
        open_ = next;
      }
    }

    internal sealed class OpenNeighborFilter : FSharpFunc<Telnobex.Common.DomainTypes.VecI, bool> {
      public FSharpFunc<Telnobex.Common.DomainTypes.VecI, bool> isTraversable;
      public FSharpSet<Telnobex.Common.DomainTypes.VecI> open_;
      public FSharpSet<Telnobex.Common.DomainTypes.VecI> closed;

      internal OpenNeighborFilter(FSharpFunc<Telnobex.Common.DomainTypes.VecI, bool> isTraversable, FSharpSet<Telnobex.Common.DomainTypes.VecI> open_, FSharpSet<Telnobex.Common.DomainTypes.VecI> closed) {
        this.isTraversable = isTraversable;
        this.open_ = open_;
        this.closed = closed;
      }

      /// <summary>
      /// Rejects a cell that is blocked, already in this round's frontier, or already closed. The
      /// frontier check stops this round's cells from reappearing in the next one, and duplicates
      /// reached from several frontier cells collapse in the set.
      /// </summary>
      public override bool Invoke(Telnobex.Common.DomainTypes.VecI pos) {
        return
          (
            !isTraversable.Invoke(pos)
          ) ?
            false :
            (
              open_.Contains(pos)
            ) ?
              false :
              !closed.Contains(pos);
      }
    }

    internal sealed class NeighborsOf : FSharpFunc<Telnobex.Common.DomainTypes.VecI, FSharpList<Telnobex.Common.DomainTypes.VecI>> {
      internal NeighborsOf() {
      }

      public override FSharpList<Telnobex.Common.DomainTypes.VecI> Invoke(Telnobex.Common.DomainTypes.VecI pos) {
        return Telnobex.Common.VecI.neighbors(pos);
      }
    }
  }
}
