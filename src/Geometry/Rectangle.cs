/*
 * Converts pairs of Vecs into rectangle forms: normalize yields an origin and a size, and
 * toRectangleF turns such a pair into a single-precision RectangleF.
 */
using Microsoft.FSharp.Core;

namespace Telnobex.Geometry
{
  using static DomainTypes;
  using System.Drawing;
  using Microsoft.FSharp.Core;

  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class Rectangle
  {
    /// <summary>
    /// The second Vec becomes width and height, not a far corner, so pass it through normalize
    /// first; each double is narrowed to float.
    /// </summary>
    public static RectangleF toRectangleF(DomainTypes.Vec this_0, DomainTypes.Vec this_1)
    {
      return new RectangleF((float)this_0.xComponent, (float)this_0.yComponent, (float)this_1.xComponent, (float)this_1.yComponent);
    }

    public static System.Tuple<DomainTypes.Vec, DomainTypes.Vec> normalize(DomainTypes.Vec corner_0, DomainTypes.Vec corner_1)
    {
      System.Tuple<DomainTypes.Vec, DomainTypes.Vec> corners = Segment.bounds(corner_0, corner_1);
      // The size is the second Vec from Segment.bounds minus the first, e.g. (1, 2) and (4, 6)
      // give size (3, 4).
      return new System.Tuple<DomainTypes.Vec, DomainTypes.Vec>(corners.Item1, corners.Item2 - corners.Item1);
    }
  }
}
