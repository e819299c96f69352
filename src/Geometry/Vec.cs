/*
 * Provides static operations on the two-dimensional vector type: length, distance, normalization,
 * rotation, angle, clamping, snapping to a grid, and containment tests for rectangles, triangles
 * and circles. Several build on each other. distance and normalize go through length, truncate
 * goes through normalize, inRect uses Segment.bounds, and clampToSize wraps clamp. approximate and
 * clampToSize create F# function values with FuncConvert.
 */
using System;

namespace Telnobex.Geometry
{
    public static class Vec
    {
        public static double length(DomainTypes.Vec v)
        {
            return Math.Sqrt(v.xComponent * v.xComponent + v.yComponent * v.yComponent);
        }

        /// <summary>
        /// Applies the 2x2 rotation matrix with the angle in radians. Rotating (1,0) by pi/2 gives
        /// approximately (0,1).
        /// </summary>
        public static DomainTypes.Vec rotate(double angle, DomainTypes.Vec v)
        {
            return DomainTypes.vec(
                v.xComponent * Math.Cos(angle) - v.yComponent * Math.Sin(angle),
                v.xComponent * Math.Sin(angle) + v.yComponent * Math.Cos(angle));
        }

        public static DomainTypes.Vec clamp(DomainTypes.Vec min, DomainTypes.Vec max, DomainTypes.Vec pos)
        {
            // Clamps each axis independently against its own bounds from min and max.
            double x = global::Common.clamp<double>(min.xComponent, max.xComponent).Invoke(pos.xComponent);
            double y = global::Common.clamp<double>(min.yComponent, max.yComponent).Invoke(pos.yComponent);
            return DomainTypes.vec(x, y);
        }

        public static double atan(DomainTypes.Vec vec)
        {
            // Atan2 takes y first, so the result is the angle from the positive x axis in radians,
            // between -pi and pi. For example, (0,1) gives pi/2.
            return Math.Atan2(vec.yComponent, vec.xComponent);
        }

        public static bool inRect(DomainTypes.Vec a, DomainTypes.Vec b, DomainTypes.Vec c)
        {
            // a and b may be any two opposite corners. bounds orders them so the tolerant
            // comparisons below can test low and high directly, with edge points included.
            Tuple<DomainTypes.Vec, DomainTypes.Vec> corners = Segment.bounds(a, b);
            DomainTypes.Vec low = corners.Item1;
            DomainTypes.Vec high = corners.Item2;
            return Operators.op_LessEqualsTwiddle(low.xComponent, c.xComponent)
                && Operators.op_LessEqualsTwiddle(low.yComponent, c.yComponent)
                && Operators.op_GreaterEqualsTwiddle(high.xComponent, c.xComponent)
                && Operators.op_GreaterEqualsTwiddle(high.yComponent, c.yComponent);
        }

        public static double X(DomainTypes.Vec @this)
        {
            return @this.xComponent;
        }

        public static double Y(DomainTypes.Vec @this)
        {
            return @this.yComponent;
        }

        public static Tuple<double, double> toPair(DomainTypes.Vec @this)
        {
            return new Tuple<double, double>(@this.xComponent, @this.yComponent);
        }

        public static bool inTriangle(DomainTypes.Vec s, DomainTypes.Vec a, DomainTypes.Vec b, DomainTypes.Vec c)
        {
            double as1 = s.xComponent - a.xComponent;
            double as2 = s.yComponent - a.yComponent;
            // The sign of the cross product of AB and AS tells which side of line AB the point s
            // lies on.
            bool s_ab = (b.xComponent - a.xComponent) * as2 - (b.yComponent - a.yComponent) * as1 > 0d;

            // If s lies on the same side of AC as it does of AB, it falls outside the wedge at a
            // and so outside the triangle. This test works for either winding order.
            if ((c.xComponent - a.xComponent) * as2 - (c.yComponent - a.yComponent) * as1 > 0d == s_ab)
            {
                return false;
            }

            // Finally, s must lie on the side of BC that matches the AB result. Only then is it
            // inside.
            return (c.xComponent - b.xComponent) * (s.yComponent - b.yComponent) - (c.yComponent - b.yComponent) * (s.xComponent - b.xComponent) > 0d == s_ab;
        }

        public static DomainTypes.Vec approximate(double resolution, DomainTypes.Vec @this)
        {
            // Snaps each component down to a multiple of the resolution. With resolution 0.5,
            // (1.3,-0.2) becomes (1.0,-0.5).
            return DomainTypes.Vec.map(
                Microsoft.FSharp.Core.FuncConvert.FromFunc<double, double>(value => Math.Floor(value / resolution) * resolution),
                @this);
        }

        public static DomainTypes.Vec fromVector2(Microsoft.Xna.Framework.Vector2 @this)
        {
            return DomainTypes.vec(@this.X, @this.Y);
        }

        public static double distance(DomainTypes.Vec a, DomainTypes.Vec b)
        {
            return length(a - b);
        }

        public static DomainTypes.Vec normalize(DomainTypes.Vec v)
        {
            double len = length(v);
            // A zero-length vector returns zero instead of dividing by zero. toPixels relies on
            // this for coincident endpoints.
            return len == 0d ? DomainTypes.Vec.Zero : v * (1d / len);
        }

        public static Telnobex.Common.DomainTypes.VecI discrete(DomainTypes.Vec v)
        {
            // The int cast truncates toward zero, so (-0.5, 1.9) becomes (0, 1). toPixels floors
            // its samples before calling this.
            return new Telnobex.Common.DomainTypes.VecI((int)v.xComponent, (int)v.yComponent);
        }

        public static bool inProximity(DomainTypes.Vec center, double radius, DomainTypes.Vec pos)
        {
            // The test is inclusive: a point exactly radius away counts as in proximity.
            return distance(center, pos) <= radius;
        }

        public static DomainTypes.Vec xy(double value)
        {
            return DomainTypes.vec(value, value);
        }

        public static DomainTypes.Vec truncate(double max, DomainTypes.Vec v)
        {
            // Scales the vector down only when it is longer than max. For example, (6,8) with max
            // 5 becomes (3,4).
            return length(v) > max ? normalize(v) * max : v;
        }

        public static Microsoft.FSharp.Core.FSharpFunc<DomainTypes.Vec, DomainTypes.Vec> clampToSize(DomainTypes.Vec size)
        {
            // Returns an F# function that clamps a position into the box running from the zero
            // vector to size.
            return Microsoft.FSharp.Core.FuncConvert.FromFunc<DomainTypes.Vec, DomainTypes.Vec>(pos => clamp(DomainTypes.Vec.Zero, size, pos));
        }
    }
}
