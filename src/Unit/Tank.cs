/*
 * Implements a tank unit that switches between a mobile mode and a planted siege mode, with a
 * timed transition in each direction. Shell is the IUnit the world talks to. It keeps one
 * immutable Tank.DomainTypes.Core in a mutable field and swaps it for the results of the static
 * functions in Tank.Core, which branch on the four Mode cases. Player commands go through
 * Core.command and Core.perform, while each tick's AI output goes through Core.update and
 * Core.apply. Tank.SiegeMode.update picks and fires at the nearest enemy ground unit while sieged.
 * Shell.Update only computes the next Core; it is stored when the caller invokes the returned
 * UpdateContinuation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Xna.Framework.Graphics;

namespace Telnobex.Unit
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Tank
    {
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public partial class Shell : Telnobex.DomainTypes.IUnit
        {
            /// <summary>
            /// World the tank was created in. Update passes it to every Core.update call, and
            /// OnDeath uses its ResourceManager to build the death particles.
            /// </summary>
            internal Telnobex.DomainTypes.IWorld world;

            /// <summary>
            /// Team given at construction. It is read back unchanged by the Team property and,
            /// through Unit.teamColor, by OnDeath.
            /// </summary>
            internal Telnobex.DomainTypes.Team team;

            /// <summary>
            /// Each texture field is fetched once, by name, in the constructor from
            /// world.ResourceManager. Render and UIInfo only read these fields. This one is the
            /// mobile-mode sprite, also used as the unsiege button icon and the portrait outside
            /// siege.
            /// </summary>
            internal Texture2D texture;

            /// <summary>
            /// Marker sprite drawn over the last target in Render; it is turned by targetRotation
            /// so it appears to spin.
            /// </summary>
            internal Texture2D targetTexture;

            /// <summary>
            /// Sprite for the Sieged and Unsieging modes, the portrait in those modes, and the icon
            /// of the siege button.
            /// </summary>
            internal Texture2D siegedTexture;

            /// <summary>
            /// Icons for the attack, stop and hold buttons, and the shared button background; all
            /// are used only by UIInfo.
            /// </summary>
            internal Texture2D attackIcon;

            internal Texture2D stopIcon;

            internal Texture2D holdIcon;

            internal Texture2D buttonBackground;

            /// <summary>
            /// Whole game state of the tank: mode, queued player actions and last target. No code
            /// here mutates a Core. Each change replaces this field with a new instance: Command
            /// does it at once, while Update defers it to UpdateContinuation.Invoke.
            /// </summary>
            internal Tank.DomainTypes.Core core;

            /// <summary>
            /// Angle of the target marker only, separate from the tank's own facing. Each
            /// continuation run adds 1.5 times ctx.Dt to it, and nothing wraps it, so it grows
            /// without bound.
            /// </summary>
            internal double targetRotation;

            /// <summary>
            /// Starts at 100 and changes only in Damage, which never clamps it. It can therefore go
            /// below zero or, with a negative amount, above 100.
            /// </summary>
            internal int health;

            /// <summary>
            /// Set to 1 as the very last constructor step. Each member checks it and calls FailInit
            /// while it is still below 1, so no member may be used from inside the constructor
            /// before that assignment.
            /// </summary>
            internal int initState;

            /// <summary>
            /// Loads the seven textures, builds an Unsieged core at pos facing angle 0.0 through
            /// Core.create, and sets health to 100. initState is assigned last, so the guards in
            /// the other members only pass once every field is set.
            /// </summary>
            public Shell(Telnobex.DomainTypes.IWorld world, Telnobex.Geometry.DomainTypes.Vec pos, Telnobex.DomainTypes.Team team)
            {
                this.world = world;
                this.team = team;
                texture = world.ResourceManager.Texture("Tank");
                targetTexture = world.ResourceManager.Texture("Target");
                siegedTexture = world.ResourceManager.Texture("Tank-Sieged");
                attackIcon = world.ResourceManager.Texture("UI/Attack");
                stopIcon = world.ResourceManager.Texture("UI/Stop");
                holdIcon = world.ResourceManager.Texture("UI/Hold");
                buttonBackground = world.ResourceManager.Texture("UI/Border");
                // Core.create stores this shell as the unit reference inside the new FlyingBody,
                // so the body and the shell refer to each other from the start.
                core = Tank.Core.create(this, pos, 0.0);
                health = 100;
                initState = 1;
            }

            /// <summary>
            /// Reports death only; it triggers nothing itself. With health 100, a hit of 150 leaves
            /// -50 and Dead becomes true.
            /// </summary>
            public override bool Dead
            {
                get
                {
                    if (initState < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }

                    // The boundary is inclusive: exactly 0 health counts as dead.
                    return health <= 0;
                }
            }

            /// <summary>
            /// Reads and writes the position through Core.Position and Core.setPos. These take it
            /// from the FlyingBody while Unsieged or Sieging, and from the SiegeMode while Sieged
            /// or Unsieging.
            /// </summary>
            public override Telnobex.Geometry.DomainTypes.Vec Pos
            {
                get
                {
                    if (initState < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }

                    return Tank.Core.Position(core);
                }
                set
                {
                    if (initState < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }

                    // setPos rebuilds only the mode with the new position. The queue, last target,
                    // destination and speed of a moving body all carry over unchanged.
                    core = Tank.Core.setPos(value, core);
                }
            }

            /// <summary>
            /// Fixed at 20.0 in every mode. This matches the radius Core.create gives the
            /// FlyingBody. Render scales it up for the sprite and divides it for the minimap
            /// marker.
            /// </summary>
            public override double Radius
            {
                get
                {
                    if (initState < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }

                    return 20.0;
                }
            }

            /// <summary>
            /// Builds a new one-element set on every read. The set holds only Tag.Offensive, with
            /// no Flying tag, so the ground-only filters in SiegeMode.update and AI.Config accept
            /// this unit as a target when it is an enemy.
            /// </summary>
            public override FSharpSet<Telnobex.DomainTypes.Tag> Tags
            {
                get
                {
                    if (initState < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }

                    return new FSharpSet<Telnobex.DomainTypes.Tag>(
                        FSharpList<Telnobex.DomainTypes.Tag>.Cons(
                            Telnobex.DomainTypes.Tag.Offensive,
                            FSharpList<Telnobex.DomainTypes.Tag>.Empty
                        )
                    );
                }
            }

            /// <summary>
            /// The context argument is not used. The command is folded into core right away through
            /// Core.command, so it is visible to the next Update with no continuation needed.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 1 })]
            public override void Command(Telnobex.DomainTypes.IContext _ctx, Telnobex.DomainTypes.Command command)
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }

                core = Tank.Core.command(command, core);
            }

            /// <summary>
            /// Computes the next core from the current one through Core.update, which can already
            /// yield effects to ctx, but leaves core as it is. The caller must invoke the returned
            /// function to store the result and spin the target marker. If two results from the
            /// same old core are both invoked, the one invoked last wins.
            /// </summary>
            public override FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> Update(Telnobex.DomainTypes.IContext ctx)
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }

                // newCore is captured by value in the continuation, so later changes to core made
                // before invoking it, for example by Command, are overwritten when it runs.
                Tank.DomainTypes.Core newCore = Tank.Core.update(ctx, world, this, core);
                return new Tank.UpdateContinuation(this, ctx, newCore);
            }

            /// <summary>
            /// Adds the tank sprite, a minimap marker and, for a living last target, a dimmed line
            /// plus a target marker to the renderer, then adds the mode overlay from Core.render.
            /// Sprites and paths go into the renderer's lists; the minimap goes through
            /// DrawMinimap.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
            public override void Render(Telnobex.Presentation.Renderer renderer, Telnobex.Common.DomainTypes.Settings settings, Telnobex.DomainTypes.Selection selection)
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }

                var sprites = renderer.sprites;
                var pos = Tank.Core.Position(core);

                double radius;

                // The sprite size depends on the mode. With Radius 20.0 it is 40 while Unsieged or
                // Sieging and 60 while Sieged or Unsieging. The default branch only covers tags
                // outside the four Mode cases.
                switch (core.Mode.Tag)
                {
                    case 0:
                    case 1:
                        radius = ((Telnobex.DomainTypes.IUnit)this).Radius * 2.0;
                        break;

                    case 2:
                    case 3:
                        radius = ((Telnobex.DomainTypes.IUnit)this).Radius * 3.0;
                        break;

                    default:
                        radius = ((Telnobex.DomainTypes.IUnit)this).Radius * 2.0;
                        break;
                }

                // The texture follows the same split as the size. Sieging keeps the mobile look
                // until it becomes Sieged, and Unsieging keeps the siege look until it is Unsieged
                // again. The sprite is rotated by the mode's facing angle from Core.rotation.
                sprites.Add(
                    new Telnobex.Presentation.DomainTypes.Sprite(
                        Telnobex.Presentation.DomainTypes.SpriteTarget.NewWorld((pos, Telnobex.Geometry.Vec.xy(radius))),
                        Tank.Core.rotation(core),
                        Unit.color(selection, this),
                        0.5f,
                        Telnobex.Presentation.DomainTypes.SpriteImage.NewTexture((core.Mode.IsSieged || core.Mode.IsUnsieging) ? siegedTexture : this.texture)
                    )
                );

                // Truncating cast: 20.0 / 16.0 = 1.25 becomes 1, so the minimap marker is a 1 by 1
                // VecI. Any radius below 16 would give 0.
                int minimapSize = (int)(((Telnobex.DomainTypes.IUnit)this).Radius / 16.0);
                // The position is converted from world coordinates with WorldMap.Detail.worldToMap
                // before it is handed to the minimap.
                renderer.DrawMinimap(Telnobex.Environment.WorldMap.Detail.worldToMap(((Telnobex.DomainTypes.IUnit)this).Pos), new Telnobex.Common.DomainTypes.VecI(minimapSize, minimapSize), 0.75f, Unit.color(selection, this));
                // LastTarget is an F# option, where null means None. It is set by an Attack in
                // Core.apply or by the siege scan in Core.update.
                FSharpOption<Telnobex.DomainTypes.IUnit> lastTarget = core.LastTarget;
                if (lastTarget != null)
                {
                    Telnobex.DomainTypes.IUnit target = lastTarget.Value;
                    // A target that has died is skipped here but not cleared from LastTarget. The
                    // Sieged update replaces it on its next scan.
                    if (!target.Dead)
                    {
                        // Each channel, alpha included, is multiplied by 0.25 and truncated to a
                        // byte. A channel of 200 becomes 50, so the line is a faint version of the
                        // projectile colour.
                        Microsoft.Xna.Framework.Color projectileColor = Telnobex.Presentation.Color.projectile;
                        // The path's point list runs from the target's position to the tank's
                        // position, in that order.
                        Telnobex.Presentation.DomainTypes.Path path = new Telnobex.Presentation.DomainTypes.Path(
                            new Microsoft.Xna.Framework.Color(
                                (byte)((uint)projectileColor.R * 0.25),
                                (byte)((uint)projectileColor.G * 0.25),
                                (byte)((uint)projectileColor.B * 0.25),
                                (byte)((uint)projectileColor.A * 0.25)),
                            FSharpList<Telnobex.Geometry.DomainTypes.Vec>.Cons(
                                target.Pos,
                                FSharpList<Telnobex.Geometry.DomainTypes.Vec>.Cons(
                                    ((Telnobex.DomainTypes.IUnit)this).Pos,
                                    FSharpList<Telnobex.Geometry.DomainTypes.Vec>.Empty
                                )
                            ),
                            0.5f
                        );

                        // The line and marker are only added while the target is alive; a dead
                        // target leaves no trace in the frame.
                        renderer.paths.Add(path);
                        // The target marker is a 10 by 10 world sprite at the target's position,
                        // drawn in the full projectile colour and turned by targetRotation.
                        renderer.sprites.Add(new Telnobex.Presentation.DomainTypes.Sprite(Telnobex.Presentation.DomainTypes.SpriteTarget.NewWorld((target.Pos, Telnobex.Geometry.Vec.xy(10.0))), targetRotation, Telnobex.Presentation.Color.projectile, 0.5f, Telnobex.Presentation.DomainTypes.SpriteImage.NewTexture(targetTexture)));
                    }
                }

                // The mode overlay is drawn last. It is a progress bar while Sieging or Unsieging,
                // and the body's debug drawing while Unsieged with logging on.
                Tank.Core.render(renderer, settings, core);
            }

            public override Telnobex.DomainTypes.Team Team
            {
                get
                {
                    if (initState < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }

                    return team;
                }
            }

            /// <summary>
            /// Subtracts amount with no clamping and no death handling. An amount of zero changes
            /// nothing, and a negative amount raises health, even past 100. This method does not
            /// call OnDeath; Dead only reports the state.
            /// </summary>
            public override void Damage(int amount)
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }

                health -= amount;
            }

            /// <summary>
            /// Builds the death particle sequence for this position, radius and team colour, and
            /// enumerates it once. Each particle is handed to ctx.Yield through ParticleYielder.
            /// </summary>
            public override void OnDeath(Telnobex.DomainTypes.IContext ctx)
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }

                SeqModule.Iterate<Telnobex.Presentation.DomainTypes.Particle.Any>(new Tank.ParticleYielder(ctx), Telnobex.Presentation.Particle.death(world.ResourceManager, ctx.Random, ((Telnobex.DomainTypes.IUnit)this).Pos, ((Telnobex.DomainTypes.IUnit)this).Radius, Unit.teamColor(this)));
            }

            /// <summary>
            /// Public member that is not part of the IUnit overrides. It exposes the mode's facing
            /// angle, which Render and UIInfo read straight from Core.rotation.
            /// </summary>
            public double Rotation
            {
                get
                {
                    if (initState < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }

                    return Tank.Core.rotation(core);
                }
            }

            /// <summary>
            /// Builds a new UnitUIInfo on every read. It holds the name, a health gauge out of 100,
            /// no build queue, a mode-dependent portrait with its rotation, and five command
            /// buttons.
            /// </summary>
            public override Telnobex.DomainTypes.UnitUIInfo UIInfo
            {
                get
                {
                    if (initState < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }

                    string name = "Tank";
                    // The gauge passes current health against a maximum of 100 as they are, so
                    // after overkill it receives a negative value.
                    FSharpOption<global::Gauge<int, int>> healthGauge = FSharpOption<global::Gauge<int, int>>.Some(new global::Gauge<int, int>(health, 100));
                    FSharpOption<global::BuildQueueGauge<double, double, FSharpList<Telnobex.DomainTypes.BuildQueueTask>>> buildQueue = null;
                    Texture2D portrait;
                    // The portrait uses the sieged texture for Sieged and Unsieging only, the same
                    // split that Render uses for the sprite.
                    switch (core.Mode.Tag)
                    {
                        case 2:
                        case 3:
                            portrait = siegedTexture;
                            break;

                        default:
                            portrait = texture;
                            break;
                    }

                    double portraitScale = 1.0;
                    // The portrait is turned to the tank's current facing, so it follows the siege
                    // rotation while planted.
                    double rotation = Tank.Core.rotation(core);
                    // gridPos and icon are reassigned before each button is built, and each button
                    // gets the values current at its construction. The layout is siege (0,0),
                    // unsiege (1,0), attack (0,1), stop (1,1) and hold (2,1).
                    Telnobex.Common.DomainTypes.VecI gridPos = new Telnobex.Common.DomainTypes.VecI(0, 0);
                    Texture2D icon = siegedTexture;
                    // Siege button with hotkey Q and the sieged texture as icon. The action it
                    // sends ends up in Core.perform. There a siege request only has an effect from
                    // Unsieged, and an unsiege request only from Sieged.
                    global::CommandButtonInfo<Telnobex.DomainTypes.ActionInfo, Texture2D, Microsoft.Xna.Framework.Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string> siegeButton =
                        new global::CommandButtonInfo<Telnobex.DomainTypes.ActionInfo, Texture2D, Microsoft.Xna.Framework.Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>(
                            Telnobex.DomainTypes.ActionInfo.NewKindwise(Telnobex.DomainTypes.Action.Ability1),
                            buttonBackground,
                            Microsoft.Xna.Framework.Color.Cyan,
                            "Q",
                            icon,
                            "SG",
                            gridPos,
                            "[Q] Siege Mode\nMake the tank unable to move, but greatly increase damage\nand range."
                        );

                    gridPos = new Telnobex.Common.DomainTypes.VecI(1, 0);
                    icon = this.texture;
                    // Unsiege button with hotkey W, using the mobile texture as its icon.
                    global::CommandButtonInfo<Telnobex.DomainTypes.ActionInfo, Texture2D, Microsoft.Xna.Framework.Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string> unsiegeButton =
                        new global::CommandButtonInfo<Telnobex.DomainTypes.ActionInfo, Texture2D, Microsoft.Xna.Framework.Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>(
                            Telnobex.DomainTypes.ActionInfo.NewKindwise(Telnobex.DomainTypes.Action.Ability2),
                            buttonBackground,
                            Microsoft.Xna.Framework.Color.Cyan,
                            "W",
                            icon,
                            "USG",
                            gridPos,
                            "[W] Unsiege\nMake the tank able to move, but decrease damage and range."
                        );

                    gridPos = new Telnobex.Common.DomainTypes.VecI(0, 1);
                    icon = attackIcon;
                    // Aimable button: the AttackMoveAction closure turns the chosen point into
                    // Action.AttackMove. While Unsieged, Core.perform turns that into an
                    // attack-move AI state toward the point.
                    global::CommandButtonInfo<Telnobex.DomainTypes.ActionInfo, Texture2D, Microsoft.Xna.Framework.Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string> attackButton =
                        new global::CommandButtonInfo<Telnobex.DomainTypes.ActionInfo, Texture2D, Microsoft.Xna.Framework.Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>(
                            Telnobex.DomainTypes.ActionInfo.NewAimable(new Tank.AttackMoveAction()),
                            buttonBackground,
                            Microsoft.Xna.Framework.Color.GreenYellow,
                            "A",
                            icon,
                            "ATK",
                            gridPos,
                            "[A] Attack Move"
                        );

                    gridPos = new Telnobex.Common.DomainTypes.VecI(1, 1);
                    icon = stopIcon;
                    // Stop button with hotkey S and the stop icon.
                    global::CommandButtonInfo<Telnobex.DomainTypes.ActionInfo, Texture2D, Microsoft.Xna.Framework.Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string> stopButton =
                        new global::CommandButtonInfo<Telnobex.DomainTypes.ActionInfo, Texture2D, Microsoft.Xna.Framework.Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>(
                            Telnobex.DomainTypes.ActionInfo.NewUniversal(Telnobex.DomainTypes.Action.Stop),
                            buttonBackground,
                            Microsoft.Xna.Framework.Color.GreenYellow,
                            "S",
                            icon,
                            "STP",
                            gridPos,
                            "[S] Stop"
                        );

                    // These are the cell and icon of the hold button, which is built inline in the
                    // list below.
                    gridPos = new Telnobex.Common.DomainTypes.VecI(2, 1);
                    icon = holdIcon;

                    // The buttons are listed as siege, unsiege, attack, stop, hold. List order is
                    // independent of the grid positions given to each button.
                    return new Telnobex.DomainTypes.UnitUIInfo(
                        name,
                        healthGauge,
                        buildQueue,
                        portrait,
                        portraitScale,
                        rotation,
                        FSharpList<global::CommandButtonInfo<Telnobex.DomainTypes.ActionInfo, Texture2D, Microsoft.Xna.Framework.Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>>.Cons(
                            siegeButton,
                            FSharpList<global::CommandButtonInfo<Telnobex.DomainTypes.ActionInfo, Texture2D, Microsoft.Xna.Framework.Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>>.Cons(
                                unsiegeButton,
                                FSharpList<global::CommandButtonInfo<Telnobex.DomainTypes.ActionInfo, Texture2D, Microsoft.Xna.Framework.Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>>.Cons(
                                    attackButton,
                                    FSharpList<global::CommandButtonInfo<Telnobex.DomainTypes.ActionInfo, Texture2D, Microsoft.Xna.Framework.Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>>.Cons(
                                        stopButton,
                                        FSharpList<global::CommandButtonInfo<Telnobex.DomainTypes.ActionInfo, Texture2D, Microsoft.Xna.Framework.Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>>.Cons(
                                            new global::CommandButtonInfo<Telnobex.DomainTypes.ActionInfo, Texture2D, Microsoft.Xna.Framework.Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>(
                                                Telnobex.DomainTypes.ActionInfo.NewUniversal(Telnobex.DomainTypes.Action.Stop),
                                                buttonBackground,
                                                Microsoft.Xna.Framework.Color.GreenYellow,
                                                "H",
                                                icon,
                                                "HLD",
                                                gridPos,
                                                "[H] Hold Position"
                                            ),
                                            FSharpList<global::CommandButtonInfo<Telnobex.DomainTypes.ActionInfo, Texture2D, Microsoft.Xna.Framework.Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>>.Empty
                                        )
                                    )
                                )
                            )
                        )
                    );
                }
            }
        }

        [Serializable]
        internal sealed partial class UpdateContinuation : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// Captures the shell, the tick's context and the core that Shell.Update computed, so
            /// the change can be applied later.
            /// </summary>
            public Tank.Shell @this;

            public Telnobex.DomainTypes.IContext ctx;

            public Tank.DomainTypes.Core newCore;

            [DebuggerNonUserCode]
            internal UpdateContinuation(Tank.Shell @this, Telnobex.DomainTypes.IContext ctx, Tank.DomainTypes.Core newCore)
            {
                this.@this = @this;
                this.ctx = ctx;
                this.newCore = newCore;
            }

            /// <summary>
            /// Commits the deferred update by storing newCore on the shell. It also advances
            /// targetRotation by 1.5 times ctx.Dt, for example 0.024 for a dt of 0.016. Returns
            /// null, which is how F# unit is represented.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                @this.core = newCore;
                @this.targetRotation += 1.5 * ctx.Dt;
                return null;
            }
        }

        /// <summary>
        /// Closure that OnDeath gives to SeqModule.Iterate; it forwards each death particle to
        /// ctx.Yield.
        /// </summary>
        [Serializable]
        internal sealed class ParticleYielder : FSharpFunc<Telnobex.Presentation.DomainTypes.Particle.Any, Microsoft.FSharp.Core.Unit>
        {
            public Telnobex.DomainTypes.IContext ctx;

            [DebuggerNonUserCode]
            internal ParticleYielder(Telnobex.DomainTypes.IContext ctx)
            {
                this.ctx = ctx;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(Telnobex.Presentation.DomainTypes.Particle.Any arg00)
            {
                ctx.Yield(arg00);
                return null;
            }
        }

        /// <summary>
        /// Turns the point chosen for the aimable attack button into Telnobex Action.AttackMove. It
        /// captures nothing.
        /// </summary>
        [Serializable]
        internal sealed class AttackMoveAction : FSharpFunc<Telnobex.Geometry.DomainTypes.Vec, Telnobex.DomainTypes.Action>
        {
            [DebuggerNonUserCode]
            internal AttackMoveAction()
            {
            }

            public override Telnobex.DomainTypes.Action Invoke(Telnobex.Geometry.DomainTypes.Vec arg0)
            {
                return Telnobex.DomainTypes.Action.NewAttackMove(arg0);
            }
        }

        [CompilationMapping(SourceConstructFlags.Module)]
        public static partial class Core
        {
            /// <summary>
            /// Applies one Telnobex action to the current mode and keeps the queue and last target
            /// unchanged. Only Unsieged and Sieged react. Sieging and Unsieging fall to the default
            /// branch, so any action that arrives during a transition is dropped.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 1 })]
            public static Tank.DomainTypes.Core perform(Telnobex.DomainTypes.Action action, Tank.DomainTypes.Core core)
            {
                Tank.DomainTypes.Mode mode = core.Mode;
                Tank.DomainTypes.Mode newMode;
                switch (mode.Tag)
                {
                    case 0:
                        {
                            var unsieged = (Tank.DomainTypes.Mode.Unsieged)mode;
                            var cooldown = unsieged.item3;
                            var body = unsieged.item1;
                            // In Unsieged, the tag of the action decides the result. Tag 0 is Move
                            // and tag 6 is AttackMove, as the casts show. Tag 1 stops the body and
                            // resets the AI to seekPassively, tag 2 starts sieging through
                            // Mode.siege, and any other tag keeps the mode. The attack cooldown
                            // carries over in every branch.
                            switch (action.Tag)
                            {
                                case 0:
                                    {
                                        var target = ((Telnobex.DomainTypes.Action.Move)action).item;
                                        // Move leaves the body as it is and swaps the AI state for
                                        // AI.move toward target, built with AI.config. Any GoTo
                                        // actions that state emits are later handled by apply to
                                        // steer the body.
                                        newMode = Tank.DomainTypes.Mode.NewUnsieged(body, Telnobex.Unit.AI.move<Tank.DomainTypes.Action, Microsoft.FSharp.Core.Unit, Telnobex.Unit.AI.IContext>(target).Invoke((Telnobex.Unit.AI.IAttackMoveConfig<Tank.DomainTypes.Action>)Tank.AI.config), cooldown);
                                        break;
                                    }

                                case 1:
                                    // The body is stopped and the AI goes back to seekPassively,
                                    // dropping any move or attack-move goal.
                                    newMode = Tank.DomainTypes.Mode.NewUnsieged(Telnobex.Behavior.FlyingBody.stop(body), Tank.AI.seekPassively, cooldown);
                                    break;

                                case 2:
                                    newMode = Tank.Mode.siege(core.Mode);
                                    break;

                                case 6:
                                    {
                                        var target = ((Telnobex.DomainTypes.Action.AttackMove)action).item;
                                        // AttackMove works like Move but builds the state with
                                        // AI.attackMove toward target, which can emit Attack
                                        // actions as well as GoTo.
                                        newMode = Tank.DomainTypes.Mode.NewUnsieged(body, Telnobex.Unit.AI.attackMove<Tank.DomainTypes.Action, Telnobex.Unit.AI.IContext>(target).Invoke((Telnobex.Unit.AI.IAttackMoveConfig<Tank.DomainTypes.Action>)Tank.AI.config), cooldown);
                                        break;
                                    }

                                default:
                                    newMode = core.Mode;
                                    break;
                            }

                            break;
                        }

                    case 2:
                        {
                            var siegeMode = ((Tank.DomainTypes.Mode.Sieged)mode).item;
                            // Sieged only reacts to tag 3, which starts Unsieging through
                            // Mode.unsiege. Any other action rebuilds an equal Sieged mode around
                            // the same SiegeMode.
                            newMode = (action.Tag == 3) ? Tank.Mode.unsiege(core.Mode) : Tank.DomainTypes.Mode.NewSieged(siegeMode);
                            break;
                        }

                    default:
                        newMode = mode;
                        break;
                }

                // The queue is passed through untouched here. command clears it for direct
                // actions, and apply replaces it with the tail after taking a queued action.
                return new Tank.DomainTypes.Core(newMode, core.Queue, core.LastTarget);
            }

            /// <summary>
            /// A Queue command appends its action to the end of core.Queue without running it; for
            /// example, queue [A] plus B gives [A; B]. Any other command is treated as Perform: it
            /// runs at once through perform and empties the queue. A command of any other type
            /// would throw InvalidCastException at the cast.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 1 })]
            public static Tank.DomainTypes.Core command(Telnobex.DomainTypes.Command command, Tank.DomainTypes.Core core)
            {
                if (!(command is Telnobex.DomainTypes.Command.Queue queue))
                {
                    var action = ((Telnobex.DomainTypes.Command.Perform)command).item;
                    var performed = Tank.Core.perform(action, core);

                    // The mode and last target come from perform's result, but the queue is
                    // replaced with the empty list, dropping anything queued before.
                    return new Tank.DomainTypes.Core(performed.Mode, FSharpList<Telnobex.DomainTypes.Action>.Empty, performed.LastTarget);
                }

                var queued = queue.item;

                // op_Append copies core.Queue to add one action at its end, so each queued command
                // costs time linear in the current queue length.
                return new Tank.DomainTypes.Core(core.Mode, Operators.op_Append(core.Queue, FSharpList<Telnobex.DomainTypes.Action>.Cons(queued, FSharpList<Telnobex.DomainTypes.Action>.Empty)), core.LastTarget);
            }

            /// <summary>
            /// Applies one Tank action produced by the AI during an Unsieged update. Attack fires
            /// through the attack cooldown and GoTo steers the body; both only have an effect while
            /// Unsieged. The remaining case, Consume, takes the next queued Telnobex action and
            /// performs it.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
            public static Tank.DomainTypes.Core apply(Telnobex.DomainTypes.IContext ctx, Telnobex.DomainTypes.IWorld world, Tank.DomainTypes.Action action, Tank.DomainTypes.Core core)
            {
                if (action is Tank.DomainTypes.Action.Attack attack)
                {
                    var target = attack.item;
                    Tank.DomainTypes.Mode mode = core.Mode;
                    // Outside Unsieged an Attack is ignored, and the same core is returned.
                    if (mode.Tag == 0)
                    {
                        var unsieged = (Tank.DomainTypes.Mode.Unsieged)mode;
                        var cooldown = unsieged.item3;
                        var body = unsieged.item1;
                        var model = unsieged.item2;
                        // trigger receives a factory that captures this body and target, and
                        // returns the next cooldown together with an optional effect. Because the
                        // factory captures body, a projectile starts from the body's position
                        // after this tick's movement.
                        Tuple<Telnobex.Behavior.CooldownCore, FSharpOption<Telnobex.DomainTypes.Effect>> triggered = Telnobex.Behavior.CooldownCoreModule.trigger<Telnobex.DomainTypes.Effect>(new Tank.Core.SpawnProjectileFactory(ctx, world, target, body), cooldown);
                        var effect = triggered.Item2;
                        var newCooldown = triggered.Item1;
                        // The effect, if present, is yielded to ctx right away. This happens
                        // before Shell's continuation stores the new core.
                        OptionModule.Iterate<Telnobex.DomainTypes.Effect>(new Tank.Core.CoreEffectSink(ctx), effect);
                        // LastTarget becomes the attacked unit whether or not a projectile spawned
                        // this tick, so Render shows the target line while the cooldown is still
                        // running.
                        return new Tank.DomainTypes.Core(Tank.DomainTypes.Mode.NewUnsieged(body, model, newCooldown), core.Queue, FSharpOption<Telnobex.DomainTypes.IUnit>.Some(target));
                    }

                    return core;
                }

                if (!(action is Tank.DomainTypes.Action.GoTo goTo))
                {
                    FSharpList<Telnobex.DomainTypes.Action> queue = core.Queue;
                    // TailOrNull is null only for the empty F# list, so Consume with nothing
                    // queued leaves core unchanged.
                    if (queue.TailOrNull == null)
                    {
                        return core;
                    }

                    var tail = queue.TailOrNull;

                    Telnobex.DomainTypes.Action head = queue.HeadOrDefault;
                    // The head is performed against the current core, so a queued siege or stop
                    // acts exactly like a direct one.
                    Tank.DomainTypes.Core performed = perform(head, core);

                    // perform keeps the queue it was given, so the tail has to be put in here;
                    // otherwise the head would be taken again on the next Consume.
                    return new Tank.DomainTypes.Core(performed.Mode, tail, performed.LastTarget);
                }

                var pos = goTo.item;
                var currentMode = core.Mode;
                // GoTo only has an effect while Unsieged; in any other mode it is ignored and core
                // comes back as is.
                if (currentMode.Tag != 0)
                {
                    return core;
                }

                var moving = (Tank.DomainTypes.Mode.Unsieged)currentMode;
                var movingCooldown = moving.item3;
                var movingBody = moving.item1;
                // Only the body's destination changes, through FlyingBody.goTo. The AI step in
                // item2 and the cooldown are kept as they are.
                var newMode = Tank.DomainTypes.Mode.NewUnsieged(Telnobex.Behavior.FlyingBody.goTo(pos, movingBody), moving.item2, movingCooldown);

                return new Tank.DomainTypes.Core(newMode, core.Queue, core.LastTarget);
            }

            /// <summary>
            /// Advances the tank one tick according to its mode. Sieging and Unsieging step their
            /// transition timers and switch mode when the timer fires. Sieged scans for enemies and
            /// fires. Unsieged runs the AI, moves the body and applies the AI's actions. Effects go
            /// to ctx during this call; only the returned Core is deferred by Shell.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
            public static Tank.DomainTypes.Core update(Telnobex.DomainTypes.IContext ctx, Telnobex.DomainTypes.IWorld world, Telnobex.DomainTypes.IUnit @this, Tank.DomainTypes.Core core)
            {
                var dt = ctx.Dt;

                Tank.DomainTypes.Mode mode = core.Mode;
                switch (mode.Tag)
                {
                    case 1:
                        {
                            var sieging = (Tank.DomainTypes.Mode.Sieging)mode;
                            // The cooldown is placed in a Common.Mutable so Do2 can run
                            // CooldownStepper on it. The stepper advances the cooldown by dt and
                            // then triggers it with UnitOptionSome as producer. cooldown.Value is
                            // read afterwards as the stepped cooldown.
                            var cooldown = new global::Common.Mutable<Telnobex.Behavior.CooldownCore>(sieging.item2);
                            var body = sieging.item1;
                            FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpOption<Microsoft.FSharp.Core.Unit>> done = new Tank.Core.UnitOptionSome();
                            FSharpFunc<Telnobex.Behavior.CooldownCore, Tuple<Telnobex.Behavior.CooldownCore, FSharpOption<FSharpOption<Microsoft.FSharp.Core.Unit>>>> trigger = new Tank.Core.CooldownProducerMapper(done);
                            // A null result means the timer has not fired. In that case the tank
                            // stays Sieging, and its FlyingBody is still updated with this tick's
                            // dt and random source.
                            if (cooldown.Do2<FSharpOption<FSharpOption<Microsoft.FSharp.Core.Unit>>>(new Tank.Core.CooldownStepper(dt, trigger)) == null)
                            {
                                return new Tank.DomainTypes.Core(Tank.DomainTypes.Mode.NewSieging(Telnobex.Behavior.FlyingBody.update(new Telnobex.Common.DomainTypes.UpdateInfo(ctx.Dt, ctx.Random), world, body), cooldown.Value), core.Queue, core.LastTarget);
                            }

                            // Once the timer fires, the tank becomes Sieged at the body's current
                            // position and angle, with a new firing cooldown from
                            // CooldownCoreModule.create(2.0). The body does not get a physics
                            // update on this final tick.
                            return new Tank.DomainTypes.Core(Tank.DomainTypes.Mode.NewSieged(new Tank.DomainTypes.SiegeMode(body.PositionValue, body.RotationAngle, Telnobex.Behavior.CooldownCoreModule.create(2.0))), core.Queue, core.LastTarget);
                        }

                    case 2:
                        {
                            // The SiegeMode is held in a Common.Mutable. SiegeModeStepper runs
                            // SiegeMode.update on it, and the value left in siegeMode.Value is
                            // stored in the new Sieged mode.
                            var siegeMode = new global::Common.Mutable<Tank.DomainTypes.SiegeMode>(((Tank.DomainTypes.Mode.Sieged)mode).item);
                            var result = siegeMode.Do2<Tuple<FSharpOption<Telnobex.DomainTypes.IUnit>, FSharpList<Telnobex.DomainTypes.Effect>>>(new Tank.Core.SiegeModeStepper(ctx, world, @this));
                            var enemy = result.Item1;
                            var effects = result.Item2;
                            // Effects from the siege scan, at most one projectile spawn, are
                            // yielded to ctx before the Core is returned.
                            SeqModule.Iterate<Telnobex.DomainTypes.Effect>(new Tank.Core.SiegeEffectSink(ctx), effects);

                            // LastTarget is replaced by this tick's scan result, so it becomes
                            // None as soon as no enemy is in reach.
                            return new Tank.DomainTypes.Core(Tank.DomainTypes.Mode.NewSieged(siegeMode.Value), core.Queue, enemy);
                        }

                    // Uses the same timer scheme as Sieging, with the Alt closures. While the
                    // timer runs, SiegeMode.update still turns the SiegeMode and steps its firing
                    // cooldown. Only Item1 is kept, so the enemy and any projectile effect it
                    // returns are neither yielded nor stored.
                    case 3:
                        {
                            var unsieging = (Tank.DomainTypes.Mode.Unsieging)mode;
                            var cooldown = new global::Common.Mutable<Telnobex.Behavior.CooldownCore>(unsieging.item2);
                            var siegeMode = unsieging.item1;
                            FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpOption<Microsoft.FSharp.Core.Unit>> done = new Tank.Core.UnitOptionSomeWrapper();
                            FSharpFunc<Telnobex.Behavior.CooldownCore, Tuple<Telnobex.Behavior.CooldownCore, FSharpOption<FSharpOption<Microsoft.FSharp.Core.Unit>>>> trigger = new Tank.Core.CooldownProducerMapperAlt(done);
                            if (cooldown.Do2<FSharpOption<FSharpOption<Microsoft.FSharp.Core.Unit>>>(new Tank.Core.CooldownStepperAlt(dt, trigger)) == null)
                            {
                                return new Tank.DomainTypes.Core(Tank.DomainTypes.Mode.NewUnsieging(Tank.SiegeMode.update(ctx, @this, world, siegeMode).Item1, cooldown.Value), core.Queue, core.LastTarget);
                            }

                            // When the timer fires, create builds a new Unsieged core at the
                            // SiegeMode's position and rotation. That core has a stopped body, the
                            // seekPassively AI, an attack cooldown from create(0.5) and no last
                            // target. Only the pending queue is carried over from the old core.
                            Tank.DomainTypes.Core created = create(@this, siegeMode.Pos, siegeMode.Rotation);
                            return new Tank.DomainTypes.Core(created.Mode, core.Queue, created.LastTarget);
                        }
                }

                // Only case 0 reaches this point, because cases 1, 2 and 3 all return above.
                var unsieged = (Tank.DomainTypes.Mode.Unsieged)mode;
                // Each part of the Unsieged mode is held in a Common.Mutable. This lets Do2 step
                // the AI model in place and lets the body and cooldown be reassigned below.
                var bodyState = new global::Common.Mutable<Telnobex.Behavior.DomainTypes.FlyingBody>(unsieged.item1);
                var model = new global::Common.Mutable<Telnobex.Behavior.StateMachine.Detail.Step<Microsoft.FSharp.Core.Unit, Telnobex.Unit.AI.IContext, Tank.DomainTypes.Action>>(unsieged.item2);
                var cooldownState = new global::Common.Mutable<Telnobex.Behavior.CooldownCore>(unsieged.item3);
                // The AI context bundles this tick's dt, the world, the random source and the unit
                // itself for the state machine.
                Telnobex.Unit.AI.IContext aiContext = new Telnobex.Unit.AI.Context(ctx.Dt, world, ctx.Random, @this);
                // StateMachine.step runs the current AI step with this context. Do2 returns the
                // list of Tank actions it produced, and model.Value then holds the step used for
                // the next tick.
                FSharpList<Tank.DomainTypes.Action> actions = model.Do2<FSharpList<Tank.DomainTypes.Action>>(Telnobex.Behavior.StateMachine.step<Telnobex.Unit.AI.IContext, Microsoft.FSharp.Core.Unit, Tank.DomainTypes.Action>().Invoke(aiContext));
                FSharpFunc<Telnobex.Behavior.DomainTypes.FlyingBody, Telnobex.Behavior.DomainTypes.FlyingBody> updateBody = new Tank.Core.FlyingBodyUpdater(world, new Telnobex.Common.DomainTypes.UpdateInfo(ctx.Dt, ctx.Random));
                // The body moves before any action of this tick is applied. A GoTo emitted now
                // therefore changes the destination used by the next tick's movement.
                bodyState.Value = updateBody.Invoke(bodyState.Value);
                // The attack cooldown is advanced by dt here. apply then triggers it for each
                // Attack action in the list.
                cooldownState.Value = Telnobex.Behavior.CooldownCoreModule.update(dt, cooldownState.Value);
                // The fold starts from a core holding the updated body, model and cooldown, and
                // feeds each action through apply in order. For example, [GoTo p; Attack u] first
                // sets the destination to p, then fires at u from this tick's position.
                return SeqModule.Fold<Tank.DomainTypes.Action, Tank.DomainTypes.Core>(
                    new Tank.Core.CoreActionStepper(ctx, world),
                    new Tank.DomainTypes.Core(
                        Tank.DomainTypes.Mode.NewUnsieged(bodyState.Value, model.Value, cooldownState.Value), core.Queue, core.LastTarget
                    ),
                    actions
                );
            }

            [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
            public static Tank.DomainTypes.Core create(Telnobex.DomainTypes.IUnit @this, Telnobex.Geometry.DomainTypes.Vec pos, double rotation)
            {
                Telnobex.Behavior.DomainTypes.FlyingBody body = new Telnobex.Behavior.DomainTypes.FlyingBody(@this, pos, Telnobex.Behavior.DomainTypes.Detail.Dest.Stop, rotation, null, 80.0, 0.0, 200.0, 0.0, 4.0 * Math.PI, 20.0, Telnobex.Geometry.DomainTypes.Vec.Zero, false);
                return new Tank.DomainTypes.Core(Tank.DomainTypes.Mode.NewUnsieged(body, Tank.AI.seekPassively, Telnobex.Behavior.CooldownCoreModule.create(0.5)), FSharpList<Telnobex.DomainTypes.Action>.Empty, null);
            }

            /// <summary>
            /// Reads the position from whichever structure the mode holds. The default branch
            /// handles Sieging, tag 1.
            /// </summary>
            public static Telnobex.Geometry.DomainTypes.Vec Position(Tank.DomainTypes.Core core)
            {
                var mode = core.Mode;

                switch (mode.Tag)
                {
                    case 0:
                        return ((Tank.DomainTypes.Mode.Unsieged)mode).item1.PositionValue;
                    case 2:
                        return ((Tank.DomainTypes.Mode.Sieged)mode).item.Pos;
                    case 3:
                        return ((Tank.DomainTypes.Mode.Unsieging)mode).item1.Pos;
                    default:
                        return ((Tank.DomainTypes.Mode.Sieging)mode).item1.PositionValue;
                }
            }

            /// <summary>
            /// Copies the mode with only the position changed. In the two FlyingBody cases every
            /// other field is passed through by hand, so a field added to FlyingBody must be added
            /// to both constructor calls here.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 1 })]
            public static Tank.DomainTypes.Core setPos(Telnobex.Geometry.DomainTypes.Vec pos, Tank.DomainTypes.Core core)
            {
                Tank.DomainTypes.Mode mode = core.Mode;
                Tank.DomainTypes.Mode newMode;
                switch (mode.Tag)
                {
                    case 0:
                        {
                            var unsieged = (Tank.DomainTypes.Mode.Unsieged)mode;
                            var cooldown = unsieged.item3;
                            var body = unsieged.item1;
                            newMode = Tank.DomainTypes.Mode.NewUnsieged(new Telnobex.Behavior.DomainTypes.FlyingBody(body.UnitRef, pos, body.DestState, body.RotationAngle, body.PathPoints, body.MaxSpeedValue, body.SpeedValue, body.AccelerationValue, body.AngularSpeedValue, body.AngularAccelerationValue, body.RadiusValue, body.DesinkVelocityValue, body.FlyingState), unsieged.item2, cooldown);
                            break;
                        }
                    case 2:
                        {
                            var siegeMode = ((Tank.DomainTypes.Mode.Sieged)mode).item;
                            // The SiegeMode is rebuilt with the new position and its rotation and
                            // firing cooldown kept. In Unsieging below, the unsiege timer in item2
                            // is kept as well.
                            newMode = Tank.DomainTypes.Mode.NewSieged(new Tank.DomainTypes.SiegeMode(pos, siegeMode.Rotation, siegeMode.Cooldown));
                            break;
                        }
                    case 3:
                        {
                            var unsieging = (Tank.DomainTypes.Mode.Unsieging)mode;
                            var siegeMode = unsieging.item1;
                            newMode = Tank.DomainTypes.Mode.NewUnsieging(new Tank.DomainTypes.SiegeMode(pos, siegeMode.Rotation, siegeMode.Cooldown), unsieging.item2);
                            break;
                        }
                    default:
                        {
                            var sieging = (Tank.DomainTypes.Mode.Sieging)mode;
                            var cooldown = sieging.item2;
                            var body = sieging.item1;
                            newMode = Tank.DomainTypes.Mode.NewSieging(new Telnobex.Behavior.DomainTypes.FlyingBody(body.UnitRef, pos, body.DestState, body.RotationAngle, body.PathPoints, body.MaxSpeedValue, body.SpeedValue, body.AccelerationValue, body.AngularSpeedValue, body.AngularAccelerationValue, body.RadiusValue, body.DesinkVelocityValue, body.FlyingState), cooldown);
                            break;
                        }
                }

                return new Tank.DomainTypes.Core(newMode, core.Queue, core.LastTarget);
            }

            /// <summary>
            /// Reads the facing angle from the mode's body or SiegeMode. The default branch handles
            /// Sieging, tag 1. While sieged this angle keeps growing, because SiegeMode.update
            /// turns it each tick.
            /// </summary>
            public static double rotation(Tank.DomainTypes.Core core)
            {
                Tank.DomainTypes.Mode mode = core.Mode;
                switch (mode.Tag)
                {
                    case 0:
                        return ((Tank.DomainTypes.Mode.Unsieged)mode).item1.RotationAngle;
                    case 2:
                        return ((Tank.DomainTypes.Mode.Sieged)mode).item.Rotation;
                    case 3:
                        return ((Tank.DomainTypes.Mode.Unsieging)mode).item1.Rotation;
                    default:
                        return ((Tank.DomainTypes.Mode.Sieging)mode).item1.RotationAngle;
                }
            }

            /// <summary>
            /// Adds the mode-specific overlay. This is body debug drawing for Unsieged when logging
            /// is on, and a progress bar for Sieging and Unsieging. Sieged adds nothing.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
            public static void render(Telnobex.Presentation.Renderer renderer, Telnobex.Common.DomainTypes.Settings settings, Tank.DomainTypes.Core core)
            {
                Tank.DomainTypes.Mode mode = core.Mode;
                switch (mode.Tag)
                {
                    case 0:
                        {
                            var body = ((Tank.DomainTypes.Mode.Unsieged)mode).item1;
                            // The body's debug drawing appears only when settings.logging is set;
                            // in normal play Unsieged draws nothing here.
                            if (settings.logging)
                            {
                                Telnobex.Behavior.FlyingBody.render(renderer, body);
                            }
                            return;
                        }
                    case 1:
                        {
                            var sieging = (Tank.DomainTypes.Mode.Sieging)mode;
                            var cooldown = sieging.item2;
                            var body = sieging.item1;
                            // The bar fill is 1 - Time/Duration. Mode.siege starts Time at 1.0
                            // clamped to the Duration, so for a Duration of 1.0 the bar starts at
                            // 0. Time 0.25 of 1.0 fills 0.75. The bar sits at the body position
                            // offset by (0, -30).
                            var percentage = 1.0 - cooldown.Time / cooldown.Duration;
                            Telnobex.Presentation.SolidBar.render(renderer, new Telnobex.Presentation.DomainTypes.SolidBar(percentage, body.PositionValue - Telnobex.Geometry.DomainTypes.vec(0.0, 30.0), 50.0));
                            return;
                        }
                    case 3:
                        {
                            var unsieging = (Tank.DomainTypes.Mode.Unsieging)mode;
                            var siegeMode = unsieging.item1;
                            var cooldown = unsieging.item2;
                            // Unsieging computes the same fill from its own timer and places the
                            // bar relative to the SiegeMode's position instead of a body.
                            var percentage = 1.0 - cooldown.Time / cooldown.Duration;
                            Telnobex.Presentation.SolidBar.render(renderer, new Telnobex.Presentation.DomainTypes.SolidBar(percentage, siegeMode.Pos - Telnobex.Geometry.DomainTypes.vec(0.0, 30.0), 50.0));
                            return;
                        }
                    default:
                        return;
                }
            }

            /// <summary>
            /// Closure passed to the attack cooldown in apply. Invoking it makes a Spawn effect for
            /// a BoundProjectile that starts at the captured body's position and aims at the
            /// target. It passes 12 and 200.0 as fixed arguments and ctx.Random.Float() times 0.5,
            /// where the siege shot uses 50 and 500.0.
            /// </summary>
            [Serializable]
            internal sealed class SpawnProjectileFactory : FSharpFunc<Microsoft.FSharp.Core.Unit, Telnobex.DomainTypes.Effect>
            {
                public Telnobex.DomainTypes.IContext ctx;

                public Telnobex.DomainTypes.IWorld world;

                public Telnobex.DomainTypes.IUnit target;

                public Telnobex.Behavior.DomainTypes.FlyingBody body;

                [DebuggerNonUserCode]
                internal SpawnProjectileFactory(Telnobex.DomainTypes.IContext ctx, Telnobex.DomainTypes.IWorld world, Telnobex.DomainTypes.IUnit target, Telnobex.Behavior.DomainTypes.FlyingBody body)
                {
                    this.ctx = ctx;
                    this.world = world;
                    this.target = target;
                    this.body = body;
                }

                public override Telnobex.DomainTypes.Effect Invoke(Microsoft.FSharp.Core.Unit unitVar0)
                {
                    return Telnobex.DomainTypes.Effect.NewSpawn(new BoundProjectile(world, body.PositionValue, target, 12, 200.0, ctx.Random.Float() * 0.5));
                }
            }

            /// <summary>
            /// Forwards the optional attack effect from apply to ctx.Yield; OptionModule.Iterate
            /// calls it only when the option holds an effect.
            /// </summary>
            [Serializable]
            internal sealed class CoreEffectSink : FSharpFunc<Telnobex.DomainTypes.Effect, Microsoft.FSharp.Core.Unit>
            {
                public Telnobex.DomainTypes.IContext ctx;

                [DebuggerNonUserCode]
                internal CoreEffectSink(Telnobex.DomainTypes.IContext ctx)
                {
                    this.ctx = ctx;
                }

                public override Microsoft.FSharp.Core.Unit Invoke(Telnobex.DomainTypes.Effect arg00)
                {
                    ctx.Yield(arg00);
                    return null;
                }
            }

            [Serializable]
            internal sealed partial class FlyingBodyUpdater : FSharpFunc<Telnobex.Behavior.DomainTypes.FlyingBody, Telnobex.Behavior.DomainTypes.FlyingBody>
            {
                /// <summary>
                /// Closure used by the Unsieged update to run FlyingBody.update with the captured
                /// world and this tick's UpdateInfo of dt and random source.
                /// </summary>
                public Telnobex.DomainTypes.IWorld world;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public Telnobex.Common.DomainTypes.UpdateInfo info;

                [DebuggerNonUserCode]
                internal FlyingBodyUpdater(Telnobex.DomainTypes.IWorld world, Telnobex.Common.DomainTypes.UpdateInfo info)
                {
                    this.world = world;
                    this.info = info;
                }

                public override Telnobex.Behavior.DomainTypes.FlyingBody Invoke(Telnobex.Behavior.DomainTypes.FlyingBody body)
                {
                    return Telnobex.Behavior.FlyingBody.update(info, world, body);
                }
            }

            /// <summary>
            /// Fold step for the Unsieged update. It turns the fold's (state, action) argument
            /// order into Core.apply's (ctx, world, action, core) order.
            /// </summary>
            [Serializable]
            internal sealed class CoreActionStepper : OptimizedClosures.FSharpFunc<Tank.DomainTypes.Core, Tank.DomainTypes.Action, Tank.DomainTypes.Core>
            {
                public Telnobex.DomainTypes.IContext ctx;

                public Telnobex.DomainTypes.IWorld world;

                [DebuggerNonUserCode]
                internal CoreActionStepper(Telnobex.DomainTypes.IContext ctx, Telnobex.DomainTypes.IWorld world)
                {
                    this.ctx = ctx;
                    this.world = world;
                }

                public override Tank.DomainTypes.Core Invoke(Tank.DomainTypes.Core core, Tank.DomainTypes.Action action)
                {
                    return Tank.Core.apply(ctx, world, action, core);
                }
            }

            /// <summary>
            /// Producer handed to the Sieging timer. It only wraps unit in Some, so the inner value
            /// carries no data; update checks only whether the outer option is null.
            /// </summary>
            [Serializable]
            internal sealed class UnitOptionSome : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpOption<Microsoft.FSharp.Core.Unit>>
            {
                [DebuggerNonUserCode]
                internal UnitOptionSome()
                {
                }

                public override FSharpOption<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit arg0)
                {
                    return FSharpOption<Microsoft.FSharp.Core.Unit>.Some(arg0);
                }
            }

            [Serializable]
            internal sealed partial class CooldownProducerMapper : FSharpFunc<Telnobex.Behavior.CooldownCore, Tuple<Telnobex.Behavior.CooldownCore, FSharpOption<FSharpOption<Microsoft.FSharp.Core.Unit>>>>
            {
                /// <summary>
                /// Producer given to CooldownCoreModule.trigger for the Sieging timer.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpOption<Microsoft.FSharp.Core.Unit>> producer;

                [DebuggerNonUserCode]
                internal CooldownProducerMapper(FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpOption<Microsoft.FSharp.Core.Unit>> producer)
                {
                    this.producer = producer;
                }

                /// <summary>
                /// Triggers the given cooldown with the stored producer and returns trigger's
                /// (cooldown, result) pair as it is.
                /// </summary>
                public override Tuple<Telnobex.Behavior.CooldownCore, FSharpOption<FSharpOption<Microsoft.FSharp.Core.Unit>>> Invoke(Telnobex.Behavior.CooldownCore cooldown)
                {
                    return Telnobex.Behavior.CooldownCoreModule.trigger<FSharpOption<Microsoft.FSharp.Core.Unit>>(producer, cooldown);
                }
            }

            /// <summary>
            /// Advances the cooldown by the captured dt and only then calls func2. The trigger
            /// therefore always sees the cooldown with this tick's time already applied.
            /// </summary>
            [Serializable]
            internal sealed class CooldownStepper : FSharpFunc<Telnobex.Behavior.CooldownCore, Tuple<Telnobex.Behavior.CooldownCore, FSharpOption<FSharpOption<Microsoft.FSharp.Core.Unit>>>>
            {
                public double dt;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public FSharpFunc<Telnobex.Behavior.CooldownCore, Tuple<Telnobex.Behavior.CooldownCore, FSharpOption<FSharpOption<Microsoft.FSharp.Core.Unit>>>> func2;

                [DebuggerNonUserCode]
                internal CooldownStepper(double dt, FSharpFunc<Telnobex.Behavior.CooldownCore, Tuple<Telnobex.Behavior.CooldownCore, FSharpOption<FSharpOption<Microsoft.FSharp.Core.Unit>>>> func2)
                {
                    this.dt = dt;
                    this.func2 = func2;
                }

                public override Tuple<Telnobex.Behavior.CooldownCore, FSharpOption<FSharpOption<Microsoft.FSharp.Core.Unit>>> Invoke(Telnobex.Behavior.CooldownCore x)
                {
                    return func2.Invoke(Telnobex.Behavior.CooldownCoreModule.update(dt, x));
                }
            }

            [Serializable]
            internal sealed partial class SiegeModeStepper : FSharpFunc<Tank.DomainTypes.SiegeMode, Tuple<Tank.DomainTypes.SiegeMode, Tuple<FSharpOption<Telnobex.DomainTypes.IUnit>, FSharpList<Telnobex.DomainTypes.Effect>>>>
            {
                /// <summary>
                /// Captures everything SiegeMode.update needs apart from the SiegeMode itself, so
                /// that Do2 can supply the SiegeMode it holds.
                /// </summary>
                public Telnobex.DomainTypes.IContext ctx;

                public Telnobex.DomainTypes.IWorld world;

                public Telnobex.DomainTypes.IUnit @this;

                [DebuggerNonUserCode]
                internal SiegeModeStepper(Telnobex.DomainTypes.IContext ctx, Telnobex.DomainTypes.IWorld world, Telnobex.DomainTypes.IUnit @this)
                {
                    this.ctx = ctx;
                    this.world = world;
                    this.@this = @this;
                }

                public override Tuple<Tank.DomainTypes.SiegeMode, Tuple<FSharpOption<Telnobex.DomainTypes.IUnit>, FSharpList<Telnobex.DomainTypes.Effect>>> Invoke(Tank.DomainTypes.SiegeMode core)
                {
                    return Tank.SiegeMode.update(ctx, this.@this, world, core);
                }
            }

            /// <summary>
            /// Yields each effect of a Sieged tick to ctx. The list has at most one entry, because
            /// SiegeMode.update builds it from an option.
            /// </summary>
            [Serializable]
            internal sealed class SiegeEffectSink : FSharpFunc<Telnobex.DomainTypes.Effect, Microsoft.FSharp.Core.Unit>
            {
                public Telnobex.DomainTypes.IContext ctx;

                [DebuggerNonUserCode]
                internal SiegeEffectSink(Telnobex.DomainTypes.IContext ctx)
                {
                    this.ctx = ctx;
                }

                public override Microsoft.FSharp.Core.Unit Invoke(Telnobex.DomainTypes.Effect arg00)
                {
                    ctx.Yield(arg00);
                    return null;
                }
            }

            /// <summary>
            /// Unsieging counterpart of UnitOptionSome, with the same behaviour.
            /// </summary>
            [Serializable]
            internal sealed class UnitOptionSomeWrapper : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpOption<Microsoft.FSharp.Core.Unit>>
            {
                [DebuggerNonUserCode]
                internal UnitOptionSomeWrapper()
                {
                }

                public override FSharpOption<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit arg0)
                {
                    return FSharpOption<Microsoft.FSharp.Core.Unit>.Some(arg0);
                }
            }

            [Serializable]
            internal sealed partial class CooldownProducerMapperAlt : FSharpFunc<Telnobex.Behavior.CooldownCore, Tuple<Telnobex.Behavior.CooldownCore, FSharpOption<FSharpOption<Microsoft.FSharp.Core.Unit>>>>
            {
                /// <summary>
                /// Producer for the Unsieging timer; Invoke passes it to trigger exactly as
                /// CooldownProducerMapper does.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpOption<Microsoft.FSharp.Core.Unit>> producer;

                [DebuggerNonUserCode]
                internal CooldownProducerMapperAlt(FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpOption<Microsoft.FSharp.Core.Unit>> producer)
                {
                    this.producer = producer;
                }

                public override Tuple<Telnobex.Behavior.CooldownCore, FSharpOption<FSharpOption<Microsoft.FSharp.Core.Unit>>> Invoke(Telnobex.Behavior.CooldownCore cooldown)
                {
                    return Telnobex.Behavior.CooldownCoreModule.trigger<FSharpOption<Microsoft.FSharp.Core.Unit>>(producer, cooldown);
                }
            }

            /// <summary>
            /// Unsieging counterpart of CooldownStepper: it advances the cooldown by dt, then
            /// triggers it through func2.
            /// </summary>
            [Serializable]
            internal sealed class CooldownStepperAlt : FSharpFunc<Telnobex.Behavior.CooldownCore, Tuple<Telnobex.Behavior.CooldownCore, FSharpOption<FSharpOption<Microsoft.FSharp.Core.Unit>>>>
            {
                public double dt;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public FSharpFunc<Telnobex.Behavior.CooldownCore, Tuple<Telnobex.Behavior.CooldownCore, FSharpOption<FSharpOption<Microsoft.FSharp.Core.Unit>>>> func2;

                [DebuggerNonUserCode]
                internal CooldownStepperAlt(double dt, FSharpFunc<Telnobex.Behavior.CooldownCore, Tuple<Telnobex.Behavior.CooldownCore, FSharpOption<FSharpOption<Microsoft.FSharp.Core.Unit>>>> func2)
                {
                    this.dt = dt;
                    this.func2 = func2;
                }

                public override Tuple<Telnobex.Behavior.CooldownCore, FSharpOption<FSharpOption<Microsoft.FSharp.Core.Unit>>> Invoke(Telnobex.Behavior.CooldownCore x)
                {
                    return func2.Invoke(Telnobex.Behavior.CooldownCoreModule.update(dt, x));
                }
            }
        }

        /// <summary>
        /// Starts the two transitions. Each returns its argument unchanged when the tank is not in
        /// the matching resting mode, so a siege request outside Unsieged or an unsiege request
        /// outside Sieged does nothing.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Module)]
        public static class Mode
        {
            public static Tank.DomainTypes.Mode siege(Tank.DomainTypes.Mode _arg1)
            {
                if (_arg1.Tag == 0)
                {
                    var unsieged = (Tank.DomainTypes.Mode.Unsieged)_arg1;
                    var body = unsieged.item1;
                    // The body is stopped through FlyingBody.stop before the siege timer starts.
                    // Core.update keeps running its physics while Sieging.
                    Telnobex.Behavior.DomainTypes.FlyingBody flyingBody = Telnobex.Behavior.FlyingBody.stop(body);
                    var cooldownCore = Telnobex.Behavior.CooldownCoreModule.create(1.0);
                    // The timer's Duration comes from create(1.0), and its Time is 1.0 passed
                    // through Common.clamp with bounds 0.0 and that Duration. If Duration is 1.0,
                    // render's bar 1 - Time/Duration starts at 0.
                    return Tank.DomainTypes.Mode.NewSieging(flyingBody, new Telnobex.Behavior.CooldownCore(cooldownCore.Duration, global::Common.clamp<double>(0.0, cooldownCore.Duration).Invoke(1.0)));
                }

                return _arg1;
            }

            public static Tank.DomainTypes.Mode unsiege(Tank.DomainTypes.Mode _arg1)
            {
                if (_arg1.Tag == 2)
                {
                    var sieged = (Tank.DomainTypes.Mode.Sieged)_arg1;
                    var siegeMode = sieged.item;
                    var cooldownCore = Telnobex.Behavior.CooldownCoreModule.create(1.0);

                    // Unsieging keeps the whole SiegeMode, so its position, rotation and firing
                    // cooldown go on being stepped during the transition. The unsiege timer is set
                    // up the same way as the siege timer.
                    return Tank.DomainTypes.Mode.NewUnsieging(siegeMode, new Telnobex.Behavior.CooldownCore(cooldownCore.Duration, global::Common.clamp<double>(0.0, cooldownCore.Duration).Invoke(1.0)));
                }

                return _arg1;
            }
        }

        [CompilationMapping(SourceConstructFlags.Module)]
        public static class SiegeMode
        {
            /// <summary>
            /// Runs one planted tick. It advances the firing cooldown, looks for the nearest enemy
            /// ground unit, fires at it when the cooldown allows, and turns the SiegeMode. It
            /// returns the new SiegeMode together with the enemy found, if any, and a list of zero
            /// or one Spawn effects.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
            public static Tuple<Tank.DomainTypes.SiegeMode, Tuple<FSharpOption<Telnobex.DomainTypes.IUnit>, FSharpList<Telnobex.DomainTypes.Effect>>> update(Telnobex.DomainTypes.IContext ctx, Telnobex.DomainTypes.IUnit @this, Telnobex.DomainTypes.IWorld world, Tank.DomainTypes.SiegeMode core)
            {
                Telnobex.Behavior.CooldownCore cooldownCore = core.Cooldown;
                // The cooldown is advanced by ctx.Dt on every call, whether or not an enemy is
                // found below.
                var cooldown = new global::Common.Mutable<Telnobex.Behavior.CooldownCore>(Telnobex.Behavior.CooldownCoreModule.update(ctx.Dt, cooldownCore));

                // Candidates come from world.Find around this unit's position with 500.0. The
                // mobile AI instead uses unsiegedRange, which is 200.0.
                IEnumerable<Telnobex.DomainTypes.IUnit> nearby = world.Find(@this.Pos, 500.0);
                FSharpFunc<Telnobex.DomainTypes.IUnit, bool> isFlying = Unit.hasTag(Telnobex.DomainTypes.Tag.Flying);
                // A ground unit is one without the Flying tag. EnemyUnitFilter applies
                // Unit.isEnemyOf first and this test only to units that pass it.
                FSharpFunc<Telnobex.DomainTypes.IUnit, bool> isGround = new Tank.SiegeMode.NegatedUnitFilter(isFlying);
                IEnumerable<Telnobex.DomainTypes.IUnit> candidates = SeqModule.Filter<Telnobex.DomainTypes.IUnit>(new Tank.SiegeMode.EnemyUnitFilter(@this, isGround), nearby);
                FSharpFunc<Telnobex.Geometry.DomainTypes.Vec, double> distance = new Tank.SiegeMode.DistanceFromPoint(@this.Pos);
                // tryMinBy keys each candidate by its distance from this unit's position. For
                // enemies at 120 and 340, the one at 120 is chosen. With no candidates the result
                // is None and nothing fires.
                FSharpOption<Telnobex.DomainTypes.IUnit> enemy = Telnobex.Extensions.Seq.tryMinBy<Telnobex.DomainTypes.IUnit, double>(new Tank.SiegeMode.UnitDistanceProjector(distance)).Invoke(candidates);
                FSharpOption<Telnobex.DomainTypes.Effect> effect;
                if (enemy != null)
                {
                    var target = enemy.Value;
                    FSharpFunc<Telnobex.Behavior.CooldownCore, Telnobex.Behavior.CooldownCore> advance = new Tank.SiegeMode.CooldownAdvance(ctx.Dt);
                    // The spawner captures the SiegeMode as it was at the start of this call, so
                    // the projectile leaves from core.Pos toward the chosen enemy.
                    FSharpFunc<Microsoft.FSharp.Core.Unit, Telnobex.DomainTypes.Effect> spawn = new Tank.SiegeMode.SiegeProjectileSpawner(ctx, world, core, target);
                    FSharpFunc<Telnobex.Behavior.CooldownCore, Tuple<Telnobex.Behavior.CooldownCore, FSharpOption<Telnobex.DomainTypes.Effect>>> fire = new Tank.SiegeMode.CooldownEffectProducer(spawn);
                    // Do2 runs trigger on the cooldown that was already advanced above. The
                    // optional effect it returns is what this tick yields.
                    effect = cooldown.Do2<FSharpOption<Telnobex.DomainTypes.Effect>>(fire);
                }
                else
                {
                    effect = null;
                }
                // The cooldown is read back after the branch, so it includes both the advance and
                // any trigger. With no enemy, only the advance applies.
                cooldownCore = cooldown.Value;

                // Rotation grows by Common.Pi * 0.5 per unit of dt with no wrapping; for example,
                // dt 0.02 adds 0.01 times Common.Pi. Position never changes while planted. The
                // effect option becomes a list with zero or one entries.
                return new Tuple<Tank.DomainTypes.SiegeMode, Tuple<FSharpOption<Telnobex.DomainTypes.IUnit>, FSharpList<Telnobex.DomainTypes.Effect>>>(new Tank.DomainTypes.SiegeMode(core.Pos, core.Rotation + global::Common.Pi * 0.5 * ctx.Dt, cooldownCore), new Tuple<FSharpOption<Telnobex.DomainTypes.IUnit>, FSharpList<Telnobex.DomainTypes.Effect>>(enemy, OptionModule.ToList<Telnobex.DomainTypes.Effect>(effect)));
            }

            /// <summary>
            /// Inverts the wrapped predicate. SiegeMode.update uses it to turn the Flying tag test
            /// into a ground-unit test.
            /// </summary>
            [Serializable]
            internal sealed class NegatedUnitFilter : FSharpFunc<Telnobex.DomainTypes.IUnit, bool>
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public FSharpFunc<Telnobex.DomainTypes.IUnit, bool> func1;

                [DebuggerNonUserCode]
                internal NegatedUnitFilter(FSharpFunc<Telnobex.DomainTypes.IUnit, bool> func1)
                {
                    this.func1 = func1;
                }

                public override bool Invoke(Telnobex.DomainTypes.IUnit x)
                {
                    return !func1.Invoke(x);
                }
            }

            [Serializable]
            internal sealed partial class EnemyUnitFilter : FSharpFunc<Telnobex.DomainTypes.IUnit, bool>
            {
                /// <summary>
                /// The scanning unit; each candidate is tested with Unit.isEnemyOf against it.
                /// </summary>
                public Telnobex.DomainTypes.IUnit @this;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public FSharpFunc<Telnobex.DomainTypes.IUnit, bool> right;

                [DebuggerNonUserCode]
                internal EnemyUnitFilter(Telnobex.DomainTypes.IUnit @this, FSharpFunc<Telnobex.DomainTypes.IUnit, bool> right)
                {
                    this.@this = @this;
                    this.right = right;
                }

                /// <summary>
                /// Short-circuits: the second predicate is only evaluated for units that
                /// Unit.isEnemyOf accepts.
                /// </summary>
                public override bool Invoke(Telnobex.DomainTypes.IUnit value)
                {
                    if (Unit.isEnemyOf(this.@this, value))
                    {
                        return right.Invoke(value);
                    }

                    return false;
                }
            }

            /// <summary>
            /// Distance from a fixed origin. SiegeMode.update sets the origin to this unit's
            /// position when the scan starts.
            /// </summary>
            [Serializable]
            internal sealed class DistanceFromPoint : FSharpFunc<Telnobex.Geometry.DomainTypes.Vec, double>
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public Telnobex.Geometry.DomainTypes.Vec origin;

                [DebuggerNonUserCode]
                internal DistanceFromPoint(Telnobex.Geometry.DomainTypes.Vec origin)
                {
                    this.origin = origin;
                }

                public override double Invoke(Telnobex.Geometry.DomainTypes.Vec point)
                {
                    return Telnobex.Geometry.Vec.distance(origin, point);
                }
            }

            /// <summary>
            /// Maps a unit to the distance of its Pos through the wrapped function; this is the key
            /// tryMinBy minimizes.
            /// </summary>
            [Serializable]
            internal sealed class UnitDistanceProjector : FSharpFunc<Telnobex.DomainTypes.IUnit, double>
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public FSharpFunc<Telnobex.Geometry.DomainTypes.Vec, double> func2;

                [DebuggerNonUserCode]
                internal UnitDistanceProjector(FSharpFunc<Telnobex.Geometry.DomainTypes.Vec, double> func2)
                {
                    this.func2 = func2;
                }

                public override double Invoke(Telnobex.DomainTypes.IUnit x)
                {
                    return func2.Invoke(x.Pos);
                }
            }

            [Serializable]
            internal sealed partial class CooldownAdvance : FSharpFunc<Telnobex.Behavior.CooldownCore, Telnobex.Behavior.CooldownCore>
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public double dt;

                [DebuggerNonUserCode]
                internal CooldownAdvance(double dt)
                {
                    this.dt = dt;
                }

                public override Telnobex.Behavior.CooldownCore Invoke(Telnobex.Behavior.CooldownCore cooldown)
                {
                    return Telnobex.Behavior.CooldownCoreModule.update(dt, cooldown);
                }
            }

            /// <summary>
            /// Produces the Spawn effect for a siege shot. The BoundProjectile starts at the
            /// captured SiegeMode's position with 50 and 500.0 as fixed arguments, plus
            /// ctx.Random.Float() times 0.5. It is invoked only through trigger.
            /// </summary>
            [Serializable]
            internal sealed class SiegeProjectileSpawner : FSharpFunc<Microsoft.FSharp.Core.Unit, Telnobex.DomainTypes.Effect>
            {
                public Telnobex.DomainTypes.IContext ctx;

                public Telnobex.DomainTypes.IWorld world;

                public Tank.DomainTypes.SiegeMode core;

                public Telnobex.DomainTypes.IUnit enemy;

                [DebuggerNonUserCode]
                internal SiegeProjectileSpawner(Telnobex.DomainTypes.IContext ctx, Telnobex.DomainTypes.IWorld world, Tank.DomainTypes.SiegeMode core, Telnobex.DomainTypes.IUnit enemy)
                {
                    this.ctx = ctx;
                    this.world = world;
                    this.core = core;
                    this.enemy = enemy;
                }

                public override Telnobex.DomainTypes.Effect Invoke(Microsoft.FSharp.Core.Unit unitVar0)
                {
                    return Telnobex.DomainTypes.Effect.NewSpawn(new BoundProjectile(world, core.Pos, enemy, 50, 500.0, ctx.Random.Float() * 0.5));
                }
            }

            [Serializable]
            internal sealed partial class CooldownEffectProducer : FSharpFunc<Telnobex.Behavior.CooldownCore, Tuple<Telnobex.Behavior.CooldownCore, FSharpOption<Telnobex.DomainTypes.Effect>>>
            {
                /// <summary>
                /// Spawner passed on to CooldownCoreModule.trigger. Invoke returns trigger's
                /// (cooldown, effect option) pair unchanged.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public FSharpFunc<Microsoft.FSharp.Core.Unit, Telnobex.DomainTypes.Effect> producer;

                [DebuggerNonUserCode]
                internal CooldownEffectProducer(FSharpFunc<Microsoft.FSharp.Core.Unit, Telnobex.DomainTypes.Effect> producer)
                {
                    this.producer = producer;
                }

                public override Tuple<Telnobex.Behavior.CooldownCore, FSharpOption<Telnobex.DomainTypes.Effect>> Invoke(Telnobex.Behavior.CooldownCore cooldown)
                {
                    return Telnobex.Behavior.CooldownCoreModule.trigger<Telnobex.DomainTypes.Effect>(producer, cooldown);
                }
            }

            [Serializable]
            internal sealed class CooldownChain : FSharpFunc<Telnobex.Behavior.CooldownCore, Tuple<Telnobex.Behavior.CooldownCore, FSharpOption<Telnobex.DomainTypes.Effect>>>
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public FSharpFunc<Telnobex.Behavior.CooldownCore, Telnobex.Behavior.CooldownCore> func1;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public FSharpFunc<Telnobex.Behavior.CooldownCore, Tuple<Telnobex.Behavior.CooldownCore, FSharpOption<Telnobex.DomainTypes.Effect>>> func2;

                [DebuggerNonUserCode]
                internal CooldownChain(FSharpFunc<Telnobex.Behavior.CooldownCore, Telnobex.Behavior.CooldownCore> func1, FSharpFunc<Telnobex.Behavior.CooldownCore, Tuple<Telnobex.Behavior.CooldownCore, FSharpOption<Telnobex.DomainTypes.Effect>>> func2)
                {
                    this.func1 = func1;
                    this.func2 = func2;
                }

                public override Tuple<Telnobex.Behavior.CooldownCore, FSharpOption<Telnobex.DomainTypes.Effect>> Invoke(Telnobex.Behavior.CooldownCore x)
                {
                    return func2.Invoke(func1.Invoke(x));
                }
            }
        }

        [CompilationMapping(SourceConstructFlags.Module)]
        public static partial class AI
        {
            /// <summary>
            /// AI configuration read from StartupCode.Unit.Tank.AiConfig. perform passes it to
            /// AI.move and AI.attackMove when it builds a new AI state.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Value)]
            public static Tank.AI.Config config
            {
                get
                {
                    return global::StartupCode.Unit.Tank.AiConfig;
                }
            }

            /// <summary>
            /// AI step read from StartupCode.Unit.Tank.AttackMoveBehavior. create uses it as the
            /// initial AI, and perform restores it on tag 1.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Value)]
            public static Telnobex.Behavior.StateMachine.Detail.Step<Microsoft.FSharp.Core.Unit, Telnobex.Unit.AI.IContext, Tank.DomainTypes.Action> seekPassively
            {
                get
                {
                    return global::StartupCode.Unit.Tank.AttackMoveBehavior;
                }
            }

            [CompilationMapping(SourceConstructFlags.Value)]
            internal static FSharpFunc<Telnobex.Unit.AI.IAttackMoveConfig<Tank.DomainTypes.Action>, Telnobex.Behavior.StateMachine.Detail.Step<Microsoft.FSharp.Core.Unit, Telnobex.Unit.AI.IContext, Tank.DomainTypes.Action>> AttackMoveBehavior
            {
                get
                {
                    return global::StartupCode.Unit.Tank.SeekPassivelyFactory;
                }
            }

            [CompilationMapping(SourceConstructFlags.Value)]
            internal static Tank.AI.Config SharedConfig
            {
                get
                {
                    return global::StartupCode.Unit.Tank.DefaultConfig;
                }
            }

            /// <summary>
            /// Range reported to the shared AI through Config.Range. The siege scan in
            /// SiegeMode.update uses its own 500.0.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Value)]
            public static double unsiegedRange
            {
                get
                {
                    return 200.0;
                }
            }

            /// <summary>
            /// Tells the shared AI how to express its decisions as Tank actions. GoTo and Attack
            /// build the matching Tank.DomainTypes.Action cases, and Consume is the shared instance
            /// that makes apply take the next queued command. Range is 200.0, and Filter keeps only
            /// units without the Flying tag.
            /// </summary>
            [Serializable]
            [CompilationMapping(SourceConstructFlags.ObjectType)]
            public class Config : Telnobex.Unit.AI.IAttackMoveConfig<Tank.DomainTypes.Action>
            {
                /// <summary>
                /// A new stateless GoToFactory is created on every read of this property.
                /// </summary>
                FSharpFunc<Telnobex.Geometry.DomainTypes.Vec, Tank.DomainTypes.Action> Telnobex.Unit.AI.IMobile<Tank.DomainTypes.Action>.GoTo => new Tank.AI.GoToFactory();

                FSharpFunc<Telnobex.DomainTypes.IUnit, Tank.DomainTypes.Action> Telnobex.Unit.AI.IAttackMoveConfig<Tank.DomainTypes.Action>.Attack => new Tank.AI.AttackFactory();

                Tank.DomainTypes.Action Telnobex.Unit.AI.IMobile<Tank.DomainTypes.Action>.Consume => Tank.DomainTypes.Action.Consume;

                double Telnobex.Unit.AI.IMobile<Tank.DomainTypes.Action>.Range => Tank.AI.unsiegedRange;

                bool Telnobex.Unit.AI.IMobile<Tank.DomainTypes.Action>.Filter(Telnobex.DomainTypes.IUnit unit)
                {
                    // Same ground-only rule as the siege scan: any unit tagged Flying is rejected.
                    return !Unit.hasTag(Telnobex.DomainTypes.Tag.Flying).Invoke(unit);
                }

                /// <summary>
                /// Taken directly from FlyingBody.targetDelta.
                /// </summary>
                double Telnobex.Unit.AI.IMobile<Tank.DomainTypes.Action>.TargetDelta => Telnobex.Behavior.FlyingBody.targetDelta;
            }

            /// <summary>
            /// Wraps a point as Tank Action.GoTo for the AI.
            /// </summary>
            [Serializable]
            internal sealed class GoToFactory : FSharpFunc<Telnobex.Geometry.DomainTypes.Vec, Tank.DomainTypes.Action>
            {
                [DebuggerNonUserCode]
                internal GoToFactory()
                {
                }

                public override Tank.DomainTypes.Action Invoke(Telnobex.Geometry.DomainTypes.Vec arg0)
                {
                    return Tank.DomainTypes.Action.NewGoTo(arg0);
                }
            }

            /// <summary>
            /// Wraps a unit as Tank Action.Attack for the AI.
            /// </summary>
            [Serializable]
            internal sealed class AttackFactory : FSharpFunc<Telnobex.DomainTypes.IUnit, Tank.DomainTypes.Action>
            {
                [DebuggerNonUserCode]
                internal AttackFactory()
                {
                }

                public override Tank.DomainTypes.Action Invoke(Telnobex.DomainTypes.IUnit arg0)
                {
                    return Tank.DomainTypes.Action.NewAttack(arg0);
                }
            }
        }

        [AutoOpen]
        [CompilationMapping(SourceConstructFlags.Module)]
        public static class DomainTypes
        {
            /// <summary>
            /// Actions the tank's AI emits and Core.apply consumes. This type is separate from
            /// Telnobex.DomainTypes.Action, which is what players perform or queue in Core.queue.
            /// The cases are GoTo(point), Attack(unit) and the payload-free Consume.
            /// </summary>
            [Serializable]
            [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [CompilationMapping(SourceConstructFlags.SumType)]
            public abstract class Action : IEquatable<Tank.DomainTypes.Action>, IStructuralEquatable
            {
                /// <summary>
                /// The single Consume instance. Consume always returns it and nothing else
                /// constructs _Consume, so every Consume value is this reference.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal static readonly Tank.DomainTypes.Action _unique_Consume = new _Consume();

                [DebuggerNonUserCode]
                internal Action()
                {
                }

                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                public static Tank.DomainTypes.Action NewGoTo(Telnobex.Geometry.DomainTypes.Vec item)
                {
                    return new GoTo(item);
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public bool IsGoTo
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this is GoTo;
                    }
                }

                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                public static Tank.DomainTypes.Action NewAttack(Telnobex.DomainTypes.IUnit item)
                {
                    return new Attack(item);
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public bool IsAttack
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this is Attack;
                    }
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public static Tank.DomainTypes.Action Consume
                {
                    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
                    get
                    {
                        return _unique_Consume;
                    }
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public bool IsConsume
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this is _Consume;
                    }
                }

                /// <summary>
                /// Derived from the runtime type rather than a stored field. Consume is 2, Attack
                /// is 1, and anything else, meaning GoTo, is 0.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public int Tag
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        if (!(this is _Consume))
                        {
                            if (!(this is Attack))
                            {
                                return 0;
                            }

                            return 1;
                        }

                        return 2;
                    }
                }

                [DebuggerNonUserCode]
                [SpecialName]
                internal object __DebugDisplay()
                {
                    return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Tank.DomainTypes.Action, string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
                }

                public override string ToString()
                {
                    return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Tank.DomainTypes.Action, string>, Microsoft.FSharp.Core.Unit, string, string, Tank.DomainTypes.Action>("%+A")).Invoke(this);
                }

                /// <summary>
                /// Mixes the payload hash with the case number n: -1640531527 + (payloadHash + (n
                /// &lt;&lt; 6) + (n &gt;&gt; 2)). GoTo, with n = 0, adds nothing, and Attack, with
                /// n = 1, adds 64. Consume has no payload and hashes to its tag, 2.
                /// </summary>
                public int GetHashCode(IEqualityComparer comp)
                {
                    if (this != null)
                    {
                        int num = 0;

                        if (this is GoTo goTo)
                        {
                            num = 0;
                            return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(comp, goTo.item) + ((num << 6) + (num >> 2)));
                        }

                        if (this is Attack attack)
                        {
                            num = 1;
                            return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Telnobex.DomainTypes.IUnit>(comp, attack.item) + ((num << 6) + (num >> 2)));
                        }

                        return Tag;
                    }

                    return 0;
                }

                public sealed override int GetHashCode()
                {
                    return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
                }

                /// <summary>
                /// Different cases are unequal before any payload is examined. For matching cases
                /// the payload is compared with the supplied comparer, and two Consume values are
                /// always equal.
                /// </summary>
                public bool Equals(object obj, IEqualityComparer comp)
                {
                    if (this != null)
                    {
                        if (!(obj is Tank.DomainTypes.Action action))
                        {
                            return false;
                        }

                        if (Tag != action.Tag)
                        {
                            return false;
                        }

                        if (this is GoTo goTo)
                        {
                            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(comp, goTo.item, ((GoTo)action).item);
                        }

                        if (this is Attack attack)
                        {
                            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Telnobex.DomainTypes.IUnit>(comp, attack.item, ((Attack)action).item);
                        }

                        return true;
                    }

                    return obj == null;
                }

                /// <summary>
                /// Same rules as the comparer overload, but the payload is compared with F#'s
                /// generic equality instead of a supplied comparer.
                /// </summary>
                public bool Equals(Tank.DomainTypes.Action obj)
                {
                    if (this != null)
                    {
                        if (obj == null)
                        {
                            return false;
                        }

                        if (Tag != obj.Tag)
                        {
                            return false;
                        }

                        if (this is GoTo goTo)
                        {
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(goTo.item, ((GoTo)obj).item);
                        }

                        if (this is Attack attack)
                        {
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Telnobex.DomainTypes.IUnit>(attack.item, ((Attack)obj).item);
                        }

                        return true;
                    }

                    return obj == null;
                }

                /// <summary>
                /// Non-Action objects, null included, are unequal; Action arguments go to the typed
                /// overload.
                /// </summary>
                public sealed override bool Equals(object obj)
                {
                    if (!(obj is Tank.DomainTypes.Action obj2))
                    {
                        return false;
                    }

                    return Equals(obj2);
                }

                /// <summary>
                /// Case 0: move to the given point. apply only honours it while Unsieged.
                /// </summary>
                [Serializable]
                [SpecialName]
                [DebuggerTypeProxy(typeof(GoToDebugView))]
                [DebuggerDisplay("{__DebugDisplay(),nq}")]
                public class GoTo : Tank.DomainTypes.Action
                {
                    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                    internal readonly Telnobex.Geometry.DomainTypes.Vec item;

                    [DebuggerNonUserCode]
                    internal GoTo(Telnobex.Geometry.DomainTypes.Vec item)
                    {
                        this.item = item;
                    }

                    [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                    public Telnobex.Geometry.DomainTypes.Vec Item
                    {
                        [DebuggerNonUserCode]
                        get
                        {
                            return item;
                        }
                    }
                }

                /// <summary>
                /// Case 1: fire at the given unit through the attack cooldown. apply only honours
                /// it while Unsieged.
                /// </summary>
                [Serializable]
                [SpecialName]
                [DebuggerTypeProxy(typeof(AttackDebugView))]
                [DebuggerDisplay("{__DebugDisplay(),nq}")]
                public class Attack : Tank.DomainTypes.Action
                {
                    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                    internal readonly Telnobex.DomainTypes.IUnit item;

                    [DebuggerNonUserCode]
                    internal Attack(Telnobex.DomainTypes.IUnit item)
                    {
                        this.item = item;
                    }

                    [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                    public Telnobex.DomainTypes.IUnit Item
                    {
                        [DebuggerNonUserCode]
                        get
                        {
                            return item;
                        }
                    }
                }

                /// <summary>
                /// Case 2, with no payload. Its only instance is _unique_Consume.
                /// </summary>
                [Serializable]
                [SpecialName]
                [DebuggerTypeProxy(typeof(ConsumeDebugView))]
                [DebuggerDisplay("{__DebugDisplay(),nq}")]
                internal class _Consume : Tank.DomainTypes.Action
                {
                    [DebuggerNonUserCode]
                    internal _Consume()
                    {
                    }
                }

                /// <summary>
                /// Debugger proxies that show each case's payload under Item.
                /// </summary>
                [SpecialName]
                internal class GoToDebugView
                {
                    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                    internal Tank.DomainTypes.Action.GoTo _obj;

                    [DebuggerNonUserCode]
                    public GoToDebugView(Tank.DomainTypes.Action.GoTo obj)
                    {
                        _obj = obj;
                    }

                    [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                    public Telnobex.Geometry.DomainTypes.Vec Item
                    {
                        [DebuggerNonUserCode]
                        get
                        {
                            return _obj.item;
                        }
                    }
                }

                [SpecialName]
                internal class AttackDebugView
                {
                    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                    internal Tank.DomainTypes.Action.Attack _obj;

                    [DebuggerNonUserCode]
                    public AttackDebugView(Tank.DomainTypes.Action.Attack obj)
                    {
                        _obj = obj;
                    }

                    [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                    public Telnobex.DomainTypes.IUnit Item
                    {
                        [DebuggerNonUserCode]
                        get
                        {
                            return _obj.item;
                        }
                    }
                }

                [SpecialName]
                internal class ConsumeDebugView
                {
                    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                    internal Tank.DomainTypes.Action._Consume _obj;

                    [DebuggerNonUserCode]
                    public ConsumeDebugView(Tank.DomainTypes.Action._Consume obj)
                    {
                        _obj = obj;
                    }
                }
            }

            /// <summary>
            /// State of a planted tank: a fixed position, a rotation that SiegeMode.update keeps
            /// increasing, and the firing cooldown. It has structural equality and ordering. The
            /// code here never changes an instance; each step builds a new one.
            /// </summary>
            [Serializable]
            [CompilationMapping(SourceConstructFlags.RecordType)]
            public sealed class SiegeMode : IEquatable<Tank.DomainTypes.SiegeMode>, IStructuralEquatable, IComparable<Tank.DomainTypes.SiegeMode>, IComparable, IStructuralComparable
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Telnobex.Geometry.DomainTypes.Vec position;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal double rotation;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Telnobex.Behavior.CooldownCore cooldown;

                [CompilationMapping(SourceConstructFlags.Field, 0)]
                public Telnobex.Geometry.DomainTypes.Vec Pos
                {
                    get
                    {
                        return position;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 1)]
                public double Rotation
                {
                    get
                    {
                        return rotation;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 2)]
                public Telnobex.Behavior.CooldownCore Cooldown
                {
                    get
                    {
                        return cooldown;
                    }
                }

                public SiegeMode(Telnobex.Geometry.DomainTypes.Vec pos, double rotation, Telnobex.Behavior.CooldownCore cooldown)
                {
                    position = pos;
                    this.rotation = rotation;
                    this.cooldown = cooldown;
                }

                public override string ToString()
                {
                    return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Tank.DomainTypes.SiegeMode, string>, Microsoft.FSharp.Core.Unit, string, string, Tank.DomainTypes.SiegeMode>("%+A")).Invoke(this);
                }

                /// <summary>
                /// Orders by position, then rotation, then cooldown, stopping at the first field
                /// that differs. A null argument sorts before any instance.
                /// </summary>
                public int CompareTo(Tank.DomainTypes.SiegeMode obj)
                {
                    if (this != null)
                    {
                        if (obj != null)
                        {
                            int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(LanguagePrimitives.GenericComparer, position, obj.position);
                            if (num < 0)
                                return num;

                            if (num > 0)
                                return num;

                            IComparer genericComparer = LanguagePrimitives.GenericComparer;
                            double d = rotation;
                            double d2 = obj.rotation;

                            int num2;
                            // Uses plain comparison for ordinary doubles. Only when neither <, >
                            // nor == holds, which happens only with NaN, does it fall back to the
                            // generic comparer.
                            if (d < d2)
                            {
                                num2 = -1;
                            }
                            else if (d > d2)
                            {
                                num2 = 1;
                            }
                            else if (d == d2)
                            {
                                num2 = 0;
                            }
                            else
                            {
                                num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(genericComparer, d, d2);
                            }

                            if (num2 < 0)
                                return num2;

                            if (num2 > 0)
                                return num2;

                            genericComparer = LanguagePrimitives.GenericComparer;
                            Telnobex.Behavior.CooldownCore cooldownCore = cooldown;
                            Telnobex.Behavior.CooldownCore value = obj.cooldown;

                            return cooldownCore.CompareTo((object)value, genericComparer);
                        }

                        return 1;
                    }

                    if (obj != null)
                    {
                        return -1;
                    }

                    return 0;
                }

                /// <summary>
                /// Casts first, so a non-SiegeMode argument throws InvalidCastException. Null
                /// reaches the typed overload and compares as smaller.
                /// </summary>
                public int CompareTo(object obj)
                {
                    return CompareTo((Tank.DomainTypes.SiegeMode)obj);
                }

                /// <summary>
                /// Same field order as the typed overload, but each comparison uses the supplied
                /// comparer, including the cooldown's.
                /// </summary>
                public int CompareTo(object obj, IComparer comp)
                {
                    var siegeMode = (Tank.DomainTypes.SiegeMode)obj;
                    if (this != null)
                    {
                        if ((Tank.DomainTypes.SiegeMode)obj != null)
                        {
                            int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(comp, position, siegeMode.position);
                            if (num < 0)
                                return num;

                            if (num > 0)
                                return num;

                            double d = rotation;
                            double d2 = siegeMode.rotation;

                            int num2;
                            if (d < d2)
                            {
                                num2 = -1;
                            }
                            else if (d > d2)
                            {
                                num2 = 1;
                            }
                            else if (d == d2)
                            {
                                num2 = 0;
                            }
                            else
                            {
                                num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, d, d2);
                            }

                            if (num2 < 0)
                                return num2;

                            if (num2 > 0)
                                return num2;

                            Telnobex.Behavior.CooldownCore cooldownCore = cooldown;
                            Telnobex.Behavior.CooldownCore otherCooldown = siegeMode.cooldown;

                            return cooldownCore.CompareTo((object)otherCooldown, comp);
                        }

                        return 1;
                    }

                    if ((Tank.DomainTypes.SiegeMode)obj != null)
                    {
                        return -1;
                    }

                    return 0;
                }

                /// <summary>
                /// Folds the fields in reverse order (cooldown, then rotation, then position),
                /// starting from h = 0 with h = -1640531527 + (fieldHash + (h &lt;&lt; 6) + (h
                /// &gt;&gt; 2)).
                /// </summary>
                public int GetHashCode(IEqualityComparer comp)
                {
                    if (this != null)
                    {
                        int num = 0;
                        num = -1640531527 + (cooldown.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, rotation) + ((num << 6) + (num >> 2)));

                        return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(comp, position) + ((num << 6) + (num >> 2)));
                    }

                    return 0;
                }

                public sealed override int GetHashCode()
                {
                    return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
                }

                /// <summary>
                /// Compares position and cooldown through the comparer but rotation with ==, so two
                /// NaN rotations are unequal here.
                /// </summary>
                public bool Equals(object obj, IEqualityComparer comp)
                {
                    if (this != null)
                    {
                        if (!(obj is Tank.DomainTypes.SiegeMode siegeMode))
                            return false;

                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(comp, position, siegeMode.position))
                        {
                            if (rotation == siegeMode.rotation)
                            {
                                Telnobex.Behavior.CooldownCore cooldownCore = cooldown;
                                Telnobex.Behavior.CooldownCore cooldownCore2 = siegeMode.cooldown;

                                return cooldownCore.Equals((object)cooldownCore2, comp);
                            }

                            return false;
                        }

                        return false;
                    }

                    return obj == null;
                }

                /// <summary>
                /// Rotation counts as equal when either == or double.Equals holds. Unlike the
                /// comparer overload, two NaN rotations are therefore equal here.
                /// </summary>
                public bool Equals(Tank.DomainTypes.SiegeMode obj)
                {
                    if (this != null)
                    {
                        if (obj != null)
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(position, obj.position))
                            {
                                double d = rotation;
                                double d2 = obj.rotation;

                                if (!(d == d2 ? true :
                                    (d.Equals(d2) ? true : false)))
                                    return false;

                                return cooldown.Equals(obj.cooldown);
                            }

                            return false;
                        }

                        return false;
                    }

                    return obj == null;
                }

                public sealed override bool Equals(object obj)
                {
                    if (!(obj is Tank.DomainTypes.SiegeMode obj2))
                    {
                        return false;
                    }

                    return Equals(obj2);
                }
            }

            /// <summary>
            /// The four tank states. Each subclass constructor stores its case number in _tag: 0
            /// Unsieged(body, AI step, attack cooldown), 1 Sieging(body, siege timer), 2
            /// Sieged(SiegeMode), 3 Unsieging(SiegeMode, unsiege timer). The switch statements in
            /// Tank.Core and Shell rely on these numbers.
            /// </summary>
            [Serializable]
            [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [CompilationMapping(SourceConstructFlags.SumType)]
            public abstract class Mode
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly int _tag;

                [DebuggerNonUserCode]
                internal Mode(int _tag)
                {
                    this._tag = _tag;
                }

                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                public static Tank.DomainTypes.Mode NewUnsieged(Telnobex.Behavior.DomainTypes.FlyingBody item1, Telnobex.Behavior.StateMachine.Detail.Step<Microsoft.FSharp.Core.Unit, Telnobex.Unit.AI.IContext, Tank.DomainTypes.Action> item2, Telnobex.Behavior.CooldownCore item3)
                {
                    return new Tank.DomainTypes.Mode.Unsieged(item1, item2, item3);
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public bool IsUnsieged
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        // Each Is property compares the stored tag with its case number.
                        return Tag.Equals(0);
                    }
                }

                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                public static Tank.DomainTypes.Mode NewSieging(Telnobex.Behavior.DomainTypes.FlyingBody item1, Telnobex.Behavior.CooldownCore item2)
                {
                    return new Tank.DomainTypes.Mode.Sieging(item1, item2);
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public bool IsSieging
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return Tag.Equals(1);
                    }
                }

                [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
                public static Tank.DomainTypes.Mode NewSieged(Tank.DomainTypes.SiegeMode item)
                {
                    return new Tank.DomainTypes.Mode.Sieged(item);
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public bool IsSieged
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return Tag.Equals(2);
                    }
                }

                [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
                public static Tank.DomainTypes.Mode NewUnsieging(Tank.DomainTypes.SiegeMode item1, Telnobex.Behavior.CooldownCore item2)
                {
                    return new Tank.DomainTypes.Mode.Unsieging(item1, item2);
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public bool IsUnsieging
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return Tag.Equals(3);
                    }
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public int Tag
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _tag;
                    }
                }

                [DebuggerNonUserCode]
                [SpecialName]
                internal object __DebugDisplay()
                {
                    return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Tank.DomainTypes.Mode, string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
                }

                public override string ToString()
                {
                    return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Tank.DomainTypes.Mode, string>, Microsoft.FSharp.Core.Unit, string, string, Tank.DomainTypes.Mode>("%+A")).Invoke(this);
                }

                /// <summary>
                /// Mobile mode. item1 moves the tank, item2 is the AI step that decides actions
                /// each tick, and item3 paces Attack actions in Core.apply.
                /// </summary>
                [Serializable]
                [SpecialName]
                [DebuggerTypeProxy(typeof(UnsiegedDebugView))]
                [DebuggerDisplay("{__DebugDisplay(),nq}")]
                public class Unsieged : Tank.DomainTypes.Mode
                {
                    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                    internal readonly Telnobex.Behavior.DomainTypes.FlyingBody item1;

                    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                    internal readonly Telnobex.Behavior.StateMachine.Detail.Step<Microsoft.FSharp.Core.Unit, Telnobex.Unit.AI.IContext, Tank.DomainTypes.Action> item2;

                    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                    internal readonly Telnobex.Behavior.CooldownCore item3;

                    [DebuggerNonUserCode]
                    internal Unsieged(Telnobex.Behavior.DomainTypes.FlyingBody item1, Telnobex.Behavior.StateMachine.Detail.Step<Microsoft.FSharp.Core.Unit, Telnobex.Unit.AI.IContext, Tank.DomainTypes.Action> item2, Telnobex.Behavior.CooldownCore item3) : base(0)
                    {
                        this.item1 = item1;
                        this.item2 = item2;
                        this.item3 = item3;
                    }

                    [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                    public Telnobex.Behavior.DomainTypes.FlyingBody Item1
                    {
                        [DebuggerNonUserCode]
                        get
                        {
                            return item1;
                        }
                    }

                    [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
                    public Telnobex.Behavior.StateMachine.Detail.Step<Microsoft.FSharp.Core.Unit, Telnobex.Unit.AI.IContext, Tank.DomainTypes.Action> Item2
                    {
                        [DebuggerNonUserCode]
                        get
                        {
                            return item2;
                        }
                    }

                    [CompilationMapping(SourceConstructFlags.Field, 0, 2)]
                    public Telnobex.Behavior.CooldownCore Item3
                    {
                        [DebuggerNonUserCode]
                        get
                        {
                            return item3;
                        }
                    }
                }

                /// <summary>
                /// Transition into siege. item1 is the stopped body, which is still updated each
                /// tick; item2 is the timer whose firing switches to Sieged.
                /// </summary>
                [Serializable]
                [SpecialName]
                [DebuggerTypeProxy(typeof(SiegingDebugView))]
                [DebuggerDisplay("{__DebugDisplay(),nq}")]
                public class Sieging : Tank.DomainTypes.Mode
                {
                    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                    internal readonly Telnobex.Behavior.DomainTypes.FlyingBody item1;

                    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                    internal readonly Telnobex.Behavior.CooldownCore item2;

                    [DebuggerNonUserCode]
                    internal Sieging(Telnobex.Behavior.DomainTypes.FlyingBody item1, Telnobex.Behavior.CooldownCore item2) : base(1)
                    {
                        this.item1 = item1;
                        this.item2 = item2;
                    }

                    [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                    public Telnobex.Behavior.DomainTypes.FlyingBody Item1
                    {
                        [DebuggerNonUserCode]
                        get
                        {
                            return item1;
                        }
                    }

                    [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                    public Telnobex.Behavior.CooldownCore Item2
                    {
                        [DebuggerNonUserCode]
                        get
                        {
                            return item2;
                        }
                    }
                }

                /// <summary>
                /// Planted mode. The SiegeMode carries the position, the turning angle and the
                /// firing cooldown.
                /// </summary>
                [Serializable]
                [SpecialName]
                [DebuggerTypeProxy(typeof(SiegedDebugView))]
                [DebuggerDisplay("{__DebugDisplay(),nq}")]
                public class Sieged : Tank.DomainTypes.Mode
                {
                    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                    internal readonly Tank.DomainTypes.SiegeMode item;

                    [DebuggerNonUserCode]
                    internal Sieged(Tank.DomainTypes.SiegeMode item) : base(2)
                    {
                        this.item = item;
                    }

                    [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                    public Tank.DomainTypes.SiegeMode Item
                    {
                        [DebuggerNonUserCode]
                        get
                        {
                            return item;
                        }
                    }
                }

                /// <summary>
                /// Transition out of siege. item1 keeps being stepped but never fires; item2 is the
                /// timer whose firing rebuilds the tank through Core.create.
                /// </summary>
                [Serializable]
                [SpecialName]
                [DebuggerTypeProxy(typeof(UnsiegingDebugView))]
                [DebuggerDisplay("{__DebugDisplay(),nq}")]
                public class Unsieging : Tank.DomainTypes.Mode
                {
                    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                    internal readonly Tank.DomainTypes.SiegeMode item1;

                    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                    internal readonly Telnobex.Behavior.CooldownCore item2;

                    [DebuggerNonUserCode]
                    internal Unsieging(Tank.DomainTypes.SiegeMode item1, Telnobex.Behavior.CooldownCore item2) : base(3)
                    {
                        this.item1 = item1;
                        this.item2 = item2;
                    }

                    [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
                    public Tank.DomainTypes.SiegeMode Item1
                    {
                        [DebuggerNonUserCode]
                        get
                        {
                            return item1;
                        }
                    }

                    [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
                    public Telnobex.Behavior.CooldownCore Item2
                    {
                        [DebuggerNonUserCode]
                        get
                        {
                            return item2;
                        }
                    }
                }

                /// <summary>
                /// Debugger proxies that show each Mode case's fields as Item properties.
                /// </summary>
                [SpecialName]
                internal class UnsiegedDebugView
                {
                    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                    internal Tank.DomainTypes.Mode.Unsieged _obj;

                    [DebuggerNonUserCode]
                    public UnsiegedDebugView(Tank.DomainTypes.Mode.Unsieged obj)
                    {
                        _obj = obj;
                    }

                    [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                    public Telnobex.Behavior.DomainTypes.FlyingBody Item1
                    {
                        [DebuggerNonUserCode]
                        get
                        {
                            return _obj.item1;
                        }
                    }

                    [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
                    public Telnobex.Behavior.StateMachine.Detail.Step<Microsoft.FSharp.Core.Unit, Telnobex.Unit.AI.IContext, Tank.DomainTypes.Action> Item2
                    {
                        [DebuggerNonUserCode]
                        get
                        {
                            return _obj.item2;
                        }
                    }

                    [CompilationMapping(SourceConstructFlags.Field, 0, 2)]
                    public Telnobex.Behavior.CooldownCore Item3
                    {
                        [DebuggerNonUserCode]
                        get
                        {
                            return _obj.item3;
                        }
                    }
                }

                [SpecialName]
                internal class SiegingDebugView
                {
                    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                    internal Tank.DomainTypes.Mode.Sieging _obj;

                    [DebuggerNonUserCode]
                    public SiegingDebugView(Tank.DomainTypes.Mode.Sieging obj)
                    {
                        _obj = obj;
                    }

                    [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                    public Telnobex.Behavior.DomainTypes.FlyingBody Item1
                    {
                        [DebuggerNonUserCode]
                        get
                        {
                            return _obj.item1;
                        }
                    }

                    [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                    public Telnobex.Behavior.CooldownCore Item2
                    {
                        [DebuggerNonUserCode]
                        get
                        {
                            return _obj.item2;
                        }
                    }
                }

                [SpecialName]
                internal class SiegedDebugView
                {
                    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                    internal Tank.DomainTypes.Mode.Sieged _obj;

                    [DebuggerNonUserCode]
                    public SiegedDebugView(Tank.DomainTypes.Mode.Sieged obj)
                    {
                        _obj = obj;
                    }

                    [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                    public Tank.DomainTypes.SiegeMode Item
                    {
                        [DebuggerNonUserCode]
                        get
                        {
                            return _obj.item;
                        }
                    }
                }

                [SpecialName]
                internal class UnsiegingDebugView
                {
                    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                    internal Tank.DomainTypes.Mode.Unsieging _obj;

                    [DebuggerNonUserCode]
                    public UnsiegingDebugView(Tank.DomainTypes.Mode.Unsieging obj)
                    {
                        _obj = obj;
                    }

                    [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
                    public Tank.DomainTypes.SiegeMode Item1
                    {
                        [DebuggerNonUserCode]
                        get
                        {
                            return _obj.item1;
                        }
                    }

                    [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
                    public Telnobex.Behavior.CooldownCore Item2
                    {
                        [DebuggerNonUserCode]
                        get
                        {
                            return _obj.item2;
                        }
                    }
                }
            }

            /// <summary>
            /// Full tank state: the current Mode, the pending Telnobex actions from Command.Queue,
            /// and the unit last attacked or found by the siege scan (None is null). The functions
            /// in Tank.Core never change a Core; each returns either a new one or the same
            /// instance.
            /// </summary>
            [Serializable]
            [CompilationMapping(SourceConstructFlags.RecordType)]
            public sealed class Core
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Tank.DomainTypes.Mode mode;

                /// <summary>
                /// Player actions waiting to be performed. A Consume from the AI takes the head; a
                /// direct Perform command empties the list.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal FSharpList<Telnobex.DomainTypes.Action> queue;

                /// <summary>
                /// Read by Render to draw the target line and marker. Attack actions, the Sieged
                /// scan and Core.create set it.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal FSharpOption<Telnobex.DomainTypes.IUnit> lastTarget;

                [CompilationMapping(SourceConstructFlags.Field, 0)]
                public Tank.DomainTypes.Mode Mode
                {
                    get
                    {
                        return mode;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 1)]
                public FSharpList<Telnobex.DomainTypes.Action> Queue
                {
                    get
                    {
                        return queue;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 2)]
                public FSharpOption<Telnobex.DomainTypes.IUnit> LastTarget
                {
                    get
                    {
                        return lastTarget;
                    }
                }

                public Core(Tank.DomainTypes.Mode mode, FSharpList<Telnobex.DomainTypes.Action> queue, FSharpOption<Telnobex.DomainTypes.IUnit> lastTarget)
                {
                    this.mode = mode;
                    this.queue = queue;
                    this.lastTarget = lastTarget;
                }

                public override string ToString()
                {
                    return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Tank.DomainTypes.Core, string>, Microsoft.FSharp.Core.Unit, string, string, Tank.DomainTypes.Core>("%+A")).Invoke(this);
                }
            }
        }
    }
}
