/*
 * Turns raw triangles into groups of flat triangles keyed by height. A triangle is kept only if
 * its three vertices share one rounded Z, and its X and Y then become a 2D triangle tagged with
 * that Z. The per-triangle options pass through Seq.allOrNothing. When that yields a list, the
 * triangles are grouped by level and each group becomes its level paired with a list of its 2D
 * triangles; a None result is passed through unchanged.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Xna.Framework;
using static Telnobex.Geometry.DomainTypes;
using Seq = Telnobex.Extensions.Seq;
using LevelTriangle = System.Tuple<double, System.Tuple<Telnobex.Geometry.DomainTypes.Vec, Telnobex.Geometry.DomainTypes.Vec, Telnobex.Geometry.DomainTypes.Vec>>;
using LevelGroup = System.Tuple<double, Microsoft.FSharp.Collections.FSharpList<System.Tuple<Telnobex.Geometry.DomainTypes.Vec, Telnobex.Geometry.DomainTypes.Vec, Telnobex.Geometry.DomainTypes.Vec>>>;

namespace Telnobex.Geometry
{
    partial class Model3D
    {
        public static class Detail
        {
            public static FSharpOption<IEnumerable<LevelGroup>> parse(IEnumerable<Tuple<Vector3, Vector3, Vector3>> triangles)
            {
                // The grouping key applies Common.round2 with 4 to the level again, so levels that
                // round alike share one group.
                double RoundedLevel(LevelTriangle x) => global::Common.round2(4, x.Item1);

                var projection = FSharpFunc<LevelTriangle, double>.FromConverter(RoundedLevel);
                var mapping = FSharpFunc<Tuple<double, IEnumerable<LevelTriangle>>, LevelGroup>.FromConverter(LevelGroupToList);

                // Seq.groupBy orders the groups by the first appearance of each key.
                IEnumerable<Tuple<double, IEnumerable<LevelTriangle>>> GroupByLevel(FSharpList<LevelTriangle> source) => SeqModule.GroupBy(projection, source);
                IEnumerable<LevelGroup> MapLevelGroups(IEnumerable<Tuple<double, IEnumerable<LevelTriangle>>> source) => SeqModule.Map(mapping, source);
                IEnumerable<LevelGroup> ComposedFunction(FSharpList<LevelTriangle> x) => MapLevelGroups(GroupByLevel(x));

                return OptionModule.Map(
                    FSharpFunc<FSharpList<LevelTriangle>, IEnumerable<LevelGroup>>.FromConverter(ComposedFunction),
                    Seq.allOrNothing(SeqModule.Map(
                        FSharpFunc<Tuple<Vector3, Vector3, Vector3>, FSharpOption<LevelTriangle>>.FromConverter(SingleLevelTriangle),
                        triangles)));
            }

            private static Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec> TriangleSelector(LevelTriangle tupledArg) => tupledArg.Item2;

            /// <summary>
            /// Drops the level from each member because the group already carries it, and turns the
            /// members into an F# list.
            /// </summary>
            private static LevelGroup LevelGroupToList(Tuple<double, IEnumerable<LevelTriangle>> tupledArg)
            {
                var item = tupledArg.Item1;
                var item_1 = tupledArg.Item2;

                return new LevelGroup(item, SeqModule.ToList(SeqModule.Map(FSharpFunc<LevelTriangle, Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>>.FromConverter(TriangleSelector), item_1)));
            }

            /// <summary>
            /// Z is dropped here and survives only as the level chosen in SingleLevelTriangle.
            /// </summary>
            private static DomainTypes.Vec VertexToVec(Vector3 vertex) => vec(vertex.X, vertex.Y);

            private static double RoundedZ(Vector3 vertex) => global::Common.round2(4, vertex.Z);

            private static FSharpOption<LevelTriangle> SingleLevelTriangle(Tuple<Vector3, Vector3, Vector3> triangle)
            {
                var (item1, item2, item3) = triangle;

                var vertices = ListModule.OfSeq(new[] { item1, item2, item3 });

                var vectors = Triangle.fromList(ListModule.Map(FSharpFunc<Vector3, DomainTypes.Vec>.FromConverter(VertexToVec), vertices));
                // Collects the distinct rounded Z values: Z values of 2, 2, 2 give one value,
                // while 2, 2, 3 give two.
                var zCoords = SeqModule.ToList(SeqModule.Distinct(SeqModule.Map(FSharpFunc<Vector3, double>.FromConverter(RoundedZ), vertices)));

                // Succeeds only when exactly one distinct value remains: a non-null tail means the
                // list is non-empty, and a null tail of the tail means it holds a single element.
                if (zCoords.TailOrNull != null)
                {
                    if (zCoords.TailOrNull.TailOrNull == null)
                    {
                        var z = zCoords.HeadOrDefault;
                        return FSharpOption<LevelTriangle>.Some(new LevelTriangle(z, vectors));
                    }
                }

                // null is None for an F# option, so a triangle whose vertices differ in rounded Z
                // yields None.
                return null;
            }
        }
    }
}
