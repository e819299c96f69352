namespace Telnobex.Extensions
{
    public static partial class Array2D
    {
        public static global::System.Collections.Generic.IEnumerable<global::System.Tuple<global::System.Int32, global::System.Int32, u>> toSeq<u>(u[,] array)
        {
            var y = array.GetLength(0);
            var x = array.GetLength(1);
            return global::Microsoft.FSharp.Collections.SeqModule.Map
                (new global::Telnobex.Extensions.Array2D.ArrayIndexMapper<u>(array), global::Microsoft.FSharp.Collections.SeqModule.AllPairs
                    (Microsoft.FSharp.Core.Operators.CreateSequence
                        (Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(0, 1, x - 1)), Microsoft.FSharp.Core.Operators.CreateSequence
                        (Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(0, 1, y - 1))));
        }

        public static global::System.Collections.Generic.IEnumerable<global::System.Tuple<global::Telnobex.Common.DomainTypes.VecI, u>> enumerate<u>(u[,] array)
        {
            return global::Microsoft.FSharp.Collections.SeqModule.Map
                (new global::Telnobex.Extensions.Array2D.PositionPairer<u>(), global::Telnobex.Extensions.Array2D.toSeq<u>(array));
        }

        [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{2, 1})]
        public static global::System.Collections.Generic.IEnumerable<global::System.Tuple<global::Telnobex.Common.DomainTypes.VecI, T>> cullByRecti<T>(global::Telnobex.Common.DomainTypes.VecI rect_0, global::Telnobex.Common.DomainTypes.VecI rect_1, T[,] @this)
        {
            var br = rect_0 + rect_1 - new global::Telnobex.Common.DomainTypes.VecI(1, 1);
            var firstColumn = rect_0.x < 0 ? 0 : rect_0.x;
            var lastColumnIndex = @this.GetLength(0) - 1;
            var lastColumn = br.x < lastColumnIndex ? br.x : lastColumnIndex;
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
            return global::Microsoft.FSharp.Collections.Array2DModule.InitializeBased
                (0, 0, size.x, size.y, new global::Telnobex.Extensions.Array2D.PositionFunctionAdapter<u>(gen));
        }

        [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1})]
        public static u getV<u>(global::Telnobex.Common.DomainTypes.VecI pos, u[,] @this)
        {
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
              return null;
            }
        }

        public static T[,] empty<T>()
        {
            return global::Microsoft.FSharp.Collections.Array2DModule.InitializeBased
                (0, 0, 0, 0, new global::Telnobex.Extensions.Array2D.CurriedInitializer<T>());
        }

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

        [global::System.Serializable]internal sealed class PositionFunctionAdapter<u> :
            global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::System.Int32, global::System.Int32, u>
        {
            public global::Microsoft.FSharp.Core.FSharpFunc<global::Telnobex.Common.DomainTypes.VecI, u> gen;

            [global::System.Diagnostics.DebuggerNonUserCode]internal PositionFunctionAdapter(global::Microsoft.FSharp.Core.FSharpFunc
                <global::Telnobex.Common.DomainTypes.VecI, u> gen)
            {
                this.gen = gen;
            }

            public override u Invoke(global::System.Int32 x, global::System.Int32 y)
            {
                return this.gen.Invoke(new global::Telnobex.Common.DomainTypes.VecI(x, y));
            }
        }

        [global::System.Serializable]internal sealed partial class CurriedInitializer<T> : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Int32, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Int32, T>>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]internal CurriedInitializer()
            {

            }
        }
    }
}
namespace Telnobex.Common
{
    public static class RectangleI
    {
        public static global::System.Int32 area(global::Telnobex.Common.DomainTypes.VecI rect_0,
            global::Telnobex.Common.DomainTypes.VecI rect_1)
        {
            return rect_1.x * rect_1.y;
        }

        // (position, size), grown by one cell on every side.
        public static global::System.Tuple<global::Telnobex.Common.DomainTypes.VecI, global::Telnobex.Common.DomainTypes.VecI> enlarge(
            global::Telnobex.Common.DomainTypes.VecI rect_0, global::Telnobex.Common.DomainTypes.VecI rect_1)
        {
            var one = new global::Telnobex.Common.DomainTypes.VecI(1, 1);
            return new global::System.Tuple<global::Telnobex.Common.DomainTypes.VecI, global::Telnobex.Common.DomainTypes.VecI>(
                rect_0 - one, rect_1 + one + one);
        }
    }
}
namespace Adapters
{
    internal static class ConsoleExtensions
    {
        internal static global::Microsoft.FSharp.Core.FSharpOption<T> TryDequeue<T>(global::Telnobex.Common.Console<T> @this,
            global::Microsoft.FSharp.Core.Unit unitVar0)
        {
            global::Telnobex.Common.Console<T> console = @this;
            T value = default(T);
            if (console.queue.TryDequeue(out value))
            {
                return global::Microsoft.FSharp.Core.FSharpOption<T>.Some(value);
            }
            else
            {
                return null;
            }
        }

