using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Telnobex.DomainTypes;
using Telnobex.Geometry.DomainTypes;
using Telnobex.Common.DomainTypes;
using Telnobex.Presentation;
using Telnobex.Presentation.DomainTypes;
using Telnobex.Environment;

namespace h.ac.Behavior {
  static class GroundBody {
    static internal readonly double TargetDelta = 20.0 / 2.0;
    static internal int Counter = 0;
  }
}

namespace Telnobex.Behavior {

  public static class GroundBody {
    public static double targetDelta => global::h.ac.Behavior.GroundBody.TargetDelta;

    public static void render(Renderer renderer, DomainTypes.GroundBody body) =>
      Microsoft.FSharp.Core.OptionModule.Iterate(
        FSharpFunc<Vec, Microsoft.FSharp.Core.Unit>.FromConverter(dest => {
          renderer.paths.Add(new Path(
            Color.wireframe, OptionModule.DefaultValue(FSharpList<Vec>.Cons(body.PositionValue, FSharpList<Vec>.Cons(dest, FSharpList<Vec>.Empty)), body.PathPoints), 1f));
          return null;
        }),
        body.DestValue);
  }
}
