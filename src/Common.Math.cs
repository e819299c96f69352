[global::Microsoft.FSharp.Core.AutoOpen]public static partial class Common
{
    /// <summary>
    /// The bounds are checked once, and the returned function reuses them. lower == upper is
    /// allowed and pins every input to that value; upper &lt; lower throws ArgumentException.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1})]
    public static global::Microsoft.FSharp.Core.FSharpFunc<a, a> clamp<a>(a lower, a upper)
    {
        if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericLessThanIntrinsic<a>(upper, lower))
            throw new global::System.ArgumentException("Upper bound should be greater or equal to smaller", "upper");
        return new global::Common.ClampFunction<a>(lower, upper);
    }

    /// <summary>
    /// The condition is checked before each proc call, so a state that already satisfies it comes
    /// back unchanged. Example: condition x &gt;= 100, proc x * 2 and state 3 runs 3, 6, …, 96, 192
    /// and returns 192. If the condition is never met, the loop never ends.
    /// </summary>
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

    /// <summary>
    /// The divisor comes before the value so that a partial application can be piped. Example:
    /// divideBy (/) 4 20 invokes op_Division with 20 and 4, giving 5.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1})]
    public static c divideBy<a, b, c>(global::Microsoft.FSharp.Core.FSharpFunc<b, global::Microsoft.FSharp.Core.FSharpFunc
        <a, c>> op_Division, a divisor, b value)
    {
        return global::Microsoft.FSharp.Core.FSharpFunc<b, a>.InvokeFast<c>(op_Division, value, divisor);
    }

    /// <summary>
    /// Closure returned by clamp, holding the bounds.
    /// </summary>
    [global::System.Serializable]internal sealed class ClampFunction<a> : global::Microsoft.FSharp.Core.FSharpFunc<a, a>
    {
        public a lower;
        public a upper;

        [global::System.Diagnostics.DebuggerNonUserCode]internal ClampFunction(a lower, a upper)
        {
            this.lower = lower;
            this.upper = upper;
        }

        /// <summary>
        /// The value is capped at upper first, then raised to lower. Example with bounds 0 and 10:
        /// 15 becomes 10, and −3 stays −3 after the cap and then becomes 0. An input equal to lower
        /// fails the strict less-than test and returns lower.
        /// </summary>
        public override a Invoke(a x)
        {
            var capped = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericLessThanIntrinsic(
                this.upper, x)
                ? this.upper
                : x;
            return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericLessThanIntrinsic(this.lower,
                capped)
                ? capped
                : this.lower;
        }
    }

    [global::System.Serializable]internal sealed partial class ValuePredicate<T> : global::Microsoft.FSharp.Core.FSharpFunc<T, bool>
    {
        /// <summary>
        /// The value every list element is compared against with generic equality in tryFind.
        /// </summary>
        public T value;

        [global::System.Diagnostics.DebuggerNonUserCode]internal ValuePredicate(T value)
        {
            this.value = value;
        }
    }
}
