using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Telnobex.Extensions
{
    public static partial class Seq
    {
        // Some xs when xs has an item, else None.
        public static FSharpOption<IEnumerable<T>> tryNotEmpty<T>(IEnumerable<T> xs) =>
            SeqModule.IsEmpty(xs) ? null : FSharpOption<IEnumerable<T>>.Some(xs);

        // The item after the first one matching, wrapping round; the head when none matches; None when empty.
        public static FSharpOption<T> tryFindNextOrHead<T>(FSharpFunc<T, bool> predicate, IEnumerable<T> xs)
        {
            // Buffered once so the search and the wrap-round see the same items.
            T[] items = SeqModule.ToArray(xs);
            if (items.Length == 0) return null;
            // FindIndex gives -1 when nothing matches, so (index + 1) % n lands on the head. A
            // match on the last item also wraps to the head. Only the first match counts.
            int index = Array.FindIndex(items, x => predicate.Invoke(x));
            return FSharpOption<T>.Some(items[(index + 1) % items.Length]);
        }

        /// <summary>
        /// Indices start at 0.
        /// </summary>
        public static IEnumerable<Tuple<int, T>> enumerate<T>(IEnumerable<T> xs) => SeqModule.Indexed(xs);
    }

    public static partial class Set
    {
        // The items in one set but not in both.
        public static FSharpSet<T> differenceAll<T>(FSharpSet<T> a, FSharpSet<T> b) =>
            SetModule.Union(SetModule.Difference(a, b), SetModule.Difference(b, a));
    }
}
