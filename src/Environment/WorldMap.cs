/*
 * Builds and queries the game's world map. A map holds a boolean tile grid for walkability, a
 * quadtree of placed 3D models, outline edges, spawn points, and two shadow grids, shroud and
 * fogOfWar, that are indexed by shadow cells rather than tiles. Maps come from three routes that
 * all end in Detail.create: an empty grid of a given size, the ground layer of one mesh, or chunk
 * generation through a resource manager. Behaviour is written as small FSharpFunc closure classes
 * handed to Seq, List, Option and Array2D helpers, so reading a method means following which
 * closure goes to which helper. recordVision writes into the shroud array in place, the render
 * methods read both shadow arrays to emit sprites, and path queries move between world points and
 * tile indices.
 */
namespace Telnobex.Environment
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using Telnobex.Presentation;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Core.CompilerServices;
    using Microsoft.Xna.Framework.Graphics;
    using static Telnobex.Geometry.DomainTypes;
    using Array2DModule = Microsoft.FSharp.Collections.Array2DModule;
    using IRandom = Telnobex.Common.DomainTypes.IRandom;
    using ListModule = Microsoft.FSharp.Collections.ListModule;
    using SeqModule = Microsoft.FSharp.Collections.SeqModule;
    using VecI = Telnobex.Common.DomainTypes.VecI;

    public static partial class WorldMap
    {
        /// <summary>
        /// Curried entry point taking the random source, the precompute flag and a mesh model, in
        /// that order. It is a function value from the module's startup code rather than a method,
        /// so callers apply it one argument at a time.
        /// </summary>
        public static FSharpFunc<IRandom, FSharpFunc<bool, FSharpFunc<Microsoft.Xna.Framework.Graphics.Model, Telnobex.DomainTypes.WorldMap>>> fromMeshes => global::StartupCode.Environment.WorldMap.CreateWorld;

        /// <summary>
        /// Makes a blank map of the given tile size. Its tile grid comes from initV with
        /// AlwaysTruePredicate, and it has an empty model quadtree, no edges, a spawn point at
        /// Vec.Zero and no enemy spawn points. CompilationArgumentCounts tells F# callers that the
        /// three parameters are taken as separate curried groups.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public static Telnobex.DomainTypes.WorldMap emptyFromSize(
            VecI size,
            IRandom random,
            bool precomputePathfinding)
        {
            // The argument order must match Detail.create: tiles, models, edges, spawn point,
            // enemy spawn points, random, then the precompute flag.
            return WorldMap.Detail.create(
                Telnobex.Extensions.Array2D.initV<bool>(size, new WorldMap.AlwaysTruePredicate()),
                Telnobex.Geometry.QuadTree.empty<Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>>(),
                ListModule.Empty<FSharpList<Vec>>(),
                Vec.Zero,
                ListModule.Empty<Vec>(),
                random,
                precomputePathfinding);
        }

        /// <summary>
        /// Seven-argument curried form of Detail.create, stored as a function value. The wrapper
        /// classes below re-curry it one argument at a time.
        /// </summary>
        public static FSharpFunc<bool[,], FSharpFunc<QuadTree<Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>>, FSharpFunc<IEnumerable<FSharpList<Vec>>, FSharpFunc<Vec, FSharpFunc<FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>>>>>> create => global::StartupCode.Environment.WorldMap.Create;

        /// <summary>
        /// Reveals shroud around one unit. Each shroud cell visited gets its new visibility from
        /// RecordVisionAction, and the value it keeps is the minimum of that visibility and the
        /// value it already had. A call can therefore only lower shroud values and never raise
        /// them.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public static void recordVision(
            Vec unitPos,
            double unitRadius,
            Telnobex.DomainTypes.WorldMap @this)
        {
            // The search box is the integer rectangle around a circle in shadow-cell units. Both
            // the unit position and the radius are divided by shadowTileSize, and the radius spans
            // 500 world units plus the unit's own radius. The division yields an option, and
            // GetValue throws if it is None.
            Tuple<VecI, VecI> bounds = Telnobex.Geometry.Circle.boundingRectangleI(OptionModule.GetValue(unitPos / WorldMap.shadowTileSize), (500.0 + unitRadius) / WorldMap.shadowTileSize);
            // Only culled cells with a non-zero shroud value reach the action. Every visibility it
            // computes lies between 0 and 1, so min(v, 0) stays 0, and skipping those cells
            // changes nothing.
            SeqModule.Iterate(
                new WorldMap.RecordVisionAction(
                    unitPos,
                    unitRadius,
                    @this),
                SeqModule.Filter(
                    new WorldMap.NonZeroFilter(),
                    Telnobex.Extensions.Array2D.cullByRecti(
                        bounds.Item1,
                        bounds.Item2,
                        @this.shroud)));
        }

        /// <summary>
        /// Function value returning a map's size as a Vec. SizeSelector forwards to the same
        /// Detail.size.
        /// </summary>
        public static FSharpFunc<Telnobex.DomainTypes.WorldMap, Vec> size => global::StartupCode.Environment.WorldMap.Size;

        /// <summary>
        /// Curried test: first a world position, then the map. TraversableCheck uses it for every
        /// rasterized cell in isDirectlyReachable.
        /// </summary>
        public static FSharpFunc<Vec, FSharpFunc<Telnobex.DomainTypes.WorldMap, bool>> traversable => global::StartupCode.Environment.WorldMap.IsTraversable;

        /// <summary>
        /// True when every grid cell crossed by the straight segment from origin to goal is
        /// traversable. ForAll stops at the first blocked cell and returns true if toPixels yields
        /// no cells at all.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public static bool isDirectlyReachable(Vec origin, Vec goal, Telnobex.DomainTypes.WorldMap @this)
        {
            // One closure is built per call and captures the map, so each rasterized cell is
            // tested against this map only.
            FSharpFunc<VecI, bool> func = new WorldMap.TraversableCheck(@this);
            // Both endpoints are scaled by 1 / tileSize, so Segment.toPixels rasterizes in tile
            // units and yields tile indices instead of world pixels.
            Vec start = origin * (1.0 / DomainTypes.tileSize);
            // The goal gets the same scaling as the start, so the segment runs from tile-space
            // origin to tile-space goal.
            return SeqModule.ForAll(func, Telnobex.Geometry.Segment.toPixels(start, goal * (1.0 / DomainTypes.tileSize)));
        }

        /// <summary>
        /// Three-argument closure that forwards unchanged to Detail.fromMeshes. Deriving from
        /// OptimizedClosures lets F# call it with all three arguments at once instead of building
        /// an intermediate closure per argument.
        /// </summary>
        [Serializable]
        internal sealed class MeshesFactory : OptimizedClosures.FSharpFunc<IRandom, bool, Microsoft.Xna.Framework.Graphics.Model, Telnobex.DomainTypes.WorldMap>
        {
            [DebuggerNonUserCode]
            internal MeshesFactory()
            {
            }

            public override Telnobex.DomainTypes.WorldMap Invoke(IRandom random, bool precomputePathfinding, Microsoft.Xna.Framework.Graphics.Model model)
            {
                // Argument order is passed through unchanged: random, precompute flag, model.
                return WorldMap.Detail.fromMeshes(random, precomputePathfinding, model);
            }
        }

        /// <summary>
        /// First stage of a two-stage create. It takes the five map inputs and returns a
        /// PartialCreate that still waits for the random source and the precompute flag, so one set
        /// of map data can be finished with different random sources or flags.
        /// </summary>
        [Serializable]
        internal sealed class CreateFactory : OptimizedClosures.FSharpFunc<bool[,], QuadTree<Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>>, IEnumerable<FSharpList<Vec>>, Vec, FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>>
        {
            [DebuggerNonUserCode]
            internal CreateFactory()
            {
            }

            [DebuggerNonUserCode]
            public override FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>> Invoke(bool[,] tiles, QuadTree<Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>> models, IEnumerable<FSharpList<Vec>> edges, Vec spawnPoint, FSharpList<Vec> enemySpawnPoints)
            {
                // Passes the five inputs in create's parameter order. PartialCreate's Invoke
                // relies on that order when it calls Detail.create.
                return new WorldMap.PartialCreate(
                    this,
                    tiles,
                    models,
                    edges,
                    spawnPoint,
                    enemySpawnPoints);
            }
        }

        /// <summary>
        /// Holds the five map inputs between the two application stages. Invoke supplies the last
        /// two arguments and calls Detail.create with all seven in declaration order.
        /// </summary>
        [Serializable]
        internal sealed class PartialCreate : OptimizedClosures.FSharpFunc<IRandom, bool, Telnobex.DomainTypes.WorldMap>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public WorldMap.CreateFactory Factory;

            /// <summary>
            /// The captured inputs below are stored as given and passed to Detail.create unchanged.
            /// The grid array is shared with the caller, not copied here.
            /// </summary>
            public bool[,] tiles;

            public QuadTree<Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>> models;

            public IEnumerable<FSharpList<Vec>> edges;

            public Vec spawnPoint;

            public FSharpList<Vec> enemySpawnPoints;

            [DebuggerNonUserCode]
            internal PartialCreate(WorldMap.CreateFactory factory, bool[,] tiles, QuadTree<Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>> models, IEnumerable<FSharpList<Vec>> edges, Vec spawnPoint, FSharpList<Vec> enemySpawnPoints)
            {
                this.Factory = factory;
                this.tiles = tiles;
                this.models = models;
                this.edges = edges;
                this.spawnPoint = spawnPoint;
                this.enemySpawnPoints = enemySpawnPoints;
            }

            public override Telnobex.DomainTypes.WorldMap Invoke(IRandom random, bool precomputePathfinding)
            {
                // The argument order matches Detail.create exactly; swapping spawnPoint with an
                // element of enemySpawnPoints or reordering the fields here would change the map
                // built.
                return WorldMap.Detail.create(this.tiles, this.models, this.edges, this.spawnPoint, this.enemySpawnPoints, random, precomputePathfinding);
            }
        }

        /// <summary>
        /// Innermost link of a chain that re-curries create one argument at a time. It only applies
        /// the precompute flag to the function it wraps.
        /// </summary>
        [Serializable]
        internal sealed class BoolFuncWrapper : FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<bool, Telnobex.DomainTypes.WorldMap> WrappedFunc;

            [DebuggerNonUserCode]
            internal BoolFuncWrapper(FSharpFunc<bool, Telnobex.DomainTypes.WorldMap> wrappedFunc)
            {
                this.WrappedFunc = wrappedFunc;
            }

            public override Telnobex.DomainTypes.WorldMap Invoke(bool precomputePathfinding)
            {
                // Forwards the flag and returns whatever map the wrapped function builds.
                return this.WrappedFunc.Invoke(precomputePathfinding);
            }
        }

        /// <summary>
        /// Applies the random source, then wraps the remaining function in BoolFuncWrapper, so the
        /// last argument also passes through a wrapper.
        /// </summary>
        [Serializable]
        internal sealed class RandomFuncWrapper : FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>> WrappedFunc;

            [DebuggerNonUserCode]
            internal RandomFuncWrapper(FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>> wrappedFunc)
            {
                this.WrappedFunc = wrappedFunc;
            }

            public override FSharpFunc<bool, Telnobex.DomainTypes.WorldMap> Invoke(IRandom random)
            {
                FSharpFunc<bool, Telnobex.DomainTypes.WorldMap> next = this.WrappedFunc.Invoke(random);
                return new WorldMap.BoolFuncWrapper(next);
            }
        }

        /// <summary>
        /// Applies the enemy spawn list and hands the rest to RandomFuncWrapper.
        /// </summary>
        [Serializable]
        internal sealed class EnemySpawnWrapper : FSharpFunc<FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>> WrappedFunc;

            [DebuggerNonUserCode]
            internal EnemySpawnWrapper(FSharpFunc<FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>> wrappedFunc)
            {
                this.WrappedFunc = wrappedFunc;
            }

            public override FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>> Invoke(FSharpList<Vec> enemySpawnPoints)
            {
                FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>> next = this.WrappedFunc.Invoke(enemySpawnPoints);
                return new WorldMap.RandomFuncWrapper(next);
            }
        }

        /// <summary>
        /// Applies the player spawn point and hands the rest to EnemySpawnWrapper.
        /// </summary>
        [Serializable]
        internal sealed class SpawnPointWrapper : FSharpFunc<Vec, FSharpFunc<FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Vec, FSharpFunc<FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>>> WrappedFunc;

            [DebuggerNonUserCode]
            internal SpawnPointWrapper(FSharpFunc<Vec, FSharpFunc<FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>>> wrappedFunc)
            {
                this.WrappedFunc = wrappedFunc;
            }

            public override FSharpFunc<FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>> Invoke(Vec spawnPoint)
            {
                FSharpFunc<FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>> next = this.WrappedFunc.Invoke(spawnPoint);
                return new WorldMap.EnemySpawnWrapper(next);
            }
        }

        /// <summary>
        /// The one link in the chain that changes a parameter type. It accepts edges as an F# list
        /// and passes them where the wrapped function expects IEnumerable, which works because
        /// FSharpList implements IEnumerable. It then hands the rest to SpawnPointWrapper.
        /// </summary>
        [Serializable]
        internal sealed class EdgesWrapper : FSharpFunc<FSharpList<FSharpList<Vec>>, FSharpFunc<Vec, FSharpFunc<FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<IEnumerable<FSharpList<Vec>>, FSharpFunc<Vec, FSharpFunc<FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>>>> WrappedFunc;

            [DebuggerNonUserCode]
            internal EdgesWrapper(FSharpFunc<IEnumerable<FSharpList<Vec>>, FSharpFunc<Vec, FSharpFunc<FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>>>> wrappedFunc)
            {
                this.WrappedFunc = wrappedFunc;
            }

            public override FSharpFunc<Vec, FSharpFunc<FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>>> Invoke(FSharpList<FSharpList<Vec>> edges)
            {
                FSharpFunc<Vec, FSharpFunc<FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>>> next = this.WrappedFunc.Invoke(edges);
                return new WorldMap.SpawnPointWrapper(next);
            }
        }

        /// <summary>
        /// Applies the model quadtree and hands the rest to EdgesWrapper, so callers of this chain
        /// supply edges as an F# list.
        /// </summary>
        [Serializable]
        internal sealed class ModelsWrapper : FSharpFunc<QuadTree<Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>>, FSharpFunc<FSharpList<FSharpList<Vec>>, FSharpFunc<Vec, FSharpFunc<FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<QuadTree<Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>>, FSharpFunc<IEnumerable<FSharpList<Vec>>, FSharpFunc<Vec, FSharpFunc<FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>>>>> WrappedFunc;

            [DebuggerNonUserCode]
            internal ModelsWrapper(FSharpFunc<QuadTree<Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>>, FSharpFunc<IEnumerable<FSharpList<Vec>>, FSharpFunc<Vec, FSharpFunc<FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>>>>> wrappedFunc)
            {
                this.WrappedFunc = wrappedFunc;
            }

            public override FSharpFunc<FSharpList<FSharpList<Vec>>, FSharpFunc<Vec, FSharpFunc<FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>>>> Invoke(QuadTree<Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>> models)
            {
                FSharpFunc<IEnumerable<FSharpList<Vec>>, FSharpFunc<Vec, FSharpFunc<FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>>>> next = this.WrappedFunc.Invoke(models);
                return new WorldMap.EdgesWrapper(next);
            }
        }

        /// <summary>
        /// Entry of the wrapper chain. It applies the tile grid to WorldMap.create and wraps the
        /// result, so the full signature takes edges as FSharpList&lt;FSharpList&lt;Vec&gt;&gt;
        /// instead of IEnumerable.
        /// </summary>
        [Serializable]
        internal sealed class TilesCreateFunc : FSharpFunc<bool[,], FSharpFunc<QuadTree<Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>>, FSharpFunc<FSharpList<FSharpList<Vec>>, FSharpFunc<Vec, FSharpFunc<FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>>>>>>
        {
            [DebuggerNonUserCode]
            internal TilesCreateFunc()
            {
            }

            public override FSharpFunc<QuadTree<Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>>, FSharpFunc<FSharpList<FSharpList<Vec>>, FSharpFunc<Vec, FSharpFunc<FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>>>>> Invoke(bool[,] tiles)
            {
                FSharpFunc<QuadTree<Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>>, FSharpFunc<IEnumerable<FSharpList<Vec>>, FSharpFunc<Vec, FSharpFunc<FSharpList<Vec>, FSharpFunc<IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>>>>> next = WorldMap.create.Invoke(tiles);
                return new WorldMap.ModelsWrapper(next);
            }
        }

        /// <summary>
        /// Tile predicate that returns false for every tile, whatever its argument.
        /// </summary>
        [Serializable]
        internal sealed class AlwaysFalsePredicate : FSharpFunc<VecI, bool>
        {
            [DebuggerNonUserCode]
            internal AlwaysFalsePredicate()
            {
            }

            public override bool Invoke(VecI tile)
            {
                return false;
            }
        }

        [Serializable]
        internal sealed partial class RecordVisionAction : FSharpFunc<Tuple<VecI, double>, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// Captures the unit position and radius given to recordVision and the map whose shroud
            /// array the action writes into. Each invocation handles one (cell index, current
            /// shroud value) pair.
            /// </summary>
            public Vec unitPos;

            public double unitRadius;

            public Telnobex.DomainTypes.WorldMap @this;

            public override Microsoft.FSharp.Core.Unit Invoke(Tuple<VecI, double> cell)
            {
                VecI tile = cell.Item1;
                double current = cell.Item2;
                // Distance is measured from the unit's edge: the centre-to-centre distance to the
                // shadow cell's world position minus the unit radius. A larger unit therefore
                // reveals cells farther from its centre.
                double distance = Telnobex.Geometry.Vec.distance(this.unitPos, WorldMap.Detail.shadowToWorld(tile)) - this.unitRadius;
                double visibility;
                // Visibility ramp: 0 within 500, linear from 0 to 1 across the next 100, and 1
                // beyond that. For example, a distance of 550 gives (550 - 500) / 100 = 0.5, and
                // 620 gives 1.
                if (distance < 500.0)
                {
                    visibility = 0.0;
                }
                else if (distance < 500.0 + 100.0)
                {
                    visibility = (distance - 500.0) / 100.0;
                }
                else
                {
                    visibility = 1.0;
                }

                // Keeping the minimum makes shroud monotonic. A cell already at 0.3 stays at 0.3
                // when this unit is far away (min(1.0, 0.3) = 0.3), and drops to 0 once some unit
                // comes within 500 of it.
                this.@this.shroud[tile.x, tile.y] = Math.Min(visibility, current);
                // null is how F# unit is represented, so the action returns it as its result.
                return null;
            }
        }

        /// <summary>
        /// Filter for recordVision that keeps cells whose shroud value is not exactly 0. Cells
        /// already at 0 could not change under the minimum.
        /// </summary>
        [Serializable]
        internal sealed class NonZeroFilter : FSharpFunc<Tuple<VecI, double>, bool>
        {
            [DebuggerNonUserCode]
            internal NonZeroFilter()
            {
            }

            public override bool Invoke(Tuple<VecI, double> cell)
            {
                double value = cell.Item2;
                return value != 0.0;
            }
        }

        /// <summary>
        /// Closure form of Detail.size, for callers that need the size selector as a function
        /// value.
        /// </summary>
        [Serializable]
        internal sealed class SizeSelector : FSharpFunc<Telnobex.DomainTypes.WorldMap, Vec>
        {
            [DebuggerNonUserCode]
            internal SizeSelector()
            {
            }

            public override Vec Invoke(Telnobex.DomainTypes.WorldMap map)
            {
                return WorldMap.Detail.size(map);
            }
        }

        [Serializable]
        internal sealed partial class TraversableCheck : FSharpFunc<VecI, bool>
        {
            /// <summary>
            /// Map used for the traversable test of each cell that Segment.toPixels yields.
            /// </summary>
            public Telnobex.DomainTypes.WorldMap @this;

            public override bool Invoke(VecI pos)
            {
                FSharpFunc<Vec, FSharpFunc<Telnobex.DomainTypes.WorldMap, bool>> isTraversable = WorldMap.traversable;
                // The tile index becomes a Vec and is multiplied by tileSize, giving the tile's
                // minimum corner in world units, not its centre.
                Vec x = Telnobex.Geometry.DomainTypes.ToVec(pos);
                // The public traversable function is applied first to the world point and then to
                // the captured map.
                return isTraversable.Invoke(x * DomainTypes.tileSize).Invoke(this.@this);
            }
        }

        [Serializable]
        internal sealed partial class ToVecMapping : FSharpFunc<VecI, Vec>
        {
            [DebuggerNonUserCode]
            internal ToVecMapping()
            {
            }
        }

        [Serializable]
        internal sealed partial class PointListMapper : FSharpFunc<FSharpList<VecI>, FSharpList<Vec>>
        {
            /// <summary>
            /// Mapping captured at construction for this list mapper.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<VecI, Vec> mapping;

            [DebuggerNonUserCode]
            internal PointListMapper(FSharpFunc<VecI, Vec> mapping)
            {
                this.mapping = mapping;
            }
        }

        [Serializable]
        internal sealed partial class SegmentInRadiusTest : FSharpFunc<Tuple<Vec, Vec>, bool>
        {
            public Vec pos;

            public double radius;

            [DebuggerNonUserCode]
            internal SegmentInRadiusTest(Vec pos, double radius)
            {
                this.pos = pos;
                this.radius = radius;
            }
        }

        [Serializable]
        internal sealed partial class ExistsSegmentTest : FSharpFunc<IEnumerable<Tuple<Vec, Vec>>, bool>
        {
            /// <summary>
            /// Segment predicate captured at construction.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Tuple<Vec, Vec>, bool> predicate;

            [DebuggerNonUserCode]
            internal ExistsSegmentTest(FSharpFunc<Tuple<Vec, Vec>, bool> predicate)
            {
                this.predicate = predicate;
            }
        }

        [Serializable]
        internal sealed partial class PathEdgesTest : FSharpFunc<FSharpList<Vec>, bool>
        {
            /// <summary>
            /// Captured test over a sequence of segment pairs.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<IEnumerable<Tuple<Vec, Vec>>, bool> func2;

            [DebuggerNonUserCode]
            internal PathEdgesTest(FSharpFunc<IEnumerable<Tuple<Vec, Vec>>, bool> func2)
            {
                this.func2 = func2;
            }
        }

        [CompilationMapping(SourceConstructFlags.Module)]
        [RequireQualifiedAccess]
        public static partial class Detail
        {
            /// <summary>
            /// Converts mesh coordinates in the -1 to 1 range into world units. y is negated, the
            /// range is shifted to 0 to 1, and the result is scaled by 20 * 20 = 400. For example
            /// (-1, 1) becomes (-1, -1), then (0, 0) after halving and adding 0.5, so it lands on
            /// the world origin; (0, 0) lands on (200, 200) and (1, -1) on (400, 400).
            /// </summary>
            public static Vec absoluteToWorld(Vec pos)
            {
                Vec flipped = Telnobex.Geometry.DomainTypes.vec(pos.xComponent, -pos.yComponent);
                return (flipped * 0.5 + Telnobex.Geometry.DomainTypes.vec(0.5, 0.5)) * 20.0 * 20.0;
            }

            /// <summary>
            /// Math.Floor rounds toward negative infinity. worldToMap relies on this for negative
            /// coordinates: -0.25 floors to -1, where an int cast alone would give 0.
            /// </summary>
            [Serializable]
            internal sealed class FloorFunc : FSharpFunc<double, double>
            {
                [DebuggerNonUserCode]
                internal FloorFunc()
                {
                }

                public override double Invoke(double value)
                {
                    return Math.Floor(value);
                }
            }

            /// <summary>
            /// Turns one fog cell chosen by VisionChooser into a rotated square sprite in
            /// renderer.fogSprites. The side is (20 + (value - 5) * 10) * strength * 6, so value 5
            /// with strength 1 gives 120, and value 6 with strength 0.5 gives 90. Rotation is value
            /// times Pi. Besides the target list, the only difference from ShroudSpriteAdder is the
            /// 0.59 constant instead of 0.6.
            /// </summary>
            [Serializable]
            internal sealed class FogSpriteRenderer : FSharpFunc<Tuple<Vec, double, double>, Microsoft.FSharp.Core.Unit>
            {
                public Renderer renderer;

                [DebuggerNonUserCode]
                internal FogSpriteRenderer(Renderer renderer)
                {
                    this.renderer = renderer;
                }

                public override Microsoft.FSharp.Core.Unit Invoke(Tuple<Vec, double, double> shadow)
                {
                    Vec pos = shadow.Item1;
                    double strength = shadow.Item2;
                    double value = shadow.Item3;
                    this.renderer.fogSprites.Add(new Telnobex.Presentation.DomainTypes.Sprite(Telnobex.Presentation.DomainTypes.SpriteTarget.NewWorld(new ValueTuple<Vec, Vec>(pos, Telnobex.Geometry.Vec.xy((20.0 + (value - 5.0) * 10.0) * strength * 1.5 * 4.0))), value * global::Common.Pi, Telnobex.Presentation.Color.Solarized.Base03, 0.59f, Telnobex.Presentation.DomainTypes.SpriteImage.WhiteSquare));
                    return null;
                }
            }

            /// <summary>
            /// Signed distance from the edge of a source's range to pos. It is negative when pos
            /// lies inside the range; for example, a source 80 away with range 100 gives -20.
            /// </summary>
            [Serializable]
            internal sealed class VisionDistanceFunc : FSharpFunc<Tuple<Vec, double>, double>
            {
                public Vec pos;

                [DebuggerNonUserCode]
                internal VisionDistanceFunc(Vec pos)
                {
                    this.pos = pos;
                }

                public override double Invoke(Tuple<Vec, double> vision)
                {
                    Vec source = vision.Item1;
                    double range = vision.Item2;
                    return Telnobex.Geometry.Vec.distance(source, this.pos) - range;
                }
            }

            [Serializable]
            internal sealed partial class VisionChooser : FSharpFunc<Tuple<VecI, double>, FSharpOption<Tuple<Vec, double, double>>>
            {
                /// <summary>
                /// Function from a world position to nearby (Vec, double) pairs. It is captured so
                /// each fog cell can be checked against it when choosing what to draw.
                /// </summary>
                public FSharpFunc<Vec, IEnumerable<Tuple<Vec, double>>> findVision;

                [DebuggerNonUserCode]
                internal VisionChooser(FSharpFunc<Vec, IEnumerable<Tuple<Vec, double>>> findVision)
                {
                    this.findVision = findVision;
                }
            }

            /// <summary>
            /// Same sprite shape and colour as FogSpriteRenderer, but added to renderer.sprites. In
            /// renderShroud it is fed by ShadowSampler, so strength is the cell's shroud value and
            /// value is its fog-of-war value. A fully revealed cell, with shroud 0, yields a square
            /// of side 0.
            /// </summary>
            [Serializable]
            internal sealed class ShroudSpriteAdder : FSharpFunc<Tuple<Vec, double, double>, Microsoft.FSharp.Core.Unit>
            {
                public Renderer renderer;

                [DebuggerNonUserCode]
                internal ShroudSpriteAdder(Renderer renderer)
                {
                    this.renderer = renderer;
                }

                public override Microsoft.FSharp.Core.Unit Invoke(Tuple<Vec, double, double> shadow)
                {
                    Vec pos = shadow.Item1;
                    double strength = shadow.Item2;
                    double value = shadow.Item3;
                    this.renderer.sprites.Add(new Telnobex.Presentation.DomainTypes.Sprite(Telnobex.Presentation.DomainTypes.SpriteTarget.NewWorld(new ValueTuple<Vec, Vec>(pos, Telnobex.Geometry.Vec.xy((20.0 + (value - 5.0) * 10.0) * strength * 1.5 * 4.0))), value * global::Common.Pi, Telnobex.Presentation.Color.Solarized.Base03, 0.6f, Telnobex.Presentation.DomainTypes.SpriteImage.WhiteSquare));
                    return null;
                }
            }

            [Serializable]
            internal sealed partial class ShadowSampler : FSharpFunc<Tuple<VecI, double>, Tuple<Vec, double, double>>
            {
                /// <summary>
                /// Map whose fogOfWar array is read alongside the shroud cell being sampled.
                /// </summary>
                public Telnobex.DomainTypes.WorldMap @this;

                /// <summary>
                /// Pairs a shroud cell with the fog-of-war value at the same index. fogOfWar must
                /// therefore cover every index culled from shroud. It returns the cell's world
                /// position, the shroud value and the fog value.
                /// </summary>
                public override Tuple<Vec, double, double> Invoke(Tuple<VecI, double> cell)
                {
                    VecI tile = cell.Item1;
                    double shroudValue = cell.Item2;
                    double fogValue = this.@this.fogOfWar[tile.x, tile.y];
                    return new Tuple<Vec, double, double>(WorldMap.Detail.shadowToWorld(tile), shroudValue, fogValue);
                }
            }

            /// <summary>
            /// Plain Euclidean distance from pos to the pair's position; the pair's second item is
            /// ignored.
            /// </summary>
            [Serializable]
            internal sealed class DistanceFromPos : FSharpFunc<Tuple<Vec, double>, double>
            {
                public Vec pos;

                [DebuggerNonUserCode]
                internal DistanceFromPos(Vec pos)
                {
                    this.pos = pos;
                }

                public override double Invoke(Tuple<Vec, double> x)
                {
                    return Telnobex.Geometry.Vec.distance(this.pos, x.Item1);
                }
            }

            [Serializable]
            internal sealed partial class FogMapper : OptimizedClosures.FSharpFunc<int, int, double, double>
            {
                /// <summary>
                /// Vision lookup passed in by fogArray, available to each cell FogMapper computes.
                /// </summary>
                public FSharpFunc<Vec, IEnumerable<Tuple<Vec, double>>> findVision;

                [DebuggerNonUserCode]
                internal FogMapper(FSharpFunc<Vec, IEnumerable<Tuple<Vec, double>>> findVision)
                {
                    this.findVision = findVision;
                }
            }

            /// <summary>
            /// Hand-written lazy sequence of points placed along one segment at random spacing.
            /// State 0 is fresh, 1 means a point has been yielded and the next call must advance
            /// first, and 2 means finished. The first point is the segment start itself, because
            /// toSequenceOfPoints starts travelled at 0 and only the resume from state 1 moves it.
            /// </summary>
            [Serializable]
            internal sealed class SegmentPointSequence : GeneratedSequenceBase<Vec>
            {
                public double stepMin;

                public double stepMax;

                public IRandom random;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public Vec SegmentStart;

                /// <summary>
                /// Distance along the segment of the last point yielded, held in an F# ref cell.
                /// </summary>
                public FSharpRef<double> Travelled;

                /// <summary>
                /// Direction from Segment.dir. Each point is SegmentStart plus travelled times this
                /// direction.
                /// </summary>
                public Vec direction;

                /// <summary>
                /// Segment length from Segment.length. Points are produced only while travelled is
                /// at most this value.
                /// </summary>
                public double length;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public int State;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public Vec current;

                public SegmentPointSequence(
                    double stepMin,
                    double stepMax,
                    IRandom random,
                    Vec segmentStart,
                    FSharpRef<double> travelled,
                    Vec direction,
                    double length,
                    int state,
                    Vec current)
                {
                    this.stepMin = stepMin;
                    this.stepMax = stepMax;
                    this.random = random;
                    this.SegmentStart = segmentStart;
                    this.Travelled = travelled;
                    this.direction = direction;
                    this.length = length;
                    this.State = state;
                    this.current = current;
                }

                /// <summary>
                /// Returns 1 after storing a new point in current and 0 when the sequence ends,
                /// following GeneratedSequenceBase's convention that LastGenerated is read after a
                /// 1.
                /// </summary>
                public override int GenerateNext(ref IEnumerable<Vec> next)
                {
                    if (this.State == 2)
                    {
                        this.current = default(Vec);
                        return 0;
                    }

                    if (this.State == 1)
                    {
                        // The step is stepMin plus random.Float() times the gap up to stepMax.
                        // With stepMin 20 and stepMax 40, a draw of 0.5 advances 30.
                        this.Travelled.contents = this.Travelled.contents + this.stepMin + this.random.Float() * (this.stepMax - this.stepMin);
                    }

                    // Because the test is "at most length", the segment's end point is produced
                    // only if the steps land on it exactly. Example: with length 50 and steps of
                    // 30 then 25, points come at 0 and 30, and 55 ends the sequence.
                    if (this.Travelled.contents <= this.length)
                    {
                        this.State = 1;
                        this.current = this.SegmentStart + this.Travelled.contents * this.direction;
                        return 1;
                    }

                    // Entering state 2 makes any later GenerateNext call return 0 at once.
                    this.State = 2;
                    this.current = default(Vec);
                    return 0;
                }

                /// <summary>
                /// Disposal jumps straight to the finished state.
                /// </summary>
                public override void Close()
                {
                    this.State = 2;
                }

                /// <summary>
                /// Reports false in every state, so there is no cleanup work to run on disposal.
                /// </summary>
                public override bool CheckClose
                {
                    get
                    {
                        switch (this.State)
                        {
                            case 0:
                                break;
                            case 1:
                                return false;
                            case 2:
                                break;
                        }

                        return false;
                    }
                }

                [DebuggerNonUserCode]
                public override Vec LastGenerated
                {
                    get
                    {
                        return this.current;
                    }
                }

                [DebuggerNonUserCode]
                public override IEnumerator<Vec> GetFreshEnumerator()
                {
                    // A new enumerator starts again in state 0 with the same step bounds, random
                    // source, segment start, direction and length.
                    return new WorldMap.Detail.SegmentPointSequence(this.stepMin, this.stepMax, this.random, this.SegmentStart, this.Travelled, this.direction, this.length, 0, default(Vec));
                }
            }

            /// <summary>
            /// Axis-aligned square that encloses a doodad's circle. The corner is the centre minus
            /// the radius and each side is 2 * radius; for example, centre (100, 50) with radius 15
            /// gives (85, 35, 30, 30). The rotation item is ignored.
            /// </summary>
            [Serializable]
            internal sealed class DoodadBounds : FSharpFunc<Tuple<Vec, double, double>, RectangleF>
            {
                [DebuggerNonUserCode]
                internal DoodadBounds()
                {
                }

                public override RectangleF Invoke(Tuple<Vec, double, double> doodad)
                {
                    Vec pos = doodad.Item1;
                    double radius = doodad.Item2;
                    return new RectangleF((float)(pos.xComponent - radius), (float)(pos.yComponent - radius), (float)(2.0 * radius), (float)(2.0 * radius));
                }
            }

            /// <summary>
            /// Creates one doodad at a point with radius 10 + Float() * 20 and rotation Float() * 2
            /// Pi. Two random draws are taken per point in that order, so reordering them changes
            /// which values each doodad receives from the same random sequence.
            /// </summary>
            [Serializable]
            internal sealed class RandomDoodadFactory : FSharpFunc<Vec, Tuple<Vec, double, double>>
            {
                public IRandom random;

                [DebuggerNonUserCode]
                internal RandomDoodadFactory(IRandom random)
                {
                    this.random = random;
                }

                public override Tuple<Vec, double, double> Invoke(Vec point)
                {
                    return new Tuple<Vec, double, double>(point, 20.0 * 0.5 + this.random.Float() * 20.0, this.random.Float() * global::Common.Pi * 2.0);
                }
            }

            /// <summary>
            /// Samples one segment with a fixed minimum step of 20 and the captured maximum,
            /// returning a lazy point sequence.
            /// </summary>
            [Serializable]
            internal sealed class SegmentSampler : FSharpFunc<Tuple<Vec, Vec>, IEnumerable<Vec>>
            {
                public IRandom random;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public double stepMax;

                [DebuggerNonUserCode]
                internal SegmentSampler(IRandom random, double stepMax)
                {
                    this.random = random;
                    this.stepMax = stepMax;
                }

                public override IEnumerable<Vec> Invoke(Tuple<Vec, Vec> segment)
                {
                    Vec start = segment.Item1;
                    Vec end = segment.Item2;
                    return WorldMap.Detail.toSequenceOfPoints(20.0, this.stepMax, this.random, start, end);
                }
            }

            /// <summary>
            /// Accepts only edges of exactly two points and returns them as a (start, end) pair;
            /// shorter or longer lists throw "Unforeseen". The outer check requires at least two
            /// elements, and the inner check requires that nothing follows the second.
            /// </summary>
            [Serializable]
            internal sealed class SegmentPairExtractor : FSharpFunc<FSharpList<Vec>, Tuple<Vec, Vec>>
            {
                [DebuggerNonUserCode]
                internal SegmentPairExtractor()
                {
                }

                public override Tuple<Vec, Vec> Invoke(FSharpList<Vec> edge)
                {
                    // For F# lists, TailOrNull is null only on the empty list. Two non-null tails
                    // in a row therefore prove there are at least two elements.
                    if (edge.TailOrNull != null && edge.TailOrNull.TailOrNull != null)
                    {
                        FSharpList<Vec> rest = edge.TailOrNull;
                        if (rest.TailOrNull.TailOrNull == null)
                        {
                            return new Tuple<Vec, Vec>(edge.HeadOrDefault, rest.HeadOrDefault);
                        }
                    }

                    throw new Exception("Unforeseen");
                }
            }

            [Serializable]
            internal sealed partial class EdgeBoundsFunc : FSharpFunc<FSharpList<Vec>, RectangleF>
            {
                [DebuggerNonUserCode]
                internal EdgeBoundsFunc()
                {
                }
            }

            [Serializable]
            internal sealed partial class RandomDensity : FSharpFunc<VecI, double>
            {
                public IRandom random;

                [DebuggerNonUserCode]
                internal RandomDensity(IRandom random)
                {
                    this.random = random;
                }
            }

            [Serializable]
            internal sealed partial class DensityFunc : FSharpFunc<VecI, double>
            {
                [DebuggerNonUserCode]
                internal DensityFunc()
                {
                }
            }

            [Serializable]
            internal sealed partial class EdgeListBounds : FSharpFunc<FSharpList<Vec>, RectangleF>
            {
                [DebuggerNonUserCode]
                internal EdgeListBounds()
                {
                }
            }

            [Serializable]
            internal sealed partial class IdentityBoolFunc : FSharpFunc<bool, bool>
            {
                [DebuggerNonUserCode]
                internal IdentityBoolFunc()
                {
                }
            }

            [Serializable]
            internal sealed class ModelBounds : FSharpFunc<Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>, RectangleF>
            {
                /// <summary>
                /// Side length of the square each model is indexed under.
                /// </summary>
                public float size;

                /// <summary>
                /// Half of size, precomputed by the caller. It must equal size / 2 for the square
                /// to be centred on the entry.
                /// </summary>
                public float HalfSize;

                [DebuggerNonUserCode]
                internal ModelBounds(float size, float halfSize)
                {
                    this.size = size;
                    this.HalfSize = halfSize;
                }

                /// <summary>
                /// Only the entry's position is used; the model and its rotation do not affect the
                /// bounds.
                /// </summary>
                public override RectangleF Invoke(Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double> entry)
                {
                    Vec center = entry.Item2;
                    return new RectangleF((float)center.xComponent - this.HalfSize, (float)center.yComponent - this.HalfSize, this.size, this.size);
                }
            }

            /// <summary>
            /// Drops a layer's key and keeps its triangle list. fromMeshes uses it to take the
            /// ground triangles.
            /// </summary>
            [Serializable]
            internal sealed class SecondItemSelector : FSharpFunc<Tuple<double, FSharpList<Tuple<Vec, Vec, Vec>>>, FSharpList<Tuple<Vec, Vec, Vec>>>
            {
                [DebuggerNonUserCode]
                internal SecondItemSelector()
                {
                }

                public override FSharpList<Tuple<Vec, Vec, Vec>> Invoke(Tuple<double, FSharpList<Tuple<Vec, Vec, Vec>>> layer)
                {
                    return layer.Item2;
                }
            }

            /// <summary>
            /// Turns an outline segment into a two-element list, the only edge shape
            /// SegmentPairExtractor accepts.
            /// </summary>
            [Serializable]
            internal sealed class PairToList : FSharpFunc<Tuple<Vec, Vec>, FSharpList<Vec>>
            {
                [DebuggerNonUserCode]
                internal PairToList()
                {
                }

                public override FSharpList<Vec> Invoke(Tuple<Vec, Vec> pair)
                {
                    Vec first = pair.Item1;
                    Vec second = pair.Item2;
                    return global::Common.Pair.toList(first, second);
                }
            }

            /// <summary>
            /// Closure form of absoluteToWorld, used on each triangle vertex.
            /// </summary>
            [Serializable]
            internal sealed class AbsoluteToWorldMapper : FSharpFunc<Vec, Vec>
            {
                [DebuggerNonUserCode]
                internal AbsoluteToWorldMapper()
                {
                }

                public override Vec Invoke(Vec pos)
                {
                    return WorldMap.Detail.absoluteToWorld(pos);
                }
            }

            /// <summary>
            /// Converts every triangle of one layer into world coordinates, keeping the layer's key
            /// unchanged.
            /// </summary>
            [Serializable]
            internal sealed class LayerToWorldMapper : FSharpFunc<Tuple<double, FSharpList<Tuple<Vec, Vec, Vec>>>, Tuple<double, FSharpList<Tuple<Vec, Vec, Vec>>>>
            {
                [DebuggerNonUserCode]
                internal LayerToWorldMapper()
                {
                }

                public override Tuple<double, FSharpList<Tuple<Vec, Vec, Vec>>> Invoke(Tuple<double, FSharpList<Tuple<Vec, Vec, Vec>>> layer)
                {
                    double key = layer.Item1;
                    FSharpList<Tuple<Vec, Vec, Vec>> triangles = layer.Item2;
                    FSharpFunc<Vec, Vec> transform = new WorldMap.Detail.AbsoluteToWorldMapper();
                    // A fresh triangle mapper wraps the vertex transform, and List.Map builds a
                    // new triangle list rather than changing the input.
                    return new Tuple<double, FSharpList<Tuple<Vec, Vec, Vec>>>(key, ListModule.Map(new WorldMap.Detail.TriangleMapper(transform), triangles));
                }
            }

            /// <summary>
            /// Applies the captured transform to all three vertices through Triangle.map.
            /// </summary>
            [Serializable]
            internal sealed class TriangleMapper : FSharpFunc<Tuple<Vec, Vec, Vec>, Tuple<Vec, Vec, Vec>>
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public FSharpFunc<Vec, Vec> Transform;

                [DebuggerNonUserCode]
                internal TriangleMapper(FSharpFunc<Vec, Vec> transform)
                {
                    this.Transform = transform;
                }

                public override Tuple<Vec, Vec, Vec> Invoke(Tuple<Vec, Vec, Vec> triangle)
                {
                    Vec first = triangle.Item1;
                    Vec second = triangle.Item2;
                    Vec third = triangle.Item3;
                    return Telnobex.Geometry.Triangle.map(this.Transform, first, second, third);
                }
            }

            /// <summary>
            /// True when arg lies inside the triangle according to Vec.inTriangle. That function
            /// decides how points on an edge count.
            /// </summary>
            [Serializable]
            internal sealed class PointInTriangleTest : FSharpFunc<Tuple<Vec, Vec, Vec>, bool>
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public Vec arg;

                [DebuggerNonUserCode]
                internal PointInTriangleTest(Vec arg)
                {
                    this.arg = arg;
                }

                public override bool Invoke(Tuple<Vec, Vec, Vec> triangle)
                {
                    Vec first = triangle.Item1;
                    Vec second = triangle.Item2;
                    Vec third = triangle.Item3;
                    return Telnobex.Geometry.Vec.inTriangle(this.arg, first, second, third);
                }
            }

            /// <summary>
            /// Marks a tile walkable when its centre, from mapToWorld, falls inside any ground
            /// triangle. Exists stops at the first hit and returns false for an empty layer.
            /// </summary>
            [Serializable]
            internal sealed class GroundLayerTest : FSharpFunc<VecI, bool>
            {
                public FSharpList<Tuple<Vec, Vec, Vec>> groundLayer;

                [DebuggerNonUserCode]
                internal GroundLayerTest(FSharpList<Tuple<Vec, Vec, Vec>> groundLayer)
                {
                    this.groundLayer = groundLayer;
                }

                public override bool Invoke(VecI pos)
                {
                    Vec worldPos = WorldMap.Detail.mapToWorld(pos);
                    return SeqModule.Exists(new WorldMap.Detail.PointInTriangleTest(worldPos), this.groundLayer);
                }
            }

            /// <summary>
            /// Tile-index test bound to a fixed tile, waiting for the map.
            /// </summary>
            [Serializable]
            internal sealed class TraversableAtTest : FSharpFunc<Telnobex.DomainTypes.WorldMap, bool>
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public VecI pos;

                [DebuggerNonUserCode]
                internal TraversableAtTest(VecI pos)
                {
                    this.pos = pos;
                }

                public override bool Invoke(Telnobex.DomainTypes.WorldMap map)
                {
                    // The answer comes from Detail.isTileTraversable for the stored tile and the
                    // given map.
                    return WorldMap.Detail.isTileTraversable(this.pos, map);
                }
            }

            /// <summary>
            /// Curried world-position test. It converts the position to a tile with worldToMap,
            /// then returns a closure that waits for the map.
            /// </summary>
            [Serializable]
            internal sealed class TraversableAtFactory : FSharpFunc<Vec, FSharpFunc<Telnobex.DomainTypes.WorldMap, bool>>
            {
                [DebuggerNonUserCode]
                internal TraversableAtFactory()
                {
                }

                public override FSharpFunc<Telnobex.DomainTypes.WorldMap, bool> Invoke(Vec x)
                {
                    VecI tile = WorldMap.Detail.worldToMap(x);
                    return new WorldMap.Detail.TraversableAtTest(tile);
                }
            }

            /// <summary>
            /// Index-to-point lookup used by optimize to turn kept indices back into points.
            /// </summary>
            [Serializable]
            internal sealed class ArrayIndexer : FSharpFunc<int, Vec>
            {
                public Vec[] path;

                [DebuggerNonUserCode]
                internal ArrayIndexer(Vec[] path)
                {
                    this.path = path;
                }

                public override Vec Invoke(int i)
                {
                    return this.path[i];
                }
            }

            /// <summary>
            /// Tests the i-th sample along a shortcut, at prev + i * tileSize * dir. It returns
            /// true when that world point is not traversable according to Detail.traversable.
            /// </summary>
            [Serializable]
            internal sealed class StepBlockedTest : FSharpFunc<int, bool>
            {
                public Telnobex.DomainTypes.WorldMap map;

                public Vec prev;

                public Vec dir;

                [DebuggerNonUserCode]
                internal StepBlockedTest(Telnobex.DomainTypes.WorldMap map, Vec prev, Vec dir)
                {
                    this.map = map;
                    this.prev = prev;
                    this.dir = dir;
                }

                public override bool Invoke(int i)
                {
                    FSharpFunc<Vec, FSharpFunc<Telnobex.DomainTypes.WorldMap, bool>> isTraversable = WorldMap.Detail.traversable;
                    Vec x = (i * DomainTypes.tileSize) * this.dir;
                    return !isTraversable.Invoke(x + this.prev).Invoke(this.map);
                }
            }

            /// <summary>
            /// Decides whether inner path point i must stay. It walks the straight line from point
            /// i - 1 to point i + 1 in tileSize steps and returns true if any sample is blocked.
            /// Each point is judged only against its neighbours in the input path, not against the
            /// points already kept.
            /// </summary>
            [Serializable]
            internal sealed class CornerCheck : FSharpFunc<int, bool>
            {
                public Telnobex.DomainTypes.WorldMap map;

                public Vec[] path;

                [DebuggerNonUserCode]
                internal CornerCheck(Telnobex.DomainTypes.WorldMap map, Vec[] path)
                {
                    this.map = map;
                    this.path = path;
                }

                public override bool Invoke(int i)
                {
                    // i - 1 and i + 1 must both be valid indices. optimize only passes 1 through
                    // length - 2, which guarantees this.
                    Vec before = this.path[i - 1];
                    Vec after = this.path[i + 1];
                    Vec delta = after - before;
                    Vec dir = Telnobex.Geometry.Vec.normalize(delta);
                    int steps = (int)(Telnobex.Geometry.Vec.length(delta) / DomainTypes.tileSize);
                    FSharpList<int> stepIndices = SeqModule.ToList(
                        Operators.CreateSequence(
                            Operators.OperatorIntrinsics.RangeInt32(1, 1, steps)));
                    return SeqModule.Exists(new WorldMap.Detail.StepBlockedTest(this.map, before, dir), stepIndices);
                }
            }

            /// <summary>
            /// Turns an (x, y) pair from the pathfinder into the world centre of that tile, via
            /// pairToTile and mapToWorld.
            /// </summary>
            [Serializable]
            internal sealed class TileToWorldMapper : FSharpFunc<Tuple<int, int>, Vec>
            {
                [DebuggerNonUserCode]
                internal TileToWorldMapper()
                {
                }

                public override Vec Invoke(Tuple<int, int> x)
                {
                    return WorldMap.Detail.mapToWorld(WorldMap.Detail.pairToTile(x.Item1, x.Item2));
                }
            }

            /// <summary>
            /// Maps a whole tile path to world points with the captured per-tile mapping.
            /// </summary>
            [Serializable]
            internal sealed class PathMapper : FSharpFunc<FSharpList<Tuple<int, int>>, FSharpList<Vec>>
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public FSharpFunc<Tuple<int, int>, Vec> mapping;

                [DebuggerNonUserCode]
                internal PathMapper(FSharpFunc<Tuple<int, int>, Vec> mapping)
                {
                    this.mapping = mapping;
                }

                public override FSharpList<Vec> Invoke(FSharpList<Tuple<int, int>> list)
                {
                    return ListModule.Map(this.mapping, list);
                }
            }

            /// <summary>
            /// Runs Pathfind.optimize on the tile path before handing the result to the wrapped
            /// mapper.
            /// </summary>
            [Serializable]
            internal sealed class OptimizedPathMapper : FSharpFunc<FSharpList<Tuple<int, int>>, FSharpList<Vec>>
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public FSharpFunc<FSharpList<Tuple<int, int>>, FSharpList<Vec>> func2;

                [DebuggerNonUserCode]
                internal OptimizedPathMapper(FSharpFunc<FSharpList<Tuple<int, int>>, FSharpList<Vec>> func2)
                {
                    this.func2 = func2;
                }

                public override FSharpList<Vec> Invoke(FSharpList<Tuple<int, int>> x)
                {
                    return this.func2.Invoke(Pathfind.optimize(x));
                }
            }

            /// <summary>
            /// Applies Detail.optimize to the world path produced by the previous stage, using the
            /// captured map for its blocked-line checks.
            /// </summary>
            [Serializable]
            internal sealed class OptimizePathStep : FSharpFunc<FSharpList<Tuple<int, int>>, FSharpList<Vec>>
            {
                public Telnobex.DomainTypes.WorldMap map;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public FSharpFunc<FSharpList<Tuple<int, int>>, FSharpList<Vec>> func1;

                [DebuggerNonUserCode]
                internal OptimizePathStep(Telnobex.DomainTypes.WorldMap map, FSharpFunc<FSharpList<Tuple<int, int>>, FSharpList<Vec>> func1)
                {
                    this.map = map;
                    this.func1 = func1;
                }

                public override FSharpList<Vec> Invoke(FSharpList<Tuple<int, int>> x)
                {
                    return WorldMap.Detail.optimize(this.func1.Invoke(x), this.map);
                }
            }

            /// <summary>
            /// Last stage of findPath's pipeline. It passes the finished world path through
            /// List.cdr.
            /// </summary>
            [Serializable]
            internal sealed class TailPathStep : FSharpFunc<FSharpList<Tuple<int, int>>, FSharpList<Vec>>
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public FSharpFunc<FSharpList<Tuple<int, int>>, FSharpList<Vec>> func1;

                [DebuggerNonUserCode]
                internal TailPathStep(FSharpFunc<FSharpList<Tuple<int, int>>, FSharpList<Vec>> func1)
                {
                    this.func1 = func1;
                }

                public override FSharpList<Vec> Invoke(FSharpList<Tuple<int, int>> x)
                {
                    return Telnobex.Extensions.List.cdr(this.func1.Invoke(x));
                }
            }

            /// <summary>
            /// Walkability callback for the pathfinder. It converts the (x, y) pair with
            /// pairToMapPos and asks isTileTraversable on the captured map.
            /// </summary>
            [Serializable]
            internal sealed class TileTraversableTest : FSharpFunc<Tuple<int, int>, bool>
            {
                public Telnobex.DomainTypes.WorldMap map;

                [DebuggerNonUserCode]
                internal TileTraversableTest(Telnobex.DomainTypes.WorldMap map)
                {
                    this.map = map;
                }

                public override bool Invoke(Tuple<int, int> x)
                {
                    return WorldMap.Detail.isTileTraversable(WorldMap.Detail.pairToMapPos(x.Item1, x.Item2), this.map);
                }
            }

            /// <summary>
            /// Every chunk is indexed as a 400 by 400 square (20 * 20) centred on its world
            /// position. For example, centre (600, 200) gives the rectangle from (400, 0) to (800,
            /// 400).
            /// </summary>
            [Serializable]
            internal sealed class ChunkBounds : FSharpFunc<Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>, RectangleF>
            {
                [DebuggerNonUserCode]
                internal ChunkBounds()
                {
                }

                public override RectangleF Invoke(Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double> entry)
                {
                    Vec center = entry.Item2;
                    float size = (float)(20.0 * 20.0);
                    float halfSize = size * 0.5f;
                    return new RectangleF((float)center.xComponent - halfSize, (float)center.yComponent - halfSize, size, size);
                }
            }

            /// <summary>
            /// Converts one generated chunk into a model entry. The chunk key goes through
            /// ChunkMap.toWorldMap to a tile, mapToWorld gives that tile's centre, and the chunk's
            /// model asset and rotation angle are carried over.
            /// </summary>
            [Serializable]
            internal sealed class ChunkToModelEntry : FSharpFunc<KeyValuePair<VecI, DomainTypes.Chunk>, Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>>
            {
                public FSharpMap<VecI, DomainTypes.Chunk> chunkMap;

                [DebuggerNonUserCode]
                internal ChunkToModelEntry(FSharpMap<VecI, DomainTypes.Chunk> chunkMap)
                {
                    this.chunkMap = chunkMap;
                }

                public override Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double> Invoke(KeyValuePair<VecI, DomainTypes.Chunk> kv)
                {
                    Vec worldPos = WorldMap.Detail.mapToWorld(ChunkMap.toWorldMap(this.chunkMap, kv.Key));
                    DomainTypes.Chunk chunk = kv.Value;
                    return new Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>(chunk.modelAsset, worldPos, chunk.rotationAngle);
                }
            }

            /// <summary>
            /// Scale from tile space to the shadow grids. fogOfWarSize multiplies tile counts by
            /// it, and the shadow and shroud render bounds multiply viewport corners by it.
            /// </summary>
            public static double shadowMapMultiplier => global::StartupCode.Environment.WorldMap.QuarterScale;

            /// <summary>
            /// Centre of a tile in world units, (x + 0.5, y + 0.5) * tileSize. With a tile size T,
            /// tile (2, 3) maps to (2.5T, 3.5T).
            /// </summary>
            public static Vec mapToWorld(VecI pos)
            {
                return Telnobex.Geometry.DomainTypes.vec(pos.x + 0.5, pos.y + 0.5) * DomainTypes.tileSize;
            }

            /// <summary>
            /// Inverse of mapToWorld up to rounding. It divides by tileSize, floors each component
            /// and casts to int, so every point inside a tile, its centre included, maps back to
            /// that tile. The division yields an option, and GetValue throws if it is None.
            /// </summary>
            public static VecI worldToMap(Vec pos)
            {
                Vec floored = Vec.map(new WorldMap.Detail.FloorFunc(), OptionModule.GetValue(pos / DomainTypes.tileSize));
                return new VecI((int)floored.xComponent, (int)floored.yComponent);
            }

            /// <summary>
            /// Shadow-grid size for a tile grid. Each dimension is multiplied by
            /// shadowMapMultiplier and rounded up, so a fractional cell at the edge still gets a
            /// full cell.
            /// </summary>
            public static VecI fogOfWarSize(VecI tilesSize)
            {
                int width = (int)(Math.Ceiling(WorldMap.Detail.shadowMapMultiplier * tilesSize.x));
                int height = (int)(Math.Ceiling(WorldMap.Detail.shadowMapMultiplier * tilesSize.y));
                return new VecI(width, height);
            }

            /// <summary>
            /// Starts a SegmentPointSequence at the segment's first point with zero distance
            /// travelled. The direction and length come from the Segment helpers, and no point or
            /// random draw is computed until enumeration.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 1, 1, 2 })]
            public static IEnumerable<Vec> toSequenceOfPoints(
                double stepMin,
                double stepMax,
                IRandom random,
                Vec segment_0,
                Vec segment_1)
            {
                FSharpRef<double> travelled = new FSharpRef<double>(0.0);
                Vec direction = Telnobex.Geometry.Segment.dir(segment_0, segment_1);
                double length = Telnobex.Geometry.Segment.length(segment_0, segment_1);
                return new WorldMap.Detail.SegmentPointSequence(stepMin, stepMax, random, segment_0, travelled, direction, length, 0, default(Vec));
            }

            /// <summary>
            /// Scatters doodads along every map edge. Each two-point edge becomes a segment, each
            /// segment yields points 20 to 40 units apart, and each point gets a random radius and
            /// rotation. The results are indexed in a quadtree by bounding square. Every stage is a
            /// lazy Seq pipeline, so the random draws happen as the sequence is enumerated, with
            /// spacing draws and doodad draws interleaved.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 1 })]
            public static QuadTree<Tuple<Vec, double, double>> createDoodads(IEnumerable<FSharpList<Vec>> edges, IRandom random)
            {
                WorldMap.Detail.DoodadBounds bounds = new WorldMap.Detail.DoodadBounds();
                WorldMap.Detail.RandomDoodadFactory doodadFactory = new WorldMap.Detail.RandomDoodadFactory(random);
                // Maximum spacing is 2 * 20 = 40; the minimum of 20 is fixed inside
                // SegmentSampler.
                double stepMax = 2.0 * 20.0;
                return Telnobex.Geometry.QuadTree.init(
                    bounds,
                    SeqModule.Map(
                        doodadFactory,
                        SeqModule.Collect<Tuple<Vec, Vec>, IEnumerable<Vec>, Vec>(new WorldMap.Detail.SegmentSampler(random, stepMax), SeqModule.Map(new WorldMap.Detail.SegmentPairExtractor(), edges))));
            }

            /// <summary>
            /// Builds a single-model map from a mesh. The model is placed at one spot, its first
            /// layer becomes the ground, a 20 by 20 tile grid marks tiles whose centres fall on
            /// that ground, and the ground's outline becomes the edge list. The spawn point is the
            /// origin and there are no enemy spawn points.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
            public static Telnobex.DomainTypes.WorldMap fromMeshes(
                IRandom random,
                bool precomputePathfinding,
                Microsoft.Xna.Framework.Graphics.Model model)
            {
                float gridSize = (float)(20.0 * 20.0);
                float halfSize = gridSize * 0.5f;
                // The centre is (200, 200) + (10, 10) = (210, 210): half of the 400-unit grid plus
                // half of 20.
                Vec center = (Telnobex.Geometry.DomainTypes.vec(halfSize, halfSize) * 1.0) + (Telnobex.Geometry.DomainTypes.vec(20.0, 20.0) * 0.5);
                FSharpList<Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>> entries = FSharpList<Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>>.Cons(
                    new Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>(
                        model,
                        center,
                        0.0),
                    FSharpList<Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>>.Empty);
                // ModelBounds gets the side and half side together, so the indexed square is
                // centred on (210, 210).
                QuadTree<Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>> models = Telnobex.Geometry.QuadTree.init(new WorldMap.Detail.ModelBounds(gridSize, halfSize), entries);
                // Model3D.parse returns an option that GetValue unwraps, throwing on None. Each
                // layer is moved into world coordinates, and only the first layer's triangles are
                // kept.
                FSharpOption<FSharpList<Tuple<Vec, Vec, Vec>>> groundLayer = OptionModule.Map(
                    new WorldMap.Detail.SecondItemSelector(),
                    SeqModule.TryHead(
                        SeqModule.Map(
                            new WorldMap.Detail.LayerToWorldMapper(),
                            OptionModule.GetValue(Telnobex.Geometry.Model3D.parse.Invoke(model)))));
                // A parsed model with no layers has no ground. Failing with "Bad mesh" throws
                // instead of returning a map.
                if (groundLayer == null)
                {
                    return PrintfModule.PrintFormatToStringThenFail(
                        new PrintfFormat<Telnobex.DomainTypes.WorldMap, Microsoft.FSharp.Core.Unit, string, Telnobex.DomainTypes.WorldMap>("Bad mesh"));
                }

                FSharpList<Tuple<Vec, Vec, Vec>> triangles = groundLayer.Value;
                // Each of the 20 by 20 tiles is tested by GroundLayerTest against the ground
                // triangles.
                bool[,] tiles = Telnobex.Extensions.Array2D.initV(
                    new VecI(20, 20),
                    new WorldMap.Detail.GroundLayerTest(triangles));
                // Mesh.outline gives segment pairs, and each becomes a two-element list, the shape
                // edge consumers such as createDoodads accept.
                IEnumerable<FSharpList<Vec>> edges = SeqModule.Map(new WorldMap.Detail.PairToList(), Telnobex.Geometry.Mesh.outline(triangles));
                return WorldMap.Detail.create(
                    tiles,
                    models,
                    edges,
                    Vec.Zero,
                    ListModule.Empty<Vec>(),
                    random,
                    precomputePathfinding);
            }

            /// <summary>
            /// Curried world-position traversal test used by findPath for the goal and by
            /// StepBlockedTest for shortcut samples.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Value)]
            public static FSharpFunc<Vec, FSharpFunc<Telnobex.DomainTypes.WorldMap, bool>> traversable => global::StartupCode.Environment.WorldMap.IsPassable;

            /// <summary>
            /// Indexes edges in a quadtree using the bounds that EdgeBoundsFunc computes for each
            /// edge list.
            /// </summary>
            public static QuadTree<FSharpList<Vec>> edgeQuadTree(IEnumerable<FSharpList<Vec>> edges)
            {
                return Telnobex.Geometry.QuadTree.init(
                    new WorldMap.Detail.EdgeBoundsFunc(),
                    edges);
            }

            /// <summary>
            /// Builds a new array the size of fogOfWar, with FogMapper computing each cell from its
            /// indices, its current value and findVision. MapIndexed returns a fresh array rather
            /// than writing into fogOfWar.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 1 })]
            public static double[,] fogArray(FSharpFunc<Vec, IEnumerable<Tuple<Vec, double>>> findVision, Telnobex.DomainTypes.WorldMap @this)
            {
                return Array2DModule.MapIndexed(new WorldMap.Detail.FogMapper(findVision), @this.fogOfWar);
            }

            /// <summary>
            /// Emits fog sprites for the shadow cells near the viewport. The viewport corners are
            /// scaled into shadow-grid space, turned into cell indices by worldToMap and widened by
            /// RectangleI.enlarge.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 2, 1, 1 })]
            public static void renderShadows(
                Renderer renderer,
                Vec viewport_0,
                Vec viewport_1,
                FSharpFunc<Vec, IEnumerable<Tuple<Vec, double>>> findVision,
                Telnobex.DomainTypes.WorldMap @this)
            {
                Tuple<VecI, VecI> bounds = Telnobex.Common.RectangleI.enlarge(worldToMap(viewport_0 * shadowMapMultiplier), worldToMap(viewport_1 * shadowMapMultiplier));
                // Cells in that box go to VisionChooser, and only those it returns Some for reach
                // FogSpriteRenderer.
                SeqModule.Iterate(
                    new WorldMap.Detail.FogSpriteRenderer(renderer),
                    SeqModule.Choose(
                        new WorldMap.Detail.VisionChooser(findVision),
                        Telnobex.Extensions.Array2D.cullByRecti(
                            bounds.Item1,
                            bounds.Item2,
                            @this.fogOfWar)));
            }

            /// <summary>
            /// Draws the minimap for the tile rectangle under the viewport with alpha 0.6.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 2, 1, 1 })]
            public static void renderMinimap(
                Renderer renderer,
                Vec viewport_0,
                Vec viewport_1,
                FSharpFunc<Vec, IEnumerable<Tuple<Vec, double>>> findVision,
                Telnobex.DomainTypes.WorldMap @this)
            {
                Tuple<VecI, VecI> corners = new Tuple<VecI, VecI>(
                    worldToMap(viewport_0),
                    worldToMap(viewport_1));
                VecI bottomRight = corners.Item2;
                VecI topLeft = corners.Item1;
                float alpha = 0.6f;
                Microsoft.Xna.Framework.Color green = Telnobex.Presentation.Color.Solarized.Green;
                byte r = green.R;
                byte g = green.G;
                byte b = green.B;
                byte greenAlpha = green.A;
                // The colour is the theme green with every channel, alpha included, scaled to 30%
                // and truncated by the byte cast. For example, a channel of 200 becomes 60 and one
                // of 255 becomes 76.
                renderer.DrawMinimap(topLeft, bottomRight, alpha, new Microsoft.Xna.Framework.Color((byte)((uint)r * 0.3), (byte)((uint)g * 0.3), (byte)((uint)b * 0.3), (byte)((uint)greenAlpha * 0.3)));
            }

            /// <summary>
            /// Uses the same viewport bounds as renderShadows but reads shroud. Every cell in the
            /// box is drawn, without filtering, after ShadowSampler pairs it with its fog value.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 2, 1 })]
            public static void renderShroud(Renderer renderer, Vec viewport_0, Vec viewport_1, Telnobex.DomainTypes.WorldMap @this)
            {
                Tuple<VecI, VecI> bounds = Telnobex.Common.RectangleI.enlarge(worldToMap(viewport_0 * shadowMapMultiplier), worldToMap(viewport_1 * shadowMapMultiplier));
                SeqModule.Iterate(
                    new WorldMap.Detail.ShroudSpriteAdder(renderer),
                    SeqModule.Map(
                        new WorldMap.Detail.ShadowSampler(@this),
                        Telnobex.Extensions.Array2D.cullByRecti(
                            bounds.Item1,
                            bounds.Item2,
                            @this.shroud)));
            }

            /// <summary>
            /// Removes inner path points that can be skipped. The first and last points are kept,
            /// and an inner point stays only if CornerCheck finds the straight line between its two
            /// neighbours blocked. For a path A, B, C, D it tests A to C for B and B to D for C.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 1 })]
            public static FSharpList<Vec> optimize(FSharpList<Vec> path, Telnobex.DomainTypes.WorldMap map)
            {
                // Paths of 0, 1 or 2 points have no inner points and are returned as they are.
                // This also keeps Head and Last below away from an empty array.
                if (path.Length < 3)
                {
                    return path;
                }

                Vec[] points = ListModule.ToArray(path);
                // Inner indices run from 1 to length - 2 inclusive; for a 3-point path that is
                // just index 1.
                FSharpList<int> innerIndices = SeqModule.ToList(
                    Operators.CreateSequence(
                        Operators.OperatorIntrinsics.RangeInt32(1, 1, points.Length - 2)));
                FSharpList<Vec> corners = SeqModule.ToList(
                    SeqModule.Map(
                        new WorldMap.Detail.ArrayIndexer(points),
                        SeqModule.Filter(new WorldMap.Detail.CornerCheck(map, points), innerIndices)));
                // The result joins the original first point, the kept inner points in their
                // original order, and the original last point.
                return ListModule.Concat(new FSharpList<Vec>[]
                {
                    FSharpList<Vec>.Cons(ArrayModule.Head(points), FSharpList<Vec>.Empty),
                    corners,
                    FSharpList<Vec>.Cons(ArrayModule.Last(points), FSharpList<Vec>.Empty),
                });
            }

            /// <summary>
            /// Finds a world-space path, or None. It rejects a goal that is not traversable, then
            /// runs Pathfind.aStar on tile coordinates with TileTraversableTest as the walkability
            /// check. The origin tile's walkability is not checked here.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
            public static FSharpOption<FSharpList<Vec>> findPath(Vec origin, Vec goal, Telnobex.DomainTypes.WorldMap map)
            {
                if (traversable.Invoke(goal).Invoke(map))
                {
                    // Each closure calls the one built before it. A found tile path is therefore
                    // processed as Pathfind.optimize, tile-to-world-centre mapping, optimize, then
                    // List.cdr.
                    FSharpFunc<Tuple<int, int>, Vec> toWorld = new WorldMap.Detail.TileToWorldMapper();
                    FSharpFunc<FSharpList<Tuple<int, int>>, FSharpList<Vec>> mapPath = new WorldMap.Detail.PathMapper(toWorld);
                    FSharpFunc<FSharpList<Tuple<int, int>>, FSharpList<Vec>> optimizedPath = new WorldMap.Detail.OptimizedPathMapper(mapPath);
                    FSharpFunc<FSharpList<Tuple<int, int>>, FSharpList<Vec>> smoothedPath = new WorldMap.Detail.OptimizePathStep(map, optimizedPath);
                    WorldMap.Detail.TailPathStep toResult = new WorldMap.Detail.TailPathStep(smoothedPath);
                    // Origin and goal are reduced to the tiles containing them. The returned
                    // points are tile centres, not the exact goal position.
                    VecI originTile = worldToMap(origin);
                    VecI goalTile = worldToMap(goal);
                    // If aStar returns None, Option.Map passes None through and none of the path
                    // stages run.
                    return OptionModule.Map(
                        toResult,
                        Pathfind.aStar
                            .Invoke(new WorldMap.Detail.TileTraversableTest(map))
                            .Invoke(new Tuple<int, int>(originTile.x, originTile.y))
                            .Invoke(new Tuple<int, int>(goalTile.x, goalTile.y)));
                }

                // null is how F# represents None for this option.
                return null;
            }

            /// <summary>
            /// Builds a map procedurally from chunks. Chunk definitions are loaded through the
            /// resource manager, Generation.generate lays them out using random, and the resulting
            /// chunk map supplies the tile grid, the edges and one model entry per chunk.
            /// Generation.generate uses random before create receives it, so the layout takes its
            /// values first from the random sequence.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
            public static Telnobex.DomainTypes.WorldMap generate(Telnobex.Presentation.DomainTypes.IResourceManager rm, IRandom random, bool precomputePathfinding)
            {
                DomainTypes.ChunkSet chunkSet = ChunkSet.create(rm);
                FSharpMap<VecI, DomainTypes.Chunk> chunkMap = Generation.generate(chunkSet, random);
                bool[,] tiles = ChunkMap.grid(chunkMap);
                FSharpList<FSharpList<Vec>> edges = ChunkMap.edges(chunkMap);
                QuadTree<Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>> models = Telnobex.Geometry.QuadTree.init(
                    new WorldMap.Detail.ChunkBounds(),
                    SeqModule.Map(new WorldMap.Detail.ChunkToModelEntry(chunkMap), chunkMap));
                // The player spawns at the centre of the tile that ChunkMap.toWorldMap gives for
                // chunk (0, 0).
                Vec spawnPoint = mapToWorld(ChunkMap.toWorldMap(chunkMap, new VecI(0, 0)));
                // The single enemy spawn point is the centre of the tile that
                // ChunkMap.enemySpawnPoint returns.
                FSharpList<Vec> enemySpawnPoints = FSharpList<Vec>.Cons(
                    mapToWorld(ChunkMap.enemySpawnPoint(chunkMap)),
                    FSharpList<Vec>.Empty);
                return create(tiles, models, edges, spawnPoint, enemySpawnPoints, random, precomputePathfinding);
            }
        }
    }
}
