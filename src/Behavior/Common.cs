/*
 * Helpers shared by ground and flying bodies: one pushes overlapping units apart, the other keeps
 * a proposed move off blocked map tiles by sliding along one axis.
 */
using System;
using System.Linq;
using EpPathFinding.cs;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using static Telnobex.DomainTypes;
using static Telnobex.Common.DomainTypes;
using static Telnobex.Geometry.DomainTypes;

namespace Telnobex.Behavior {
    public static class Common {
      public static Vec desinkVelocity(UpdateInfo info, IWorld world, Vec velocity, IUnit @this) {
        // Keeps only other units whose circles truly overlap this one and that share its layer,
        // both flying or both not.
        var others = world.Find(@this.Pos, @this.Radius).Where(unit =>
          !Equals(unit, @this) &&
          Geometry.Vec.length(unit.Pos - @this.Pos) <= unit.Radius + @this.Radius &&
          (@this.Tags.Contains(Tag.Flying) && unit.Tags.Contains(Tag.Flying) ||
            !@this.Tags.Contains(Tag.Flying) && !unit.Tags.Contains(Tag.Flying))
        );
        var colliding = Telnobex.Extensions.Seq.tryNotEmpty(others);
        if (colliding != null) {
          // Starting from the given velocity, each overlap subtracts a push away from that unit of
          // 50000 / distance² scaled by the frame time, so at distance 10 it is 500 per second;
          // units on the same point get a small random push instead.
          return colliding.Value.Aggregate(velocity, (current, other) => current - Geometry.Vec.normalize(other.Pos - @this.Pos) * (Geometry.Vec.distance(@this.Pos, other.Pos) == 0 ? (info.random.Float() * 1.0) : 10000.0 / Geometry.Vec.distance(@this.Pos, other.Pos) / Geometry.Vec.distance(@this.Pos, other.Pos) * 5.0) * info.deltaSeconds);
        }
        // With no overlaps the given velocity is dropped, not returned.
        return Vec.Zero;
      }

      // A body may brush a wall: the path's tile centres next to a wall are half a tile (10) from it.
      public static Vec courseCorrect(WorldMap map, double bodyRadius, Vec oldPos, double dt, Vec newPos) {
        var radius = bodyRadius - 1.0;
        // Tries the full move, then x alone keeping the old y, then y alone; if all collide the
        // body stays where it was.
        if (!Telnobex.Environment.WorldMap.collidesWith(newPos, radius, map)) return newPos;
        var slideX = new Vec(newPos.x, oldPos.y);
        if (!Telnobex.Environment.WorldMap.collidesWith(slideX, radius, map)) return slideX;
        var slideY = new Vec(oldPos.x, newPos.y);
        return !Telnobex.Environment.WorldMap.collidesWith(slideY, radius, map) ? slideY : oldPos;
      }
    }
}
