/*
 * Runs a flying combat unit whose whole state lives in an immutable Core value, which each method
 * replaces instead of editing in place. The constructor loads textures, builds the core with its
 * flying body forced to radius 25, and only then sets initState, so every member's guard stops
 * failing. Update works out the next core from the context and world but hands back a function
 * that installs it later, so the step is computed against the current core and takes effect only
 * when that function is called. The small function objects below carry body edits, that commit,
 * particle forwarding and the attack-move action into F# APIs.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.Xna.Framework.Graphics;
using Telnobex.Presentation;
using static Telnobex.Unit.Ranged;
using static Telnobex.Common.DomainTypes;
using static Telnobex.Geometry.DomainTypes;
using static Telnobex.Presentation.DomainTypes;
using static Telnobex.DomainTypes;
using Action = Telnobex.DomainTypes.Action;
using Color = Microsoft.Xna.Framework.Color;

namespace Telnobex.Unit
{
    public static class Wraith
    {
        [Serializable]
        public class Shell : IUnit
        {
            internal IWorld world;
            internal Team team;
            internal Texture2D texture;
            internal Texture2D flightIndicator;
            internal Texture2D attackIcon;
            internal Texture2D buttonBorder;
            internal Texture2D stopIcon;
            internal Texture2D holdIcon;
            /// <summary>
            /// This is the current unit state. The Pos setter, Command, Damage and the CoreUpdater
            /// returned from Update each replace it wholesale.
            /// </summary>
            internal Core core;
            /// <summary>
            /// Stays 0 until the constructor's last step, so any member reached before then fails
            /// through FailInit, including a call made through the this reference handed to
            /// CoreModule.create.
            /// </summary>
            internal int initState;

            public Shell(IWorld world, Vec pos, Team team)
            {
                this.world = world;
                this.team = team;
                texture = world.ResourceManager.Texture("X-Wing");
                flightIndicator = world.ResourceManager.Texture("Flight-Indicator");
                attackIcon = world.ResourceManager.Texture("UI/Attack");
                buttonBorder = world.ResourceManager.Texture("UI/Border");
                stopIcon = world.ResourceManager.Texture("UI/Stop");
                holdIcon = world.ResourceManager.Texture("UI/Hold");
                // CoreModule.create receives this, the spawn position, the team and the particle
                // texture. mapBody then applies FlyingBodyRadiusMapper, which fixes the radius at
                // 25 and sets the flying flag to true.
                core = CoreModule.mapBody(new Wraith.FlyingBodyRadiusMapper(), CoreModule.create(this, pos, team, world.ResourceManager.Texture("Particle")));
                // Set last so the guards pass only once core has been assigned.
                initState = 1;
            }

            /// <summary>
            /// Counts as dead at zero or below, so damage that overshoots still counts; for example
            /// 10 health minus 30 gives -20, which is dead.
            /// </summary>
            public override bool Dead { get { if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit(); ; return core.healthPoints <= 0; } }
            /// <summary>
            /// The setter moves the body through PositionMapper, which keeps every other body field
            /// unchanged.
            /// </summary>
            public override Vec Pos { get { if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit(); ; return core.flightBody.PositionValue; } set { if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit(); ; core = CoreModule.mapBody(new Wraith.PositionMapper(value), core); } }
            public override double Radius { get { if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit(); ; return core.flightBody.RadiusValue; } }
            /// <summary>
            /// A new set holding Offensive and Flying is built on each read.
            /// </summary>
            public override FSharpSet<Telnobex.DomainTypes.Tag> Tags { get { if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit(); ; return new FSharpSet<Telnobex.DomainTypes.Tag>(FSharpList<Telnobex.DomainTypes.Tag>.Cons(Telnobex.DomainTypes.Tag.Offensive, FSharpList<Telnobex.DomainTypes.Tag>.Cons(Telnobex.DomainTypes.Tag.Flying, FSharpList<Telnobex.DomainTypes.Tag>.Empty))); } }

            public override void Command(IContext _ctx, Command command)
            {
                if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                // Command handling is delegated entirely to CoreModule; the context argument is
                // not used.
                core = CoreModule.command(command, core);
            }

            public override FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> Update(IContext ctx)
            {
                if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                // Only the first item of the update result is kept; the rest of the tuple is
                // dropped.
                var tuple = CoreModule.update(ctx, world, core);
                Core newCore = tuple.Item1;
                // core is not written here. The returned function assigns newCore when invoked, so
                // reads made before that still see the old state.
                return new Wraith.CoreUpdater(this, newCore);
            }

            public override void Render(Renderer renderer, Settings settings, Telnobex.DomainTypes.Selection selection)
            {
                if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                // Flight indicator sprite of size Vec.xy(12.5), shifted right by radius plus 12.5
                // (37.5 at radius 25), rotated by 45 degrees converted to radians, on layer 0.6.
                renderer.sprites.Add(new Sprite(SpriteTarget.NewWorld(new ValueTuple<Vec, Vec>(core.flightBody.PositionValue + Geometry.DomainTypes.vec(Radius + 12.5, 0.0), Geometry.Vec.xy(12.5))), 45.0 / 180.0 * global::Common.Pi, Unit.color(selection, this), 0.6f, SpriteImage.NewTexture(flightIndicator)));
                // Hull sprite spans the full diameter (50 at radius 25) and turns with the body's
                // rotation angle, on layer 0.55.
                renderer.sprites.Add(new Sprite(SpriteTarget.NewWorld(new ValueTuple<Vec, Vec>(core.flightBody.PositionValue, Geometry.Vec.xy(Radius * 2.0))), core.flightBody.RotationAngle, Unit.color(selection, this), 0.55f, SpriteImage.NewTexture(texture)));
                // Shadow: the same texture offset by (5, 5) on layer 0.54, tinted with Base03
                // where each channel, alpha included, is multiplied by 0.3 and truncated to a
                // byte.
                renderer.sprites.Add(new Sprite(SpriteTarget.NewWorld(new ValueTuple<Vec, Vec>(core.flightBody.PositionValue + Geometry.DomainTypes.vec(5.0, 5.0), Geometry.Vec.xy(Radius * 2.0))), core.flightBody.RotationAngle, new Color((byte)((uint)Presentation.Color.Solarized.Base03.R * 0.3), (byte)((uint)Presentation.Color.Solarized.Base03.G * 0.3), (byte)((uint)Presentation.Color.Solarized.Base03.B * 0.3), (byte)((uint)Presentation.Color.Solarized.Base03.A * 0.3)), 0.54f, SpriteImage.NewTexture(texture)));
                // The minimap marker is radius/16 truncated on each axis, so a radius-25 unit gets
                // a 1x1 marker and any radius under 16 gives 0x0.
                renderer.DrawMinimap(Telnobex.Environment.WorldMap.Detail.worldToMap(Pos), new VecI((int)(Radius / 16.0), (int)(Radius / 16.0)), 0.75f, Unit.color(selection, this));
                // The flight-body debug overlay is drawn only when logging is on.
                if (settings.logging) Behavior.FlyingBody.render(renderer, core.flightBody);
            }

            public override Team Team { get { if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit(); ; return team; } }

            public override void Damage(int amount)
            {
                if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                // Rebuilds core with health reduced by amount and no clamping, so health can go
                // below zero and a negative amount raises it.
                core = new Core(core.unitRef, core.healthPoints - amount, core.flightBody, core.attackCooldown, core.particleCooldownState, core.particleTextureImage, core.aiStateMachine, core.teamAffiliation, core.actionQueue);
            }

            public override void OnDeath(IContext ctx)
            {
                if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                // Builds death particles at the current position and radius in the team colour,
                // then passes each one to ctx.Yield through ParticleYielder.
                SeqModule.Iterate<Presentation.DomainTypes.Particle.Any>(new Wraith.ParticleYielder(ctx), Telnobex.Presentation.Particle.death(world.ResourceManager, ctx.Random, Pos, Radius, Unit.teamColor(this)));
            }

            public double Rotation { get { if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit(); ; return core.flightBody.RotationAngle; } }
            /// <summary>
            /// The health gauge uses 100 as its maximum. The three buttons sit on row 1 in columns
            /// 0, 1 and 2; attack move is aimable and turns the picked point into an action through
            /// AttackMoveFactory.
            /// </summary>
            public override UnitUIInfo UIInfo { get { if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit(); ; return new UnitUIInfo("Wraith", FSharpOption<Gauge<int, int>>.Some(new Gauge<int, int>(core.healthPoints, 100)), null, texture, 1.1, core.flightBody.RotationAngle, FSharpList<CommandButtonInfo<ActionInfo, Texture2D, Color, string, Texture2D, string, VecI, string>>.Cons(new CommandButtonInfo<ActionInfo, Texture2D, Color, string, Texture2D, string, VecI, string>(ActionInfo.NewAimable(new Wraith.AttackMoveFactory()), buttonBorder, Color.GreenYellow, "A", attackIcon, "ATK", new VecI(0, 1), "[A] Attack Move"), FSharpList<CommandButtonInfo<ActionInfo, Texture2D, Color, string, Texture2D, string, VecI, string>>.Cons(new CommandButtonInfo<ActionInfo, Texture2D, Color, string, Texture2D, string, VecI, string>(ActionInfo.NewUniversal(Action.Stop), buttonBorder, Color.GreenYellow, "S", stopIcon, "STP", new VecI(1, 1), "[S] Stop"), FSharpList<CommandButtonInfo<ActionInfo, Texture2D, Color, string, Texture2D, string, VecI, string>>.Cons(new CommandButtonInfo<ActionInfo, Texture2D, Color, string, Texture2D, string, VecI, string>(ActionInfo.NewUniversal(Action.Stop), buttonBorder, Color.GreenYellow, "H", holdIcon, "HLD", new VecI(2, 1), "[H] Hold Position"), FSharpList<CommandButtonInfo<ActionInfo, Texture2D, Color, string, Texture2D, string, VecI, string>>.Empty)))); } }
        }
        /// <summary>
        /// Copies a flying body with the radius fixed at 25 and the last flag set to true, keeping
        /// every other field.
        /// </summary>
        [Serializable]
        internal sealed class FlyingBodyRadiusMapper : FSharpFunc<Telnobex.Behavior.DomainTypes.FlyingBody, Telnobex.Behavior.DomainTypes.FlyingBody>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal FlyingBodyRadiusMapper() { }
            public override Telnobex.Behavior.DomainTypes.FlyingBody Invoke(Telnobex.Behavior.DomainTypes.FlyingBody body)
            {
                return new Telnobex.Behavior.DomainTypes.FlyingBody(body.UnitRef, body.PositionValue, body.DestState, body.RotationAngle, body.PathPoints, body.MaxSpeedValue, body.SpeedValue, body.AccelerationValue, body.AngularSpeedValue, body.AngularAccelerationValue, 25.0, body.DesinkVelocityValue, true);
            }
        }
        /// <summary>
        /// Copies a body with only its position replaced by the captured value.
        /// </summary>
        [Serializable]
        internal sealed class PositionMapper : FSharpFunc<Telnobex.Behavior.DomainTypes.FlyingBody, Telnobex.Behavior.DomainTypes.FlyingBody>
        {
            public Vec value;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal PositionMapper(Vec value) { this.value = value; }
            public override Telnobex.Behavior.DomainTypes.FlyingBody Invoke(Telnobex.Behavior.DomainTypes.FlyingBody body)
            {
                return new Telnobex.Behavior.DomainTypes.FlyingBody(body.UnitRef, value, body.DestState, body.RotationAngle, body.PathPoints, body.MaxSpeedValue, body.SpeedValue, body.AccelerationValue, body.AngularSpeedValue, body.AngularAccelerationValue, body.RadiusValue, body.DesinkVelocityValue, body.FlyingState);
            }
        }
        /// <summary>
        /// This is the deferred commit returned by Update; invoking it overwrites the shell's core
        /// with the captured result. Any Damage or Command applied between Update and the
        /// invocation is therefore discarded.
        /// </summary>
        [Serializable]
        internal sealed class CoreUpdater : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            public Wraith.Shell @this;
            public Core newCore;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal CoreUpdater(Wraith.Shell @this, Core newCore) { this.@this = @this; this.newCore = newCore; }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                @this.core = newCore;
                return null;
            }
        }
        /// <summary>
        /// Lets SeqModule.Iterate pass each death particle to the captured context.
        /// </summary>
        [Serializable]
        internal sealed class ParticleYielder : FSharpFunc<Presentation.DomainTypes.Particle.Any, Microsoft.FSharp.Core.Unit>
        {
            public IContext ctx;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ParticleYielder(IContext ctx) { this.ctx = ctx; }
            public override Microsoft.FSharp.Core.Unit Invoke(Presentation.DomainTypes.Particle.Any arg00)
            {
                ctx.Yield(arg00);
                return null;
            }
        }
        /// <summary>
        /// Turns an aimed world point into an AttackMove action for the attack button.
        /// </summary>
        [Serializable]
        internal sealed class AttackMoveFactory : FSharpFunc<Vec, Action>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal AttackMoveFactory() { }
            public override Action Invoke(Vec arg0)
            {
                return Action.NewAttackMove(arg0);
            }
        }
    }
}
