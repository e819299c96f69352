/*
 * Checks the geometry helpers on small hand-built shapes: circle–segment contact, triangle meshes,
 * the quadtree index, flat-layer parsing of 3D models, vision on a world map and a mesh's bounding
 * edges. Meshes are F# lists of triangles, each three corner vectors, built by Mesh and T.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.Xna.Framework;
using G = Telnobex.Geometry;
using Xunit;
using W = Telnobex.Environment.WorldMap;
using static Telnobex.Geometry.DomainTypes;
using Tri = System.Tuple<Telnobex.Geometry.DomainTypes.Vec, Telnobex.Geometry.DomainTypes.Vec, Telnobex.Geometry.DomainTypes.Vec>;

public class GeometryTests
{
    static FSharpList<Tri> Mesh(params Tri[] t) => ListModule.OfArray(t);
    static Tri T(double ax, double ay, double bx, double by, double cx, double cy) => Tuple.Create(vec(ax, ay), vec(bx, by), vec(cx, cy));

    [Fact]
    public void CircleHitsSegmentInItsMiddleOrAtAnEnd()
    {
        Vec a = vec(0, 0), b = vec(100, 0);
        // The segment runs along x from 0 to 100 with radius 10: a centre 9 above its middle hits,
        // 11 above misses.
        Assert.True(G.Circle.collidesWithSegment(a, b, vec(50, 9), 10));
        Assert.False(G.Circle.collidesWithSegment(a, b, vec(50, 11), 10));
        // Past the end the endpoint counts: (106, 6) is about 8.5 from (100, 0) and hits, (111, 0)
        // is 11 away and misses.
        Assert.True(G.Circle.collidesWithSegment(a, b, vec(106, 6), 10));
        Assert.False(G.Circle.collidesWithSegment(a, b, vec(111, 0), 10));
        // A zero-length segment is a point; the centre is exactly 5 from it, equal to the radius,
        // so touching counts as a hit.
        Assert.True(G.Circle.collidesWithSegment(a, a, vec(3, 4), 5));
    }

    [Fact]
    public void MeshOutlineDropsSharedEdgesAndContainsTestsTriangles()
    {
        // a unit square of two triangles sharing the diagonal, walked in opposite directions
        var square = Mesh(T(0, 0, 1, 0, 1, 1), T(1, 1, 0, 1, 0, 0));
        // The diagonal, walked both ways, is dropped, leaving four sides; none may be longer than
        // 1.1, which the diagonal, about 1.41, would be.
        var outline = G.Mesh.outline(square).ToList();
        Assert.Equal(4, outline.Count);
        Assert.DoesNotContain(outline, e => G.Vec.length(e.Item2 - e.Item1) > 1.1);
        // (0.8, 0.2) lies in the first triangle and (0.2, 0.8) in the second; (1.2, 0.5) is in
        // neither.
        Assert.True(G.Mesh.contains(vec(0.8, 0.2), square));
        Assert.True(G.Mesh.contains(vec(0.2, 0.8), square));
        Assert.False(G.Mesh.contains(vec(1.2, 0.5), square));
        // mirrorY flips y, so (0.8, −0.2) falls in the mirrored first triangle.
        Assert.True(G.Mesh.contains(vec(0.8, -0.2), G.Mesh.mirrorY(square)));
    }

    [Fact]
    public void QuadTreeFindsByRectangleAnyCornerOrderAndByPoint()
    {
        // Three circles of radius 5, indexed by their bounding rectangles: 5..15 by 5..15, 45..55
        // by 45..55 and 85..95 by 5..15.
        var items = new[] { Tuple.Create(vec(10, 10), 5.0), Tuple.Create(vec(50, 50), 5.0), Tuple.Create(vec(90, 10), 5.0) };
        var tree = G.QuadTree.init(Microsoft.FSharp.Core.FuncConvert.FromFunc<Tuple<Vec, double>, System.Drawing.RectangleF>(c => G.Circle.boundingRectangleF(c.Item1, c.Item2)), items);
        // The corners come high first; the box 0..60 meets the first two rectangles and misses the
        // third, which starts at x = 85.
        Assert.Equal(new[] { items[0], items[1] }, G.QuadTree.find(vec(60, 60), vec(0, 0), tree).OrderBy(i => i.Item1.x));
        // A radius-0 circle is a point: (52, 48) lies in the middle rectangle, (30, 30) in none.
        Assert.Equal(new[] { items[1] }, G.QuadTree.findInCircle(vec(52, 48), 0, tree));
        Assert.Empty(G.QuadTree.findInCircle(vec(30, 30), 0, tree));
        Assert.Empty(G.QuadTree.find(vec(0, 0), vec(1, 1), G.QuadTree.empty<int>()));
    }

    [Fact]
    public void Model3DParseGroupsFlatTrianglesByHeightAndRejectsSlopes()
    {
        Tuple<Vector3, Vector3, Vector3> t(float z0, float z1, float z2) => Tuple.Create(new Vector3(0, 0, z0), new Vector3(1, 0, z1), new Vector3(0, 1, z2));
        // The third triangle's heights differ by 0.00001 yet it joins the z = 0 layer, which so
        // holds two triangles; layers come in order of height and corners drop z, so (1, 0, 0)
        // becomes (1, 0).
        var layers = G.Model3D.Detail.parse(new[] { t(0, 0, 0), t(0.5f, 0.5f, 0.5f), t(0, 0.00001f, 0) }).Value.ToList();
        Assert.Equal(new[] { 0.0, 0.5 }, layers.Select(l => l.Item1));
        Assert.Equal(2, layers[0].Item2.Length);
        Assert.Equal(vec(1, 0), layers[0].Item2.Head.Item2);
        // One triangle sloped by 0.1 makes the whole parse return no layers.
        Assert.Null(G.Model3D.Detail.parse(new[] { t(0, 0, 0), t(0, 0, 0.1f) }));
    }

    [Fact]
    public void VisionRevealsTheWholeCircleAroundAUnit()
    {
        var map = W.emptyFromSize(new Telnobex.Common.DomainTypes.VecI(100, 100), new Telnobex.Common.Random(), false);
        // A unit of radius 10 at (1000, 1000) clears its own tile and tiles about 424 away
        // diagonally, while one 700 below stays at full shroud 1.0; tiles are found by dividing by
        // shadowTileSize.
        W.recordVision(vec(1000, 1000), 10, map);
        double Shroud(double x, double y) => map.shroud[(int)(x / W.shadowTileSize), (int)(y / W.shadowTileSize)];
        Assert.Equal(0.0, Shroud(1000, 1000));
        Assert.Equal(0.0, Shroud(700, 700));
        Assert.Equal(0.0, Shroud(1300, 1300));
        Assert.Equal(1.0, Shroud(1000, 1700));
        // a unit of radius 100 sees 500 from its edge
        W.recordVision(vec(300, 1000), 100, map);
        // (300, 1550) is 550 from the centre, 450 from the edge of the radius-100 unit.
        Assert.Equal(0.0, Shroud(300, 1550));
        // and lifts the fog of war 500 from its edge too
        var eye = Microsoft.FSharp.Core.FuncConvert.FromFunc<Vec, System.Collections.Generic.IEnumerable<Tuple<Vec, double>>>(_ => new[] { Tuple.Create(vec(300, 1000), 100.0) });
        // fogStrength takes a function giving the seeing units and their radii near a point; with
        // that one unit the fog there is 0.
        Assert.Equal(0.0, W.Detail.fogStrength(eye, vec(300, 1550)));
    }

    [Fact]
    public void MeshBoundingEdgesLieOnTheBorderOnly()
    {
        // the square [-1, 1] cut in two at x = 0: the cut touches the bottom and top borders but is not one
        var halves = Mesh(T(-1, -1, 0, -1, 0, 1), T(-1, -1, 0, 1, -1, 1), T(0, -1, 1, -1, 1, 1), T(0, -1, 1, 1, 0, 1));
        // The outer sides are bounding; the cut at x = 0 meets the top and bottom at its ends but
        // must not be returned, so every edge must lie on x = ±1 or y = ±1.
        var edges = G.Mesh.boundingEdges(halves);
        Assert.NotEmpty(edges);
        Assert.All(edges, e => Assert.True(e.Item1.x == e.Item2.x && Math.Abs(e.Item1.x) == 1 || e.Item1.y == e.Item2.y && Math.Abs(e.Item1.y) == 1));
    }
}
