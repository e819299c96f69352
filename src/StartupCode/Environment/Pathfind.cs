/*
 * Holds static values for the pathfinding code, set once when the class is first used: the eight
 * neighbour offsets, a helper that picks the lowest-F entry from a node dictionary, a selector of
 * the cheapest node in a sequence, and a curried search function that takes a cell predicate and
 * two cells and may return a list of cells.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Detail = Telnobex.Environment.Pathfind.Detail;


namespace StartupCode.Environment
{
    static class Pathfind
    {
        /// <summary>
        /// Every offset in -1..1 on both axes except (0,0), row by row, so diagonal moves count as
        /// neighbours.
        /// </summary>
        internal static readonly FSharpList<Tuple<int, int>> Directions = FSharpList<Tuple<int, int>>.Cons(new Tuple<int, int>(-1, -1), FSharpList<Tuple<int, int>>.Cons(new Tuple<int, int>(-1, 0), FSharpList<Tuple<int, int>>.Cons(new Tuple<int, int>(-1, 1), FSharpList<Tuple<int, int>>.Cons(new Tuple<int, int>(0, -1), FSharpList<Tuple<int, int>>.Cons(new Tuple<int, int>(0, 1), FSharpList<Tuple<int, int>>.Cons(new Tuple<int, int>(1, -1), FSharpList<Tuple<int, int>>.Cons(new Tuple<int, int>(1, 0), FSharpList<Tuple<int, int>>.Cons(new Tuple<int, int>(1, 1), FSharpList<Tuple<int, int>>.Empty))))))));
        internal static readonly FSharpFunc<Dictionary<Tuple<int, int>, Detail.NodeData>, FSharpOption<Tuple<Tuple<int, int>, Detail.NodeData>>> LowestFNode;
        internal static readonly FSharpFunc<IEnumerable<Tuple<Tuple<int, int>, Detail.NodeData>>, FSharpOption<Tuple<Tuple<int, int>, Detail.NodeData>>> FindCheapest = Telnobex.Extensions.Seq.tryMinBy(new Detail.FScoreSelector());
        internal static readonly FSharpFunc<FSharpFunc<Tuple<int, int>, bool>, FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, FSharpOption<FSharpList<Tuple<int, int>>>>>> FindPath;
        internal static int init;
        
        /// <summary>
        /// Assigns the two function objects built from Detail types; FindCheapest is already set by
        /// its own initializer.
        /// </summary>
        static Pathfind()
        {
          LowestFNode = new Detail.LowestFNodeFromDictionary();
          FindPath = new Telnobex.Environment.Pathfind.AStarCurry();
        }
    }
}
