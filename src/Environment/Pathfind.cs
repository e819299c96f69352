/*
 * Finds paths between integer grid cells, either with an A* search over dictionaries of open and
 * closed cells or with jump point search through the EpPathFinding library, and can thin a
 * finished path down to its turning points. A caller applies aStar to a walkability test, then an
 * origin, then a goal. AStarCurry and AStarFromOrigin hold those arguments until the goal arrives
 * and then run aStarImperative. Both A* variants work the same way: lowestFNode picks an open
 * entry, neighbors scores the cells around it, and traversable, unclosed cells are merged into the
 * open map. When the goal is picked, its parent chain is reversed into the path. An absent result
 * is null, which F# reads as None.
 */
using Microsoft.FSharp.Core;
using EpPathFinding.cs;
using System;
using static Telnobex.Common.DomainTypes;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using System.Linq;

namespace Telnobex.Environment
{
    public static partial class Pathfind
    {
        /// <summary>
        /// Curried search: a walkability test, then an origin, then a goal, yielding Some list of
        /// cells or None.
        /// </summary>
        public static FSharpFunc<FSharpFunc<Tuple<int, int>, bool>, FSharpFunc<Tuple<int, int>, FSharpFunc<Tuple<int, int>, FSharpOption<FSharpList<Tuple<int, int>>>>>> aStar
        {
            get { return global::StartupCode.Environment.Pathfind.FindPath; }
        }

        /// <summary>
        /// Keeps the first cell, the last cell and every cell where the step direction changes, so
        /// straight runs collapse to their ends.
        /// </summary>
        public static FSharpList<Tuple<int, int>> optimize(FSharpList<Tuple<int, int>> path)
        {
            // With two or fewer cells there are no interior cells to drop, so the list is returned
            // unchanged.
            if (path.Length <= 2)
            {
                return path;
            }
            // Each step becomes (start cell, delta), and consecutive steps are paired again; a
            // pair survives only when the deltas differ, and its second start is the bend.
            // Example: path (0,0),(1,0),(2,0),(2,1) has steps ((0,0),(1,0)), ((1,0),(1,0)) and
            // ((2,0),(0,1)). The first pair has equal deltas and is dropped; the second keeps
            // (2,0).
            IEnumerable<Tuple<int, int>> bends = SeqModule.Pairwise(
                    SeqModule.Pairwise(path)
                        .Select(step => new Tuple<Tuple<int, int>, Tuple<int, int>>(
                            new Tuple<int, int>(step.Item1.Item1, step.Item1.Item2)
                            , new Tuple<int, int>(step.Item2.Item1 - step.Item1.Item1, step.Item2.Item2 - step.Item1.Item2))))
                .Where(x => !(x.Item1.Item2.Item1 == x.Item2.Item2.Item1 && x.Item1.Item2.Item2 == x.Item2.Item2.Item2))
                .Select(x => x.Item2.Item1);
            // Head and last are added around the bends because the pairwise passes never emit
            // them. The example above gives (0,0),(2,0),(2,1), and a straight three-cell path
            // keeps only its two ends.
            IEnumerable<Tuple<int, int>> result = SeqModule.Append(
                SeqModule.Append(FSharpList<Tuple<int, int>>.Cons(ListModule.Head(path), FSharpList<Tuple<int, int>>.Empty), bends)
                , FSharpList<Tuple<int, int>>.Cons(ListModule.Last(path), FSharpList<Tuple<int, int>>.Empty));
            return SeqModule.ToList(result);
        }

        /// <summary>
        /// Closure holding the walkability test and origin; applying it to a goal runs the search.
        /// </summary>
        [System.Serializable]
        internal sealed class AStarFromOrigin : FSharpFunc<Tuple<int, int>, FSharpOption<FSharpList<Tuple<int, int>>>>
        {
            public FSharpFunc<Tuple<int, int>, bool> traversable;
            public int OriginX;
            public int OriginY;

            internal AStarFromOrigin(FSharpFunc<Tuple<int, int>, bool> traversable, int originX, int originY)
            {
                this.traversable = traversable;
                OriginX = originX;
                OriginY = originY;
            }

