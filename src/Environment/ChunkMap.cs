/*
 * Works on a map of chunks keyed by integer grid index: it finds empty cells a chunk could attach
 * to, checks that a chunk's four edge connections agree with its placed neighbours, and turns the
 * map into tile and world data. bounds gives the lowest and highest index, which toWorldMap, grid
 * and edges subtract so their output starts at zero. Each chunk covers 20 tiles per axis. grid
 * samples each chunk's mesh once per tile into a boolean array, and edges turns chunk mesh
 * outlines into world-space segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Telnobex.Geometry;
using static Telnobex.Geometry.DomainTypes;

using Telnobex.Extensions;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using VecI = Telnobex.Common.DomainTypes.VecI;
using Vec = Telnobex.Geometry.DomainTypes.Vec;

namespace Telnobex.Environment
{
    public static class ChunkMap
    {
        /// <summary>
        /// Yields each empty cell next to some chunk whose facing edge is open. A cell beside
        /// several chunks comes out once per chunk, so Distinct removes the repeats.
        /// </summary>
        public static IEnumerable<VecI> openPositions(FSharpMap<VecI, DomainTypes.Chunk> map)
        {
            var indices = 
                from x in map
                from pos in Telnobex.Common.VecI.neighbors(x.Key)
                where !map.ContainsKey(pos)
                where HasOpenNeighbour(map, pos)
                select pos;
            
            return indices.Distinct();
        }

        /// <summary>
        /// Missing neighbours count as closed when looking for an opening (DefaultToFalse) but as
        /// compatible when checking insertion (DefaultToTrue).
        /// </summary>
        private static bool DefaultToFalse(FSharpOption<bool> option) => OptionModule.DefaultValue(false, option);

        private static bool DefaultToTrue(FSharpOption<bool> option) => OptionModule.DefaultValue(true, option);
        
        /// <summary>
        /// These accessors read connections as Item1 right, Item2 top, Item3 left, Item4 bottom.
        /// </summary>
        private static bool LeftEdge(DomainTypes.Chunk chunk) => chunk.connections.Item3;
        
        private static bool RightEdge(DomainTypes.Chunk chunk) => chunk.connections.Item1;
        
        private static bool TopEdge(DomainTypes.Chunk chunk) => chunk.connections.Item2;
        
        private static bool BottomEdge(DomainTypes.Chunk chunk) => chunk.connections.Item4;

        /// <summary>
        /// Applies state to the chunk at pos, giving None when no chunk is stored there.
        /// </summary>
        private static FSharpOption<bool> neighbourState(FSharpMap<VecI, DomainTypes.Chunk> map, VecI pos, Func<DomainTypes.Chunk, bool> state) =>
            OptionModule.Map(FuncConvert.FromFunc(state), map.TryFind(pos));

        /// <summary>
        /// Each step looks at one neighbour of pos and reads that neighbour's edge facing back
        /// toward pos; for example, the chunk one step along +x must have its left edge open.
        /// </summary>
        private static IEnumerable<FSharpOption<bool>> OpenNeighbourStates(FSharpMap<VecI, DomainTypes.Chunk> map, VecI pos)
        {
            yield return neighbourState(map, pos + new VecI(1, 0), LeftEdge);
            yield return neighbourState(map, pos - new VecI(1, 0), RightEdge);
            yield return neighbourState(map, pos - new VecI(0, 1), TopEdge);
            yield return neighbourState(map, pos + new VecI(0, 1), BottomEdge);
        }

        private static bool HasOpenNeighbour(FSharpMap<VecI, DomainTypes.Chunk> map, VecI pos) =>
            OpenNeighbourStates(map, pos).Any(DefaultToFalse);
        
        /// <summary>
        /// True when exactly one input is true. canInsert negates it, so an edge pair passes only
        /// when both sides are open or both are closed.
        /// </summary>
        public static bool xor(bool a, bool b) => (a || b) && !(a && b);

        /// <summary>
        /// Example: a chunk with its right edge open beside a right neighbour whose left edge is
        /// closed gives xor(false, true) = true, negated to false, so insertion fails. An empty
        /// side gives None, and DefaultToTrue lets it pass.
        /// </summary>
        public static bool canInsert(DomainTypes.Chunk chunk, VecI pos, FSharpMap<VecI, DomainTypes.Chunk> map)
        {
            var right = neighbourState(map, pos + new VecI(1, 0),
                rightChunk_ => !xor(rightChunk_.connections.Item3, chunk.connections.Item1));
            var left = neighbourState(map, pos - new VecI(1, 0),
                leftChunk_ => !xor(leftChunk_.connections.Item1, chunk.connections.Item3));
            var top = neighbourState(map, pos - new VecI(0, 1),
                topChunk_ => !xor(topChunk_.connections.Item2, chunk.connections.Item4));
            var bottom = neighbourState(map, pos + new VecI(0, 1),
                bottomChunk_ => !xor(bottomChunk_.connections.Item4, chunk.connections.Item2));
            
            return 
                new []
                {
                    right, left, top, bottom
                }
                .All(DefaultToTrue);
        }

        /// <summary>
        /// Scans the keys four times for the min and max of each axis. On an empty map, Min throws
        /// InvalidOperationException.
        /// </summary>
        public static Tuple<VecI, VecI> bounds(FSharpMap<VecI, DomainTypes.Chunk> map)
        {
            var x1 = map.Select(@this => @this.Key.x).Min();
            var y1 = map.Select(@this => @this.Key.y).Min();

            var x2 = map.Select(@this => @this.Key.x).Max();
            var y2 = map.Select(@this => @this.Key.y).Max();
            
            return new Tuple<VecI, VecI>(new VecI(x1, y1), new VecI(x2, y2));
        }

        /// the tile at the centre of the chunk at chunk index idx
        public static VecI toWorldMap(FSharpMap<VecI, DomainTypes.Chunk> chunkMap, VecI idx) =>
            (idx - bounds(chunkMap).Item1) * 20 + new VecI(10, 10);

        /// the centre tile of the chunk farthest from the choke chunk at (0, 0)
        public static VecI enemySpawnPoint(FSharpMap<VecI, DomainTypes.Chunk> chunkMap) =>
            toWorldMap(chunkMap, chunkMap.Select(kv => kv.Key).OrderByDescending(k => k.x * k.x + k.y * k.y).First());

        /// <summary>
        /// The array is indexed [x, y] in tiles and sized (upper - lower + 1) * 20 per axis; keys
        /// spanning x from -2 to 1 give 80 columns.
        /// </summary>
        public static bool[,] grid(FSharpMap<VecI, DomainTypes.Chunk> chunkMap)
        {
            var (lower, upper) = bounds(chunkMap);
            var dimensions = (upper - lower + new VecI(1, 1)) * 20;
            
            return Array2DModule.InitializeBased(0, 0, dimensions.x, 
                dimensions.y, FuncConvert.FromFunc<int, int, bool>((x, y) => {
                // Example with lower.x = -2: tile x = 45 gives chunk index x 45/20 - 2 = 0 and
                // local tile 45 - 2*20 = 5.
                var index = new VecI(x / 20, y / 20) + lower;
                var pos = new VecI(x, y) - ((index - lower) * 20);

                if (chunkMap.ContainsKey(index))
                {
                    // The 0.05 shift moves the sample off the exact grid point, and y is negated
                    // before the containment test, so mesh y runs opposite to grid y.
                    var absolute = 
                        Chunk.gridPosToAbsolute(pos) + vec(0.05, 0.05);
                
                    return Mesh.contains(vec(absolute.xComponent, -absolute.yComponent),
                        chunkMap[index].meshTriangles);
                }
                else
                {
                    // Tiles in cells with no chunk stay false.
                    return false;
                }
            }));
        }

        /// <summary>
        /// Mirrors each chunk's mesh in y, outlines it, places the outline by chunk index, scales
        /// it to world units, filters it with Seq.onlyUniqueBy and returns each segment as a
        /// two-point list.
        /// </summary>
        public static FSharpList<FSharpList<Vec>> edges(FSharpMap<VecI, DomainTypes.Chunk> chunkMap)
        {
            Vec round(Vec v) => Vec.map(FuncConvert.FromFunc<double, double>(Math.Round), v);

            Tuple<Vec, Vec> transformCoords(Tuple<Vec, Vec> tupledArg)
            {
                var startOrientation = round(tupledArg.Item1);
                var endOrientation = round(tupledArg.Item2);
                return new Tuple<Vec, Vec>(startOrientation, endOrientation);
            }

            Tuple<Vec, Vec> translate(Vec offset, Tuple<Vec, Vec> segment) =>
                new Tuple<Vec, Vec>(offset + segment.Item1, offset + segment.Item2);
            
            var (lower, upper) = bounds(chunkMap);

            Tuple<Vec, Vec> scaleToWorld(Tuple<Vec, Vec> x)
            {
                // Scales by 20 * 10 = 200 per unit; since chunks step 2 units apart, neighbouring
                // chunks sit 400 world units apart.
                var start = x.Item1 * 20d * 10d;

                var end = x.Item2 * 20d * 10d;
                return new Tuple<Vec, Vec>(start, end);
            }

            var segments = chunkMap.SelectMany(tuple =>
            {
                var chunkID = tuple.Key;
                var chunk = tuple.Value;
                // Chunks step 2 units apart, plus a (1,1) shift; chunk (0,0) with lower (-1,0) is
                // offset to (3,1).
                var indexOffset = (ToVec(chunkID - lower) * 2d) + vec(1d, 1d);

                return Mesh.outline(Mesh.mirrorY(chunk.meshTriangles))
                    .Select(segment => translate(indexOffset, segment));
            })
            .Select(scaleToWorld);

            // The onlyUniqueBy key is the segment passed through Segment.orient and then rounded
            // to whole units. Rounding happens after scaling, so tiny float differences do not
            // give one edge two keys.
            var result = SeqModule.ToList(
                Seq.onlyUniqueBy(
                    FuncConvert.FromFunc<Tuple<Vec, Vec>, Tuple<Vec, Vec>>(
                        x => transformCoords(Segment.orient(x.Item1, x.Item2))),
                    segments)
                .Select(segment => global::Common.Pair.toList<Vec>(segment.Item1, segment.Item2)));

            return result;
        }
    }
}
