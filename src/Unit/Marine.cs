/*
 * Wraps an immutable ranged-unit Core record in a mutable unit object that the world drives
 * through the IUnit members. Every state change (command, damage, position set, AI update) builds
 * a new Core through CoreModule functions or the Core constructor and stores it back in the core
 * field. Update works out the next core and its AI actions from the current state but applies them
 * only when the returned function is invoked. PosSetter is an F# function object passed to
 * CoreModule.mapBody to rebuild the flying body with only its position changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.Xna.Framework.Graphics;
using IUnit = Telnobex.DomainTypes.IUnit;
using IWorld = Telnobex.DomainTypes.IWorld;
using IContext = Telnobex.DomainTypes.IContext;
using Team = Telnobex.DomainTypes.Team;
using Tag = Telnobex.DomainTypes.Tag;
using Command = Telnobex.DomainTypes.Command;
using Selection = Telnobex.DomainTypes.Selection;
using UnitUIInfo = Telnobex.DomainTypes.UnitUIInfo;
using ActionInfo = Telnobex.DomainTypes.ActionInfo;
using Action = Telnobex.DomainTypes.Action;
using Core = Telnobex.Unit.Ranged.Core;
using CoreModule = Telnobex.Unit.Ranged.CoreModule;
using Vec = Telnobex.Geometry.DomainTypes.Vec;
using VecI = Telnobex.Common.DomainTypes.VecI;
using Settings = Telnobex.Common.DomainTypes.Settings;
using Renderer = Telnobex.Presentation.Renderer;
using SpriteTarget = Telnobex.Presentation.DomainTypes.SpriteTarget;
using SpriteImage = Telnobex.Presentation.DomainTypes.SpriteImage;
using FlyingBody = Telnobex.Behavior.DomainTypes.FlyingBody;

namespace Telnobex.Unit
{
    /// <summary>
    /// Marine API
    /// </summary>
    public static partial class Marine
    {
        [Serializable]
        public partial class Shell : IUnit
        {
            /// <summary>
            /// Kept for resource lookups and passed to CoreModule.update on every tick.
            /// </summary>
            internal IWorld world;

            internal Team team;

            internal Texture2D texture;
            internal Texture2D attackIcon;
            internal Texture2D stopIcon;
            internal Texture2D holdIcon;
            internal Texture2D buttonBackground;

            /// <summary>
            /// Holds all gameplay state (health, flight body, cooldowns, AI state); it is replaced
            /// as a whole rather than edited in place.
            /// </summary>
            internal Core core;

            /// <summary>
            /// Grows by appending the actions of each committed update while logging is enabled.
            /// </summary>
            internal List<Ranged.AI.Action> actionLog;

            public Shell(IWorld world, Vec pos, Team team)
            {
                this.world = world;
                this.team = team;
                texture = world.ResourceManager.Texture("Triangle");
                attackIcon = world.ResourceManager.Texture("UI/Attack");
                stopIcon = world.ResourceManager.Texture("UI/Stop");
                holdIcon = world.ResourceManager.Texture("UI/Hold");
                buttonBackground = world.ResourceManager.Texture("UI/Border");
                actionLog = new List<Ranged.AI.Action>();
                // Built after the textures; the shell passes itself as the unit reference so the
                // core can refer back to its owner.
                core = CoreModule.create(this, pos, team, world.ResourceManager.Texture("Particle"));
            }

            /// <inheritdoc/>
            public override bool Dead => core.healthPoints <= 0;

            /// <inheritdoc/>
            public override Vec Pos 
            {
                get => core.flightBody.PositionValue;
                // Changes only the position: mapBody applies PosSetter to the current flight body
                // and returns a new core around the result.
                set => core = CoreModule.mapBody(new PosSetter(value), core);
            }

            /// <inheritdoc/>
            public override double Radius => core.flightBody.RadiusValue;

            /// <inheritdoc/>
            public override FSharpSet<Telnobex.DomainTypes.Tag> Tags => SetModule.OfSeq(new List<Telnobex.DomainTypes.Tag>() { Telnobex.DomainTypes.Tag.Offensive });

            /// <inheritdoc/>
            public override void Command(IContext _ctx, Command command)
            {
                // The command is folded into a new core immediately, unlike Update, which defers
                // its change.
                core = CoreModule.command(command, core);
            }

            /// <inheritdoc/>
            public override FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> Update(IContext ctx)
            {
                (var newCore, var actions) = CoreModule.update(ctx, world, this.core);



                // Applying the result appends the logged actions, then swaps in the core computed
                // above. Invoking it twice would append the same actions twice and set the same
                // core again.
                return FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>.FromConverter((_) => 
                {
                    if (ctx.LoggingEnabled)
                    {
                        actionLog.AddRange(actions);
                    }
                    core = newCore;
                    // Null is how the F# unit value appears in C#.
                    return null;
                });
            }

            /// <inheritdoc/>
            public override void Render(Renderer renderer, Settings settings, Telnobex.DomainTypes.Selection selection)
            {
                // The sprite is drawn at twice the radius, so it spans the unit's diameter,
                // rotated to the body's heading.
                renderer.sprites.Add(
                    new Telnobex.Presentation.DomainTypes.Sprite(
                        SpriteTarget.NewWorld((this.core.flightBody.PositionValue, Geometry.Vec.xy(this.Radius * 2))),
                        this.core.flightBody.RotationAngle,
                        Unit.color(selection, this),
                        0.5f,
                        SpriteImage.NewTexture(texture)));
                // Integer truncation: a radius of 40 gives a 2×2 minimap mark, and any radius
                // below 16 gives size 0.
                int minimapSize = (int)(this.Radius / 16d);
                renderer.DrawMinimap(Telnobex.Environment.WorldMap.Detail.worldToMap(this.Pos), new VecI(minimapSize, minimapSize), 0.75f, Unit.color(selection, this));
                if (settings.logging)
                {
                    // Debug view of the flight body, drawn only when logging is on.
                    Behavior.FlyingBody.render(renderer, core.flightBody);
                }
            }

            /// <inheritdoc/>
            public override Team Team => team; 

            /// <inheritdoc/>
            public override void Damage(int amount)
            {
                // Copies every field except health. There is no clamping: a negative amount raises
                // health, and Dead turns true once health reaches 0 or below.
                core = new Core(core.unitRef, core.healthPoints - amount, core.flightBody, core.attackCooldown, core.particleCooldownState, core.particleTextureImage, core.aiStateMachine, core.teamAffiliation, core.actionQueue);
            }

            public double Rotation => core.flightBody.RotationAngle;

            /// <summary>
            /// Returns an F# list copy, so later appends to actionLog do not change a list already
            /// handed out.
            /// </summary>
            public FSharpList<Ranged.AI.Action> ActionLog => SeqModule.ToList(actionLog);

            /// <inheritdoc/>
            public override void OnDeath(IContext ctx)
            {
                // Each death particle is yielded to the context one by one, placed at the unit's
                // current position and tinted by team.
                Presentation.Particle.death(world.ResourceManager, ctx.Random, Pos, Radius, Unit.teamColor(this)).ToList().ForEach(_ => ctx.Yield(_));
            }

            /// <inheritdoc/>
            public override UnitUIInfo UIInfo
            {
                get
                {
                    // The health gauge is measured against a maximum of 100. The three command
                    // buttons sit in grid row 1 at columns 0, 1 and 2, and each shows its hotkey
                    // letter and a tooltip.
                    return new UnitUIInfo("Marine", FSharpOption<Gauge<int, int>>.Some(new Gauge<int, int>(core.healthPoints, 100)), null, texture, 1, core.flightBody.RotationAngle,
                    ListModule.OfSeq(new List<CommandButtonInfo<ActionInfo, Texture2D, Microsoft.Xna.Framework.Color, string, Texture2D, string, VecI, string>>()
                    {
                        new CommandButtonInfo<ActionInfo, Texture2D, Microsoft.Xna.Framework.Color, string, Texture2D, string, VecI, string>(ActionInfo.NewAimable(FSharpFunc<Vec, Action>.FromConverter(Action.NewAttackMove)), buttonBackground, Microsoft.Xna.Framework.Color.GreenYellow, "A", attackIcon, "ATK", new VecI(0, 1), "[A] Attack-move"),
                        new CommandButtonInfo<ActionInfo, Texture2D, Microsoft.Xna.Framework.Color, string, Texture2D, string, VecI, string>(ActionInfo.NewUniversal(Action.Stop), buttonBackground, Microsoft.Xna.Framework.Color.GreenYellow, "S", stopIcon, "STP", new VecI(1, 1), "[S] Stop"),
                        new CommandButtonInfo<ActionInfo, Texture2D, Microsoft.Xna.Framework.Color, string, Texture2D, string, VecI, string>(ActionInfo.NewUniversal(Action.Stop), buttonBackground, Microsoft.Xna.Framework.Color.GreenYellow, "H", holdIcon, "HLD", new VecI(2, 1), "[H] Hold Position"),
                    }));
                }
            }

        }

        [Serializable]
        internal sealed partial class PosSetter : FSharpFunc<FlyingBody, FlyingBody>
        {
            /// <summary>
            /// Position written into the rebuilt flying body.
            /// </summary>
            public Vec value;

            internal PosSetter(Vec value)
            {
                this.value = value;
            }

            /// <summary>
            /// Passes every FlyingBody field through unchanged except the position, which becomes
            /// value.
            /// </summary>
            public override FlyingBody Invoke(FlyingBody body) =>
                new FlyingBody(body.UnitRef, value, body.DestState, body.RotationAngle, body.PathPoints, body.MaxSpeedValue, body.SpeedValue, body.AccelerationValue, body.AngularSpeedValue, body.AngularAccelerationValue, body.RadiusValue, body.DesinkVelocityValue, body.FlyingState);
        }
    }
}
