/*
 * Free functions over the integer vector DomainTypes.VecI: applying a function to both components,
 * an inclusive rectangle test, accessors, a diagonal test, Euclidean distance, conversion from an
 * XNA Vector2, and the four orthogonal neighbours.
 */
namespace Telnobex.Common
{
    public static class VecI
    {
        [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1})]
        public static global::Telnobex.Common.DomainTypes.VecI map(global::Microsoft.FSharp.Core.FSharpFunc
            <global::System.Int32, global::System.Int32> arg00, global::Telnobex.Common.DomainTypes.VecI arg10)
        {
            // f is applied to x, then to y. Example: map abs on (−2, 3) gives (2, 3).
            return new global::Telnobex.Common.DomainTypes.VecI(arg00.Invoke(arg10.x), arg00.Invoke(arg10.y));
        }

        /// <summary>
        /// Both bounds are inclusive on each axis, and x is checked before y. Example with min (0,
        /// 0) and max (9, 9): (9, 0) is inside, and (10, 5) fails on x without y being read. If min
        /// exceeds max on an axis, no point passes.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1, 1})]
        public static global::System.Boolean inRect(global::Telnobex.Common.DomainTypes.VecI min,
            global::Telnobex.Common.DomainTypes.VecI max, global::Telnobex.Common.DomainTypes.VecI value)
        {
            var current = value.x;
            var lower = min.x;
            var upper = max.x;
            global::System.Boolean inColumns = current >= lower;
            if (inColumns ? current <= upper : false)
            {
                current = value.y;
                lower = min.y;
                upper = max.y;
                if (current >= lower)
                    return current <= upper;
                else
                    return false;
            }
            else
            {
                return false;
            }
        }

        public static global::System.Int32 getX(global::Telnobex.Common.DomainTypes.VecI @this)
        {
            return @this.x;
        }

        public static global::System.Int32 getY(global::Telnobex.Common.DomainTypes.VecI @this)
        {
            return @this.y;
        }

        public static global::System.Tuple<global::System.Int32, global::System.Int32> toPair(
            global::Telnobex.Common.DomainTypes.VecI @this)
        {
            return new global::System.Tuple<global::System.Int32, global::System.Int32>(@this.x, @this.y);
        }

        public static global::System.Boolean isDiagonal(global::Telnobex.Common.DomainTypes.VecI @this)
        {
            // True only when both components are nonzero: (1, 0) and (0, 0) are false, (−1, 1) is
            // true.
            return @this.x != 0 ? @this.y != 0 : false;
        }

        [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1})]
        public static global::System.Single distance(global::Telnobex.Common.DomainTypes.VecI other,
            global::Telnobex.Common.DomainTypes.VecI @this)
        {
            var diff = other - @this;
            // The squares are summed in int before conversion, and the square root is returned as
            // float. Example: a difference of (3, 4) gives sqrt(25) = 5.
            return (global::System.Single) global::System.Math.Sqrt((global::System.Single) (diff.x * diff.x + diff.y * diff.y));
        }

        public static global::Telnobex.Common.DomainTypes.VecI fromVector2(global::Microsoft.Xna.Framework.Vector2
            @this)
        {
            // The int casts truncate toward zero, so (2.7, −1.5) becomes (2, −1) rather than
            // rounding.
            return new global::Telnobex.Common.DomainTypes.VecI((global::System.Int32) @this.X,
                (global::System.Int32) @this.Y);
        }

        // The four orthogonal neighbours: right, down, left, up.
        public static global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.Common.DomainTypes.VecI> neighbors(
            global::Telnobex.Common.DomainTypes.VecI @this)
        {
            // Only the four orthogonal cells are returned, with no diagonals and no bounds check.
            // Callers must discard neighbours outside their grid.
            return global::Microsoft.FSharp.Collections.ListModule.OfArray(new[] {
                new global::Telnobex.Common.DomainTypes.VecI(@this.x + 1, @this.y),
                new global::Telnobex.Common.DomainTypes.VecI(@this.x, @this.y + 1),
                new global::Telnobex.Common.DomainTypes.VecI(@this.x - 1, @this.y),
                new global::Telnobex.Common.DomainTypes.VecI(@this.x, @this.y - 1) });
        }
    }
}
