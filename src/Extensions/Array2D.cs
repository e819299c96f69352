/*
 * Helpers for two-dimensional arrays addressed by VecI positions, where a position's x is the
 * first array index and y the second. toSeq walks every cell lazily through F# sequence functions
 * and small function objects that capture the array, and enumerate adds a second mapping that
 * turns index pairs into VecI. cullByRecti yields only the cells inside a rectangle clipped to the
 * array bounds. initV builds an array from a position function through an adapter that packs two
 * indices into a VecI, while getV and tryGetV read single cells.
 */
namespace Telnobex.Extensions
{
    public static partial class Array2D
    {
        /// <summary>
        /// Yields (first index, second index, value) for every cell, with the second index in the
        /// outer loop: a 2x3 array gives (0,0),(1,0),(0,1),(1,1),(0,2),(1,2). The result is lazy
        /// and keeps a reference to the array, so writes made before enumeration are seen.
        /// </summary>
        public static global::System.Collections.Generic.IEnumerable<global::System.Tuple<global::System.Int32, global::System.Int32, u>> toSeq<u>(u[,] array)
        {
            // Despite the names, y is the first-dimension length and x the second; the ranges
            // below are built to match ArrayIndexMapper's swap.
            var y = array.GetLength(0);
            var x = array.GetLength(1);
            // On an empty dimension the range 0..-1 is empty, so nothing is yielded.
            return global::Microsoft.FSharp.Collections.SeqModule.Map
                (new global::Telnobex.Extensions.Array2D.ArrayIndexMapper<u>(array), global::Microsoft.FSharp.Collections.SeqModule.AllPairs
                    (Microsoft.FSharp.Core.Operators.CreateSequence
                        (Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(0, 1, x - 1)), Microsoft.FSharp.Core.Operators.CreateSequence
                        (Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(0, 1, y - 1))));
        }

        /// <summary>
        /// Keeps toSeq's order and only repackages the two indices into a VecI.
        /// </summary>
        public static global::System.Collections.Generic.IEnumerable<global::System.Tuple<global::Telnobex.Common.DomainTypes.VecI, u>> enumerate<u>(u[,] array)
        {
            return global::Microsoft.FSharp.Collections.SeqModule.Map
                (new global::Telnobex.Extensions.Array2D.PositionPairer<u>(), global::Telnobex.Extensions.Array2D.toSeq<u>(array));
        }

        /// <summary>
        /// Marks the parameters as two F# argument groups: the rectangle as a (position, size)
        /// pair, then the array.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{2, 1})]
        public static global::System.Collections.Generic.IEnumerable<global::System.Tuple<global::Telnobex.Common.DomainTypes.VecI, T>> cullByRecti<T>(global::Telnobex.Common.DomainTypes.VecI rect_0, global::Telnobex.Common.DomainTypes.VecI rect_1, T[,] @this)
        {
            // Inclusive bottom-right corner: position (-1,2) with size (3,2) gives (1,3).
            var br = rect_0 + rect_1 - new global::Telnobex.Common.DomainTypes.VecI(1, 1);
            // Start and end are clamped into the array, so the example on a 4x5 array visits x
            // 0..1 and y 2..3, yielding (0,2),(0,3),(1,2),(1,3). A zero or negative size, or a
            // rectangle wholly outside, leaves start past end and yields nothing.
            var firstColumn = rect_0.x < 0 ? 0 : rect_0.x;
            var lastColumnIndex = @this.GetLength(0) - 1;
            var lastColumn = br.x < lastColumnIndex ? br.x : lastColumnIndex;
            // Unlike toSeq, x (the first index) is the outer loop here. Being an iterator, none of
            // this runs until enumeration starts.
            for (var x = firstColumn; x <= lastColumn; x++)
            {
                var firstRow = rect_0.y < 0 ? 0 : rect_0.y;
                var lastRowIndex = @this.GetLength(1) - 1;
                var lastRow = br.y < lastRowIndex ? br.y : lastRowIndex;
                for (var y = firstRow; y <= lastRow; y++)
                {
                    yield return new global::System.Tuple<global::Telnobex.Common.DomainTypes.VecI, T>
                        (new global::Telnobex.Common.DomainTypes.VecI(x, y), @this[x, y]);
                }
            }
        }

