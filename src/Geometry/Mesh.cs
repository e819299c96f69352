/*
 * Treats a mesh as an F# list of vertex triples and derives geometry from it: flattened vertices,
 * three edges per triple, an axis-aligned bounding box, the edges lying on that box, the unshared
 * outline edges, and point containment. connections chains several of these: boundingEdges (which
 * calls bounds and edges) supplies endpoints, which are sorted, split into the four sides of the
 * box by verticesBetween, and paired by connectAlternate. The rotation and mirror methods send
 * every vertex through a fixed formula and return a new list. No state is shared; every method
 * works only on its arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Telnobex.Geometry {
using static DomainTypes;

public static partial class Mesh {

    /// <summary>
    /// Flattens each triangle into its corners in order a, b, c, so n triangles give 3n vertices; a
    /// corner shared by several triangles is repeated, not merged.
    /// </summary>
    public static FSharpList<DomainTypes.Vec> vertices(FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>> @this) =>
        ListModule.Concat(
            SeqModule.Map(
                FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>, FSharpList<DomainTypes.Vec>>.FromConverter(tupledArg => {
                    DomainTypes.Vec a = tupledArg.Item1, b = tupledArg.Item2, c = tupledArg.Item3;
                    return FSharpList<DomainTypes.Vec>.Cons(a, FSharpList<DomainTypes.Vec>.Cons(b,
                    FSharpList<DomainTypes.Vec>.Cons(c, FSharpList<DomainTypes.Vec>.Empty)));
                }),
                @this));

    /// <summary>
    /// Each triangle yields its closed loop of three edges: pairing the list a, b, c, a gives
    /// (a,b), (b,c), (c,a). Direction follows the triangle's vertex order, so a side shared by two
    /// triangles may appear once in each direction.
    /// </summary>
    public static FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec>> edges(FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>> mesh) =>
        ListModule.Concat(
            SeqModule.Map(
                FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>, FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec>>>.FromConverter(tupledArg => {
                    var a = tupledArg.Item1;
                    var b = tupledArg.Item2;
                    var c = tupledArg.Item3;
                    return ListModule.Pairwise(
                           FSharpList<DomainTypes.Vec>.Cons(a, FSharpList<DomainTypes.Vec>.Cons(b,
                           FSharpList<DomainTypes.Vec>.Cons(c, FSharpList<DomainTypes.Vec>.Cons(a,
                        FSharpList<DomainTypes.Vec>.Empty)))));
                }),
                mesh));

    /// <summary>
    /// Returns (lower, upper) corners of the axis-aligned box around all vertices, taking min and
    /// max of x and y separately; vertices (0,2), (4,0), (1,1) give ((0,0),(4,2)), so a corner need
    /// not be an actual vertex. F# List.min throws on an empty list, so an empty mesh fails here
    /// and in every method that calls bounds.
    /// </summary>
    public static Tuple<DomainTypes.Vec, DomainTypes.Vec> bounds(FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>> mesh) {
        FSharpList<DomainTypes.Vec> vertices = Mesh.vertices(mesh);
        FSharpFunc<DomainTypes.Vec, double> func =
            FSharpFunc<DomainTypes.Vec, double>.FromConverter(_arg1 => _arg1.xComponent);
        FSharpList<double> list = ListModule.Map(func, vertices);
        FSharpFunc<DomainTypes.Vec, double> func1 =
            FSharpFunc<DomainTypes.Vec, double>.FromConverter(_arg2 => _arg2.yComponent);
        FSharpList<double> list1 = ListModule.Map(func1, vertices);
        double minimum = ListModule.Min(list);
        double maximum = ListModule.Max(list);
        double minimum2 = ListModule.Min(list1);
        double maximum2 = ListModule.Max(list1);
        return new Tuple<DomainTypes.Vec, DomainTypes.Vec>(
            vec(minimum, minimum2), vec(maximum, maximum2));
    }

    /// <summary>
    /// Keeps only edges lying on a side of the bounding box, then hands them to
    /// Other.combineRedundantSegments.
    /// </summary>
    public static FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec>> boundingEdges(FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>> mesh) {
        Tuple<DomainTypes.Vec, DomainTypes.Vec> tuple = Mesh.bounds(mesh); DomainTypes.Vec upper = tuple.Item2; DomainTypes.Vec lower = tuple.Item1;
        FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec>> edges = Mesh.edges(mesh);
        return Other.combineRedundantSegments(
            ListModule.Filter(FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec>, bool>.FromConverter(tupledArg => {
                var a = tupledArg.Item1;
                var b = tupledArg.Item2;
                // Only vertical or horizontal edges can lie on a box side. Comparison is exact
                // floating-point equality, so an edge off the box by rounding error is dropped.
                // With bounds (0,0)-(4,2), edge (0,0)-(0,2) is kept as vertical on x = 0, while
                // (1,1)-(3,1) is horizontal but on y = 1 and is dropped.
                if (a.xComponent == b.xComponent || a.yComponent == b.yComponent) {
                    return a.xComponent == b.xComponent && (a.xComponent == lower.xComponent || a.xComponent == upper.xComponent)
                        || a.yComponent == b.yComponent && (a.yComponent == lower.yComponent || a.yComponent == upper.yComponent);
                }
                return false;
            }),
            edges));
    }

    /// <summary>
    /// Pairs consecutive vertices, discards pairs failing the op_LessGreaterTwiddle test of their
    /// Segment.length against 0.0, then keeps every second survivor starting with the second.
    /// Indices are assigned after the length filter, so a discarded pair shifts the parity of all
    /// later pairs. For v0..v4 whose four pairs all pass, indices 0 to 3 are given and (v1,v2) and
    /// (v3,v4) are returned. Fewer than two vertices give an empty result.
    /// </summary>
    public static FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec>> connectAlternate(FSharpList<DomainTypes.Vec> vertices) {
        FSharpFunc<Tuple<int, Tuple<DomainTypes.Vec, DomainTypes.Vec>>, Tuple<DomainTypes.Vec, DomainTypes.Vec>> func =
            FSharpFunc<Tuple<int, Tuple<DomainTypes.Vec, DomainTypes.Vec>>, Tuple<DomainTypes.Vec, DomainTypes.Vec>>.FromConverter(
            tupledArg => {
                return tupledArg.Item2;
            });
        // Odd indices pass: 0 is dropped, 1 kept, 2 dropped, and so on.
        FSharpFunc<Tuple<int, Tuple<DomainTypes.Vec, DomainTypes.Vec>>, bool> predicate =
            FSharpFunc<Tuple<int, Tuple<DomainTypes.Vec, DomainTypes.Vec>>, bool>.FromConverter(x => !(x.Item1 % 2 == 0));
        FSharpFunc<int, FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec>, Tuple<int, Tuple<DomainTypes.Vec, DomainTypes.Vec>>>> mapping =
            FSharpFunc<int, FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec>, Tuple<int, Tuple<DomainTypes.Vec, DomainTypes.Vec>>>>.FromConverter(
                i => FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec>, Tuple<int, Tuple<DomainTypes.Vec, DomainTypes.Vec>>>.FromConverter(
                    edge => new Tuple<int, Tuple<DomainTypes.Vec, DomainTypes.Vec>>(i, edge)));
        FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec>, bool> predicate1 = FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec>, bool>.FromConverter(
            tupledArg => {
                var p1 = tupledArg.Item1;
                var p2 = tupledArg.Item2;
                return Operators.op_LessGreaterTwiddle(Segment.length(p1, p2), 0.0);
            });
        // Steps run inner to outer: Pairwise, length filter, MapIndexed, odd-index filter, then
        // func strips the index.
        return SeqModule.ToList(SeqModule.Map(func, SeqModule.Filter(predicate,
                                                                         SeqModule.MapIndexed(
                                                                             mapping,
                                                                             SeqModule
                                                                                .Filter
                                                                                (
                                                                                predicate1,
                                                                                SeqModule
                                                                                   .Pairwise(vertices))))));
    }

    /// <summary>
    /// Builds segments along each side of the bounding box from the endpoints of the mesh's
    /// box-lying edges.
    /// </summary>
    public static FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec>> connections(FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>> mesh) {
        FSharpFunc<DomainTypes.Vec, Tuple<double, double>> func =
            FSharpFunc<DomainTypes.Vec, Tuple<double, double>>.FromConverter(_arg1 => Vec.toPair(_arg1));

        // Endpoints from every bounding edge are gathered without deduplication and ordered by
        // SortBy, which is stable; equal vertices share a sort key and so sit next to each other,
        // forming pairs of length 0.0 for connectAlternate's length test.
        FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec>> boundingEdges = Mesh.boundingEdges(mesh); FSharpList<DomainTypes.Vec> vertices;
        { vertices =
                SeqModule.ToList(
                SeqModule.SortBy(func,
                SeqModule.Collect<Tuple<DomainTypes.Vec, DomainTypes.Vec>, FSharpList<DomainTypes.Vec>, DomainTypes.Vec>(
                 FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec>, FSharpList<DomainTypes.Vec>>.FromConverter(
                    _arg2 => global::Common.Pair.toList(_arg2.Item1, _arg2.Item2)),
                 boundingEdges))); }
        // Recomputed from the same mesh, so these corners match the box that boundingEdges
        // filtered against.
        Tuple<DomainTypes.Vec, DomainTypes.Vec> tuple = Mesh.bounds(mesh);
        DomainTypes.Vec upper = tuple.Item2; DomainTypes.Vec lower = tuple.Item1; FSharpList<DomainTypes.Vec> vertices4; FSharpList<DomainTypes.Vec> vertices3;
        FSharpList<DomainTypes.Vec> vertices2;
        FSharpList<DomainTypes.Vec> vertices1;
        {
            // Bottom side, from (lower.x, lower.y) to (upper.x, lower.y).
            DomainTypes.Vec p1 = vec(lower.xComponent, lower.yComponent);
            DomainTypes.Vec p2 = vec(upper.xComponent, lower.yComponent);
            // verticesBetween uses List.filter, so each side keeps the sorted order that
            // connectAlternate's alternate pairing depends on.
            vertices4 = verticesBetween(p1, p2).Invoke(vertices);
        }
        {
            // Left side, from (lower.x, lower.y) to (lower.x, upper.y).
            DomainTypes.Vec p1 = vec(lower.xComponent, lower.yComponent);
            DomainTypes.Vec p2 = vec(lower.xComponent, upper.yComponent);
            vertices3 = verticesBetween(p1, p2).Invoke(vertices);
        }
        {
            // Top side, from (lower.x, upper.y) to (upper.x, upper.y).
            DomainTypes.Vec p1 = vec(lower.xComponent, upper.yComponent); DomainTypes.Vec p2 = vec(upper.xComponent, upper.yComponent);
            vertices2 = verticesBetween(p1, p2).Invoke(vertices);
        }
        {
            // Right side, from (upper.x, lower.y) to (upper.x, upper.y).
            DomainTypes.Vec p1 = vec(upper.xComponent, lower.yComponent); DomainTypes.Vec p2 = vec(upper.xComponent, upper.yComponent);
            vertices1 = verticesBetween(p1, p2).Invoke(vertices);
        }
        FSharpFunc<FSharpList<DomainTypes.Vec>, FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec>>>
           connectAlternate =
               FSharpFunc<FSharpList<DomainTypes.Vec>, FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec>>>.FromConverter(
           borderVertices => Mesh.connectAlternate(
                  borderVertices));
        FSharpList<FSharpList<DomainTypes.Vec>>
           list = FSharpList<FSharpList<DomainTypes.Vec>>.Cons(vertices4,
                            FSharpList<FSharpList<DomainTypes.Vec>>.Cons(vertices3,
                            FSharpList<FSharpList<DomainTypes.Vec>>.Cons(vertices2,
                            FSharpList<FSharpList<DomainTypes.Vec>>.Cons(
                               vertices1, FSharpList<FSharpList<DomainTypes.Vec>>.Empty))));
        // Each side is paired separately and the results are concatenated in the order bottom,
        // left, top, right, so no segment joins vertices from different side lists.
        return ListModule.Collect(connectAlternate, list);
    }

    /// <summary>
    /// Rotates each vertex 90 degrees clockwise about the origin by (x, y) -&gt; (y, -x); (1, 0)
    /// becomes (0, -1). Each triangle is rebuilt through Triangle.map and the order of triangles is
    /// kept.
    /// </summary>
    public static FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>> rotateClockwise(FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>> mesh) {
        FSharpFunc<DomainTypes.Vec, DomainTypes.Vec> fn = FSharpFunc<DomainTypes.Vec, DomainTypes.Vec>.FromConverter(vertex => vec(vertex.yComponent, -vertex.xComponent));
        return ListModule.Map(FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>, Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>>.FromConverter(tupledArg => {
                                  var p1 = tupledArg.Item1;
                                  var p2 = tupledArg.Item2;
                                  var p3 = tupledArg.Item3;
                                  return Triangle.map(fn, p1, p2, p3);
                              }),
                              mesh);
    }

    /// <summary>
    /// Uses (x, y) -&gt; (-y, x), the inverse of rotateClockwise; (1, 0) becomes (0, 1), and
    /// applying both in turn returns every vertex to where it was.
    /// </summary>
    public static FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>> rotateCounterclockwise(FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>> mesh) {
        FSharpFunc<DomainTypes.Vec, DomainTypes.Vec> fn =
                FSharpFunc<DomainTypes.Vec, DomainTypes.Vec>.FromConverter(vertex => vec(-vertex.yComponent, vertex.xComponent));
        return ListModule.Map(FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>, Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>>.FromConverter(tupledArg => {
                                  var p1 = tupledArg.Item1;
                                  var p2 = tupledArg.Item2;
                                  var p3 = tupledArg.Item3;
                                  return Triangle.map(fn, p1, p2, p3);
                              }),
                              mesh);
    }

    /// <summary>
    /// Negates x, reflecting across the y axis: (2, 3) becomes (-2, 3); applying it twice restores
    /// the mesh.
    /// </summary>
    public static FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>> mirrorX(FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>> mesh) {
        FSharpFunc<DomainTypes.Vec, DomainTypes.Vec> fn = FSharpFunc<DomainTypes.Vec, DomainTypes.Vec>.FromConverter(vertex => vec(-vertex.xComponent, vertex.yComponent));
        return ListModule.Map(FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>, Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>>.FromConverter(tupledArg => {
                                  var p1 = tupledArg.Item1;
                                  var p2 = tupledArg.Item2;
                                  var p3 = tupledArg.Item3;
                                  return Triangle.map(fn, p1, p2, p3);
                              }),
                              mesh);
    }

    /// <summary>
    /// Negates y, reflecting across the x axis: (2, 3) becomes (2, -3).
    /// </summary>
    public static FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>> mirrorY(FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>> mesh) {
        FSharpFunc<DomainTypes.Vec, DomainTypes.Vec> fn = FSharpFunc<DomainTypes.Vec, DomainTypes.Vec>.FromConverter(vertex => vec(vertex.xComponent, -vertex.yComponent));
        return ListModule.Map(FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>, Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>>.FromConverter(tupledArg => {
                                  var p1 = tupledArg.Item1;
                                  var p2 = tupledArg.Item2;
                                  var p3 = tupledArg.Item3;
                                  return Triangle.map(fn, p1, p2, p3);
                              }),
                              mesh);
    }

    /// <summary>
    /// Returns the edges that occur exactly once after orientation, dropping any edge that appears
    /// two or more times. A shared side is dropped only if Segment.orient turns both its directions
    /// into equal tuples, since GroupBy compares tuples by equality of their Vec items. For
    /// triangles (0,0),(1,0),(0,1) and (1,0),(1,1),(0,1), the side between (1,0) and (0,1) appears
    /// once per direction; if both orient alike it forms a group of two and four outline edges
    /// remain.
    /// </summary>
    public static IEnumerable<Tuple<DomainTypes.Vec, DomainTypes.Vec>> outline(FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>> mesh) {
        FSharpFunc<Tuple<Tuple<DomainTypes.Vec, DomainTypes.Vec>, IEnumerable<Tuple<DomainTypes.Vec, DomainTypes.Vec>>>, Tuple<DomainTypes.Vec, DomainTypes.Vec>> func =
            FSharpFunc<Tuple<Tuple<DomainTypes.Vec, DomainTypes.Vec>, IEnumerable<Tuple<DomainTypes.Vec, DomainTypes.Vec>>>, Tuple<DomainTypes.Vec, DomainTypes.Vec>>.FromConverter(
            tupledArg => {
                return tupledArg.Item1;
            });
        FSharpFunc<Tuple<Tuple<DomainTypes.Vec, DomainTypes.Vec>, IEnumerable<Tuple<DomainTypes.Vec, DomainTypes.Vec>>>, bool> predicate =
            FSharpFunc<Tuple<Tuple<DomainTypes.Vec, DomainTypes.Vec>, IEnumerable<Tuple<DomainTypes.Vec, DomainTypes.Vec>>>, bool>.FromConverter(
                x => 1 == SeqModule.Length(x.Item2));
        FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec>, Tuple<DomainTypes.Vec, DomainTypes.Vec>> groupFn =
            FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec>, Tuple<DomainTypes.Vec, DomainTypes.Vec>>.FromConverter(x => x);
        FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec>> edges = Mesh.edges(mesh);
        FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec>, Tuple<DomainTypes.Vec, DomainTypes.Vec>> orient =
            FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec>, Tuple<DomainTypes.Vec, DomainTypes.Vec>>.FromConverter(
                tupledArg => {
                    var p1 = tupledArg.Item1;
                    var p2 = tupledArg.Item2;
                    return Segment.orient(p1, p2);
                });
        // The result is a lazy sequence, so grouping runs when it is enumerated and again on each
        // new enumeration.
        return SeqModule.Map(func, SeqModule.Filter(predicate, SeqModule.GroupBy(groupFn,
                                                                                 SeqModule.Map(orient, edges))));
    }

    /// <summary>
    /// True when Triangle.contains holds for any triangle; Seq.exists stops at the first match and
    /// returns false for an empty mesh, where bounds would throw.
    /// </summary>
    public static bool contains(DomainTypes.Vec vec, FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>> @this) =>
        SeqModule.Exists(FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>, bool>.FromConverter(tupledArg => {
                             var p1 = tupledArg.Item1; var p2 = tupledArg.Item2; var p3 = tupledArg.Item3;
                             return Triangle.contains(vec, p1, p2,
                                                      p3);
                         }),
                         @this);

    /// <summary>
    /// Returns a filter that callers invoke with a vertex list, as connections does; it keeps
    /// vertices for which Vec.inRect(p1, p2, v) holds and preserves their input order.
    /// </summary>
    public static FSharpFunc<FSharpList<DomainTypes.Vec>, FSharpList<DomainTypes.Vec>> verticesBetween(DomainTypes.Vec p1, DomainTypes.Vec p2) =>
        FSharpFunc<FSharpList<DomainTypes.Vec>, FSharpList<DomainTypes.Vec>>.FromConverter(
            vertices => ListModule.Filter(FSharpFunc<DomainTypes.Vec, bool>.FromConverter(v => Vec.inRect(p1, p2, v)), vertices));
}}