            public override FSharpOption<FSharpList<Tuple<int, int>>> Invoke(Tuple<int, int> goal)
            {
                // Unpacks the goal tuple into the separate integer arguments that aStarImperative
                // takes.
                return Detail.aStarImperative(traversable, OriginX, OriginY, goal.Item1, goal.Item2);
            }
        }

        /// <summary>
        /// Two-argument closure that takes the walkability test and origin together and returns the
        /// goal-taking AStarFromOrigin.
        /// </summary>
        [System.Serializable]
        internal sealed class AStarCurry : OptimizedClosures.FSharpFunc<FSharpFunc<Tuple<int, int>, bool>, Tuple<int, int>, FSharpFunc<Tuple<int, int>, FSharpOption<FSharpList<Tuple<int, int>>>>>
        {
            internal AStarCurry()
            {
            }

            public override FSharpFunc<Tuple<int, int>, FSharpOption<FSharpList<Tuple<int, int>>>> Invoke(FSharpFunc<Tuple<int, int>, bool> traversable, Tuple<int, int> origin)
            {
                return new AStarFromOrigin(traversable, origin.Item1, origin.Item2);
            }
        }

        public static class JPS
        {
            /// <summary>
            /// Builds an EpPathFinding grid whose width is the array's first dimension and height
            /// its second; a true tile marks a blocked cell, so walkability is its negation.
            /// </summary>
            public static StaticGrid from2DArray(bool[,] tiles)
            {
                StaticGrid result = new StaticGrid(tiles.GetLength(0), tiles.GetLength(1));
                // Array2D iteration passes the first index as x and the second as y, matching the
                // grid's width and height order.
                Array2DModule.IterateIndexed(FuncConvert.FromAction((int x, int y, bool isStop) => { result.SetWalkableAt(x, y, !isStop); }), tiles);
                return result;
            }
            /// <summary>
            /// Jump point search on an EpPathFinding grid, returning the cells after the origin, or
            /// null (None) when the goal is outside the grid or no path is found.
            /// </summary>
            public static FSharpOption<IEnumerable<VecI>> findPath(VecI origin, VecI goal, BaseGrid @this)
            {
                // Only the goal is bounds-checked here; an origin outside the grid goes straight
                // into the search parameters.
                if (goal.x >= 0 && goal.x < @this.width
                    && goal.y >= 0 && goal.y < @this.height)
                {
                    FSharpFunc<GridPos, VecI> toVec = FuncConvert.FromFunc((GridPos pos) => new VecI(pos.x, pos.y));
                    // An unwalkable goal yields no path (DISALLOW), diagonal moves need at least
                    // one walkable side cell, and Chebyshev distance is the heuristic.
                    JumpPointParam p = new JumpPointParam(@this
                        , new GridPos(origin.x, origin.y)
                        , new GridPos(goal.x, goal.y)
                        , EndNodeUnWalkableTreatment.DISALLOW
                        , DiagonalMovement.IfAtLeastOneWalkable
                        , HeuristicMode.CHEBYSHEV);
                    p.Reset(new GridPos(origin.x, origin.y), new GridPos(goal.x, goal.y));
                    List<GridPos> result = JumpPointFinder.FindPath(p);
                    IEnumerable<VecI> path = SeqModule.Map(toVec, result);
                    // An empty list means no path. Otherwise the first entry, the origin, is
                    // dropped with Tail so the caller gets only the cells to move to.
                    return
                        SeqModule.IsEmpty(path)
                        ? null
                        : FSharpOption<IEnumerable<VecI>>.Some(SeqModule.Tail(path));
                }
                else
                {
                    return null;
                }
            }
        }

        [RequireQualifiedAccess]
        public static partial class Detail
        {
            public static FSharpList<Tuple<int, int>> offsets
            {
                get { return global::StartupCode.Environment.Pathfind.Directions; }
            }

