/*
 * Stateless helpers over F# and .NET collections. They cover: an option-returning minimum,
 * gathering options all-or-nothing, finding every place a sublist matches, keeping items whose key
 * is unique, picking a random list item, small list, map, set and dictionary adapters, get-or-add
 * on a dictionary, and 2D array bounds checks and row closures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using VecI = Telnobex.Common.DomainTypes.VecI;

namespace Telnobex.Extensions
{
    public static partial class Seq
    {
        /// <summary>
        /// Returns a function, so the projection can be fixed first. Emptiness is checked before
        /// MinBy because MinBy throws on an empty sequence; with ties, MinBy keeps the first
        /// minimal item.
        /// </summary>
        public static FSharpFunc<IEnumerable<T>, FSharpOption<T>> tryMinBy<T, U>(FSharpFunc<T, U> projection) =>
            FuncConvert.FromFunc<IEnumerable<T>, FSharpOption<T>>(xs =>
                SeqModule.IsEmpty(xs) ? null : FSharpOption<T>.Some(SeqModule.MinBy(projection, xs)));

        // Some of all values when every item is Some, else None.
        public static FSharpOption<FSharpList<T>> allOrNothing<T>(IEnumerable<FSharpOption<T>> options)
        {
            var values = new List<T>();
            // Stops at the first None without reading the rest, while an empty input gives Some of
            // an empty list.
            foreach (FSharpOption<T> option in options)
            {
                // F# represents None as null.
                if (option == null) return null;
                values.Add(option.Value);
            }
            return FSharpOption<FSharpList<T>>.Some(ListModule.OfSeq(values));
        }

        // Every index of haystack where the whole needle matches, item by item.
        public static IEnumerable<int> allFillings<T>(FSharpList<T> needle, FSharpList<T> haystack, OptimizedClosures.FSharpFunc<T, T, bool> equal)
        {
            // The lists are copied to arrays so that indexing is constant time.
            T[] n = ListModule.ToArray(needle);
            T[] h = ListModule.ToArray(haystack);
            // There are h − n + 1 start positions, clamped at 0, so a needle longer than the
            // haystack gives nothing. For example, [1;1] in [1;1;1] matches at 0 and 1, overlaps
            // included, and an empty needle matches at every index from 0 to h.Length.
            return Enumerable.Range(0, Math.Max(0, h.Length - n.Length + 1))
                .Where(i => Enumerable.Range(0, n.Length).All(j => equal.Invoke(n[j], h[i + j])));
        }

        // The items whose key no other item shares.
        public static IEnumerable<T> onlyUniqueBy<T, K>(FSharpFunc<T, K> projection, IEnumerable<T> xs) =>
            xs.GroupBy(x => projection.Invoke(x)).Where(g => g.Count() == 1).Select(g => g.First());
    }

    public static class List
    {
        /// <summary>
        /// The index comes from random.Int(0, xs.Length); indexing an F# list walks from the head.
        /// </summary>
        public static FSharpOption<T> tryPickRandom<T>(Telnobex.Common.DomainTypes.IRandom random, FSharpList<T> xs) =>
            xs.IsEmpty ? null : FSharpOption<T>.Some(xs[random.Int(0, xs.Length)]);

        /// <summary>
        /// An empty list is returned as it is, where Tail would throw.
        /// </summary>
        public static FSharpList<T> cdr<T>(FSharpList<T> xs) => xs.IsEmpty ? xs : xs.Tail;
    }

    public static class Map
    {
        /// <summary>
        /// Keys come out in the map's enumeration order, which is ascending by key.
        /// </summary>
        public static IEnumerable<K> keys<K, V>(FSharpMap<K, V> map) => map.Select(kv => kv.Key);
    }

    public static partial class Set
    {
        /// <summary>
        /// True when any element of a is in b; an empty a gives false.
        /// </summary>
        public static bool hasCommonElement<T>(FSharpSet<T> a, FSharpSet<T> b) => a.Any(b.Contains);
    }

    public static class Dictionary
    {
        /// <summary>
        /// Produces pairs as tuples, in the dictionary's enumeration order.
        /// </summary>
        public static IEnumerable<Tuple<K, V>> toSeq<K, V>(Dictionary<K, V> dictionary) =>
            dictionary.Select(kv => new Tuple<K, V>(kv.Key, kv.Value));
    }

    public static class Members
    {
        // The value under key, after storing value there when the key is new.
        public static V GetOrAdd<K, V>(Dictionary<K, V> dictionary, K key, V value)
        {
            // An existing entry is never replaced; in that case the given value is discarded.
            if (!dictionary.TryGetValue(key, out V found))
            {
                dictionary.Add(key, value);
                return value;
            }
            return found;
        }
    }

    public static partial class Array2D
    {
        /// <summary>
        /// Dimension 0 is x and dimension 1 is y. Zero is inclusive and each length is exclusive.
        /// </summary>
        public static bool isValidIndex<T>(VecI pos, T[,] array) =>
            pos.x >= 0 && pos.y >= 0 && pos.x < array.GetLength(0) && pos.y < array.GetLength(1);

        internal sealed partial class RowAccessor<u>
        {
            /// <summary>
            /// Reads one column of the captured row.
            /// </summary>
            public override u Invoke(int column) => array[Row, column];
        }

        internal sealed partial class ColumnSequenceFunc<u>
        {
            /// <summary>
            /// Yields the row lazily across the second dimension, so a write made before
            /// enumeration is seen.
            /// </summary>
            public override IEnumerable<u> Invoke(int row) =>
                SeqModule.Initialize(array.GetLength(1), new RowAccessor<u>(row, array));
        }

        internal sealed partial class CurriedInitializer<T>
        {
            /// <summary>
            /// Every cell gets default(T), whatever its x and y.
            /// </summary>
            public override FSharpFunc<int, T> Invoke(int x) => FuncConvert.FromFunc<int, T>(y => default(T));
        }
    }
}
