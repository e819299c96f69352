/*
 * Models a ranged unit as an immutable Core that each operation rebuilds, copying every field and
 * replacing only the ones that change. update runs one AI state-machine step in an AI context
 * built from ctx, world and the unit itself. It then advances the attack cooldown and feeds the
 * emitted AI actions in order through apply. Last it moves the body and drops tail particles.
 * apply turns an Attack into a projectile Spawn effect, a Consume into the next queued order run
 * by perform, and a GoTo into steering. command either appends a player action to the queue or
 * runs it at once and clears the queue. AI.Action is the three-case action union with structural
 * equality, and Config ties the shared attack-move AI to those cases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Telnobex.Unit
{
    /// <summary>
    /// Ranged unit type.
    /// </summary>
    public static partial class Ranged
    {
        /// <summary>
        /// Ranged type module.
        /// </summary>
        public static partial class CoreModule
        {
            /// <summary>
            /// Enact an <see cref="DomainTypes.Action"/> on a core and produce a new core as the result.
            /// Note that this _does not even check_ whether the action can be performed, that is the
            /// job of things like <see cref="command"/> and <see cref="DomainTypes.Effect"/>.
            /// </summary>
            /// <param name="action">Action.</param>
            /// <param name="core">Core.</param>
            /// <returns>New core.</returns>
            public static Core perform(DomainTypes.Action action, Core core)
            {
                // Move and AttackMove only swap the AI state machine for one built from AI.config,
                // leaving the body, cooldowns and queue as they were; Stop also halts the body
                // through FlyingBody.stop and falls back to the passive seek machine; any other
                // action returns the core unchanged.
                if (action is DomainTypes.Action.Move _1)
                {
                    var pos = _1.Item;
                    
                    // The previous AI machine and its state are dropped here, so whatever it was
                    // pursuing is abandoned the moment a Move is performed.
                    return new Core(
                        core.This,
                        core.Health,
                        core.Body,
                        core.Cooldown,
                        core.ParticleCooldown,
                        core.ParticleTexture,
                        Telnobex.Unit.AI.move<AI.Action, Microsoft.FSharp.Core.Unit, Telnobex.Unit.AI.Context>(pos).Invoke(AI.config),
                        core.Team,
                        core.Queue);
                }
                else if (action is DomainTypes.Action.AttackMove _2)
                {
                    var pos = _2.Item;
                    // Same rebuild as Move, but the replacement machine comes from the attack-move
                    // factory, so only the Ai field differs from the input core.
                    return new Core(
                        core.This,
                        core.Health,
                        core.Body,
                        core.Cooldown,
                        core.ParticleCooldown,
                        core.ParticleTexture,
                        Telnobex.Unit.AI.attackMove<AI.Action, Telnobex.Unit.AI.Context>(pos).Invoke(AI.config),
                        core.Team,
                        core.Queue);
                }
                else if (action.IsStop)
                    return new Core(
                        core.This,
                        core.Health,
                        Behavior.FlyingBody.stop(core.Body),
                        core.Cooldown,
                        core.ParticleCooldown,
                        core.ParticleTexture,
                        AI.seekPassively,
                        core.Team,
                        core.Queue);
                else return core;
            }

            /// <summary>
            /// Enact a <see cref="DomainTypes.Command"/> on a core and produce a new core as the result.
            /// </summary>
            /// <param name="command">Command.</param>
            /// <param name="core">Core.</param>
            /// <returns>New core.</returns>
            public static Core command(DomainTypes.Command command, Core core)
            {
                // Queue leaves the current AI running and only records the action for later;
                // Perform acts now and discards the backlog; any other command returns the core
                // unchanged.
                if (command is DomainTypes.Command.Queue _1)
                {
                    var action = _1.Item;
                    // Appending a one-element list keeps first-in-first-out order: queuing A and
                    // then B gives [A; B], and the next Consume performs A. Each append walks the
                    // whole existing list.
                    return new Core(
                        core.This,
                        core.Health,
                        core.Body,
                        core.Cooldown,
                        core.ParticleCooldown,
                        core.ParticleTexture,
                        core.Ai,
                        core.Team,
                        Operators.op_Append(core.Queue, FSharpList<DomainTypes.Action>.Cons(action, FSharpList<DomainTypes.Action>.Empty)));
                }

                else if (command is DomainTypes.Command.Perform _2)
                {
                    var action = _2.Item;
                    // perform is applied to the incoming core, and the queue is then emptied on
                    // its result, so with a queue of [A; B] a Perform of C runs C and leaves an
                    // empty queue.
                    var core_1 = perform(action, core);
                    return new Core(
                        core_1.This,
                        core_1.Health,
                        core_1.Body,
                        core_1.Cooldown,
                        core_1.ParticleCooldown,
                        core_1.ParticleTexture,
                        core_1.Ai,
                        core_1.Team,
                        FSharpList<DomainTypes.Action>.Empty);
                }
                else return core;
            }

            /// <summary>
            /// Apply an AI <see cref="AI.Action"/> to the core.
            /// </summary>
            /// <param name="ctx">Context.</param>
            /// <param name="world">World.</param>
            /// <param name="action">AI action.</param>
            /// <param name="core">Core.</param>
            /// <returns>new core</returns>
            public static Core apply(DomainTypes.IContext ctx, DomainTypes.IWorld world, AI.Action action, Core core) {
                // Attack fires only when the target is within AI.range of this unit; out of range
                // the core comes back unchanged, with no effect, no hold and no cooldown change.
                if (action is AI.Action.Attack _1)
                {
                    var target = _1.Item;
                    if (Unit.inRange(target, AI.range, core.This))
                    {
                        // trigger receives the projectile factory and the current attack cooldown
                        // and returns the next cooldown paired with an optional effect. The
                        // factory captures the core as it was before this rebuild.
                        var _tupledArg = Behavior.CooldownCoreModule.trigger<DomainTypes.Effect>(new SpawnProjectileFunc(ctx, world, core, target), core.Cooldown);
                        var cooldown_1 = _tupledArg.Item1;
                        var effect = _tupledArg.Item2;
                        // Iterate hands the effect to ctx.Yield only when the option holds a
                        // value, so an attack that the cooldown does not let through yields
                        // nothing.
                        OptionModule.Iterate<DomainTypes.Effect>(new YieldEffectFunc(ctx), effect);
                        // While the target is in range the body is held and the new cooldown is
                        // stored, whether or not a projectile came out this time.
                        return new Core(
                            core.This,
                            core.Health,
                            Behavior.FlyingBody.hold(core.Body),
                            cooldown_1,
                            core.ParticleCooldown,
                            core.ParticleTexture,
                            core.Ai,
                            core.Team,
                            core.Queue);
                    }
                    else
                        return core;
                }
                else if (action.IsConsume)
                {
                    // Consume takes the first queued order. An F# list cell with a null tail is
                    // the empty list, so an empty queue returns the core untouched.
                    var list = core.Queue;
                    if (list.TailOrNull != null)
                    {
                        var cell = list;
                        var rest = cell.TailOrNull;
                        // Reading the head is valid here because the tail check above proved the
                        // list has at least one element.
                        var x = cell.HeadOrDefault;
                        var core_1 = perform(x, core);
                        // The remainder of the list replaces the queue after perform runs, so [A;
                        // B] becomes [B] once A is performed.
                        return new Core(
                            core_1.This,
                            core_1.Health,
                            core_1.Body,
                            core_1.Cooldown,
                            core_1.ParticleCooldown,
                            core_1.ParticleTexture,
                            core_1.Ai,
                            core_1.Team,
                            rest);
                    }
                    else return core;
                }
                else
                {
                    // Reaching this branch means the action is neither Attack nor Consume, and
                    // with only three cases in the union the cast to GoTo holds.
                    var pos = ((AI.Action.GoTo)action).Item;
                    // Steering goes through mapBody, so only the body changes and the AI,
                    // cooldowns and queue carry over.
                    return mapBody(new GoToBodyFunc(pos), core);
                }
            }

            /// <summary>
            /// Update the core.
            /// </summary>
            /// <param name="ctx">Context</param>
            /// <param name="world">World</param>
            /// <param name="core">Core</param>
            /// <returns>New core and any additional actions from the AI.</returns>
            public static Tuple<Core, FSharpList<AI.Action>> update(DomainTypes.IContext ctx, DomainTypes.IWorld world, Core core) {
                // The AI context bundles dt, world, the random source and this unit. step runs the
                // current machine once and returns its next state together with the list of
                // actions it emitted.
                var matchValue = Behavior.StateMachine.step<Telnobex.Unit.AI.Context, Microsoft.FSharp.Core.Unit, AI.Action>().Invoke(new Telnobex.Unit.AI.Context(ctx.Dt, world, ctx.Random, core.This)).Invoke(core.Ai);
                var ai = matchValue.Item1;
                var aiActions = matchValue.Item2;
                // The new AI state and the attack cooldown advanced by dt are stored before any
                // action runs, so an Attack emitted on this same tick is judged against the
                // already advanced cooldown.
                var core_1 = new Core(
                    core.This,
                    core.Health,
                    core.Body,
                    Behavior.CooldownCoreModule.update(ctx.Dt, core.Cooldown),
                    core.ParticleCooldown,
                    core.ParticleTexture,
                    ai,
                    core.Team,
                    core.Queue);
                // The actions are walked by hand, with a null tail marking the end. Each one is
                // applied to the core produced by the previous one, so for [Consume; Attack] the
                // attack sees the order that Consume just performed.
                var _head = aiActions;
                while (!(_head.TailOrNull == null))
                {
                    core_1 = apply(ctx, world, _head.HeadOrDefault, core_1);
                    _head = _head.TailOrNull;
                }
                // The body moves only after every action has run, so a GoTo, hold or stop set this
                // tick already shapes this tick's movement.
                var core_2 = mapBody(new UpdateBodyFunc(world, new Telnobex.Common.DomainTypes.UpdateInfo(ctx.Dt, ctx.Random)), core_1);
                // The texture is read from core_1, which matches core_2 because mapBody changes
                // only the body; the particles are placed from the moved body in core_2.
                var core_3 = spawnParticles(ctx, core_1.ParticleTexture, world, core_2);
                // The caller receives the unchanged list of AI actions alongside the new core.
                return new Tuple<Core, FSharpList<AI.Action>>(core_3, aiActions);
            }

            /// <summary>
            /// Create the core of a ranged unit standing at a position.
            /// </summary>
            public static Core create(DomainTypes.IUnit @this, Telnobex.Geometry.DomainTypes.Vec pos, DomainTypes.Team team, Microsoft.Xna.Framework.Graphics.Texture2D particleTexture) =>
                new Core(
                    @this,
                    100,
                    new Behavior.DomainTypes.FlyingBody(@this, pos, Behavior.DomainTypes.Detail.Dest.Stop, 0.0, null, 100.0, 0.0, 400.0, 0.0, 8.0 * Math.PI, 10.0, Telnobex.Geometry.DomainTypes.Vec.Zero, false),
                    Behavior.CooldownCoreModule.create(0.5),
                    Behavior.CooldownCoreModule.create(0.1),
                    particleTexture,
                    AI.seekPassively,
                    team,
                    FSharpList<DomainTypes.Action>.Empty);

            /// <summary>
            /// Apply a function to the body of the core.
            /// </summary>
            public static Core mapBody(FSharpFunc<Behavior.DomainTypes.FlyingBody, Behavior.DomainTypes.FlyingBody> f, Core core) =>
                new Core(core.This, core.Health, f.Invoke(core.Body), core.Cooldown, core.ParticleCooldown, core.ParticleTexture, core.Ai, core.Team, core.Queue);

            /// <summary>
            /// Leave a tail particle behind whenever the particle cooldown allows.
            /// </summary>
            public static Core spawnParticles(DomainTypes.IContext ctx, Microsoft.Xna.Framework.Graphics.Texture2D texture, DomainTypes.IWorld world, Core core)
            {
                // The particle cooldown is advanced by dt before being triggered, and the factory
                // builds a tail particle from this core's body. An empty F# option is null, so the
                // null check below means no particle was produced.
                var triggered = Behavior.CooldownCoreModule.trigger<Presentation.DomainTypes.Particle.Any>(new SpawnParticleFunc(ctx, texture, core), Behavior.CooldownCoreModule.update(ctx.Dt, core.ParticleCooldown));
                if (triggered.Item2 != null)
                    ctx.Yield(triggered.Item2.Value);
                // Only the particle cooldown is replaced; the body and every other field come from
                // the input core.
                return new Core(core.This, core.Health, core.Body, core.Cooldown, triggered.Item1, core.ParticleTexture, core.Ai, core.Team, core.Queue);
            }

            /// <summary>
            /// Closure over a target position, used with mapBody to turn an AI GoTo into a
            /// FlyingBody.goTo call.
            /// </summary>
            [Serializable]
            internal sealed class GoToBodyFunc : FSharpFunc<Behavior.DomainTypes.FlyingBody, Behavior.DomainTypes.FlyingBody>
            {
                public Telnobex.Geometry.DomainTypes.Vec pos;

                [System.Diagnostics.DebuggerNonUserCode]
                internal GoToBodyFunc(Telnobex.Geometry.DomainTypes.Vec pos) {
                    this.pos = pos;
                }

                /// <summary>
                /// The body is passed through goTo unchanged apart from what goTo does with the
                /// stored position.
                /// </summary>
                public override Behavior.DomainTypes.FlyingBody Invoke(Behavior.DomainTypes.FlyingBody body) =>
                    Behavior.FlyingBody.goTo(pos, body);
            }

            /// <summary>
            /// Projectile factory that trigger calls with unit. It wraps a BoundProjectile in a
            /// Spawn effect, starting at the body position and aimed at the captured target.
            /// </summary>
            [Serializable]
            internal sealed class SpawnProjectileFunc : FSharpFunc<Microsoft.FSharp.Core.Unit, DomainTypes.Effect>
            {
                public DomainTypes.IContext ctx;
                public DomainTypes.IWorld world;
                /// <summary>
                /// This is the core captured before the attack rebuild, so the projectile starts
                /// from the body position as it was before hold was applied.
                /// </summary>
                public Core core;
                public DomainTypes.IUnit target;

                [System.Diagnostics.DebuggerNonUserCode]
                internal SpawnProjectileFunc(DomainTypes.IContext ctx, DomainTypes.IWorld world, Core core, DomainTypes.IUnit target) {
                    this.ctx = ctx;
                    this.world = world;
                    this.core = core;
                    this.target = target;
                }

                /// <summary>
                /// The last constructor argument is drawn from ctx.Random on each call, so two
                /// projectiles fired at the same target can differ in that value.
                /// </summary>
                public override DomainTypes.Effect Invoke(Microsoft.FSharp.Core.Unit unitVar0) =>
                    DomainTypes.Effect.NewSpawn(new BoundProjectile(world, core.Body.PositionValue, target, 10, 200.0, ctx.Random.Float() * 0.5));
            }

            /// <summary>
            /// Adapts ctx.Yield to an F# function so OptionModule.Iterate can pass a present effect
            /// straight to the context.
            /// </summary>
            [Serializable]
            internal sealed class YieldEffectFunc : FSharpFunc<DomainTypes.Effect, Microsoft.FSharp.Core.Unit>
            {
                public DomainTypes.IContext ctx;

                [System.Diagnostics.DebuggerNonUserCode]
                internal YieldEffectFunc(DomainTypes.IContext ctx) {
                    this.ctx = ctx;
                }

                public override Microsoft.FSharp.Core.Unit Invoke(DomainTypes.Effect arg00) {
                    ctx.Yield(arg00);
                    // Null is how F# unit appears in C#, so returning it completes the
                    // unit-returning function.
                    return null;
                }
            }

            [Serializable]
            internal sealed partial class SpawnParticleFunc : FSharpFunc<Microsoft.FSharp.Core.Unit, Presentation.DomainTypes.Particle.Any>
            {
                /// <summary>
                /// Tail particle factory for spawnParticles: it holds the context for randomness,
                /// the texture and the core whose body and team decide the particle.
                /// </summary>
                public DomainTypes.IContext ctx;
                public Microsoft.Xna.Framework.Graphics.Texture2D texture;
                public Core core;

                [System.Diagnostics.DebuggerNonUserCode]
                internal SpawnParticleFunc(DomainTypes.IContext ctx, Microsoft.Xna.Framework.Graphics.Texture2D texture, Core core) {
                    this.ctx = ctx;
                    this.texture = texture;
                    this.core = core;
                }

                /// <summary>
                /// Delegates to Detail.tail, which is given the team and body of the captured core.
                /// </summary>
                public override Presentation.DomainTypes.Particle.Any Invoke(Microsoft.FSharp.Core.Unit unitVar0) =>
                    Detail.tail(ctx.Random, texture, core.Team, core.Body);
            }

            [Serializable]
            internal sealed partial class UpdateBodyFunc : FSharpFunc<Behavior.DomainTypes.FlyingBody, Behavior.DomainTypes.FlyingBody>
            {
                /// <summary>
                /// Closure for update's body step: it holds the world and the dt and random pair
                /// wrapped as UpdateInfo.
                /// </summary>
                public DomainTypes.IWorld world;
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                public Telnobex.Common.DomainTypes.UpdateInfo info;

                [System.Diagnostics.DebuggerNonUserCode]
                internal UpdateBodyFunc(DomainTypes.IWorld world, Telnobex.Common.DomainTypes.UpdateInfo info) {
                    this.world = world;
                    this.info = info;
                }

                /// <summary>
                /// Runs FlyingBody.update with the captured info and world; mapBody stores the
                /// result as the new body.
                /// </summary>
                public override Behavior.DomainTypes.FlyingBody Invoke(Behavior.DomainTypes.FlyingBody body) =>
                    Behavior.FlyingBody.update(info, world, body);
            }
        }
    }

    /// <summary>
    /// Ranged unit type.
    /// </summary>
    public static partial class Ranged
    {
        /// <summary>
        /// Ranged type details module.
        /// </summary>
        public static class Detail
        {
            /// <summary>
            /// Tail particle left behind by a travelling body.
            /// </summary>
            /// <param name="random">Random</param>
            /// <param name="texture">Particle sprite texture</param>
            /// <param name="team">Team</param>
            /// <param name="body">Traveller's body.</param>
            /// <returns>tail effect</returns>
            public static Presentation.DomainTypes.Particle.Any tail(Common.DomainTypes.IRandom random, Microsoft.Xna.Framework.Graphics.Texture2D texture, DomainTypes.Team team, Behavior.DomainTypes.FlyingBody body)
            {
                // One random draw, shifted down by 0.5, sets both the angle spread and the
                // sideways offset, so a draw of 0.8 gives 0.3 for both.
                var offsetY = random.Float() - 0.5;
                // Size scales with the fraction of top speed: SpeedValue 50 against MaxSpeedValue
                // 100 gives 0.25, and full speed gives 0.5.
                var baseSize = 0.5 * body.SpeedValue / body.MaxSpeedValue;
                // The local velocity (-0.2 × speed, 0) points backward. It is rotated by the
                // heading plus offsetY × π, so offsetY 0.3 sends the particle 0.3π off straight
                // behind.
                var vel = Geometry.Vec.rotate(body.RotationAngle + offsetY * global::Common.Pi, Geometry.DomainTypes.vec(-body.SpeedValue * 0.2, 0.0));

                // The local offset (radius, offsetY × radius) is rotated by the heading and
                // subtracted. With radius 10 and offsetY 0.3 the particle appears one radius
                // behind the centre and 3 units to the side.
                var upos = body.PositionValue - Geometry.Vec.rotate(body.RotationAngle, Geometry.DomainTypes.vec(body.RadiusValue, offsetY * body.RadiusValue));

                // A draw of 0 picks the plain white square sprite; any other draw uses the unit's
                // particle texture.
                var image = random.Int(0, 2) == 0
                    ? Presentation.DomainTypes.SpriteImage.WhiteSquare
                    : Presentation.DomainTypes.SpriteImage.NewTexture(texture);
                // The sprite's rotation comes from a separate draw, scaled by π.
                var rotation = random.Float() * global::Common.Pi;

                // Friendly units get the ally colour and every other team the enemy colour. The
                // same baseSize is passed for both size arguments.
                return Presentation.DomainTypes.Particle.Any.NewSimple(new Presentation.DomainTypes.Particle.Simple(
                    upos,
                    team.Equals(DomainTypes.Team.Friendly) ? Presentation.Color.ally : Presentation.Color.enemy,
                    0.49f,
                    vel,
                    image,
                    8.0,
                    baseSize,
                    baseSize,
                    rotation,
                    5.0));
            }
        }
    }

    /// <summary>
    /// Ranged unit type.
    /// </summary>
    public static partial class Ranged
    {
        /// <summary>
        /// Ranged type AI module.
        /// </summary>
        public static partial class AI
        {
            /// <summary>
            /// Actions performed by this agent type.
            /// </summary>
            [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
            [Serializable]
            public abstract class Action : IEquatable<Action>
                                         , IStructuralEquatable
            {
                /// <summary>
                /// The internal constructor keeps outside assemblies from adding cases, so GoTo,
                /// Attack and _Consume are the only shapes handled by apply and the equality code.
                /// </summary>
                [System.Diagnostics.DebuggerNonUserCode]
                internal Action() {
                }

                /// <summary>
                /// Go to a position.
                /// </summary>
                /// <param name="item">New position.</param>
                /// <returns>Go to action.</returns>
                public static Action NewGoTo(Telnobex.Geometry.DomainTypes.Vec item) =>
                    new GoTo(item);
                /// <summary>
                /// Whether this action value represents the GoTo case.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                public bool IsGoTo => this is GoTo; 
                /// <summary>
                /// Attack a unit.
                /// </summary>
                /// <param name="item">Unit to attack.</param>
                /// <returns>Attack action.</returns>
                public static Action NewAttack(DomainTypes.IUnit item) =>
                    new Attack(item);
                /// <summary>
                /// Whether this action value represents the Attack case.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                public bool IsAttack => this is Attack;

                /// <summary>
                /// Consume carries no data, so a single shared instance is handed out. Its checks
                /// still test the type, not the reference, so any _Consume value counts as Consume.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal static readonly Action _unique_Consume = new _Consume();
                
                /// <summary>
                /// Consume the next queued action.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                public static Action Consume =>
                    _unique_Consume;
                /// <summary>
                /// Whether this action value represents the Consume case.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                public bool IsConsume => this is _Consume;
                /// <summary>
                /// The Tag property that corresponds to this value, as an integer.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                public int Tag {get{
        // GoTo has tag 0, Attack 1 and Consume 2; GoTo is the fallthrough, so a new case would be
        // read as 0 here unless added.
        return this is _Consume? 2:
               this is Attack? 1:
               0;
                        }}

                [System.Runtime.CompilerServices.SpecialName, System.Diagnostics.DebuggerNonUserCode]
                internal object __DebugDisplay() {
                    // The debugger display formats the value with F#'s %A structural printer, with
                    // the + flag and a 0.8 width and precision.
                    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<Ranged.AI.Action, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Ranged.AI.Action, string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
                }
                /// <summary>
                /// Prough string representation.
                /// </summary>
                public override string ToString() =>
                    global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<Ranged.AI.Action, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Ranged.AI.Action, string>, Microsoft.FSharp.Core.Unit, string, string, Ranged.AI.Action>("%+A")).Invoke(this);

                #region Equality & comparison helpers
                /// <summary>
                /// Auto-generated implementation, you generally won't need to use this.
                /// </summary>
                public int GetHashCode(IEqualityComparer comp) {
                    if (this == null) return 0;
                    else
                    if (this is GoTo _1) {
                    // The hash mixes the tag with the field's hash using the -1640531527 constant
                    // and shifts. For GoTo the seed is 0, so the result is -1640531527 plus the
                    // position's hash.
                    int num = 0;
                    num = 0;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _1.Item) + ((num << 6) + (num >> 2)));
                    return num;
                    }
                    else 
                    if (this is Attack _2) {
                    int num_1 = 1;
                    // For Attack the seed is 1, giving (1 << 6) + (1 >> 2) = 64, so the hash is
                    // -1640531527 plus the unit's hash plus 64, which keeps it apart from a GoTo
                    // with an equal field hash.
                    num_1 = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _2.Item) + ((num_1 << 6) + (num_1 >> 2)));
                    return num_1;
                    }
         else        { 
                    // Only Consume reaches this branch, and with no fields its hash is just its
                    // tag, 2.
                    return        this is _Consume? 2:
                                  this is Attack? 1:
                                  0;
                    }}
                /// <summary>
                /// Auto-generated implementation, you generally won't need to use this.
                /// </summary>
                public sealed override int GetHashCode() =>
                    GetHashCode(LanguagePrimitives.GenericEqualityComparer);

                /// <summary>
                /// Auto-generated implementation, you generally won't need to use this.
                /// </summary>
                public bool Equals(object obj, IEqualityComparer comp) {
                    // Values of different cases are unequal because their tags differ. Equal tags
                    // then compare the single field with the supplied comparer.
                    if (this == null) return obj == null;
                    else
                    if (!(obj is Action _1)) return false;
                    else 
                    if (Tag == _1.Tag)
                    {
                      if (this is GoTo _3) {
                    // The cast cannot fail because equal tags already proved the other value is a
                    // GoTo.
                    var _unwrappedThat = (GoTo)_1;
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _3.Item, _unwrappedThat.Item);
                        }
                                else 
                      if (this is Attack _5) {
                    var _unwrappedThat_1 = (Attack)_1;
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _5.Item, _unwrappedThat_1.Item);
                        }
                    // Two Consume values have no fields to compare, so matching tags alone make
                    // them equal.
                    return true;
                    }
                    return false;
                }

                /// <summary>
                /// Auto-generated implementation, you generally won't need to use this.
                /// </summary>
                public bool Equals(Action obj) 
                {
                    // Same structure as the comparer overload, but fields are compared with F#'s
                    // equivalence-relation equality, under which NaN equals NaN, so equality stays
                    // reflexive.
                    if (this == null) return obj == null;
                    else
                    if (obj == null) return false;
                    else 
                    if (Tag == obj.Tag)
                    {
                      if (this is GoTo _1) {
                    var _unwrappedThat = (GoTo)obj;
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_1.Item, _unwrappedThat.Item);
                        }
                                else 
                      if (this is Attack _3) {
                    var _unwrappedThat_1 = (Attack)obj;
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_3.Item, _unwrappedThat_1.Item);
                        }
                    return true;
                    }
                    return false;
                }

                /// <summary>
                /// Auto-generated implementation, you generally won't need to use this.
                /// </summary>
                public sealed override bool Equals(object obj) =>
                Equals(obj as Action);
                #endregion

                /// <summary>
                /// GoTo case carrying the target position; it is built only through NewGoTo.
                /// </summary>
                [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")][System.Serializable][System.Runtime.CompilerServices.SpecialName][System.Diagnostics.DebuggerTypeProxy(typeof(GoToDebugView))]
                public class GoTo : Ranged.AI.Action
                {
                    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                    internal readonly Telnobex.Geometry.DomainTypes.Vec item;
                    /// <summary>
                    /// The mapping attribute marks Item as field 0 of union case 0, so F# code sees
                    /// it as that case's field.
                    /// </summary>
                    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
                    public Telnobex.Geometry.DomainTypes.Vec Item =>
                item;
                    [System.Diagnostics.DebuggerNonUserCode]
                    internal GoTo(Telnobex.Geometry.DomainTypes.Vec item) {
                        this.item = item;}
                }
                /// <summary>
                /// Attack case carrying the unit to shoot at; it is built only through NewAttack.
                /// </summary>
                [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")][System.Serializable][System.Runtime.CompilerServices.SpecialName][System.Diagnostics.DebuggerTypeProxy(typeof(AttackDebugView))]
                public class Attack : Ranged.AI.Action
                {
                    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                    internal readonly DomainTypes.IUnit item;
                    /// <summary>
                    /// Marks Item as field 0 of union case 1.
                    /// </summary>
                    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
                    public DomainTypes.IUnit Item =>
                item;
                    [System.Diagnostics.DebuggerNonUserCode]
                    internal Attack(DomainTypes.IUnit item) {
                        this.item = item;}
                }
                /// <summary>
                /// Consume case with no data; outside code reaches it only through Action.Consume
                /// and IsConsume.
                /// </summary>
                [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")][System.Serializable][System.Runtime.CompilerServices.SpecialName][System.Diagnostics.DebuggerTypeProxy(typeof(ConsumeDebugView))]
                internal class _Consume : Ranged.AI.Action
                {
 [System.Diagnostics.DebuggerNonUserCode]
                    internal _Consume() {
                    }
                }

                /// <summary>
                /// Debugger proxy that shows GoTo's position as Item in place of the hidden field.
                /// </summary>
                [System.Runtime.CompilerServices.SpecialName]
                internal class GoToDebugView
                {
                    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                    internal GoTo _obj;
                    [System.Diagnostics.DebuggerNonUserCode]
                    public GoToDebugView(Ranged.AI.Action.GoTo obj) {
                        this._obj = obj;}
                    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
                    public Telnobex.Geometry.DomainTypes.Vec Item
                    {
                        [System.Diagnostics.DebuggerNonUserCode]
                        get {
                            return _obj.item;
                        }
                    }
                }
                /// <summary>
                /// Debugger proxy that shows Attack's target unit as Item.
                /// </summary>
                [System.Runtime.CompilerServices.SpecialName]
                internal class AttackDebugView
                {
                    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                    internal Attack _obj;
                    [System.Diagnostics.DebuggerNonUserCode]
                    public AttackDebugView(Ranged.AI.Action.Attack obj) {
                        this._obj = obj;}
                    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
                    public DomainTypes.IUnit Item
                    {
                        [System.Diagnostics.DebuggerNonUserCode]
                        get {
                            return _obj.item;
                        }
                    }
                }
                /// <summary>
                /// Debugger proxy for Consume, which has no fields to show.
                /// </summary>
                [System.Runtime.CompilerServices.SpecialName]
                internal class ConsumeDebugView
                {
                    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                    internal _Consume _obj;
                    [System.Diagnostics.DebuggerNonUserCode]
                    public ConsumeDebugView(Ranged.AI.Action._Consume obj) {
                        this._obj = obj;}
                }
            }

            /// <summary>
            /// AI config.
            /// </summary>
            /// <value>Config</value>
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
            public static Config config => global::StartupCode.Unit.Ranged.DefaultConfig;

            /// <summary>
            /// Seek passively only.
            /// </summary>
            /// <value>Passive state machine</value>
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
            public static Behavior.StateMachine.Detail.Step<Microsoft.FSharp.Core.Unit, Telnobex.Unit.AI.Context, Ranged.AI.Action> seekPassively => global::StartupCode.Unit.Ranged.Machine;

            /// <summary>
            /// Internal function that turns an attack-move config into a state machine for Ranged
            /// actions; it reads its value from the startup field named SeekPassivelyFunc.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
            internal static Microsoft.FSharp.Core.FSharpFunc<Telnobex.Unit.AI.IAttackMoveConfig<Ranged.AI.Action>, Behavior.StateMachine.Detail.Step<Microsoft.FSharp.Core.Unit, Telnobex.Unit.AI.Context, Ranged.AI.Action>> AttackMoveFactory => global::StartupCode.Unit.Ranged.SeekPassivelyFunc;

            /// <summary>
            /// AI config.
            /// </summary>
            /// <value>Config</value>
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
            internal static Ranged.AI.Config DefaultConfig => global::StartupCode.Unit.Ranged.ActiveConfig;

            /// <summary>
            /// Attack range.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
            public static double range => 150.0;

            /// <summary>
            /// Configuration for movement AI.
            /// </summary>
            [Serializable][Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
            public class Config : Telnobex.Unit.AI.IAttackMoveConfig<Ranged.AI.Action>
            {
                /// <summary>
                /// Config is the bridge the generic attack-move AI uses to make Ranged actions:
                /// positions become GoTo and units become Attack through the function objects
                /// below.
                /// </summary>
                Microsoft.FSharp.Core.FSharpFunc<Telnobex.Geometry.DomainTypes.Vec, Ranged.AI.Action> Telnobex.Unit.AI.IMobile<Ranged.AI.Action>.GoTo => new GoToActionFunc();

                Microsoft.FSharp.Core.FSharpFunc<DomainTypes.IUnit, Ranged.AI.Action> Telnobex.Unit.AI.IAttackMoveConfig<Ranged.AI.Action>.Attack => new AttackActionFunc();

                /// <summary>
                /// Reports the same 150 used by apply's in-range check, so the AI and the attack
                /// gate judge range with the same number.
                /// </summary>
                double Telnobex.Unit.AI.IMobile<Ranged.AI.Action>.Range => Ranged.AI.range;

                /// <summary>
                /// Returns the shared Consume instance, so an AI that emits it makes apply pop the
                /// next queued order.
                /// </summary>
                Ranged.AI.Action Telnobex.Unit.AI.IMobile<Ranged.AI.Action>.Consume => Ranged.AI.Action.Consume;

                /// <summary>
                /// Every unit passes this filter.
                /// </summary>
                bool Telnobex.Unit.AI.IMobile<Ranged.AI.Action>.Filter(DomainTypes.IUnit _unit) {
                    return true;
                    }

                /// <summary>
                /// Taken directly from FlyingBody.targetDelta, so the AI measures it with the same
                /// value as the flying body code.
                /// </summary>
                double Telnobex.Unit.AI.IMobile<Ranged.AI.Action>.TargetDelta => Behavior.FlyingBody.targetDelta;
            }

            /// <summary>
            /// Function object behind Config's GoTo; each call wraps a position in a new GoTo.
            /// </summary>
            [Serializable]
            internal sealed class GoToActionFunc : Microsoft.FSharp.Core.FSharpFunc<Telnobex.Geometry.DomainTypes.Vec, Ranged.AI.Action>
            {
                [System.Diagnostics.DebuggerNonUserCode]
                internal GoToActionFunc() {
                }

                public override Ranged.AI.Action Invoke(Telnobex.Geometry.DomainTypes.Vec arg0) =>
                    Ranged.AI.Action.NewGoTo(arg0);
            }

            /// <summary>
            /// Function object behind Config's Attack; each call wraps a unit in a new Attack.
            /// </summary>
            [Serializable]
            internal sealed class AttackActionFunc : Microsoft.FSharp.Core.FSharpFunc<DomainTypes.IUnit, Ranged.AI.Action>
            {
                [System.Diagnostics.DebuggerNonUserCode]
                internal AttackActionFunc() {
                }

                public override Ranged.AI.Action Invoke(DomainTypes.IUnit arg0) =>
                    Ranged.AI.Action.NewAttack(arg0);
            }
        }
    }
}
