/*
 * Holds the world map's queries and construction. Path finding passes straight to Detail.findPath.
 * Wall collision takes the edge polylines that the quad tree finds near a circle and tests each of
 * their segments against it. create builds the map record from tiles, models, edges and spawn
 * data, adding a JPS+ path grid and doodads. Fog strength comes from the distance to the nearest
 * vision source, measured at the centre of each shadow cell. The small closure classes wrap these
 * functions as F# function values, so the sequence and array helpers can call them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Telnobex.Geometry.DomainTypes;
using IRandom = Telnobex.Common.DomainTypes.IRandom;
using VecI = Telnobex.Common.DomainTypes.VecI;
using Map = Telnobex.DomainTypes.WorldMap;

namespace Telnobex.Environment
{
    public static partial class WorldMap
    {
        /// side of one fog/shroud cell in px (a cell covers 4 x 4 tiles)
        public static double shadowTileSize => DomainTypes.tileSize / Detail.shadowMapMultiplier;

        /// <summary>
        /// A thin wrapper over Detail.findPath. The result is an F# option (null is None) that
        /// holds a list of world positions.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public static FSharpOption<FSharpList<Vec>> findPath(Vec origin, Vec goal, Map map) => Detail.findPath(origin, goal, map);

        /// does a circle touch a wall
        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public static bool collidesWith(Vec pos, double radius, Map map) =>
            SeqModule.Exists(
                new WorldMap.PathEdgesTest(new WorldMap.ExistsSegmentTest(new WorldMap.SegmentInRadiusTest(pos, radius))),
                Telnobex.Geometry.QuadTree.findInCircle(pos, radius, map.edges));

        /// the middle of the map (where the enemy waves head)
        public static Vec boardCenter(Map map) => Detail.size(map) * 0.5;

        /// <summary>
        /// A tile predicate that accepts every tile, for calls that require a filter but should not
        /// exclude anything.
        /// </summary>
        internal sealed class AlwaysTruePredicate : FSharpFunc<VecI, bool>
        {
            public override bool Invoke(VecI tile) => true;
        }

        internal sealed partial class RecordVisionAction
        {
            /// <summary>
            /// Captures the unit's position, its radius and the map, for use later when the closure
            /// runs.
            /// </summary>
            internal RecordVisionAction(Vec unitPos, double unitRadius, Map @this)
            {
                this.unitPos = unitPos;
                this.unitRadius = unitRadius;
                this.@this = @this;
            }
        }

        internal sealed partial class TraversableCheck
        {
            /// <summary>
            /// Captures the map that the traversability closure checks against.
            /// </summary>
            internal TraversableCheck(Map @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class ToVecMapping
        {
            /// <summary>
            /// Converts a tile coordinate to a world position through Detail.mapToWorld.
            /// </summary>
            public override Vec Invoke(VecI pos) => Detail.mapToWorld(pos);
        }

        internal sealed partial class PointListMapper
        {
            /// <summary>
            /// Maps each tile position through the stored mapping and keeps the order, so an empty
            /// list gives an empty list.
            /// </summary>
            public override FSharpList<Vec> Invoke(FSharpList<VecI> list) => ListModule.Map(this.mapping, list);
        }

        internal sealed partial class SegmentInRadiusTest
        {
            /// <summary>
            /// True when the segment from Item1 to Item2 touches the circle at pos with the given
            /// radius.
            /// </summary>
            public override bool Invoke(Tuple<Vec, Vec> segment) =>
                Telnobex.Geometry.Circle.collidesWithSegment(segment.Item1, segment.Item2, this.pos, this.radius);
        }

        internal sealed partial class ExistsSegmentTest
        {
            /// <summary>
            /// True as soon as one segment passes the stored predicate; an empty sequence gives
            /// false.
            /// </summary>
            public override bool Invoke(IEnumerable<Tuple<Vec, Vec>> segments) => SeqModule.Exists(this.predicate, segments);
        }

        internal sealed partial class PathEdgesTest
        {
            /// <summary>
            /// Splits a polyline into consecutive point pairs and passes them to the stored test.
            /// For example, [a; b; c] gives (a,b) and (b,c), and a polyline with one point gives no
            /// pairs.
            /// </summary>
            public override bool Invoke(FSharpList<Vec> edge) => this.func2.Invoke(SeqModule.Pairwise(edge));
        }

        public static partial class Detail
        {
            /// the map record: fog holds a fixed random jitter per cell, the shroud starts unexplored (1)
            [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1, 1, 1 })]
            public static Map create(
                bool[,] tiles,
                QuadTree<Tuple<Microsoft.Xna.Framework.Graphics.Model, Vec, double>> models,
                IEnumerable<FSharpList<Vec>> edges,
                Vec spawnPos,
                FSharpList<Vec> enemySpawnPoints,
                IRandom random,
                bool precomputePathfinding)
            {
                // Both shadow grids get the same size, taken from the tile grid, so a cell index
                // covers the same area in each.
                VecI shadowSize = fogOfWarSize(new VecI(tiles.GetLength(0), tiles.GetLength(1)));
                // The edges are turned into a list once, so the quad tree and doodad creation read
                // the same edges instead of enumerating the input sequence twice.
                FSharpList<FSharpList<Vec>> edgeList = SeqModule.ToList(edges);
                // The same random source feeds both the fog jitter and createDoodads.
                return new Map(
                    tiles,
                    models,
                    Telnobex.Extensions.Array2D.initV(shadowSize, new WorldMap.Detail.RandomDensity(random)),
                    Telnobex.Extensions.Array2D.initV(shadowSize, new WorldMap.Detail.DensityFunc()),
                    edgeQuadTree(edgeList),
                    spawnPos,
                    enemySpawnPoints,
                    new Telnobex.Pathfind.JPSPlus.PathGrid(tiles, precomputePathfinding),
                    createDoodads(edgeList, random));
            }

            /// map extent in px
            public static Vec size(Map map) => new Vec(map.tiles.GetLength(0), map.tiles.GetLength(1)) * DomainTypes.tileSize;

            /// centre of a fog/shroud cell in px
            public static Vec shadowToWorld(VecI cell) => new Vec(cell.x + 0.5, cell.y + 0.5) * WorldMap.shadowTileSize;

            /// <summary>
            /// A tile is traversable exactly when the rigid-grid rule says so for the map's tile
            /// array.
            /// </summary>
            public static bool isTileTraversable(VecI pos, Map map) => Telnobex.Grid.Rigid.isTraversable(pos, map.tiles);

            /// <summary>
            /// Packs a coordinate pair into a VecI; pairToMapPos below does the same.
            /// </summary>
            public static VecI pairToTile(int x, int y) => new VecI(x, y);

            public static VecI pairToMapPos(int x, int y) => new VecI(x, y);

            /// 0 where a vision source sees pos, rising to 1 over the last 100 px of the 500 px sight
            internal static double fogStrength(FSharpFunc<Vec, IEnumerable<Tuple<Vec, double>>> findVision, Vec pos)
            {
                // Takes the smallest distance among the vision sources found for pos. With no
                // sources the fold keeps double.MaxValue, so the position counts as fully fogged.
                double distance = SeqModule.Fold(
                    FuncConvert.FromFunc<double, double, double>((nearest, d) => Math.Min(nearest, d)),
                    double.MaxValue,
                    SeqModule.Map(new WorldMap.Detail.VisionDistanceFunc(pos), findVision.Invoke(pos)));
                // Worked values: a distance of 550 gives 0.5, 499 gives 0, and 600 or more gives
                // 1.
                return distance < 500.0 ? 0.0 : distance < 600.0 ? (distance - 500.0) / 100.0 : 1.0;
            }

            internal sealed partial class VisionChooser
            {
                public override FSharpOption<Tuple<Vec, double, double>> Invoke(Tuple<VecI, double> cell)
                {
                    // The fog is measured at the cell's centre in world pixels, not at its corner.
                    Vec pos = shadowToWorld(cell.Item1);
                    double strength = fogStrength(this.findVision, pos);
                    // Only cells that are at least partly hidden are kept, as their centre, fog
                    // strength and stored cell value; a cell in full view gives None (null).
                    return strength > 0.0 ? FSharpOption<Tuple<Vec, double, double>>.Some(new Tuple<Vec, double, double>(pos, strength, cell.Item2)) : null;
                }
            }

            internal sealed partial class FogMapper
            {
                /// <summary>
                /// Each cell's fog is recomputed from its centre, and the previous value is
                /// ignored.
                /// </summary>
                public override double Invoke(int x, int y, double value) => fogStrength(this.findVision, shadowToWorld(new VecI(x, y)));
            }

            /// <summary>
            /// Computes the axis-aligned bounding box of a polyline. For example, points (0,0) and
            /// (10,5) give x 0, y 0, width 10 and height 5, and a single point gives a box of size
            /// zero.
            /// </summary>
            internal static RectangleF edgeBounds(FSharpList<Vec> edge)
            {
                double x1 = double.MaxValue, y1 = double.MaxValue, x2 = double.MinValue, y2 = double.MinValue;
                foreach (Vec p in edge)
                {
                    x1 = Math.Min(x1, p.xComponent); y1 = Math.Min(y1, p.yComponent);
                    x2 = Math.Max(x2, p.xComponent); y2 = Math.Max(y2, p.yComponent);
                }
                // The bounds are narrowed from double to float to fit RectangleF.
                return new RectangleF((float)x1, (float)y1, (float)(x2 - x1), (float)(y2 - y1));
            }

            internal sealed partial class EdgeBoundsFunc
            {
                /// <summary>
                /// Both bounds closures here simply call edgeBounds.
                /// </summary>
                public override RectangleF Invoke(FSharpList<Vec> edge) => edgeBounds(edge);
            }

            internal sealed partial class EdgeListBounds
            {
                public override RectangleF Invoke(FSharpList<Vec> edge) => edgeBounds(edge);
            }

            /// per-cell jitter of the fog squares (size and turn)
            internal sealed partial class RandomDensity
            {
                /// <summary>
                /// Each cell gets 4.5 plus one draw from random.Float(). The draw happens once,
                /// when the map is created, so the jitter stays fixed afterwards.
                /// </summary>
                public override double Invoke(VecI cell) => 4.5 + this.random.Float();
            }

            /// unexplored
            internal sealed partial class DensityFunc
            {
                public override double Invoke(VecI cell) => 1.0;
            }

            internal sealed partial class IdentityBoolFunc
            {
                /// <summary>
                /// Identity over bools, so a sequence of flags can serve as its own filter.
                /// </summary>
                public override bool Invoke(bool x) => x;
            }

            internal sealed partial class ShadowSampler
            {
                /// <summary>
                /// Captures the map whose shadow grids this sampler reads.
                /// </summary>
                internal ShadowSampler(Map @this)
                {
                    this.@this = @this;
                }
            }
        }
    }
}
