/*
 * Moves a bound projectile one time step along its heading, wrapped as a function object over the
 * F# unit value.
 */
namespace Adapters
{
    using static Telnobex.DomainTypes;
    using Unit = Microsoft.FSharp.Core.Unit;
    using Projectile = Telnobex.Unit.BoundProjectile;
    using Telnobex.Unit;
    using Microsoft.FSharp.Core;
    using System;
    using GD = Telnobex.Geometry.DomainTypes;
    internal static class ProjectileMotion
    {
        [Serializable]
        internal sealed class AdvanceProjectile : FSharpFunc<Unit, Unit>
        {
            public Projectile @this;
            public IContext ctx;
            public override Unit Invoke(Unit unitVar0)
            {
                Projectile projectile = this.@this;
                GD.Vec pos = ((IUnit)this.@this).Pos;
                // A rotated unit vector keeps length one, so the step length is speed times Dt:
                // speed 4 with Dt 0.25 moves the projectile 1 unit.
                GD.Vec step = Telnobex.Geometry.Vec.rotate(this.@this.heading, GD.vec(1.0, 0.0)) * this.@this.speed * this.ctx.Dt;
                ((IUnit)projectile).Pos = pos + step;
                return null;
            }
        }
    }
}