            /// <summary>
            /// For each offset, adds it to pos to get a neighbour, e.g. pos (3,4) and offset (1,0)
            /// give (4,4). g is the parent's g plus offsetDistance of the offset, f is the
            /// heuristic of the neighbour alone, and the parent link is (pos, nodeData).
            /// </summary>
            public static FSharpList<Tuple<Tuple<int, int>, NodeData>> neighbors
                ( FSharpFunc<Tuple<int, int>, int> heuristic
                , Tuple<int, int> pos
                , NodeData nodeData
                ) =>
                ListModule.Map(FuncConvert.FromFunc((Tuple<int, int> offset) =>
                    {
                        Tuple<int, int> neighbour = new Tuple<int, int>(offset.Item1 + pos.Item1
                            , offset.Item2 + pos.Item2);
                        return new Tuple<Tuple<int, int>, NodeData>(neighbour
                            , new NodeData(
                                nodeData.GScore + offsetDistance(offset.Item1, offset.Item2)
                                , heuristic.Invoke(neighbour)
                                , FSharpOption<Tuple<Tuple<int, int>, NodeData>>.Some(new Tuple<Tuple<int, int>, NodeData>(pos, nodeData))
                            )
                        );
                    }
                ), offsets);

            public static FSharpFunc<Dictionary<Tuple<int, int>, NodeData>, FSharpOption<Tuple<Tuple<int, int>, NodeData>>> lowestFNode
            {
                get { return global::StartupCode.Environment.Pathfind.LowestFNode; }
            }

            internal static FSharpFunc<IEnumerable<Tuple<Tuple<int, int>, NodeData>>, FSharpOption<Tuple<Tuple<int, int>, NodeData>>> LowestFNodeOfSequence
            {
                get { return global::StartupCode.Environment.Pathfind.FindCheapest; }
            }

            /// <summary>
            /// Search that stops when the goal entry is picked (Some path) or when lowestFNode
            /// yields None for the open map (None).
            /// </summary>
            internal static FSharpOption<FSharpList<Tuple<int, int>>> AStarLoop
                ( FSharpFunc<Tuple<int, int>, bool> traversable
                , FSharpFunc<Tuple<int, int>, int> heuristic
                , Dictionary<Tuple<int, int>, NodeData> closed
                , Dictionary<Tuple<int, int>, NodeData> open_
                , int goal_0
                , int goal_1
                )
            {
                // one round per expanded node, in a loop: a call per node would overflow the stack on a large map
                bool searching = true;
                FSharpOption<FSharpList<Tuple<int, int>>> result = null;
                while (searching)
                {
                    searching = false;
                    // Bind only calls the lambda when lowestFNode gives Some, so a None leaves
                    // searching false and ends the loop with None as the result.
                    result = OptionModule.Bind(FuncConvert.FromFunc((Tuple<Tuple<int, int>, NodeData> pos) =>
                    {
                        if (pos.Item1.Item1 == goal_0 && pos.Item1.Item2 == goal_1)
                        {
                            return FSharpOption<FSharpList<Tuple<int, int>>>.Some(ListModule.Reverse(reconstruct(pos.Item1, pos.Item2)));
                        }
                        // Open and closed stay disjoint: each picked cell leaves open before
                        // entering closed, and closed cells are filtered out of the neighbours, so
                        // Add never meets a duplicate key.
                        open_.Remove(pos.Item1);
                        closed.Add(pos.Item1, pos.Item2);

                        // This query is lazy, so each filter runs during the foreach below;
                        // notOpenOrRedundant therefore sees entries written for earlier neighbours
                        // in the same expansion.
                        IEnumerable<Tuple<Tuple<int, int>, NodeData>> working = neighbors(heuristic, pos.Item1, pos.Item2)
                            .Where(x => traversable.Invoke(x.Item1))
                            .Where(x => !closed.ContainsKey(x.Item1))
                            .Where(x => notOpenOrRedundant(open_, x.Item1, x.Item2));

                        foreach (Tuple<Tuple<int, int>, NodeData> next in working)
                        {
                            // The indexer overwrites any existing open entry for the cell,
                            // replacing its score and parent.
                            open_[next.Item1] = next.Item2;
                        }

                        // Setting searching true and returning None lets the while loop run
                        // another round instead of ending with None.
                        searching = true;
                        return null;
                    }), lowestFNode.Invoke(open_));
                }
                return result;
            }

