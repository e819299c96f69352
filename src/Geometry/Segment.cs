/*
 * Provides helpers for segments given as two endpoints: bounding corners, unpacking coordinates,
 * building a line, ordering the endpoints, length, direction, and rasterizing into integer cells.
 * toPixels walks from the origin toward the goal in unit steps along the normalized direction. It
 * floors each sample into a cell, then pairs neighbouring cells and expands each diagonal move
 * through pixelSteps, so consecutive output cells share an edge. samplify divides both endpoints
 * by the resolution before rasterizing and returns the cells as plain integer pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using VecI = Telnobex.Common.DomainTypes.VecI;

namespace Telnobex.Geometry
{
    public static partial class Segment
    {
        /// <summary>
        /// Returns the lower-left and upper-right corners of the axis-aligned box spanning both
        /// points. For example, (3,1) and (0,4) give (0,1) and (3,4).
        /// </summary>
        public static Tuple<DomainTypes.Vec, DomainTypes.Vec> bounds(DomainTypes.Vec first, DomainTypes.Vec second)
        {
            double x = Math.Min(first.xComponent, second.xComponent);
            double y = Math.Min(first.yComponent, second.yComponent);
            double X = Math.Max(first.xComponent, second.xComponent);
            double Y = Math.Max(first.yComponent, second.yComponent);
            return new Tuple<DomainTypes.Vec, DomainTypes.Vec>(DomainTypes.vec(x, y), DomainTypes.vec(X, Y));
        }

        public static Tuple<double, double, double, double> destruct(DomainTypes.Vec first, DomainTypes.Vec second)
        {
            return new Tuple<double, double, double, double>(first.xComponent, first.yComponent, second.xComponent, second.yComponent);
        }

        public static IEnumerable<VecI> toPixels(DomainTypes.Vec origin, DomainTypes.Vec goal)
        {
            // The floored distance is the number of whole unit steps. A length of 2.7 samples
            // steps 0, 1 and 2, so the leftover partial step toward the goal is not sampled.
            int distance = (int)Math.Floor(Vec.distance(origin, goal));
            // When both endpoints coincide, normalize returns zero, so every sample equals the
            // origin.
            DomainTypes.Vec direction = Vec.normalize(goal - origin);
            FSharpFunc<double, double> floor = FuncConvert.FromFunc<double, double>(value => Math.Floor(value));

            // Math.Max keeps the count from going negative. Each sample is floored before the int
            // cast because the cast alone truncates toward zero, which would put -0.5 in cell 0
            // rather than -1.
            IEnumerable<VecI> points = Enumerable.Range(0, Math.Max(0, distance + 1))
                .Select(step => Vec.discrete(DomainTypes.Vec.map(floor, fragmentVec(origin, direction, step))));

            // Pairwise never yields the first sample on its own, so the origin cell is prepended
            // separately on the return line.
            IEnumerable<VecI> steps = SeqModule.Pairwise(points)
                .SelectMany(pair => pixelSteps(pair.Item1, pair.Item2));

            return new[] { Vec.discrete(origin) }.Concat(steps);
        }

        public static IEnumerable<Tuple<int, int>> samplify(double resolution, DomainTypes.Vec rayOrigin, DomainTypes.Vec rayGoal)
        {
            // Dividing by the resolution maps world units to sample cells. With resolution 0.5, a
            // ray from (1,1) to (3,1) becomes (2,2) to (6,2).
            DomainTypes.Vec origin = rayOrigin * (1d / resolution);
            DomainTypes.Vec goal = rayGoal * (1d / resolution);
            return toPixels(origin, goal).Select(pixel => new Tuple<int, int>(pixel.x, pixel.y));
        }

        private static IEnumerable<VecI> pixelSteps(VecI prev, VecI cur)
        {
            // On a diagonal move, both corner cells between prev and cur are emitted before cur.
            // For example, (0,0) to (1,1) yields (0,1), then (1,0), then (1,1).
            if (prev.x != cur.x && prev.y != cur.y)
            {
                yield return new VecI(prev.x, cur.y);
                yield return new VecI(cur.x, prev.y);
            }
            yield return cur;
        }

        public static DomainTypes.Line toLine(DomainTypes.Vec a, DomainTypes.Vec b)
        {
            // Approximately equal x values are treated as a vertical line, which avoids dividing
            // by a near-zero run.
            if (Operators.op_EqualsTwiddle(a.xComponent, b.xComponent))
            {
                return DomainTypes.Line.NewVertical(a.xComponent);
            }
            // Uses slope-intercept form. For (0,1) and (2,5), the slope is 2 and the intercept is
            // 1 - 2*0 = 1.
            double slope = (b.yComponent - a.yComponent) / (b.xComponent - a.xComponent);
            return DomainTypes.Line.NewNonVertical(slope, a.yComponent - slope * a.xComponent);
        }

        public static Tuple<DomainTypes.Vec, DomainTypes.Vec> orient(DomainTypes.Vec a, DomainTypes.Vec b)
        {
            // Orders the endpoints with the vector type's own comparison, so a segment and its
            // reverse produce the same pair.
            return ((IComparable<DomainTypes.Vec>)a).CompareTo(b) <= 0
                ? new Tuple<DomainTypes.Vec, DomainTypes.Vec>(a, b)
                : new Tuple<DomainTypes.Vec, DomainTypes.Vec>(b, a);
        }

        public static double length(DomainTypes.Vec a, DomainTypes.Vec b)
        {
            return Vec.length(b - a);
        }

        public static DomainTypes.Vec dir(DomainTypes.Vec a, DomainTypes.Vec b)
        {
            return Vec.normalize(b - a);
        }

        private static DomainTypes.Vec fragmentVec(DomainTypes.Vec origin, DomainTypes.Vec direction, int step)
        {
            return origin + direction * (double)step;
        }
    }
}
