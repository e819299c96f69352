/*
 * Keeps the shot's moving state as an optional core: present while in flight, and null (None) once
 * the shot has arrived, which is exactly when Dead turns true. Update spawns a trail piece,
 * advances the core by the frame time, and yields damage on the step where the core runs out. It
 * then returns a function that stores the new core, so the field keeps its old value until the
 * caller invokes that function.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Xna.Framework.Graphics;
using Adapters;
using static Telnobex.DomainTypes;
using Vec = Telnobex.Geometry.DomainTypes.Vec;

namespace Telnobex.Unit
{
    /// <summary>
    /// Homing shot of Marines, Wraiths and Tanks: flies to its target in a fixed time, leaving a trail,
    /// and damages the target on arrival. Logic and closures are in BoundProjectileModule / Adapters.ProjectileClosures.
    /// </summary>
    [Serializable]
    public class BoundProjectile : IUnit
    {
        internal IWorld world;
        internal int damage;
        internal double speed;
        internal FSharpOption<BoundProjectileModule.Core> core;

        public BoundProjectile(IWorld world, Vec pos, IUnit target, int damage, double speed, double swing)
        {
            this.world = world;
            this.damage = damage;
            this.speed = speed;
            // Flight time is distance divided by speed: 300 units at speed 600 gives 0.5.
            double time = Geometry.Vec.length(target.Pos - pos) / speed;
            core = FSharpOption<BoundProjectileModule.Core>.Some(new BoundProjectileModule.Core(pos, time, time, target, swing));
        }

        /// <summary>Heading of the shot (None once it has arrived).</summary>
        public FSharpOption<double> rotation() =>
            OptionModule.Map(new ProjectileClosures.VecAngle(), OptionModule.Bind(new ProjectileClosures.GetVelocity(), core));

        /// <summary>Heading angle, as read by Adapters.ProjectileMotion (which knows this class as "Projectile").</summary>
        internal double heading => OptionModule.GetValue(rotation());

        public override Vec Pos
        {
            // After arrival there is no core, so Pos reads as the zero vector. Setting it does
            // nothing, since Map over None yields None.
            get => core == null ? Vec.Zero : core.Value.Pos;
            set => core = OptionModule.Map(new ProjectileClosures.SetPosition(value), core);
        }

        public override double Radius => 5.0;

        public override bool Dead => core == null;

        public override FSharpSet<Telnobex.DomainTypes.Tag> Tags => SetModule.Empty<Telnobex.DomainTypes.Tag>();

        public override Team Team => Team.Neutral;

        public override FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> Update(IContext ctx)
        {
            // The trail is spawned from the old core, before it is advanced. The random offset is
            // still drawn on every update, even after arrival.
            OptionModule.Iterate(new ProjectileClosures.SpawnTrail(this, ctx, ctx.Random.Float() - 0.5), core);
            var newCore = OptionModule.Bind(new ProjectileClosures.TimeoutProjectile(ctx.Dt), core);
            // Damage is yielded once, only on the update where the core goes from present to
            // absent. core still holds the old value here, so its target can be read.
            if (newCore == null && core != null)
                ctx.Yield(Telnobex.DomainTypes.Effect.NewDamage(core.Value.Target, damage));
            return new ProjectileClosures.AssignCore(this, newCore);
        }

        public override void Render(Presentation.Renderer renderer, Common.DomainTypes.Settings settings, Telnobex.DomainTypes.Selection selection)
        {
            // Draws nothing once the shot has arrived. Otherwise the square is 10 by 10 units
            // (twice Radius) at the core's visual position, turned by the heading, or by 0 when
            // there is none.
            if (core != null)
                renderer.sprites.Add(new Presentation.DomainTypes.Sprite(
                    Presentation.DomainTypes.SpriteTarget.NewWorld((BoundProjectileModule.visualPos(core.Value), Geometry.Vec.xy(Radius * 2.0))),
                    OptionModule.DefaultValue(0.0, rotation()),
                    Presentation.Color.projectile,
                    0.5f,
                    Presentation.DomainTypes.SpriteImage.WhiteSquare));
        }

        public override void Command(IContext ctx, Command command) { }

        public override void Damage(int amount) { }

        public override void OnDeath(IContext ctx) { }

        public override UnitUIInfo UIInfo =>
            new UnitUIInfo("Projectile", null, null, null, 1.0, 0.0, FSharpList<CommandButtonInfo<ActionInfo, Texture2D, Microsoft.Xna.Framework.Color, string, Texture2D, string, Common.DomainTypes.VecI, string>>.Empty);
    }
}