            public static FSharpOption<FSharpList<Tuple<int, int>>> aStar
                ( FSharpFunc<Tuple<int, int>, bool> traversable
                , int origin_0
                , int origin_1
                , int goal_0
                , int goal_1
                )
            {
                Tuple<int, int> origin = new Tuple<int, int>(origin_0, origin_1);
                // Binds the goal into the heuristic so neighbors can score a cell from its
                // position alone.
                FSharpFunc<Tuple<int, int>, int> goalHeuristic = FuncConvert.FromFunc((Tuple<int, int> pos) => heuristic(goal_0, goal_1, pos.Item1, pos.Item2));
                Dictionary<Tuple<int, int>, NodeData> closed = new Dictionary<Tuple<int, int>, NodeData>();
                // The origin starts with g 0, its heuristic as f, and no parent, which is where
                // the goal's parent chain ends.
                Dictionary<Tuple<int, int>, NodeData> open_ = new Dictionary<Tuple<int, int>, NodeData>
                {
                    { origin, new NodeData(0, heuristic(goal_0, goal_1, origin_0, origin_1), null) },
                };
                return AStarLoop(traversable, goalHeuristic, closed, open_, goal_0, goal_1);
            }

            /// <summary>
            /// Same search as aStar, written as a plain while loop. It ends when the open map
            /// empties; if the goal was never picked, result stays null (None).
            /// </summary>
            public static FSharpOption<FSharpList<Tuple<int, int>>> aStarImperative
                ( FSharpFunc<Tuple<int, int>, bool> traversable
                , int origin_0
                , int origin_1
                , int goal_0
                , int goal_1
                )
            {
                Tuple<int, int> origin = new Tuple<int, int>(origin_0, origin_1);
                FSharpFunc<Tuple<int, int>, int> goalHeuristic = FuncConvert.FromFunc((Tuple<int, int> pos) => heuristic(goal_0, goal_1, pos.Item1, pos.Item2));
                Dictionary<Tuple<int, int>, NodeData> closed = new Dictionary<Tuple<int, int>, NodeData>();
                Dictionary<Tuple<int, int>, NodeData> open_ = new Dictionary<Tuple<int, int>, NodeData>
                {
                    { origin, new NodeData(0, heuristic(goal_0, goal_1, origin_0, origin_1), null) },
                };
                FSharpOption<FSharpList<Tuple<int, int>>> result = null;
                while (open_.Count != 0)
                {
                    // The loop condition guarantees at least one open entry here, so the result is
                    // read with Value directly.
                    Tuple<Tuple<int, int>, NodeData> pos = lowestFNode.Invoke(open_).Value;
                    NodeData current = pos.Item2;
                    Tuple<int, int> currentPos = pos.Item1;
                    if (currentPos.Item1 == goal_0 && currentPos.Item2 == goal_1)
                    {
                        result = FSharpOption<FSharpList<Tuple<int, int>>>.Some(ListModule.Reverse(reconstruct(currentPos, current)));
                        // Clearing the open map is how the loop is stopped once the goal is
                        // reached.
                        open_.Clear();
                    }
                    else
                    {
                        open_.Remove(currentPos);
                        closed.Add(currentPos, current);

                        IEnumerable<Tuple<Tuple<int, int>, NodeData>> working = neighbors(goalHeuristic, currentPos, current)
                            .Where(x => traversable.Invoke(x.Item1))
                            .Where(x => !closed.ContainsKey(x.Item1))
                            .Where(x => notOpenOrRedundant(open_, x.Item1, x.Item2));

                        foreach (Tuple<Tuple<int, int>, NodeData> next in working)
                        {
                            open_[next.Item1] = next.Item2;
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Per-cell search record: g is the accumulated step cost, f holds the value set by its
            /// creator, and parent links to the previous cell's (position, NodeData) pair.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
            [System.Serializable]
            public sealed class NodeData : System.IEquatable<Pathfind.Detail.NodeData>, System.Collections.IStructuralEquatable, System.IComparable<Pathfind.Detail.NodeData>, System.IComparable, System.Collections.IStructuralComparable
            {
                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly int GScore;
                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly int FScore;
                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly Microsoft.FSharp.Core.FSharpOption<System.Tuple<System.Tuple<int,int>, Pathfind.Detail.NodeData>> ParentEntry;
                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
                public int g {
                  get { return this.GScore; }
                }
                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
                public int f {
                  get { return this.FScore; }
                }
                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
                public Microsoft.FSharp.Core.FSharpOption<System.Tuple<System.Tuple<int,int>, Pathfind.Detail.NodeData>> parent {
                  get { return this.ParentEntry; }
                }
                public NodeData(int g, int f, Microsoft.FSharp.Core.FSharpOption<System.Tuple<System.Tuple<int,int>, Pathfind.Detail.NodeData>> parent)
                {
                    this.GScore = g;
                    this.FScore = f;
                    this.ParentEntry = parent;
                }
                public override string ToString()
                {
                    return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<Pathfind.Detail.NodeData, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Pathfind.Detail.NodeData, string>, Microsoft.FSharp.Core.Unit, string, string, Pathfind.Detail.NodeData>("%+A")).Invoke(this);
                }
                /// <summary>
                /// Orders by g, then f, then the parent chain; a null argument compares as smaller
                /// than this record.
                /// </summary>
                public int CompareTo(Pathfind.Detail.NodeData obj)
                {
                    if (obj == null)
                        return 1;
                    int gCompare = this.GScore.CompareTo(obj.GScore);
                    if (gCompare != 0)
                        return gCompare;
                    int fCompare = this.FScore.CompareTo(obj.FScore);
                    if (fCompare != 0)
                        return fCompare;
                    return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, this.ParentEntry, obj.ParentEntry);
                }
                public int CompareTo(object obj)
                {
                    return this.CompareTo((Pathfind.Detail.NodeData)obj);
                }
                public int CompareTo(object obj, System.Collections.IComparer comp)
                {
                    Pathfind.Detail.NodeData that = (Pathfind.Detail.NodeData)obj;
                    if (that == null)
                        return 1;
                    int gCompare = this.GScore.CompareTo(that.GScore);
                    if (gCompare != 0)
                        return gCompare;
                    int fCompare = this.FScore.CompareTo(that.FScore);
                    if (fCompare != 0)
                        return fCompare;
                    return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, this.ParentEntry, that.ParentEntry);
                }
                public int GetHashCode(System.Collections.IEqualityComparer comp)
                {
                    int num = 0;
                    // Mixes the parent chain, then f, then g, folding each into a running value
                    // with shifts, so equal records hash alike.
                    num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.ParentEntry) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (this.FScore + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (this.GScore + ((num << 6) + (num >> 2)));
                    return num;
                }
                public override sealed int GetHashCode()
                {
                    return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
                }
                /// <summary>
                /// Structural equality over all three fields, including a recursive comparison of
                /// the parent chain through the given comparer.
                /// </summary>
                public bool Equals(object obj, System.Collections.IEqualityComparer comp)
                {
                    Pathfind.Detail.NodeData that = obj as Pathfind.Detail.NodeData;
                    return that != null
                        && this.GScore == that.GScore
                        && this.FScore == that.FScore
                        && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.ParentEntry, that.ParentEntry);
                }
                public bool Equals(Pathfind.Detail.NodeData obj)
                {
                    return obj != null
                        && this.GScore == obj.GScore
                        && this.FScore == obj.FScore
                        && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.ParentEntry, obj.ParentEntry);
                }
                public override sealed bool Equals(object obj)
                {
                    Pathfind.Detail.NodeData that = obj as Pathfind.Detail.NodeData;
                    return that != null && this.Equals(that);
                }
            }

            [System.Serializable]
            internal sealed class FScoreSelector : FSharpFunc<Tuple<Tuple<int, int>, NodeData>, int>
            {
                internal FScoreSelector()
                {
                }

                /// <summary>
                /// Projects an open entry to its f value.
                /// </summary>
                public override int Invoke(Tuple<Tuple<int, int>, NodeData> entry)
                {
                    return entry.Item2.FScore;
                }
            }

            [System.Serializable]
            internal sealed class LowestFNodeFromDictionary : FSharpFunc<Dictionary<Tuple<int, int>, NodeData>, FSharpOption<Tuple<Tuple<int, int>, NodeData>>>
            {
                internal LowestFNodeFromDictionary()
                {
                }

                /// <summary>
                /// Turns the dictionary into a sequence of (cell, NodeData) pairs and lets
                /// LowestFNodeOfSequence choose from them.
                /// </summary>
                public override FSharpOption<Tuple<Tuple<int, int>, NodeData>> Invoke(Dictionary<Tuple<int, int>, NodeData> x)
                {
                    return LowestFNodeOfSequence.Invoke(Telnobex.Extensions.Dictionary.toSeq<Tuple<int, int>, NodeData>(x));
                }
            }
        }
    }
}
