/*
 * Turns lists of vector segments into one-dimensional (offset, length) intervals and searches for
 * where one segment pattern fits inside another. toOffsetsAndLengths picks the endpoint nearest
 * the origin as its reference point and merges collinear neighbours with combineRedundantSegments.
 * It then translates and orients each segment, converts it to an (offset, length) pair, and merges
 * overlapping pairs with combineOverlapping. toLengths flattens those pairs into one list of
 * lengths and negated gaps. matchAllSegments runs both inputs through that pipeline, hands the two
 * lists to Seq.allFillings and returns sorted cumulative haystack positions. The nested FSharpFunc
 * classes are the closures passed to the F# Seq and List functions, and each holds only its
 * constructor arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Telnobex.Geometry.DomainTypes;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using static Common.Pair;
using Telnobex.Extensions;
namespace Telnobex.Geometry
{
    public static partial class Other
    {
        /// <summary>
        /// Linear scan using F# structural equality; an empty list returns false.
        /// </summary>
        internal static bool ContainsItem<a>(a e, FSharpList<a> xs1) {
          // An F# list's empty node has a null TailOrNull, so the loop stops exactly after the
          // last real element.
          while (xs1.TailOrNull != null) {
            var x1 = xs1.HeadOrDefault;
            if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(e, x1)) {
              return true;
            }
            xs1 = xs1.TailOrNull;
          }
          return false;
        }

        /// <summary>
        /// Replaces, in the list kept for vertex, the first segment touching removed with the
        /// merged segment (a, b). Both vertexToSegments[vertex] and FindIndex throw if the key or a
        /// matching segment is missing, so vertex must still be a key whose list holds a segment
        /// through removed.
        /// </summary>
        internal static void AddSegmentForVertex(Dictionary<DomainTypes.Vec, List<Tuple<DomainTypes.Vec, DomainTypes.Vec>>> vertexToSegments, DomainTypes.Vec b, DomainTypes.Vec a, DomainTypes.Vec vertex, DomainTypes.Vec removed) {
          var segments = vertexToSegments[vertex];
          segments[SeqModule.FindIndex<Tuple<DomainTypes.Vec, DomainTypes.Vec>>(new SegmentTouchesVertex(removed), segments)] = new Tuple<DomainTypes.Vec, DomainTypes.Vec>(a, b);
        }

        /// <summary>
        /// Merges pairs of collinear segments that meet at a vertex no other segment touches. For
        /// example, (0,0)-(1,0) and (1,0)-(2,0) share (1,0), which has exactly two segments on the
        /// same line. They become (0,0)-(2,0) in the lists of both outer points, and (1,0) is
        /// dropped.
        /// </summary>
        public static FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec>> combineRedundantSegments(FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec>> segments) {
          Dictionary<DomainTypes.Vec, List<Tuple<DomainTypes.Vec, DomainTypes.Vec>>> vertexToSegments = new Dictionary<DomainTypes.Vec, List<Tuple<DomainTypes.Vec, DomainTypes.Vec>>>();
          // Each segment is stored twice, once under each endpoint, so every vertex knows all
          // segments that touch it.
          foreach (var segment in segments) {
            Members.GetOrAdd(vertexToSegments, segment.Item1, new List<Tuple<DomainTypes.Vec, DomainTypes.Vec>>()).Add(segment);
            Members.GetOrAdd(vertexToSegments, segment.Item2, new List<Tuple<DomainTypes.Vec, DomainTypes.Vec>>()).Add(segment);
          }

          // Iterates a list built before the loop, so removing keys inside the loop does not
          // disturb enumeration.
          var matchValue = SeqModule.ToList(Dictionary.toSeq(vertexToSegments));
          foreach (var entry in matchValue) {
            var vertex = entry.Item1;
            var segmentsToThisVertex = SeqModule.ToList<Tuple<DomainTypes.Vec, DomainTypes.Vec>>(entry.Item2);
            // Only a vertex with exactly two segments can be an interior point of a straight run;
            // junctions and free ends are kept.
            if (segmentsToThisVertex.Length != 2) {
              continue;
            }

            var line1 = segmentsToThisVertex.HeadOrDefault;
            var line2 = segmentsToThisVertex.TailOrNull.HeadOrDefault;
            DomainTypes.Line line = Segment.toLine(line1.Item1, line1.Item2);
            // The two segments must lie on the same line as judged by Line.equal, otherwise the
            // vertex is a real corner.
            if (!Line.equal(Segment.toLine(line2.Item1, line2.Item2), line)) {
              continue;
            }

            var endpoints = Microsoft.FSharp.Core.Operators.op_Append<DomainTypes.Vec>(toList(line1.Item1, line1.Item2), toList(line2.Item1, line2.Item2));
            // Except drops the shared vertex and also de-duplicates, so two distinct outer points
            // remain in the normal case. Identical or degenerate segments leave fewer points and
            // reach the throw below.
            var outerPoints = ListModule.Except<DomainTypes.Vec>(FSharpList<DomainTypes.Vec>.Cons(vertex, FSharpList<DomainTypes.Vec>.Empty), endpoints);
            if (outerPoints.Length != 2) {
              throw new Exception("Unexpected");
            }

            var b = outerPoints.TailOrNull.HeadOrDefault;
            var a = outerPoints.HeadOrDefault;
            vertexToSegments.Remove(vertex);
            // Both outer endpoints swap their reference to the removed vertex for the new segment
            // (a, b), keeping the map consistent for later vertices in the loop.
            foreach (var fp in FSharpList<DomainTypes.Vec>.Cons(a, FSharpList<DomainTypes.Vec>.Cons(b, FSharpList<DomainTypes.Vec>.Empty))) {
              AddSegmentForVertex(vertexToSegments, b, a, fp, vertex);
            }
          }

          // Every surviving segment still sits in two lists. Orienting each one first puts both
          // copies in the same Segment.orient form, and Distinct keeps one.
          return SeqModule.ToList<Tuple<DomainTypes.Vec, DomainTypes.Vec>>(SeqModule.Distinct<Tuple<DomainTypes.Vec, DomainTypes.Vec>>(SeqModule.Map<Tuple<DomainTypes.Vec, DomainTypes.Vec>, Tuple<DomainTypes.Vec, DomainTypes.Vec>>(new OrientSegment(), SeqModule.Collect<Tuple<DomainTypes.Vec, List<Tuple<DomainTypes.Vec, DomainTypes.Vec>>>, List<Tuple<DomainTypes.Vec, DomainTypes.Vec>>, Tuple<DomainTypes.Vec, DomainTypes.Vec>>(new TupleListSelector(), Dictionary.toSeq(vertexToSegments)))));
        }

        /// <summary>
        /// Sorts (start, length) pairs by start and merges touching or overlapping ones. A sequence
        /// with no pairs is returned as its empty sorted list.
        /// </summary>
        public static IEnumerable<Tuple<double, double>> combineOverlapping(IEnumerable<Tuple<double, double>> positionsAndLengths) {
          var sorted = SeqModule.ToList(SeqModule.SortBy<Tuple<double, double>, double>(new FirstItemSelector(), positionsAndLengths));
          if (sorted.TailOrNull != null) {
            // The current merged interval lives in a mutable ref that OverlapMergeSequence updates
            // as it walks the rest of the list.
            var prev = new FSharpRef<Tuple<double, double>>(sorted.HeadOrDefault);
            return OverlapMergeSequence(sorted.TailOrNull, prev);
          }
          else {
            return sorted;
          }
        }

        /// <summary>
        /// Lazy merge. For (0,2),(1,3),(5,1),(5.5,0.2), the pair (1,3) extends (0,2) to (0,4), and
        /// (5,1) starts past 4, so (0,4) is yielded. (5.5,0.2) ends at 5.7, inside (5,1), so it is
        /// skipped, and the final yield gives (5,1).
        /// </summary>
        private static IEnumerable<Tuple<double, double>> OverlapMergeSequence(FSharpList<Tuple<double, double>> tail, FSharpRef<Tuple<double, double>> prev) {
          foreach (var cur in tail) {
            var start = prev.Value.Item1;
            var length = prev.Value.Item2;
            // The current interval ends before or at the end of prev, so it adds nothing.
            if (Operators.op_GreaterEqualsTwiddle(start + length, cur.Item1 + cur.Item2)) {
              continue;
            }
            if (Operators.op_GreaterEqualsTwiddle(start + length, cur.Item1)) {
              // The new length is the current end minus prev's start, so prev now reaches the
              // current interval's end.
              prev.Value = new Tuple<double, double>(start, cur.Item1 - start + cur.Item2);
              continue;
            }
            yield return prev.Value;
            prev.Value = cur;
          }
          // The last pending interval is emitted after the loop, because the loop only yields when
          // a gap appears.
          yield return prev.Value;
        }

        /// <summary>
        /// Flattens every segment into its two endpoints and picks the one with the smallest
        /// Vec.length. The result is None when no segments are given.
        /// </summary>
        public static FSharpOption<DomainTypes.Vec> tryFindPointClosestToZero(FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec>> segments) {
          var source = SeqModule.Collect<Tuple<DomainTypes.Vec, DomainTypes.Vec>, FSharpList<DomainTypes.Vec>, DomainTypes.Vec>(new SegmentToPoints(), segments);
          return Seq.tryMinBy<DomainTypes.Vec, double>(new VectorLengthSelector()).Invoke(source);
        }

        public static FSharpList<Tuple<double, double>> toOffsetsAndLengths(FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec>> segments) {
          var matchValue = tryFindPointClosestToZero(segments);
          // A null FSharpOption is None, which happens only for an empty segment list; that case
          // returns an empty list.
          if (matchValue != null) {
            var tl = matchValue.Value;
            // The reference point comes from the segments before merging; merging then reduces
            // each collinear run to one segment.
            var newSegments = combineRedundantSegments(segments);
            var translate = new TranslateToOrigin(tl);
            var orient = new OrientAfter(translate);
            // Each segment is shifted so the reference point is at zero, then oriented. Its offset
            // is the distance of its first endpoint from that point, and the resulting intervals
            // are merged.
            return SeqModule.ToList(combineOverlapping(SeqModule.Map<Tuple<DomainTypes.Vec, DomainTypes.Vec>, Tuple<double, double>>(new SegmentToOffsetAndLength(orient), newSegments)));
          }
          else {
            return FSharpList<Tuple<double, double>>.Empty;
          }
        }

        /// <summary>
        /// Produces the first interval's length, then for each following interval the negated gap
        /// before it and its length. For [(0,4),(5,1)] the gap is 5-(0+4)=1, giving [4, -1, 1]. The
        /// first offset itself is dropped.
        /// </summary>
        public static FSharpList<double> toLengths(FSharpList<Tuple<double, double>> offsetsAndLengths) {
          if (offsetsAndLengths.TailOrNull == null) {
            return FSharpList<double>.Empty;
          }
          else {
            var list = SeqModule.Collect<Tuple<Tuple<double, double>, Tuple<double, double>>, FSharpList<double>, double>(new GapAndLengthPair(), SeqModule.Pairwise<Tuple<double, double>>(offsetsAndLengths));
            var list_1 = FSharpList<double>.Cons(SeqModule.Head<Tuple<double, double>>(offsetsAndLengths).Item2, FSharpList<double>.Empty);
            return SeqModule.ToList<double>(SeqModule.Append<double>(list_1, list));
          }
        }

        /// <summary>
        /// An empty needle or haystack yields no matches before any conversion work is done.
        /// </summary>
        public static FSharpList<double> matchAllSegments(FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec>> needle, FSharpList<Tuple<DomainTypes.Vec, DomainTypes.Vec>> haystack) {
          if (needle.TailOrNull == null) {
            return FSharpList<double>.Empty;
          }
          else {
            if (haystack.TailOrNull == null) {
              return FSharpList<double>.Empty;
            }
            else {
              var needleLengths = toLengths(toOffsetsAndLengths(needle));
              var haystackLengths = toLengths(toOffsetsAndLengths(haystack));
              // Lengths are compared with op_EqualsTwiddle rather than exact equality.
              var source = Seq.allFillings<double>(needleLengths, haystackLengths, new ApproximatelyEqualComparer());
              // Each int from allFillings is turned into the summed first i haystack entries, and
              // the positions are returned in ascending order.
              return SeqModule.ToList<double>(SeqModule.Sort<double>(SeqModule.Map<int, double>(new FillingLengthMapper(needleLengths, haystackLengths), source)));
            }
          }
        }

        /// <summary>
        /// The offset is the magnitude of a, measured from the translated reference point, and the
        /// length is the distance from a to b.
        /// </summary>
        internal static Tuple<double, double> ToOffsetAndLength(DomainTypes.Vec a, DomainTypes.Vec b) {
          return new Tuple<double, double>(Vec.length(a), Segment.length(a, b));
        }

        /// <summary>
        /// Picks the segment list out of a (vertex, segments) dictionary entry so Collect can
        /// flatten all lists.
        /// </summary>
        internal sealed class TupleListSelector : FSharpFunc<Tuple<DomainTypes.Vec, List<Tuple<DomainTypes.Vec, DomainTypes.Vec>>>, List<Tuple<DomainTypes.Vec, DomainTypes.Vec>>> {
          internal TupleListSelector() {
          }

          public override List<Tuple<DomainTypes.Vec, DomainTypes.Vec>> Invoke(Tuple<DomainTypes.Vec, List<Tuple<DomainTypes.Vec, DomainTypes.Vec>>> tupledArg) {
            return tupledArg.Item2;
          }
        }

        internal sealed class OrientSegment : FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec>, Tuple<DomainTypes.Vec, DomainTypes.Vec>> {
          internal OrientSegment() {
          }

          public override Tuple<DomainTypes.Vec, DomainTypes.Vec> Invoke(Tuple<DomainTypes.Vec, DomainTypes.Vec> tupledArg) {
            var a = tupledArg.Item1;
            var b = tupledArg.Item2;
            return Segment.orient(a, b);
          }
        }

        /// <summary>
        /// Predicate for FindIndex that is true when either endpoint equals the captured vertex.
        /// </summary>
        internal sealed class SegmentTouchesVertex : FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec>, bool> {
          public DomainTypes.Vec vertex;

          internal SegmentTouchesVertex(DomainTypes.Vec vertex) {
            this.vertex = vertex;
          }

          public override bool Invoke(Tuple<DomainTypes.Vec, DomainTypes.Vec> x) {
            return ContainsItem(vertex, toList(x.Item1, x.Item2));
          }
        }

        internal sealed class FirstItemSelector : FSharpFunc<Tuple<double, double>, double> {
          internal FirstItemSelector() {
          }

          public override double Invoke(Tuple<double, double> tupledArg) {
            return tupledArg.Item1;
          }
        }

        internal sealed class SegmentToPoints : FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec>, FSharpList<DomainTypes.Vec>> {
          internal SegmentToPoints() {
          }

          public override FSharpList<DomainTypes.Vec> Invoke(Tuple<DomainTypes.Vec, DomainTypes.Vec> tupledArg) {
            var a = tupledArg.Item1;
            var b = tupledArg.Item2;
            return toList(a, b);
          }
        }

        internal sealed class VectorLengthSelector : FSharpFunc<DomainTypes.Vec, double> {
          internal VectorLengthSelector() {
          }

          public override double Invoke(DomainTypes.Vec v) {
            return Vec.length(v);
          }
        }

        /// <summary>
        /// Shifts both endpoints by subtracting the captured reference point, so that point maps to
        /// zero.
        /// </summary>
        internal sealed class TranslateToOrigin : FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec>, Tuple<DomainTypes.Vec, DomainTypes.Vec>> {
          public DomainTypes.Vec origin;

          internal TranslateToOrigin(DomainTypes.Vec origin) {
            this.origin = origin;
          }

          public override Tuple<DomainTypes.Vec, DomainTypes.Vec> Invoke(Tuple<DomainTypes.Vec, DomainTypes.Vec> tupledArg) {
            var tl_1 = tupledArg.Item1;
            var tl_2 = tupledArg.Item2;
            return new Tuple<DomainTypes.Vec, DomainTypes.Vec>(tl_1 - origin, tl_2 - origin);
          }
        }

        /// <summary>
        /// Applies the wrapped function first, then orients the resulting segment.
        /// </summary>
        internal sealed class OrientAfter : FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec>, Tuple<DomainTypes.Vec, DomainTypes.Vec>> {
          public FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec>, Tuple<DomainTypes.Vec, DomainTypes.Vec>> func1;

          internal OrientAfter(FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec>, Tuple<DomainTypes.Vec, DomainTypes.Vec>> func1) {
            this.func1 = func1;
          }

          public override Tuple<DomainTypes.Vec, DomainTypes.Vec> Invoke(Tuple<DomainTypes.Vec, DomainTypes.Vec> x) {
            var p = func1.Invoke(x);
            return Segment.orient(p.Item1, p.Item2);
          }
        }

        /// <summary>
        /// Applies the wrapped transform (translate then orient), then converts the segment with
        /// ToOffsetAndLength.
        /// </summary>
        internal sealed class SegmentToOffsetAndLength : FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec>, Tuple<double, double>> {
          public FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec>, Tuple<DomainTypes.Vec, DomainTypes.Vec>> func1;

          internal SegmentToOffsetAndLength(FSharpFunc<Tuple<DomainTypes.Vec, DomainTypes.Vec>, Tuple<DomainTypes.Vec, DomainTypes.Vec>> func1) {
            this.func1 = func1;
          }

          public override Tuple<double, double> Invoke(Tuple<DomainTypes.Vec, DomainTypes.Vec> x) {
            var p = func1.Invoke(x);
            return ToOffsetAndLength(p.Item1, p.Item2);
          }
        }

        internal sealed class GapAndLengthPair : FSharpFunc<Tuple<Tuple<double, double>, Tuple<double, double>>, FSharpList<double>> {
          internal GapAndLengthPair() {
          }

          /// <summary>
          /// For a sorted pair (s1,l1),(s2,l2), emits -(s2-(s1+l1)), the end of the first interval
          /// minus the start of the second, then l2. The first value is negative when the intervals
          /// are separated.
          /// </summary>
          public override FSharpList<double> Invoke(Tuple<Tuple<double, double>, Tuple<double, double>> tupledArg) {
            var p1 = tupledArg.Item1;
            var p2 = tupledArg.Item2;
            var s1 = p1.Item1;
            var l1 = p1.Item2;
            var s2 = p2.Item1;
            var l2 = p2.Item2;
            return FSharpList<double>.Cons(-(s2 - (s1 + l1)), FSharpList<double>.Cons(l2, FSharpList<double>.Empty));
          }
        }

        internal sealed class ApproximatelyEqualComparer : OptimizedClosures.FSharpFunc<double, double, bool> {
          internal ApproximatelyEqualComparer() {
          }

          public override bool Invoke(double a, double b) {
            return Operators.op_EqualsTwiddle(a, b);
          }
        }

        internal sealed partial class FillingLengthMapper : FSharpFunc<int, double> {
          /// <summary>
          /// Captured lists. Invoke reads only haystackLengths, whose prefix sum is the match
          /// position.
          /// </summary>
          public FSharpList<double> needleLengths;
          public FSharpList<double> haystackLengths;

          internal FillingLengthMapper(FSharpList<double> needleLengths, FSharpList<double> haystackLengths) {
            this.needleLengths = needleLengths;
            this.haystackLengths = haystackLengths;
          }

          /// <summary>
          /// Sums the first i haystack lengths, so i=0 gives 0. List.take raises if i is larger
          /// than the list's length.
          /// </summary>
          public override double Invoke(int i) {
            return ListModule.Sum<double>(ListModule.Take<double>(i, haystackLengths));
          }
        }
    }
}
