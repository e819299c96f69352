/*
 * Extracts triangles from an XNA-style Model. It reads each mesh part's vertex and index buffers
 * and turns every three indices into a triple of Vector3 positions. It then flattens these triples
 * across all meshes and parts into one lazy sequence. The public parse function passes that
 * sequence to Detail.parse, which keeps flat triangles grouped by height and wraps the result in
 * an F# option.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using static Telnobex.Geometry.DomainTypes;

namespace Telnobex.Geometry
{
    public static partial class Model3D
    {
        /// <summary>
        /// Accepts only an index list of exactly three elements, because an empty F# list has a
        /// null tail and each TailOrNull check walks one step further. It returns the vertices at
        /// the first, second and third index, in that order. Shorter or longer lists throw "Bad
        /// data", and each lookup by index walks the F# list from its head.
        /// </summary>
        internal static Tuple<Vector3, Vector3, Vector3> TriangleFromIndices(FSharpList<Vector3> vertices, FSharpList<int> _arg1)
        {
            if (_arg1.TailOrNull != null)
            {
                FSharpList<int> _arg2 = _arg1;
                if (_arg2.TailOrNull.TailOrNull != null)
                {
                    FSharpList<int> _arg3 = _arg2.TailOrNull;
                    if (_arg3.TailOrNull.TailOrNull != null)
                    {
                        FSharpList<int> _arg4 = _arg3.TailOrNull;
                        // _arg4 starts at the third element, so a null tail of its tail means
                        // nothing follows it and the list length is exactly three.
                        if (_arg4.TailOrNull.TailOrNull == null)
                        {
                            var item = _arg4.HeadOrDefault;
                            var item_1 = _arg3.HeadOrDefault;
                            var item_2 = _arg2.HeadOrDefault;

                            return new Tuple<Vector3, Vector3, Vector3>(vertices[item_2], vertices[item_1], vertices[item]);
                        }
                    }
                }
            }

            throw new Exception("Bad data");
        }

        /// <summary>
        /// Flattens meshes into their parts and then each part into its triangles; no buffer is
        /// read until the sequence is enumerated.
        /// </summary>
        public static IEnumerable<Tuple<Vector3, Vector3, Vector3>> triangles(Model model)
        {
            return SeqModule.Collect<ModelMeshPart, IEnumerable<Tuple<Vector3, Vector3, Vector3>>, Tuple<Vector3, Vector3, Vector3>>(
                FSharpFunc<ModelMeshPart, IEnumerable<Tuple<Vector3, Vector3, Vector3>>>.FromConverter(MeshPartTriangles),
                SeqModule.Collect<ModelMesh, ModelMeshPartCollection, ModelMeshPart>(
                    FSharpFunc<ModelMesh, ModelMeshPartCollection>.FromConverter(MeshPartsSelector),
                    model.Meshes));
        }

        private static ModelMeshPartCollection MeshPartsSelector(ModelMesh mesh) => mesh.MeshParts;

        private static Vector3 FirstVertexSelector(Vector3[] source) => SeqModule.Head(source);

        private static int ShortToIntConverter(short value) => value;

        private static IEnumerable<Tuple<Vector3, Vector3, Vector3>> MeshPartTriangles(ModelMeshPart part)
        {
            // Checks the count the same way F# array creation does and throws ArgumentException
            // for a negative count.
            int guard(int count) => count < 0
                ? throw new ArgumentException(string.Format(
                        "{0}\n{1} = {2}",
                        Microsoft.FSharp.Core.LanguagePrimitives.ErrorStrings.InputMustBeNonNegativeString,
                        "count",
                        count), "count")
                : count;

            // The buffer is read as two Vector3 per vertex, so a VertexCount of 4 fills 8 entries.
            // Chunking by 2 below keeps the first entry of each pair, which gives 4 positions.
            var vertices = new Vector3[guard(part.VertexBuffer.VertexCount * 2)];
            part.VertexBuffer.GetData(vertices);

            // Indices are read as 16-bit values and widened to int before they are used for
            // lookups.
            var indicies = new short[guard(part.IndexBuffer.IndexCount)];
            part.IndexBuffer.GetData(indicies);

            var vectorList = SeqModule.ToList(
                SeqModule.Map(
                    FSharpFunc<Vector3[], Vector3>.FromConverter(FirstVertexSelector),
                    SeqModule.ChunkBySize(2, vertices)));

            Tuple<Vector3, Vector3, Vector3> IndexTriangleMapper(int[] x) => TriangleFromIndices(vectorList, SeqModule.ToList(x));

            // Groups the indices in threes. A trailing chunk of one or two indices makes
            // TriangleFromIndices throw when that chunk is enumerated.
            return SeqModule.Map(
                FSharpFunc<int[], Tuple<Vector3, Vector3, Vector3>>.FromConverter(IndexTriangleMapper),
                SeqModule.ChunkBySize(3, SeqModule.Map(FSharpFunc<short, int>.FromConverter(ShortToIntConverter), indicies)));
        }

        private static FSharpOption<IEnumerable<Tuple<double, FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>>>>> ModelTriangleParser(Microsoft.Xna.Framework.Graphics.Model x) => Detail.parse(triangles(x));

        /// <summary>
        /// Built once and returned by parse on every access, so all callers share one function
        /// instance.
        /// </summary>
        private static readonly FSharpFunc<Microsoft.Xna.Framework.Graphics.Model, FSharpOption<IEnumerable<Tuple<double, FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>>>>>> TriangleExtractor =
            FSharpFunc<Microsoft.Xna.Framework.Graphics.Model, FSharpOption<IEnumerable<Tuple<double, FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>>>>>>.FromConverter(ModelTriangleParser);

        public static FSharpFunc<Microsoft.Xna.Framework.Graphics.Model, FSharpOption<IEnumerable<Tuple<double, FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>>>>>> parse => TriangleExtractor;
    }
}
