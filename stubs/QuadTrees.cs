// Stand-in for the package "QuadTrees" (not served by any registry here),
// written from its callers in this tree (src/Geometry/QuadTree.cs,
// src/Geometry/DomainTypes.cs). Only the members used there
// plus what building a tree needs (constructors, Add/AddRange/Remove/Clear).
// Objects are kept by reference (adding the same object twice throws); the
// quadtree over them is rebuilt lazily at the next query after a change, with
// the union of all object rectangles as its root. GetObjects returns the objects
// whose rectangle meets the query rectangle, edges included, so a zero-size query
// is a point query.
using System;
using System.Collections.Generic;
using System.Drawing;
using QuadTrees.Common;
using QuadTrees.QTreeRect;

namespace QuadTrees.QTreeRect
{
    public interface IRectQuadStorable
    {
        RectangleF Rect { get; }
    }

    /// <summary>A node of a QuadTreeRect: the objects that fit no smaller child, and up to four children.</summary>
    public class QuadTreeRectNode<T, TQuery> where T : IRectQuadStorable
    {
        private const int MaxObjects = 8;
        private const int MaxDepth = 12;

        private readonly float left, top, right, bottom;
        private readonly int depth;
        private readonly List<(T obj, float l, float t, float r, float b)> objects = new();
        private QuadTreeRectNode<T, TQuery>[] children;

        internal QuadTreeRectNode(float left, float top, float right, float bottom, int depth)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
            this.depth = depth;
        }

        private bool Holds(float l, float t, float r, float b) =>
            l >= left && r <= right && t >= top && b <= bottom;

        internal void Insert(T obj, float l, float t, float r, float b)
        {
            if (children != null)
            {
                foreach (var child in children)
                {
                    if (child.Holds(l, t, r, b))
                    {
                        child.Insert(obj, l, t, r, b);
                        return;
                    }
                }
            }
            objects.Add((obj, l, t, r, b));
            if (children == null && objects.Count > MaxObjects && depth < MaxDepth)
                Split();
        }

        private void Split()
        {
            float midX = left + (right - left) / 2f;
            float midY = top + (bottom - top) / 2f;
            children = new[]
            {
                new QuadTreeRectNode<T, TQuery>(left, top, midX, midY, depth + 1),
                new QuadTreeRectNode<T, TQuery>(midX, top, right, midY, depth + 1),
                new QuadTreeRectNode<T, TQuery>(left, midY, midX, bottom, depth + 1),
                new QuadTreeRectNode<T, TQuery>(midX, midY, right, bottom, depth + 1),
            };
            var old = objects.ToArray();
            objects.Clear();
            foreach (var o in old)
                Insert(o.obj, o.l, o.t, o.r, o.b);
        }

        internal void Query(float l, float t, float r, float b, List<T> found)
        {
            if (!RectMath.Meet(left, top, right, bottom, l, t, r, b))
                return;
            foreach (var o in objects)
            {
                if (RectMath.Meet(o.l, o.t, o.r, o.b, l, t, r, b))
                    found.Add(o.obj);
            }
            if (children != null)
            {
                foreach (var child in children)
                    child.Query(l, t, r, b, found);
            }
        }
    }

    internal static class RectMath
    {
        /// <summary>Edges of a rectangle, whatever the sign of its size.</summary>
        internal static void Edges(RectangleF rect, out float l, out float t, out float r, out float b)
        {
            l = Math.Min(rect.X, rect.X + rect.Width);
            r = Math.Max(rect.X, rect.X + rect.Width);
            t = Math.Min(rect.Y, rect.Y + rect.Height);
            b = Math.Max(rect.Y, rect.Y + rect.Height);
        }

        /// <summary>Do two rectangles share at least one point (edges included)?</summary>
        internal static bool Meet(float l1, float t1, float r1, float b1, float l2, float t2, float r2, float b2) =>
            l1 <= r2 && l2 <= r1 && t1 <= b2 && t2 <= b1;
    }
}

namespace QuadTrees.Common
{
    /// <summary>The object set and query entry points shared by the quadtree kinds.</summary>
    public abstract class QuadTreeCommon<TObject, TNode, TQuery> where TObject : class
    {
        private readonly HashSet<TObject> objects = new(ReferenceEqualityComparer.Instance);
        private TNode root;
        private bool dirty = true;

        public int Count => objects.Count;

        public void Add(TObject obj)
        {
            if (!objects.Add(obj))
                throw new InvalidOperationException("Object already exists in index");
            dirty = true;
        }

        public void AddRange(IEnumerable<TObject> objs)
        {
            foreach (TObject obj in objs)
                Add(obj);
        }

        public bool Remove(TObject obj)
        {
            bool removed = objects.Remove(obj);
            dirty |= removed;
            return removed;
        }

        public void Clear()
        {
            objects.Clear();
            dirty = true;
        }

        public List<TObject> GetAllObjects() => new List<TObject>(objects);

        /// <summary>The objects whose area meets the query area.</summary>
        public List<TObject> GetObjects(TQuery query)
        {
            if (dirty)
            {
                root = BuildRoot(objects);
                dirty = false;
            }
            var found = new List<TObject>();
            QueryNode(root, query, found);
            return found;
        }

        protected abstract TNode BuildRoot(IReadOnlyCollection<TObject> objs);
        protected abstract void QueryNode(TNode node, TQuery query, List<TObject> found);
    }
}

namespace QuadTrees
{
    /// <summary>A quadtree of objects with a float rectangle (System.Drawing.RectangleF).</summary>
    public class QuadTreeRect<T> : QuadTreeCommon<T, QuadTreeRectNode<T, RectangleF>, RectangleF>
        where T : class, IRectQuadStorable
    {
        private readonly RectangleF? area;

        public QuadTreeRect()
        {
        }

        /// <summary>`area` is where objects are expected; objects outside it are still kept and found.</summary>
        public QuadTreeRect(RectangleF area)
        {
            this.area = area;
        }

        protected override QuadTreeRectNode<T, RectangleF> BuildRoot(IReadOnlyCollection<T> objs)
        {
            var edges = new List<(T obj, float l, float t, float r, float b)>(objs.Count);
            float left = float.PositiveInfinity, top = float.PositiveInfinity;
            float right = float.NegativeInfinity, bottom = float.NegativeInfinity;
            if (area.HasValue)
            {
                RectMath.Edges(area.Value, out left, out top, out right, out bottom);
            }
            foreach (T obj in objs)
            {
                RectMath.Edges(obj.Rect, out float l, out float t, out float r, out float b);
                edges.Add((obj, l, t, r, b));
                left = Math.Min(left, l);
                top = Math.Min(top, t);
                right = Math.Max(right, r);
                bottom = Math.Max(bottom, b);
            }
            if (edges.Count == 0 && !area.HasValue)
                left = top = right = bottom = 0f;
            var root = new QuadTreeRectNode<T, RectangleF>(left, top, right, bottom, 0);
            foreach (var e in edges)
                root.Insert(e.obj, e.l, e.t, e.r, e.b);
            return root;
        }

        protected override void QueryNode(QuadTreeRectNode<T, RectangleF> node, RectangleF query, List<T> found)
        {
            RectMath.Edges(query, out float l, out float t, out float r, out float b);
            node.Query(l, t, r, b, found);
        }
    }
}