        [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1})]
        public static u[,] initV<u>(global::Telnobex.Common.DomainTypes.VecI size, global::Microsoft.FSharp.Core.FSharpFunc<global::Telnobex.Common.DomainTypes.VecI, u> gen)
        {
            // Lengths are size.x by size.y with zero base; each cell [x,y] is filled by calling
            // gen once with VecI(x,y).
            return global::Microsoft.FSharp.Collections.Array2DModule.InitializeBased
                (0, 0, size.x, size.y, new global::Telnobex.Extensions.Array2D.PositionFunctionAdapter<u>(gen));
        }

        [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1})]
        public static u getV<u>(global::Telnobex.Common.DomainTypes.VecI pos, u[,] @this)
        {
            // An out-of-range position throws IndexOutOfRangeException; use tryGetV to get an
            // option instead.
            return @this[pos.x, pos.y];
        }

        [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1})]
        public static global::Microsoft.FSharp.Core.FSharpOption<u> tryGetV<u>(global::Telnobex.Common.DomainTypes.VecI pos, u[,] @this)
        {
            if (global::Telnobex.Extensions.Array2D.isValidIndex<u>(pos, @this))
            {
              return global::Microsoft.FSharp.Core.FSharpOption<u>.Some(@this[pos.x, pos.y]);
            }
            else
            {
              // F# represents None as null, so F# callers see None here.
              return null;
            }
        }

        public static T[,] empty<T>()
        {
            // Both lengths are zero, so the initializer is never called.
            return global::Microsoft.FSharp.Collections.Array2DModule.InitializeBased
                (0, 0, 0, 0, new global::Telnobex.Extensions.Array2D.CurriedInitializer<T>());
        }

        /// <summary>
        /// Function object used by toSeq; it receives (second index, first index) pairs from
        /// AllPairs and reorders them before reading the array.
        /// </summary>
        [global::System.Serializable]internal sealed class ArrayIndexMapper<u> : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::System.Int32, global::System.Int32>, global::System.Tuple<global::System.Int32, global::System.Int32, u>>
        {
            public u[,] array;

            [global::System.Diagnostics.DebuggerNonUserCode]internal ArrayIndexMapper(u[,] array)
            {
                this.array = array;
            }

            public override global::System.Tuple<global::System.Int32, global::System.Int32, u> Invoke(global::System.Tuple<global::System.Int32, global::System.Int32> tupledArg)
            {
                var y = tupledArg.Item1;
                var x = tupledArg.Item2;
                return new global::System.Tuple<global::System.Int32, global::System.Int32, u>(x, y, array[x, y]);
            }
        }

        /// <summary>
        /// Stateless mapper that turns toSeq's triples into (VecI, value) pairs for enumerate.
        /// </summary>
        [global::System.Serializable]internal sealed class PositionPairer<u> : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::System.Int32, global::System.Int32, u>, global::System.Tuple<global::Telnobex.Common.DomainTypes.VecI, u>>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]internal PositionPairer()
            {

            }

            public override global::System.Tuple<global::Telnobex.Common.DomainTypes.VecI, u> Invoke(global::System.Tuple<global::System.Int32, global::System.Int32, u> tupledArg)
            {
                var x = tupledArg.Item1;
                var y = tupledArg.Item2;
                var value = tupledArg.Item3;
                return new global::System.Tuple<global::Telnobex.Common.DomainTypes.VecI, u>
                    (new global::Telnobex.Common.DomainTypes.VecI(x, y), value);
            }
        }

        [global::System.Serializable]internal sealed partial class RowAccessor<u> : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Int32, u>
        {
            /// <summary>
            /// Row index paired with the captured array.
            /// </summary>
            public global::System.Int32 Row;
            public u[,] array;

            [global::System.Diagnostics.DebuggerNonUserCode]internal RowAccessor(global::System.Int32 row, u[,] array)
            {
                this.Row = row;
                this.array = array;
            }
        }

        [global::System.Serializable]internal sealed partial class ColumnSequenceFunc<u> : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Int32, global::System.Collections.Generic.IEnumerable<u>>
        {
            public u[,] array;

            [global::System.Diagnostics.DebuggerNonUserCode]internal ColumnSequenceFunc(u[,] array)
            {
                this.array = array;
            }
        }

        /// <summary>
        /// Two-argument function object, so the F# library can call Invoke(x, y) directly for each
        /// cell instead of one curried call per argument.
        /// </summary>
        [global::System.Serializable]internal sealed class PositionFunctionAdapter<u> :
            global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::System.Int32, global::System.Int32, u>
        {
            public global::Microsoft.FSharp.Core.FSharpFunc<global::Telnobex.Common.DomainTypes.VecI, u> gen;

            [global::System.Diagnostics.DebuggerNonUserCode]internal PositionFunctionAdapter(global::Microsoft.FSharp.Core.FSharpFunc
                <global::Telnobex.Common.DomainTypes.VecI, u> gen)
            {
                this.gen = gen;
            }

            /// <summary>
            /// Rebuilds the VecI from the two indices, so gen sees the same position that getV
            /// would use.
            /// </summary>
            public override u Invoke(global::System.Int32 x, global::System.Int32 y)
            {
                return this.gen.Invoke(new global::Telnobex.Common.DomainTypes.VecI(x, y));
            }
        }

        [global::System.Serializable]internal sealed partial class CurriedInitializer<T> : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Int32, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Int32, T>>
        {
            /// <summary>
            /// Carries no state; empty passes it only to satisfy InitializeBased's signature.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]internal CurriedInitializer()
            {

            }
        }
    }
}
