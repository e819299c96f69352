using Microsoft.FSharp.Core;

namespace Telnobex.Geometry
{
  using DomainTypes;
  using System.Drawing;
  using Microsoft.FSharp.Core;

  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class Rectangle
  {
    public static RectangleF toRectangleF(Vec this_0, Vec this_1)
    {
      return new RectangleF((float)this_0.xComponent, (float)this_0.yComponent, (float)this_1.xComponent, (float)this_1.yComponent);
    }
  }
}
