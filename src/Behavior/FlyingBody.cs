/*
 * Moves a body toward a destination by turning with bounded angular acceleration, speeding up or
 * braking along its heading, and adding a separation push from overlapping units. update reads the
 * previous record and returns a new one, goTo, stop and hold only swap the destination, and render
 * draws the route. With the state flag false a tile path is searched and walls are avoided; with
 * it true the position is only clamped to the map bounds.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using static Telnobex.DomainTypes;
using static Telnobex.Geometry.DomainTypes;
using static Telnobex.Common.DomainTypes;
using Telnobex.Presentation;
using static Telnobex.Presentation.DomainTypes;
using WorldMap = Telnobex.Environment.WorldMap;
using Telnobex.Environment;
using static Telnobex.Behavior.Common;

namespace StartupCode.Behavior {
  static class FlyingBody {
    /// <summary>
    /// Half a tile: how close the body must come before a destination counts as reached.
    /// </summary>
    static internal readonly double TargetDelta = Telnobex.Environment.DomainTypes.tileSize / 2.0;
    static internal int init = 0;
  }
}

namespace Telnobex.Behavior {

  public static partial class FlyingBody {
    public static double targetDelta => global::StartupCode.Behavior.FlyingBody.TargetDelta;

    public static DomainTypes.FlyingBody update(
      UpdateInfo info,
      IWorld world,
      DomainTypes.FlyingBody @this
    ) {
      double dt = info.deltaSeconds;

      // A tile path is searched each update only for a position destination while the flag is
      // false; otherwise the stored path becomes none.
      var path = !@this.FlyingState ? @this.DestState switch {
        DomainTypes.Detail.Dest.Pos pos => WorldMap.Detail.findPath(@this.PositionValue, pos.item, world.Map),
        _ => null
      } : null;

      // Aims at the first path point, or at the destination itself when there is no path; without
      // a position destination heading and spin are kept.
      var (rotation, angularVelocity) = @this.DestState switch {
        DomainTypes.Detail.Dest.Pos pos => Detail.rotationAndAngularVelocity(
          @this.RotationAngle, @this.AngularSpeedValue, @this.AngularAccelerationValue, dt,
          OptionModule.DefaultValue(pos.item, OptionModule.Bind(FSharpFunc<FSharpList<Vec>, FSharpOption<Vec>>.FromConverter(points => ListModule.TryHead(points)), @this.PathPoints)) - @this.PositionValue),
        _ => new Tuple<double, double>(@this.RotationAngle, @this.AngularSpeedValue)
      };

      // The previous push is fed back in as the starting velocity and capped at the top speed;
      // holding cancels it.
      var desired = @this.DestState is DomainTypes.Detail.Dest._Hold ?
        Vec.Zero : Geometry.Vec.truncate(@this.MaxSpeedValue, Common.desinkVelocity(info, world, @this.DesinkVelocityValue, @this.UnitRef));

      double speed = Detail.nextSpeed(dt, @this);
      // Forward motion uses the new speed but the old heading, so a turn shows up on the next
      // update.
      var pos2 = Detail.nextPos(dt, new DomainTypes.FlyingBody(@this.UnitRef, @this.PositionValue, @this.DestState, @this.RotationAngle, @this.PathPoints, @this.MaxSpeedValue, speed, @this.AccelerationValue, @this.AngularSpeedValue, @this.AngularAccelerationValue, @this.RadiusValue, @this.DesinkVelocityValue, @this.FlyingState));
      var newPos = desired * dt + pos2;
      var projected = !@this.FlyingState ?
        Common.courseCorrect(world.Map, @this.RadiusValue, @this.PositionValue, dt, newPos) :
        Geometry.Vec.clampToSize(WorldMap.size.Invoke(world.Map)).Invoke(newPos);

      // Arriving within targetDelta of the destination turns it into Stop; the push is stored for
      // the next update.
      return new DomainTypes.FlyingBody(@this.UnitRef, projected, @this.DestState is DomainTypes.Detail.Dest.Pos destPos && Geometry.Vec.inProximity(projected, targetDelta, destPos.item) ? DomainTypes.Detail.Dest.Stop : @this.DestState, rotation, path, @this.MaxSpeedValue, speed, @this.AccelerationValue, angularVelocity, @this.AngularAccelerationValue, @this.RadiusValue, desired, @this.FlyingState);
    }

    public static DomainTypes.FlyingBody create(IUnit @this, Vec pos, double rotation) =>
      new DomainTypes.FlyingBody(@this, pos, DomainTypes.Detail.Dest.Stop, rotation, null, 100.0, 0.0, 300.0, 0.0, 8.0 * Math.PI, 15.0, Vec.Zero, false);

    static DomainTypes.FlyingBody withDest(DomainTypes.Detail.Dest dest, DomainTypes.FlyingBody b) =>
      new DomainTypes.FlyingBody(b.UnitRef, b.PositionValue, dest, b.RotationAngle, b.PathPoints, b.MaxSpeedValue, b.SpeedValue, b.AccelerationValue, b.AngularSpeedValue, b.AngularAccelerationValue, b.RadiusValue, b.DesinkVelocityValue, b.FlyingState);

    public static DomainTypes.FlyingBody goTo(Vec pos, DomainTypes.FlyingBody @this) => withDest(DomainTypes.Detail.Dest.NewPos(pos), @this);

    public static DomainTypes.FlyingBody stop(DomainTypes.FlyingBody @this) => withDest(DomainTypes.Detail.Dest.Stop, @this);

    public static DomainTypes.FlyingBody hold(DomainTypes.FlyingBody @this) => withDest(DomainTypes.Detail.Dest.Hold, @this);

    public static void render(Renderer renderer, DomainTypes.FlyingBody body) {
      // Draws the path, or a straight line to the destination when there is no path, only while a
      // position destination is set.
      if (body.DestState is DomainTypes.Detail.Dest.Pos pos) {
        renderer.paths.Add(new Path(
          Color.wireframe,
          OptionModule.DefaultValue(FSharpList<Vec>.Cons(body.PositionValue, FSharpList<Vec>.Cons(pos.item, FSharpList<Vec>.Empty)), body.PathPoints),
          1f));
      }
    }

    [RequireQualifiedAccess]
    public static partial class Detail {

      public static Tuple<double, double> rotationAndAngularVelocity(double rotation, double angularSpeed, double angularAcceleration, double dt, Vec direction) {
        if (direction.x == 0.0 && direction.y == 0.0) return new Tuple<double, double>(rotation, 0.0);
        // Signed turn still needed, wrapped into −π..π so the body turns the short way.
        double diff = Math.IEEERemainder(Geometry.Vec.atan(direction) - rotation, 2.0 * Math.PI);
        // Spin from which braking at the angular acceleration stops exactly on target (v² =
        // 2·a·angle): with a = 8π and a quarter turn left, √(2·25.13·1.571) ≈ 8.89.
        double desired = Math.Sign(diff) * Math.Sqrt(2.0 * angularAcceleration * Math.Abs(diff));
        // Spin changes by at most a·dt per update; from rest with dt 0.016 it reaches 0.40.
        double speed = Math.Max(angularSpeed - angularAcceleration * dt, Math.Min(angularSpeed + angularAcceleration * dt, desired));
        // If this step would reach or pass the target heading, snap onto it and stop spinning.
        return Math.Abs(diff) <= Math.Abs(speed) * dt ? new Tuple<double, double>(rotation + diff, 0.0) : new Tuple<double, double>(rotation + speed * dt, speed);
      }

      public static double nextSpeed(double dt, DomainTypes.FlyingBody @this) =>
        shouldAccelerate(@this) ? Math.Min(@this.MaxSpeedValue, @this.SpeedValue + @this.AccelerationValue * dt) : Math.Max(0.0, @this.SpeedValue - @this.AccelerationValue * dt);

      public static Vec nextPos(double dt, DomainTypes.FlyingBody @this) =>
        @this.PositionValue + Geometry.Vec.rotate(@this.RotationAngle, new Vec(@this.SpeedValue * dt, 0.0));

      public static bool shouldAccelerate(DomainTypes.FlyingBody @this) {
        var dest = @this.DestState;
        if (dest is DomainTypes.Detail.Dest._Hold) {
          return false;
        }
        if (dest is DomainTypes.Detail.Dest._Stop) {
          return false;
        }
        var pos = (DomainTypes.Detail.Dest.Pos) dest;
        var destination = pos.item;
        double distance = Geometry.Vec.distance(@this.PositionValue, destination);

        if (@this.SpeedValue > 0) {
          double acceptedTime = distance / @this.AccelerationValue;
          double time = distance / @this.SpeedValue;
          // Same as speed² < acceleration·distance: at speed 100 and acceleration 300, 100 away
          // gives 0.33 < 1 so it speeds up, 20 away gives 0.067 against 0.04 so it brakes.
          return acceptedTime < time * time;
        } else {
          // From rest it moves only if farther than acceleration·0.016², which is 0.077 at
          // acceleration 300.
          return (distance > @this.AccelerationValue * (0.016 * 0.016));
        }
      }
    }
  }
}
