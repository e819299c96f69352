/*
 * Moves a projectile toward a target unit within a fixed time budget, and works out where it is
 * drawn. A Core record holds the position, the time left, the total flight time, the target and a
 * sideways swing amount. update gets a velocity from velocity and passes it to a ProjectileAdvance
 * closure, which returns a Core one step further on, or None once the time runs out. visualPos
 * bends the drawn position into a sine arc and leaves the simulated position unchanged. The
 * Adapters closures wrap these functions as F# function values, along with a BoundProjectile's
 * core field and its trail particles.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.LanguagePrimitives;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using Vec = Telnobex.Geometry.DomainTypes.Vec;
using IUnit = Telnobex.DomainTypes.IUnit;

namespace Telnobex.Unit {
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class BoundProjectileModule {
    /// <summary>
    /// Option.Bind runs the advance only when velocity yields Some, so a None velocity and an
    /// expired flight both end as None.
    /// </summary>
    [CompilationArgumentCounts(new int[] {1, 1})]
    public static FSharpOption<Core> update(double dt, Core @this) {
      return OptionModule.Bind(new ProjectileAdvance(dt, @this), velocity(@this));
    }

    /// <summary>
    /// The velocity is recomputed from the target's current position on every call, so the
    /// projectile follows a moving target. It covers the remaining gap in exactly the remaining
    /// time, and the Vec division yields an option.
    /// </summary>
    public static FSharpOption<Vec> velocity(Core @this) {
      return (@this.target.Pos - @this.position) / @this.remaining;
    }

    /// <summary>
    /// Only the drawn position changes here; position, remaining and everything else in the Core
    /// stay as they are.
    /// </summary>
    public static Vec visualPos(Core @this) {
      // The sine runs over remaining/total from 1 down to 0. For example, it gives 0 at launch and
      // at impact, and with total 2, remaining 1 and swing 3 it gives 3, the widest point of the
      // arc.
      double arc = Math.Sin(@this.remaining / @this.total * Math.PI) * @this.swing;
      // The sideways offset is the vector to the target rotated by π/2 and is not normalised, so
      // the bend also grows with the distance still left.
      return @this.position + Telnobex.Geometry.Vec.rotate(Math.PI * 0.5, @this.target.Pos - @this.position) * arc;
    }

    /// <summary>
    /// Backs Equals(Core). Each pair of doubles also counts as equal when both are NaN, unlike
    /// Equals(object, IEqualityComparer), where NaN never equals NaN.
    /// </summary>
    internal static bool fieldsEqual(Core @this, Core obj, Microsoft.FSharp.Core.Unit unitVar) {
      if (HashCompare.GenericEqualityERIntrinsic(@this.position, obj.position)) {
        // The fields are compared in declaration order and the check stops at the first mismatch.
        if (@this.remaining == obj.remaining || double.IsNaN(@this.remaining) && double.IsNaN(obj.remaining)) {
          if (@this.total == obj.total || double.IsNaN(@this.total) && double.IsNaN(obj.total)) {
            if (HashCompare.GenericEqualityERIntrinsic(@this.target, obj.target)) {
              return @this.swing == obj.swing || double.IsNaN(@this.swing) && double.IsNaN(obj.swing);
            }
          }
        }
      }

      return false;
    }

    /// <summary>
    /// An immutable record; each step of the flight creates a new instance rather than changing
    /// one.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    public sealed class Core
      : IEquatable<Core>,
        IStructuralEquatable {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Vec position;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal double remaining;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal double total;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal IUnit target;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal double swing;

      public Core(Vec pos, double remaining, double total, IUnit target, double swing) {
        position = pos;
        this.remaining = remaining;
        this.total = total;
        this.target = target;
        this.swing = swing;
      }

      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public Vec Pos => position;

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public double Remaining => remaining;

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public double Total => total;

      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public IUnit Target => target;

      [CompilationMapping(SourceConstructFlags.Field, 4)]
      public double Swing => swing;

      /// <summary>
      /// Uses F#'s %+A structured formatting, which prints every field by name.
      /// </summary>
      public override string ToString() {
        return PrintFormatToString(new PrintfFormat<FSharpFunc<Core, string>, Microsoft.FSharp.Core.Unit, string, string, Core>("%+A")).Invoke(
          this);
      }

      /// <summary>
      /// The fields are folded in reverse declaration order, starting from swing, through the
      /// shift-and-add mix with a fixed constant. Reordering these lines changes every hash.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        if (this == null) {
          return 0;
        }

        {
          int a = 0;
          a = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, swing) + ((a << 6) + (a >> 2)));
          a = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, target) + ((a << 6) + (a >> 2)));
          a = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, total) + ((a << 6) + (a >> 2)));
          a = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, remaining) + ((a << 6) + (a >> 2)));
          a = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, position) + ((a << 6) + (a >> 2)));
          return a;
        }
      }

      public sealed override int GetHashCode() {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Plain == on doubles applies here, so a Core holding NaN in remaining, total or swing never
      /// equals itself through this overload.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) {
        if (this == null) {
          return !(obj != null);
        }

        if (obj is Core core) {
          if (HashCompare.GenericEqualityWithComparerIntrinsic(comp, position, core.position)) {
            if (remaining == core.remaining) {
              if (total == core.total) {
                if (HashCompare.GenericEqualityWithComparerIntrinsic(comp, target, core.target)) {
                  return swing == core.swing;
                }
              }
            }
          }
        }

        return false;
      }

      /// <summary>
      /// A null argument gives false, and field comparison goes through fieldsEqual.
      /// </summary>
      public bool Equals(Core obj) {
        if (this == null) {
          return obj == null;
        }

        return obj != null && fieldsEqual(this, obj, null);
      }

      public sealed override bool Equals(object obj) {
        return obj is Core obj2 && Equals(obj2);
      }
    }

    [Serializable]
    internal sealed partial class ProjectileAdvance : FSharpFunc<Vec, FSharpOption<Core>> {
      /// <summary>
      /// Captured step length, passed in from update.
      /// </summary>
      public double dt;

      /// <summary>
      /// Core captured by update; its remaining, total, target and swing carry over into the next
      /// Core.
      /// </summary>
      public Core @this;

      [DebuggerNonUserCode]
      internal ProjectileAdvance(double dt, Core @this) {
        this.dt = dt;
        this.@this = @this;
      }

      /// <summary>
      /// The velocity comes in from Option.Bind in update.
      /// </summary>
      public override FSharpOption<Core> Invoke(Vec velocity) {
        // The comparison is strict. For example, with dt 0.5, remaining 2 advances to 1.5, but
        // remaining 0.5 ends the flight instead of stepping to 0, which would make the next
        // velocity divide by zero time.
        if (@this.remaining > dt) {
          Vec pos = @this.position;
          Vec step = velocity * dt;
          return FSharpOption<Core>.Some(new Core(pos + step, @this.remaining - dt, @this.total, @this.target, @this.swing));
        }

        // A null FSharpOption is F#'s None, which the caller reads as the projectile having
        // arrived.
        return null;
      }
    }
  }
}

namespace Adapters {
  /// <summary>
  /// A unit-to-unit function that returns its argument unchanged.
  /// </summary>
  internal static class IdentityFuncs {
    [Serializable]
    internal sealed class UnitIdentity : FSharpFunc<Unit, Unit> {
      [DebuggerNonUserCode]
      internal UnitIdentity() { }
      public override Unit Invoke(Unit x) { return x; }
    }
  }

  /// <summary>
  /// Another unit identity function, with the same behaviour as UnitIdentity.
  /// </summary>
  internal static class UnitIdentityHolder {
    [Serializable]
    internal sealed class UnitIdentityFunc : FSharpFunc<Unit, Unit> {
      [DebuggerNonUserCode]
      internal UnitIdentityFunc() { }
      public override Unit Invoke(Unit x) { return x; }
    }
  }

  internal static partial class ProjectileClosures {
    /// <summary>
    /// Copies a Core with only its position replaced by the captured value.
    /// </summary>
    [Serializable]
    internal sealed class SetPosition : FSharpFunc<Telnobex.Unit.BoundProjectileModule.Core, Telnobex.Unit.BoundProjectileModule.Core> {
      public Vec value;

      [DebuggerNonUserCode]
      internal SetPosition(Vec value) { this.value = value; }

      public override Telnobex.Unit.BoundProjectileModule.Core Invoke(Telnobex.Unit.BoundProjectileModule.Core core) {
        return new Telnobex.Unit.BoundProjectileModule.Core(value, core.remaining, core.total, core.target, core.swing);
      }
    }

    [Serializable]
    internal sealed partial class TimeoutProjectile : FSharpFunc<Telnobex.Unit.BoundProjectileModule.Core, FSharpOption<Telnobex.Unit.BoundProjectileModule.Core>> {
      /// <summary>
      /// Step length applied on each invocation.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public double dt;

      [DebuggerNonUserCode]
      internal TimeoutProjectile(double dt) { this.dt = dt; }

      /// <summary>
      /// Forwards to update, so it returns None under the same conditions that update does.
      /// </summary>
      public override FSharpOption<Telnobex.Unit.BoundProjectileModule.Core> Invoke(Telnobex.Unit.BoundProjectileModule.Core core) {
        return Telnobex.Unit.BoundProjectileModule.update(dt, core);
      }
    }

    /// <summary>
    /// Emits one trail particle behind the projectile; rnd is captured per particle to spread the
    /// trails.
    /// </summary>
    [Serializable]
    internal sealed class SpawnTrail : FSharpFunc<Telnobex.Unit.BoundProjectileModule.Core, Unit> {
      public global::Telnobex.Unit.BoundProjectile @this;
      public Telnobex.DomainTypes.IContext ctx;

      public double rnd;

      [DebuggerNonUserCode]
      internal SpawnTrail(global::Telnobex.Unit.BoundProjectile @this, Telnobex.DomainTypes.IContext ctx, double rnd) {
        this.@this = @this;
        this.ctx = ctx;
        this.rnd = rnd;
      }

      public override Unit Invoke(Telnobex.Unit.BoundProjectileModule.Core core) {
        // OptionModule.GetValue throws when rotation() is None, so this closure must only run
        // while the projectile has a rotation.
        var angle = OptionModule.GetValue(@this.rotation());
        // The particle drifts backwards at a fifth of the projectile speed, with its heading
        // turned by rnd·π.
        Vec velocity = Telnobex.Geometry.Vec.rotate(angle + rnd * Common.Pi, Telnobex.Geometry.DomainTypes.vec(-@this.speed * 0.2, 0));
        var vec2 = Telnobex.Unit.BoundProjectileModule.visualPos(core);
        // The spawn point is set back by Radius along the heading and shifted sideways by
        // rnd·Radius, measured from the drawn position rather than the simulated one.
        var vec3 = Telnobex.Geometry.Vec.rotate(angle, Telnobex.Geometry.DomainTypes.vec(@this.Radius, rnd * @this.Radius));
        Vec pos = vec2 - vec3;
        var spriteImage = Telnobex.Presentation.DomainTypes.SpriteImage.WhiteSquare;
        // Each particle gets a random spin of between 0 and π radians.
        var radians = ctx.Random.Float() * Common.Pi;
        Microsoft.Xna.Framework.Color projectile = Telnobex.Presentation.Color.projectile;
        var r = projectile.R;
        var g = projectile.G;
        var b = projectile.B;
        var a = projectile.A;
        // Every colour channel, alpha included, is halved and truncated to a byte, so the trail is
        // dimmer and more transparent than the projectile.
        ctx.Yield(Telnobex.Presentation.DomainTypes.Particle.Any.NewSimple(new Telnobex.Presentation.DomainTypes.Particle.Simple(pos,
          new Microsoft.Xna.Framework.Color((byte) (r * 0.5), (byte) (g * 0.5), (byte) (b * 0.5), (byte) (a * 0.5)),
          0.49f, velocity,
          spriteImage, 8.0, 0.1, 0.1, radians, 5.0)));
        return null;
      }
    }

    /// <summary>
    /// Replaces the projectile's core when invoked; a None newCore clears it.
    /// </summary>
    [Serializable]
    internal sealed class AssignCore : FSharpFunc<Unit, Unit> {
      public global::Telnobex.Unit.BoundProjectile @this;

      public FSharpOption<Telnobex.Unit.BoundProjectileModule.Core> newCore;

      [DebuggerNonUserCode]
      internal AssignCore(global::Telnobex.Unit.BoundProjectile @this, FSharpOption<Telnobex.Unit.BoundProjectileModule.Core> newCore) {
        this.@this = @this;
        this.newCore = newCore;
      }

      /// <summary>
      /// Returns null, which is F#'s unit value.
      /// </summary>
      public override Unit Invoke(Unit unitVar0) {
        @this.core = newCore;
        return null;
      }
    }

    /// <summary>
    /// Maps a vector to its angle through Vec.atan.
    /// </summary>
    [Serializable]
    internal sealed class VecAngle : FSharpFunc<Vec, double> {
      [DebuggerNonUserCode]
      internal VecAngle() { }
      public override double Invoke(Vec vec) { return Telnobex.Geometry.Vec.atan(vec); }
    }

    /// <summary>
    /// Wraps velocity as a function value; it gives None wherever velocity does.
    /// </summary>
    [Serializable]
    internal sealed class GetVelocity : FSharpFunc<Telnobex.Unit.BoundProjectileModule.Core, FSharpOption<Vec>> {
      [DebuggerNonUserCode]
      internal GetVelocity() { }
      public override FSharpOption<Vec> Invoke(Telnobex.Unit.BoundProjectileModule.Core @this) {
        return Telnobex.Unit.BoundProjectileModule.velocity(@this);
      }
    }
  }
}
