/*
 * Moves a ground unit straight toward the next point of a tile path at a fixed speed, optionally
 * pushed apart from overlapping units and slid along walls. update returns a new record; goTo only
 * sets the destination, which update clears on arrival.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using static Telnobex.DomainTypes;
using static Telnobex.Geometry.DomainTypes;
using static Telnobex.Common.DomainTypes;
using Telnobex.Presentation;
using static Telnobex.Presentation.DomainTypes;
using WorldMap = Telnobex.Environment.WorldMap;
using Telnobex.Environment;

namespace StartupCode.Behavior {
  static class GroundBody {
    static internal readonly double TargetDelta = Telnobex.Environment.DomainTypes.tileSize / 2.0;
    static internal int init = 0;
  }
}

namespace Telnobex.Behavior {

  public static class GroundBody {
    public static double targetDelta => global::StartupCode.Behavior.GroundBody.TargetDelta;

    public static DomainTypes.GroundBody create(IUnit @this, Vec pos, double rotation) =>
      new DomainTypes.GroundBody(@this, pos, null, rotation, null, 80.0, 10.0, Vec.Zero);

    public static DomainTypes.GroundBody goTo(Vec pos, DomainTypes.GroundBody b) =>
      new DomainTypes.GroundBody(b.UnitRef, b.PositionValue, FSharpOption<Vec>.Some(pos), b.RotationAngle, b.PathPoints, b.SpeedValue, b.RadiusValue, b.DesinkVelocityValue);

    public static DomainTypes.GroundBody update(UpdateInfo info, IWorld world, bool repulse, DomainTypes.GroundBody @this) {
      double dt = info.deltaSeconds;
      var pos = @this.PositionValue;
      var path = @this.DestValue != null ? WorldMap.Detail.findPath(pos, @this.DestValue.Value, world.Map) : null;
      // Heads for the first path point, or the destination itself when the path is missing or
      // empty; with no destination the offset is zero.
      var offset = (@this.DestValue != null ? (path != null && !path.Value.IsEmpty ? path.Value.Head : @this.DestValue.Value) : pos) - pos;
      double dist = Geometry.Vec.length(offset);
      // A step never overshoots: at speed 80 and dt 0.05 the limit is 4, so an offset of 3 is
      // taken whole.
      var step = dist <= @this.SpeedValue * dt ? offset : Geometry.Vec.normalize(offset) * (@this.SpeedValue * dt);
      var desink = repulse ? Geometry.Vec.truncate(@this.SpeedValue, Common.desinkVelocity(info, world, @this.DesinkVelocityValue, @this.UnitRef)) : Vec.Zero;
      var newPos = Common.courseCorrect(world.Map, @this.RadiusValue, pos, dt, pos + step + desink * dt);
      // Within targetDelta, half a tile, the destination is dropped.
      var dest = @this.DestValue != null && Geometry.Vec.inProximity(newPos, targetDelta, @this.DestValue.Value) ? null : @this.DestValue;
      // Facing follows the offset; a zero offset keeps the old angle.
      return new DomainTypes.GroundBody(@this.UnitRef, newPos, dest, dist > 0.0 ? Geometry.Vec.atan(offset) : @this.RotationAngle, path, @this.SpeedValue, @this.RadiusValue, desink);
    }

    public static void render(Renderer renderer, DomainTypes.GroundBody body) =>
      Microsoft.FSharp.Core.OptionModule.Iterate(
        FSharpFunc<Vec, Microsoft.FSharp.Core.Unit>.FromConverter(dest => {
          renderer.paths.Add(new Path(
            Color.wireframe, OptionModule.DefaultValue(FSharpList<Vec>.Cons(body.PositionValue, FSharpList<Vec>.Cons(dest, FSharpList<Vec>.Empty)), body.PathPoints), 1f));
          // null is how F# unit is returned from the converted function.
          return null;
        }),
        body.DestValue);
  }
}
