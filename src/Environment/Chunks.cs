/*
 * Defines tile-map chunk records and static helpers for transforming and comparing them. A Chunk
 * holds four connection flags, a triangle mesh, a model and a rotation angle, and a ChunkSet pairs
 * a list of chunks with one choke chunk; both records compare and hash structurally over every
 * field. The helpers sample a chunk's mesh into a 20×20 boolean grid, mirror a chunk on either
 * axis, produce quarter-turn variants, and find the unit offsets at which two chunks' openings
 * meet. The connection tuple is read throughout as (right, down, left, up), and each transform
 * returns a new Chunk rather than changing its input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Xna.Framework.Graphics;
using VecI = Telnobex.Common.DomainTypes.VecI;
using Triangle = System.Tuple<Telnobex.Geometry.DomainTypes.Vec, Telnobex.Geometry.DomainTypes.Vec, Telnobex.Geometry.DomainTypes.Vec>;

namespace Telnobex.Environment
{
    using Unit = Microsoft.FSharp.Core.Unit;
    [AutoOpen]
    public static class DomainTypes
    {
        public const double tileSize = 20.0;
        /// <summary>
        /// Side length of the grid built by toGrid; with a step of 0.1 from -1, cells 0..19 cover
        /// mesh coordinates -1.0 up to 0.9.
        /// </summary>
        public const int defaultMapSize = 20;

        /// <summary>
        /// Folds one field's hash into the running value by mixing shifted copies of the
        /// accumulator with the new hash and a fixed constant, so the order of calls changes the
        /// result.
        /// </summary>
        internal static int CombineHash(int accumulated, int hash) =>
            -1640531527 + (hash + ((accumulated << 6) + (accumulated >> 2)));

        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class Chunk : IEquatable<Chunk>, IStructuralEquatable
        {
            /// <summary>
            /// Flags in the order (right, down, left, up); mirrorX, mirrorY, VariantStep and
            /// neighboringPositions all depend on this order.
            /// </summary>
            internal Tuple<bool, bool, bool, bool> connections;
            internal FSharpList<Triangle> meshTriangles;
            internal Model modelAsset;
            /// <summary>
            /// Radians; each VariantStep adds π/2 without wrapping, so after four steps it is the
            /// starting value plus 2π.
            /// </summary>
            internal double rotationAngle;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public Tuple<bool, bool, bool, bool> Connections => connections;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public FSharpList<Triangle> Mesh => meshTriangles;

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public Model Model => modelAsset;

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public double Rotation => rotationAngle;

            public Chunk(Tuple<bool, bool, bool, bool> connections, FSharpList<Triangle> mesh, Model model, double rotation)
            {
                this.connections = connections;
                meshTriangles = mesh;
                modelAsset = model;
                rotationAngle = rotation;
            }

            public override string ToString() =>
                ExtraTopLevelOperators.PrintFormatToString(
                    new PrintfFormat<FSharpFunc<Chunk, string>, Unit, string, string, Chunk>("%+A")).Invoke(this);

            /// <summary>
            /// Starts from 0 and combines rotation, model, mesh and then connections, which is the
            /// reverse of declaration order. It covers the same four fields that Equals compares,
            /// so equal chunks hash equally.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, rotationAngle));
                hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, modelAsset));
                hash = CombineHash(hash, meshTriangles.GetHashCode(comp));
                hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, connections));
                return hash;
            }

            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// Anything that is not a Chunk, including null, gives false; the fields are compared
            /// in declaration order and the comparison stops at the first mismatch.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (!(obj is Chunk other))
                {
                    return false;
                }
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, connections, other.connections)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, meshTriangles, other.meshTriangles)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, modelAsset, other.modelAsset)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, rotationAngle, other.rotationAngle);
            }

            /// <summary>
            /// rotationAngle is compared with double.Equals, so two NaN angles count as equal here.
            /// </summary>
            public bool Equals(Chunk obj)
            {
                if (obj is null)
                {
                    return false;
                }
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(connections, obj.connections)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(meshTriangles, obj.meshTriangles)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(modelAsset, obj.modelAsset)
                    && rotationAngle.Equals(obj.rotationAngle);
            }

            public override bool Equals(object obj) => obj is Chunk other && Equals(other);
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class ChunkSet : IEquatable<ChunkSet>, IStructuralEquatable
        {
            internal FSharpList<Chunk> chunkList;
            /// <summary>
            /// Must not be null, because GetHashCode and Equals call methods on it directly.
            /// </summary>
            internal Chunk chokePoint;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public FSharpList<Chunk> Chunks => chunkList;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public Chunk Choke => chokePoint;

            public ChunkSet(FSharpList<Chunk> chunks, Chunk choke)
            {
                chunkList = chunks;
                chokePoint = choke;
            }

            public override string ToString() =>
                ExtraTopLevelOperators.PrintFormatToString(
                    new PrintfFormat<FSharpFunc<ChunkSet, string>, Unit, string, string, ChunkSet>("%+A")).Invoke(this);

            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                // The choke is hashed before the list, so swapping these two lines would change
                // every ChunkSet hash.
                hash = CombineHash(hash, chokePoint.GetHashCode(comp));
                hash = CombineHash(hash, chunkList.GetHashCode(comp));
                return hash;
            }

            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (!(obj is ChunkSet other))
                {
                    return false;
                }
                // The list equality is checked first, so the choke is only compared when the lists
                // match.
                return chunkList.Equals(other.chunkList, comp) && chokePoint.Equals(other.chokePoint, comp);
            }

            public bool Equals(ChunkSet obj)
            {
                if (obj is null)
                {
                    return false;
                }
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(chunkList, obj.chunkList)
                    && chokePoint.Equals(obj.chokePoint);
            }

            public override bool Equals(object obj) => obj is ChunkSet other && Equals(other);
        }
    }

    public static partial class Chunk
    {
        /// <summary>
        /// Mirroring other on both axes swaps its right with its left flag and its down with its up
        /// flag, so each of this chunk's sides is paired with other's facing side. For example, if
        /// other opens only to the left, mirroring gives firstRight = true; when this chunk opens
        /// right, the result is [(1,0)], meaning other can sit to the right.
        /// </summary>
        public static FSharpList<VecI> neighboringPositions(DomainTypes.Chunk other, DomainTypes.Chunk @this)
        {
            var (firstRight, firstDown, firstLeft, firstUp) = mirrorY(mirrorX(other)).Connections;
            var (secondRight, secondDown, secondLeft, secondUp) = @this.Connections;
            // The flags are passed in the parameter order up, right, left, down, not in tuple
            // order; the sequence is then materialised into an F# list.
            return SeqModule.ToList(NeighboringPositionSequence(
                firstUp, firstRight, firstLeft, firstDown,
                secondUp, secondRight, secondLeft, secondDown));
        }

        private static IEnumerable<VecI> NeighboringPositionSequence(
            bool firstUp, bool firstRight, bool firstLeft, bool firstDown,
            bool secondUp, bool secondRight, bool secondLeft, bool secondDown)
        {
            // Offsets come out in the order right, down, left, up, with y growing downward. The
            // list is empty when no side pair is open on both chunks.
            if (firstRight && secondRight) yield return new VecI(1, 0);
            if (firstDown && secondDown) yield return new VecI(0, 1);
            if (firstLeft && secondLeft) yield return new VecI(-1, 0);
            if (firstUp && secondUp) yield return new VecI(0, -1);
        }

        /// returns the true values of each tile using the mesh as a reference
        public static bool[,] toGrid(DomainTypes.Chunk @this)
        {
            // Indexed [x, y] with x first, so a consumer that reads rows by y must transpose.
            var grid = new bool[DomainTypes.defaultMapSize, DomainTypes.defaultMapSize];
            for (int x = 0; x < DomainTypes.defaultMapSize; x++)
            {
                for (int y = 0; y < DomainTypes.defaultMapSize; y++)
                {
                    // Each cell is tested on its own against the whole mesh, so building one grid
                    // makes 400 containment checks.
                    grid[x, y] = GridCellSampler(@this, x, y);
                }
            }
            return grid;
        }

        private static bool GridCellSampler(DomainTypes.Chunk chunk, int x, int y)
        {
            var mesh = chunk.Mesh;
            // gridPosToAbsolute maps cell (x, y) to (x·0.1 − 1, y·0.1 − 1): (0,0) becomes (−1,−1)
            // and (10,5) becomes (0,−0.5). Each cell is therefore sampled at its low corner, and
            // +1 is never reached.
            return Telnobex.Geometry.Mesh.contains(gridPosToAbsolute(new VecI(x, y)), mesh);
        }

        /// tile index 0..19 of a chunk -> mesh space [-1, 1]
        public static Telnobex.Geometry.DomainTypes.Vec gridPosToAbsolute(VecI pos) =>
            new Telnobex.Geometry.DomainTypes.Vec(pos.x * 0.1 - 1.0, pos.y * 0.1 - 1.0);

        /// <summary>
        /// Swaps right with left (Item1 and Item3) and keeps down and up; the mesh is mirrored to
        /// match, while the model and rotation are carried over unchanged.
        /// </summary>
        public static DomainTypes.Chunk mirrorX(DomainTypes.Chunk c) =>
            new DomainTypes.Chunk(Tuple.Create(c.connections.Item3, c.connections.Item2, c.connections.Item1, c.connections.Item4), Telnobex.Geometry.Mesh.mirrorX(c.meshTriangles), c.modelAsset, c.rotationAngle);

        /// <summary>
        /// Swaps down with up (Item2 and Item4) and keeps right and left; the model and rotation
        /// are unchanged.
        /// </summary>
        public static DomainTypes.Chunk mirrorY(DomainTypes.Chunk c) =>
            new DomainTypes.Chunk(Tuple.Create(c.connections.Item1, c.connections.Item4, c.connections.Item3, c.connections.Item2), Telnobex.Geometry.Mesh.mirrorY(c.meshTriangles), c.modelAsset, c.rotationAngle);

        /// the chunk turned a quarter clockwise: (right, down, left, up) <- (up, right, down, left)
        private static DomainTypes.Chunk VariantStep(DomainTypes.Chunk c, int step) =>
            new DomainTypes.Chunk(Tuple.Create(c.connections.Item4, c.connections.Item1, c.connections.Item2, c.connections.Item3), Telnobex.Geometry.Mesh.rotateClockwise(c.meshTriangles), c.modelAsset, c.rotationAngle + Math.PI / 2.0);

        /// returns the given chunk followed by four successive variants of it
        public static IEnumerable<DomainTypes.Chunk> allVariants(DomainTypes.Chunk baseChunk)
        {
            // This is a lazy iterator, so no variant is built until the sequence is enumerated,
            // and each new enumeration rebuilds the chunks.
            var current = baseChunk;
            yield return current;
            // Four steps give five chunks in total: the base, then 90°, 180°, 270° and 360°. The
            // connections cycle back to the base's values, for example right → down → left → up →
            // right.
            for (int step = 1; step <= 4; step++)
            {
                // Each variant is built from the previous one rather than from the base, so both
                // the angle and the mesh rotation accumulate.
                current = VariantStep(current, step);
                yield return current;
            }
        }
    }
}
