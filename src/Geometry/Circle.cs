/*
 * Tests and rasterises circles given as a center vector and a radius. collidesWithSegment combines
 * the projection test in collidesWithMiddleOfSegment with inclusive endpoint-distance checks.
 * discreteSteps samples the circle at grid scale through CircleStepPoint, then pairs neighbours,
 * filters them with PairNotEqual and keeps each pair's first point with SelectFirst, so
 * consecutive duplicate cells collapse. The sequence is lazy, so the mapping and filtering run
 * only when a caller enumerates it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.FSharp.Core;
using Telnobex.Common;
using Telnobex.Geometry;
using VecI = Telnobex.Common.DomainTypes.VecI;

namespace Telnobex.Geometry
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class Circle
  {
    [CompilationArgumentCounts(new int[] { 2, 2 })]
    public static bool collidesWithSegment(DomainTypes.Vec segment_0, DomainTypes.Vec segment_1, DomainTypes.Vec circle_0, double circle_1)
    {
      // Endpoint distances are compared inclusively, so a circle just touching either end counts
      // as a collision.
      double lhs = Vec.length(circle_0 - segment_0);
      double rhs = Vec.length(circle_0 - segment_1);
      // The endpoint checks cover zero-length segments, for which the middle test always answers
      // false.
      if(!(Circle.collidesWithMiddleOfSegment(segment_0, segment_1, circle_0, circle_1)))
      {
        if(!(lhs <= circle_1))
        {
          return rhs <= circle_1;
        }
      }
      return true;
    }
    public static RectangleF boundingRectangleF(DomainTypes.Vec circle_0, double circle_1)
    {
      // The top-left corner is the center minus the radius, and width and height are the diameter;
      // center (5,5) with radius 2 gives (3,3,4,4).
      return new RectangleF((float)(circle_0.xComponent - circle_1), (float)(circle_0.yComponent - circle_1), (float)circle_1 * 2.0f, (float)circle_1 * 2.0f);
    }
    public static Tuple<VecI, VecI> boundingRectangleI(DomainTypes.Vec circle_0, double circle_1)
    {
      VecI a = Vec.discrete(circle_0);
      // The radius is rounded up so the integer box is never smaller than the circle's radius; 2.3
      // becomes 3, giving a size of 6 by 6.
      int b = (int)Math.Ceiling(circle_1);
      int a_0 = a.x;
      int a_1 = a.y;
      // The first item is the top-left corner and the second is the size, not the opposite corner.
      return new Tuple<VecI, VecI>(new VecI(a_0 - b, a_1 - b), new VecI(2 * b, 2 * b));
    }
    [CompilationArgumentCounts(new int[] { 2, 2 })]
    public static bool collidesWithMiddleOfSegment(DomainTypes.Vec segment_0, DomainTypes.Vec segment_1, DomainTypes.Vec circle_0, double circle_1)
    {
      DomainTypes.Vec along = segment_1 - segment_0;
      double lengthSquared = along * along;
      // Dividing by zero below is avoided by treating a degenerate segment as having no middle.
      if (lengthSquared == 0.0)
      {
        return false;
      }
      // t is the projection of the center onto the segment; for (0,0)-(10,0) and center (4,3), t
      // is 40/100 = 0.4, the nearest point is (4,0) and the distance is 3.
      double t = ((circle_0 - segment_0) * along) / lengthSquared;
      return t >= 0.0 && t <= 1.0 && Vec.distance(circle_0, segment_0 + along * t) <= circle_1;
    }
    public static double circumference(DomainTypes.Vec circle_0, double circle_1)
    {
      // The center does not affect the result.
      return 2.0 * global::Common.Pi * circle_1;
    }
    [CompilationArgumentCounts(new int[] { 1, 2 })]
    public static IEnumerable<VecI> discreteSteps(double gridTileSize, DomainTypes.Vec this_0, double this_1)
    {
      if(gridTileSize <= 0)
      {
        throw new Exception("Grid tile size should be greater than 0");
      }
      DomainTypes.Vec center_0_scaled = global::Microsoft.FSharp.Core.OptionModule.GetValue(this_0 / gridTileSize);
      double radius_scaled = this_1 / gridTileSize;
      // One step per tile of circumference; radius 1 with tile size 1 gives ceil(6.28) = 7 steps.
      int steps = (int)Math.Ceiling(Circle.circumference(this_0, this_1) / gridTileSize);
      // The range includes steps itself, so steps + 1 points are made and the last repeats the
      // angle of the first.
      var _arg1 = global::Microsoft.FSharp.Core.Operators.CreateSequence(global::Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(0, 1, steps));
      FSharpFunc<int, VecI> projection = new Circle.CircleStepPoint(center_0_scaled, radius_scaled, steps);
      var _arg2 = global::Microsoft.FSharp.Collections.SeqModule.Map(projection, _arg1);
      var _arg3 = global::Microsoft.FSharp.Collections.SeqModule.Pairwise(_arg2);
      FSharpFunc<Tuple<VecI, VecI>, bool> predicate = new Circle.PairNotEqual();
      // Only the first of each pair is kept, so a point equal to its successor is dropped, and the
      // final repeated point never appears.
      var _arg4 = global::Microsoft.FSharp.Collections.SeqModule.Filter(predicate, _arg3);
      FSharpFunc<Tuple<VecI, VecI>, VecI> projection_0 = new Circle.SelectFirst();
      return global::Microsoft.FSharp.Collections.SeqModule.Map(projection_0, _arg4);
    }
    [global::System.Serializable]
    internal sealed class SelectFirst : FSharpFunc<Tuple<VecI, VecI>, VecI>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal SelectFirst()
      {
      }
      public override VecI Invoke(Tuple<VecI, VecI> tupledArg)
      {
        return tupledArg.Item1;
      }
    }
    [global::System.Serializable]
    internal sealed class PairNotEqual : FSharpFunc<Tuple<VecI, VecI>, bool>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal PairNotEqual()
      {
      }
      public override bool Invoke(Tuple<VecI, VecI> tupledArg)
      {
        VecI a = tupledArg.Item1;
        VecI b = tupledArg.Item2;
        return !(a.Equals((object)b, LanguagePrimitives.GenericEqualityComparer));
      }
    }
    [global::System.Serializable]
    internal sealed class CircleStepPoint : FSharpFunc<int, VecI>
    {
      public DomainTypes.Vec pos;
      public double radius;
      public int stepCount;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal CircleStepPoint(DomainTypes.Vec pos, double radius, int stepCount)
      {
        this.pos = pos;
        this.radius = radius;
        this.stepCount = stepCount;
      }
      public override VecI Invoke(int i)
      {
        // i runs from 0 to stepCount, so the angle runs from 0 to a full turn.
        double angle = (double)i / (double)this.stepCount * global::Common.Pi * 2.0f;
        DomainTypes.Vec offset = Vec.rotate(angle, DomainTypes.vec(this.radius, 0));
        return Vec.discrete(this.pos + offset);
      }
    }
  }
}
