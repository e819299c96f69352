using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

public static partial class Common
{
    public static double Pi => Math.PI;

    [CompilationArgumentCounts(new int[] { 1, 1 })]
    public static double round2(int digits, double x) => Math.Round(x, digits);

    // Some x when the list holds x, else None.
    public static FSharpOption<T> tryFind<T>(FSharpList<T> xs, T x) => ListModule.TryFind(new ValuePredicate<T>(x), xs);

    internal sealed partial class ValuePredicate<T>
    {
        /// <summary>
        /// Uses F# structural equality, so equal values match even when they are different
        /// instances.
        /// </summary>
        public override bool Invoke(T x) => LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(value, x);
    }

    public static class Pair
    {
        /// <summary>
        /// Keeps the argument order: toList(a, b) is [a; b].
        /// </summary>
        public static FSharpList<T> toList<T>(T first, T second) =>
            FSharpList<T>.Cons(first, FSharpList<T>.Cons(second, FSharpList<T>.Empty));
    }

    /// A mutable cell.
    public sealed class Mutable<T>
    {
        public T Value;

        public Mutable(T value)
        {
            Value = value;
        }

        // Runs a state step on the value, keeps the new state and returns the step's result.
        public R Do2<R>(FSharpFunc<T, Tuple<T, R>> step)
        {
            // Value is replaced only after the step returns. If the step throws, the old state
            // stays.
            Tuple<T, R> result = step.Invoke(Value);
            Value = result.Item1;
            return result.Item2;
        }
    }
}
