/*
 * Tolerance-based comparisons of doubles, and small helpers for triangles held as three-vertex
 * tuples.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Telnobex.Geometry
{
    /// Approximate comparisons of doubles: =~ <>~ <=~ >=~ (to 4 decimals, as Vec hashes).
    public static class Operators
    {
        /// <summary>
        /// For example, 1.00005 =~ 1.0 holds, but 1.0002 =~ 1.0 does not.
        /// </summary>
        public const double Epsilon = 1e-4;

        public static bool op_EqualsTwiddle(double a, double b) => Math.Abs(a - b) < Epsilon;

        public static bool op_LessGreaterTwiddle(double a, double b) => !op_EqualsTwiddle(a, b);

        /// <summary>
        /// A pair that is equal within tolerance also counts as &lt;=, even when a is slightly
        /// greater than b; &gt;=~ mirrors this.
        /// </summary>
        public static bool op_LessEqualsTwiddle(double a, double b) => a < b || op_EqualsTwiddle(a, b);

        public static bool op_GreaterEqualsTwiddle(double a, double b) => a > b || op_EqualsTwiddle(a, b);
    }

    public static class Triangle
    {
        public static Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec> fromList(FSharpList<DomainTypes.Vec> vertices)
        {
            // Any vertex count other than three throws, so a malformed triangle is caught here.
            if (vertices.Length != 3)
            {
                throw new ArgumentException("A triangle needs exactly 3 vertices", nameof(vertices));
            }
            return new Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>(vertices[0], vertices[1], vertices[2]);
        }

        /// <summary>
        /// Applies fn to each vertex, in the order a, b, c.
        /// </summary>
        public static Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec> map(FSharpFunc<DomainTypes.Vec, DomainTypes.Vec> fn, DomainTypes.Vec a, DomainTypes.Vec b, DomainTypes.Vec c) =>
            new Tuple<DomainTypes.Vec, DomainTypes.Vec, DomainTypes.Vec>(fn.Invoke(a), fn.Invoke(b), fn.Invoke(c));

        /// <summary>
        /// Containment is delegated to Vec.inTriangle.
        /// </summary>
        public static bool contains(DomainTypes.Vec p, DomainTypes.Vec a, DomainTypes.Vec b, DomainTypes.Vec c) => Vec.inTriangle(p, a, b, c);
    }
}