        [global::System.Serializable, global::System.Runtime.CompilerServices.SpecialName, global::System.Runtime.InteropServices.StructLayout
            (global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet =
                global::System.Runtime.InteropServices.CharSet.Auto), global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags
                    .Closure))]internal sealed class ConsoleLineReader<T>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState
                .Never)]public global::Telnobex.Common.Console<T> @this;
            public global::Microsoft.FSharp.Core.FSharpFunc<global::System.String, global::Microsoft.FSharp.Core.FSharpResult<T, global::System.String>> parse;

            internal void Invoke()
            {
                while (true)
                {
                    var line = global::System.Console.ReadLine();
                    if (line != null)
                    {
                        global::Microsoft.FSharp.Core.FSharpResult<T, global::System.String> result =
                            parse.Invoke(line);
                        if (result.Tag == 1)
                            global::System.Console.WriteLine(result.ErrorValue);
                        else
                            this.@this.enqueue(result.ResultValue);
                    }
                    else
                        return; // stdin closed: stop instead of spinning
                }
            }
        }
    }
}
namespace Telnobex.Common
{
    public static class Threading
    {
        [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1})]
        public static a @lock<a>(global::System.Object lockobj, global::Microsoft.FSharp.Core.FSharpFunc
            <global::Microsoft.FSharp.Core.Unit, a> f)
        {
            global::System.Threading.Monitor.Enter(lockobj);
            try
            {
                return f.Invoke(null);
            }
            finally
            {
                global::System.Threading.Monitor.Exit(lockobj);
            }
        }
    }

    public static class VecI
    {
        [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1})]
        public static global::Telnobex.Common.DomainTypes.VecI map(global::Microsoft.FSharp.Core.FSharpFunc
            <global::System.Int32, global::System.Int32> arg00, global::Telnobex.Common.DomainTypes.VecI arg10)
        {
            return new global::Telnobex.Common.DomainTypes.VecI(arg00.Invoke(arg10.x), arg00.Invoke(arg10.y));
        }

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
            return @this.x != 0 ? @this.y != 0 : false;
        }

        [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1})]
        public static global::System.Single distance(global::Telnobex.Common.DomainTypes.VecI other,
            global::Telnobex.Common.DomainTypes.VecI @this)
        {
            var diff = other - @this;
            return (global::System.Single) global::System.Math.Sqrt((global::System.Single) (diff.x * diff.x + diff.y * diff.y));
        }

        public static global::Telnobex.Common.DomainTypes.VecI fromVector2(global::Microsoft.Xna.Framework.Vector2
            @this)
        {
            return new global::Telnobex.Common.DomainTypes.VecI((global::System.Int32) @this.X,
                (global::System.Int32) @this.Y);
        }

        // The four orthogonal neighbours: right, down, left, up.
        public static global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.Common.DomainTypes.VecI> neighbors(
            global::Telnobex.Common.DomainTypes.VecI @this)
        {
            return global::Microsoft.FSharp.Collections.ListModule.OfArray(new[] {
                new global::Telnobex.Common.DomainTypes.VecI(@this.x + 1, @this.y),
                new global::Telnobex.Common.DomainTypes.VecI(@this.x, @this.y + 1),
                new global::Telnobex.Common.DomainTypes.VecI(@this.x - 1, @this.y),
                new global::Telnobex.Common.DomainTypes.VecI(@this.x, @this.y - 1) });
        }
    }
}

[global::Microsoft.FSharp.Core.AutoOpen]public static partial class Common
{
    [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1})]
    public static global::Microsoft.FSharp.Core.FSharpFunc<a, a> clamp<a>(a lower, a upper)
    {
        if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericLessThanIntrinsic<a>(upper, lower))
            throw new global::System.ArgumentException("Upper bound should be greater or equal to smaller", "upper");
        return new global::Common.ClampFunction<a>(lower, upper);
    }

    [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1, 1})]
    public static u refine<u>(global::Microsoft.FSharp.Core.FSharpFunc<u, global::System.Boolean> condition,
        global::Microsoft.FSharp.Core.FSharpFunc<u, u> proc, u state)
    {
        while (true)
        {
            if (condition.Invoke(state))
                return state;
            else
            {
                state = proc.Invoke(state);
            }
        }
    }

    [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1})]
    public static c divideBy<a, b, c>(global::Microsoft.FSharp.Core.FSharpFunc<b, global::Microsoft.FSharp.Core.FSharpFunc
        <a, c>> op_Division, a divisor, b value)
    {
        return global::Microsoft.FSharp.Core.FSharpFunc<b, a>.InvokeFast<c>(op_Division, value, divisor);
    }

    [global::System.Serializable]internal sealed class ClampFunction<a> : global::Microsoft.FSharp.Core.FSharpFunc<a, a>
    {
        public a lower;
        public a upper;

        [global::System.Diagnostics.DebuggerNonUserCode]internal ClampFunction(a lower, a upper)
        {
            this.lower = lower;
            this.upper = upper;
        }

        public override a Invoke(a x)
        {
            var capped = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericLessThanIntrinsic(
                this.upper, x)
                ? this.upper
                : x;
            var temp = (capped);
            return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericLessThanIntrinsic(this.lower,
                temp)
                ? temp
                : this.lower;
        }
    }

    [global::System.Serializable]internal sealed partial class ValuePredicate<T> : global::Microsoft.FSharp.Core.FSharpFunc<T, bool>
    {
        public T value;

        [global::System.Diagnostics.DebuggerNonUserCode]internal ValuePredicate(T value)
        {
            this.value = value;
        }
    }
}
