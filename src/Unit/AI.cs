/*
 * Builds unit AI behaviours as composable state-machine steps, each a function from a config
 * object to a Detail.Step that carries a value and a list of emitted effects. Private helpers (Fn,
 * FromConfig, Zero, Yield, FromContext, Delay, Bind, YieldFrom, Do) wrap the F# StateMachine
 * primitives so C# can chain steps the way an F# computation expression would. The config supplies
 * the concrete effects (GoTo, Consume, Attack) and tuning values, while the per-tick IContext
 * supplies the world, the acting unit and randomness. Public behaviours such as goToUnit, attack,
 * seekPassively, attackMove and move are built from these helpers and re-enter themselves through
 * Delay to keep running across ticks.
 */
using System;
using System.Collections;
using Telnobex.Behavior;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Detail = Telnobex.Behavior.StateMachine.Detail;
using FUnit = Microsoft.FSharp.Core.Unit;
using Geometry = Telnobex.Geometry;

namespace Telnobex.Unit
{
    public static class AI
    {
        /// <summary>
        /// Carries the inputs for one evaluation: elapsed time, the world, the acting unit and a
        /// random source. The members are implemented explicitly, so callers reach them only
        /// through IContext or StateMachine.IWithDt.
        /// </summary>
        [Serializable]
        public class Context : IContext
        {
            internal DomainTypes.IWorld world;
            internal DomainTypes.IUnit thisUnit;
            internal Telnobex.Common.DomainTypes.IRandom random;
            internal double dt;

            public Context(double dt, DomainTypes.IWorld world, Telnobex.Common.DomainTypes.IRandom random, DomainTypes.IUnit thisUnit)
            {
                this.world = world;
                this.thisUnit = thisUnit;
                this.random = random;
                this.dt = dt;
            }

            /// <summary>
            /// Satisfies IWithDt, which the IContext constraint on the step helpers inherits.
            /// </summary>
            double StateMachine.IWithDt.Dt => dt;

            DomainTypes.IWorld IContext.World => world;

            DomainTypes.IUnit IContext.This => thisUnit;

            Telnobex.Common.DomainTypes.IRandom IContext.Random => random;
        }

        /// <summary>
        /// The context type that FromContext and waitUntil-style steps read from. It extends
        /// IWithDt, so every context also exposes Dt.
        /// </summary>
        public interface IContext : StateMachine.IWithDt
        {
            DomainTypes.IWorld World { get; }
            DomainTypes.IUnit This { get; }
            Telnobex.Common.DomainTypes.IRandom Random { get; }
        }

        /// <summary>
        /// These three accessors only forward to the interface properties, giving plain functions
        /// to pass where a context reader is needed.
        /// </summary>
        public static DomainTypes.IUnit GetThisUnit<TContext>(TContext state) where TContext : IContext
        {
            return state.This;
        }

        public static DomainTypes.IWorld world<TContext>(TContext state) where TContext : IContext
        {
            return state.World;
        }

        public static Telnobex.Common.DomainTypes.IRandom random<TContext>(TContext state) where TContext : IContext
        {
            return state.Random;
        }

        /// <summary>
        /// Adapts a C# delegate into an F# function value, because every StateMachine API here
        /// takes FSharpFunc arguments.
        /// </summary>
        private static FSharpFunc<T, TResult> Fn<T, TResult>(Func<T, TResult> func)
        {
            return FuncConvert.FromFunc(func);
        }

        /// <summary>
        /// Lifts a pure read of the config into a step that produces select(config) as its value
        /// and emits no effects.
        /// </summary>
        private static FSharpFunc<TConfig, StateMachine.Detail.Step<TValue, TContext, TEffect>> FromConfig<TConfig, TValue, TContext, TEffect>(
            Func<TConfig, TValue> select)
        {
            return Fn<TConfig, StateMachine.Detail.Step<TValue, TContext, TEffect>>(config =>
                StateMachine.Detail.Step<TValue, TContext, TEffect>.NewValue(select(config), FSharpList<TEffect>.Empty));
        }

        /// <summary>
        /// A step that does nothing: its value is F# unit, which is represented as null in C#, and
        /// its effect list is empty.
        /// </summary>
        private static FSharpFunc<TConfig, StateMachine.Detail.Step<FUnit, TContext, TEffect>> Zero<TConfig, TContext, TEffect>()
        {
            return FromConfig<TConfig, FUnit, TContext, TEffect>(config => null);
        }

        /// <summary>
        /// Emits exactly one effect and produces unit. It ignores the config, so the effect is
        /// fixed when the step is built.
        /// </summary>
        private static FSharpFunc<TConfig, StateMachine.Detail.Step<FUnit, TContext, TEffect>> Yield<TConfig, TContext, TEffect>(TEffect item)
        {
            return Fn<TConfig, StateMachine.Detail.Step<FUnit, TContext, TEffect>>(config =>
                StateMachine.Detail.Step<FUnit, TContext, TEffect>.NewValue(null, FSharpList<TEffect>.Cons(item, FSharpList<TEffect>.Empty)));
        }

        /// <summary>
        /// Reads a value from the context rather than the config by handing the reader to
        /// StateMachine.state together with the config.
        /// </summary>
        private static FSharpFunc<TConfig, StateMachine.Detail.Step<TValue, TContext, TEffect>> FromContext<TConfig, TValue, TContext, TEffect>(
            Func<TContext, TValue> read)
            where TContext : IContext
        {
            var func = Fn(read);
            return Fn<TConfig, StateMachine.Detail.Step<TValue, TContext, TEffect>>(config =>
                StateMachine.state<TContext, TValue, TConfig, TEffect>(func, config));
        }

        /// <summary>
        /// body() is only called inside the wrapper given to Detail.delay, never while Delay itself
        /// runs. That deferral is what lets goToUnit, seekPassively and attackMove refer to
        /// themselves without building an endless chain of steps at construction time.
        /// </summary>
        private static FSharpFunc<TConfig, StateMachine.Detail.Step<TValue, TContext, TEffect>> Delay<TConfig, TValue, TContext, TEffect>(
            Func<FSharpFunc<TConfig, StateMachine.Detail.Step<TValue, TContext, TEffect>>> body)
            where TContext : IContext
        {
            var func = Fn<FUnit, FSharpFunc<TConfig, StateMachine.Detail.Step<TValue, TContext, TEffect>>>(unused => body());
            return Fn<TConfig, StateMachine.Detail.Step<TValue, TContext, TEffect>>(config =>
                StateMachine.Detail.delay<TConfig, TValue, TContext, TEffect>(func, config));
        }

        /// <summary>
        /// Sequences two steps: the binder receives source's value and picks the next step. Both
        /// the binder and the source go to Detail.bind, which also receives the config.
        /// </summary>
        private static FSharpFunc<TConfig, StateMachine.Detail.Step<TResult, TContext, TEffect>> Bind<TConfig, TValue, TResult, TContext, TEffect>(
            FSharpFunc<TConfig, StateMachine.Detail.Step<TValue, TContext, TEffect>> source,
            Func<TValue, FSharpFunc<TConfig, StateMachine.Detail.Step<TResult, TContext, TEffect>>> binder)
            where TContext : IContext
        {
            var func = Fn(binder);
            return Fn<TConfig, StateMachine.Detail.Step<TResult, TContext, TEffect>>(config =>
                StateMachine.Detail.bind<TValue, TConfig, TResult, TContext, TEffect>(func, source, config));
        }

        /// <summary>
        /// Runs a step whose value is itself an effect, then emits that effect. For example,
        /// GoTo(pos) computes config.GoTo(pos), and YieldFrom turns it into an emitted effect.
        /// </summary>
        private static FSharpFunc<TConfig, StateMachine.Detail.Step<FUnit, TContext, TEffect>> YieldFrom<TConfig, TContext, TEffect>(
            FSharpFunc<TConfig, StateMachine.Detail.Step<TEffect, TContext, TEffect>> source)
            where TContext : IContext
        {
            return Bind<TConfig, TEffect, FUnit, TContext, TEffect>(source, item => Yield<TConfig, TContext, TEffect>(item));
        }

        /// <summary>
        /// Runs a step for its effects only, discarding its value and producing unit.
        /// </summary>
        private static FSharpFunc<TConfig, StateMachine.Detail.Step<FUnit, TContext, TEffect>> Do<TConfig, TValue, TContext, TEffect>(
            FSharpFunc<TConfig, StateMachine.Detail.Step<TValue, TContext, TEffect>> source)
            where TContext : IContext
        {
            return Bind<TConfig, TValue, FUnit, TContext, TEffect>(source, value => Zero<TConfig, TContext, TEffect>());
        }

        /// <summary>
        /// The config contract for movement. GoTo maps a position to a move effect, Consume is an
        /// effect emitted when idle or arrived, and Range, TargetDelta and Filter tune goToUnit.
        /// </summary>
        public interface IMobile<TEffect>
        {
            FSharpFunc<Geometry.DomainTypes.Vec, TEffect> GoTo { get; }
            TEffect Consume { get; }
            double Range { get; }
            bool Filter(DomainTypes.IUnit unit);
            double TargetDelta { get; }
        }

        /// <summary>
        /// These builders only compute an effect from the config. The caller must wrap them in
        /// YieldFrom to actually emit it.
        /// </summary>
        public static FSharpFunc<TConfig, StateMachine.Detail.Step<TEffect, TContext, TItem>> GoTo<TConfig, TEffect, TContext, TItem>(Geometry.DomainTypes.Vec pos)
            where TConfig : IMobile<TEffect>
        {
            return FromConfig<TConfig, TEffect, TContext, TItem>(config => config.GoTo.Invoke(pos));
        }

        public static FSharpFunc<TConfig, StateMachine.Detail.Step<TEffect, TContext, TItem>> Consume<TConfig, TEffect, TContext, TItem>()
            where TConfig : IMobile<TEffect>
        {
            return FromConfig<TConfig, TEffect, TContext, TItem>(config => config.Consume);
        }

        public static double Range<TConfig, TEffect>(TConfig config) where TConfig : IMobile<TEffect>
        {
            return config.Range;
        }

        /// <summary>
        /// Wraps the config's Filter method as an F# function so it can be passed to F#-style
        /// helpers.
        /// </summary>
        public static FSharpFunc<DomainTypes.IUnit, bool> Filter<TConfig, TEffect>(TConfig config) where TConfig : IMobile<TEffect>
        {
            return Fn<DomainTypes.IUnit, bool>(unit => config.Filter(unit));
        }

        public static double TargetDelta<TConfig, TEffect>(TConfig config) where TConfig : IMobile<TEffect>
        {
            return config.TargetDelta;
        }

        /// <summary>
        /// Reads the acting unit, the world, Range, TargetDelta and Filter fresh on each
        /// evaluation, then hands them to approach. Because approach schedules goToUnit again,
        /// positions are re-read every pass.
        /// </summary>
        public static FSharpFunc<TConfig, StateMachine.Detail.Step<FUnit, TContext, TEffect>> goToUnit<TConfig, TEffect, TContext>(DomainTypes.IUnit target)
            where TConfig : IMobile<TEffect>
            where TContext : IContext
        {
            return Delay<TConfig, FUnit, TContext, TEffect>(() =>
                Bind<TConfig, Tuple<DomainTypes.IUnit, DomainTypes.IWorld>, FUnit, TContext, TEffect>(
                    FromContext<TConfig, Tuple<DomainTypes.IUnit, DomainTypes.IWorld>, TContext, TEffect>(
                        ctx => Tuple.Create(ctx.This, ctx.World)),
                    thisAndWorld => Bind<TConfig, double, FUnit, TContext, TEffect>(
                        FromConfig<TConfig, double, TContext, TEffect>(config => config.Range),
                        range => Bind<TConfig, double, FUnit, TContext, TEffect>(
                            FromConfig<TConfig, double, TContext, TEffect>(config => config.TargetDelta),
                            targetDelta => Bind<TConfig, FSharpFunc<DomainTypes.IUnit, bool>, FUnit, TContext, TEffect>(
                                FromConfig<TConfig, FSharpFunc<DomainTypes.IUnit, bool>, TContext, TEffect>(
                                    config => Filter<TConfig, TEffect>(config)),
                                filter => approach<TConfig, TEffect, TContext>(
                                    target, thisAndWorld.Item1, thisAndWorld.Item2, range, targetDelta, filter))))));
        }

        /// <summary>
        /// Ends with unit once the target is in range. Otherwise it emits one GoTo, then delays a
        /// new goToUnit so the next pass re-checks the distance with updated positions.
        /// </summary>
        private static FSharpFunc<TConfig, StateMachine.Detail.Step<FUnit, TContext, TEffect>> approach<TConfig, TEffect, TContext>(
            DomainTypes.IUnit target,
            DomainTypes.IUnit thisUnit,
            DomainTypes.IWorld world,
            double range,
            double targetDelta,
            FSharpFunc<DomainTypes.IUnit, bool> filter)
            where TConfig : IMobile<TEffect>
            where TContext : IContext
        {
            // When already in range nothing is emitted, which ends the recursion and lets callers
            // such as attack continue.
            if (Unit.inRange(target, range, thisUnit))
            {
                return Zero<TConfig, TContext, TEffect>();
            }

            // Stand-off distance from the target's centre: at least range, never less than the two
            // radii combined, then pulled in by targetDelta. For example, range 10 with radii 3
            // and 4 gives max(10, 7) = 10, and a targetDelta of 2 leaves a delta of 8.
            var delta = Math.Max(range, target.Radius + thisUnit.Radius) - targetDelta;
            // A point on the line from the target toward this unit, delta away from the target.
            // For example, with the target at (0,0), this unit at (20,0) and a delta of 8, the
            // locus is (8,0).
            var locus = target.Pos + Geometry.Vec.normalize(thisUnit.Pos - target.Pos) * delta;
            // The unit heads for the locus only if that point is traversable on the world map and
            // the target passes the filter. Otherwise it heads straight for the target's position.
            var step = Telnobex.Environment.WorldMap.traversable.Invoke(locus).Invoke(world.Map) && filter.Invoke(target)
                ? YieldFrom<TConfig, TContext, TEffect>(GoTo<TConfig, TEffect, TContext, TEffect>(locus))
                : YieldFrom<TConfig, TContext, TEffect>(GoTo<TConfig, TEffect, TContext, TEffect>(target.Pos));
            // Emits the chosen move, then re-runs goToUnit through Delay so the whole check
            // repeats on later evaluations.
            return StateMachine.Detail.combine<TConfig, TContext, TEffect, FUnit>(
                step,
                Delay<TConfig, FUnit, TContext, TEffect>(() => goToUnit<TConfig, TEffect, TContext>(target)));
        }

        /// <summary>
        /// Waits until the world holds a unit within spotRange of this unit that passes unitFilter,
        /// and produces the first such unit in the order Find returns them.
        /// </summary>
        public static FSharpFunc<TConfig, StateMachine.Detail.Step<DomainTypes.IUnit, TContext, TEffect>> keepSearching<TConfig, TContext, TEffect>(
            FSharpFunc<DomainTypes.IUnit, bool> unitFilter)
            where TContext : IContext
        {
            return StateMachine.waitUntilSome<TContext, DomainTypes.IUnit, TConfig, TEffect>(
                Fn<TContext, FSharpOption<DomainTypes.IUnit>>(ctx =>
                    SeqModule.TryFind(unitFilter, ctx.World.Find(ctx.This.Pos, Unit.spotRange))));
        }

        /// <summary>
        /// Chooses randomly among the enemies nearly as close as the nearest one, so that equally
        /// near enemies get picked at random rather than always the same one.
        /// </summary>
        public static FSharpOption<DomainTypes.IUnit> tryFindRandomEnemyOf<TContext>(TContext ctx) where TContext : IContext
        {
            var thisUnit = ctx.This;
            // Enemies come from findClusterAt around this unit's position within spotRange and are
            // sorted by ascending distance, so the head is the nearest.
            var enemies =
                SeqModule.ToList(
                    SeqModule.SortBy(
                        Fn<DomainTypes.IUnit, double>(x => Geometry.Vec.distance(thisUnit.Pos, x.Pos)),
                        Telnobex.Environment.World.findClusterAt(
                            thisUnit.Pos,
                            Unit.spotRange,
                            Fn<DomainTypes.IUnit, bool>(unit => Unit.isEnemyOf(thisUnit, unit)),
                            ctx.World)));
            if (enemies.IsEmpty)
            {
                // There were no enemies in contact.
                return FSharpOption<DomainTypes.IUnit>.None;
            }

            var head = enemies.Head;
            var dist0 = Geometry.Vec.distance(head.Pos, thisUnit.Pos);
            // Keeps enemies closer than the nearest distance plus 30. Since the list is sorted,
            // TakeWhile stops at the first one too far away. For example, with the nearest at 12
            // the cutoff is 42, so enemies at 12, 25 and 41 are kept and one at 50 ends the take.
            // The head always qualifies.
            var nearby =
                ListModule.TakeWhile(
                    Fn<DomainTypes.IUnit, bool>(x => (dist0 + 30.0) > Geometry.Vec.distance(thisUnit.Pos, x.Pos)),
                    FSharpList<DomainTypes.IUnit>.Cons(head, enemies.Tail));
            // The index comes from Random.Int with bounds 0 and the count of kept enemies.
            return FSharpOption<DomainTypes.IUnit>.Some(nearby[ctx.Random.Int(0, nearby.Length)]);
        }

        /// <summary>
        /// Among units within spotRange, keeps enemies of this unit that also pass the filter and
        /// returns the closest one, or None if there are none.
        /// </summary>
        public static FSharpOption<DomainTypes.IUnit> tryFindNearestEnemyOf<TContext>(FSharpFunc<DomainTypes.IUnit, bool> filter, TContext ctx)
            where TContext : IContext
        {
            var thisUnit = ctx.This;
            var candidates =
                SeqModule.Filter(
                    Fn<DomainTypes.IUnit, bool>(value => Unit.isEnemyOf(thisUnit, value) && filter.Invoke(value)),
                    ctx.World.Find(thisUnit.Pos, Unit.spotRange));
            return Telnobex.Extensions.Seq.tryMinBy<DomainTypes.IUnit, double>(
                Fn<DomainTypes.IUnit, double>(x => Geometry.Vec.distance(thisUnit.Pos, x.Pos))).Invoke(candidates);
        }

        // Next, attack-move macro!

        public interface IAttackMoveConfig<TEffect> : IMobile<TEffect>
        {
            /// <summary>
            /// The effect that strikes a given unit, used by the Attack builder.
            /// </summary>
            FSharpFunc<DomainTypes.IUnit, TEffect> Attack { get; }
        }

        /// <summary>
        /// Result of one attackMoveImpl pass, written as a two-case union: TargetFound carries the
        /// enemy that interrupted the move (tag 0), and DestinationReached has no data (tag 1).
        /// </summary>
        [Serializable]
        public abstract class AttackMoveOutcome : IEquatable<AttackMoveOutcome>, IStructuralEquatable
        {
            /// <summary>
            /// DestinationReached is a single shared instance, so it should be compared with Equals
            /// or IsDestinationReached rather than by creating new instances.
            /// </summary>
            internal static readonly AttackMoveOutcome UniqueDestinationReached = new DestinationReachedCase();

            /// <summary>
            /// The internal constructor limits the cases to those derived within this assembly; the
            /// two nested classes are the only ones shown.
            /// </summary>
            internal AttackMoveOutcome()
            {
            }

            public static AttackMoveOutcome NewTargetFound(DomainTypes.IUnit item)
            {
                return new TargetFound(item);
            }

            public bool IsTargetFound => this is TargetFound;

            public static AttackMoveOutcome DestinationReached => UniqueDestinationReached;

            public bool IsDestinationReached => this is DestinationReachedCase;

            /// <summary>
            /// The tag is 1 only for DestinationReached and 0 for every other instance. The
            /// equality and hashing code below relies on it to tell the cases apart.
            /// </summary>
            public int Tag => this is DestinationReachedCase ? 1 : 0;

            public override string ToString()
            {
                return this is TargetFound found ? "TargetFound " + found.item : "DestinationReached";
            }

            /// <summary>
            /// For TargetFound the hash mixes a fixed constant with the item's hash under the given
            /// comparer. For DestinationReached it is just the tag, 1.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this is TargetFound found)
                {
                    // unchecked lets the addition wrap around instead of throwing on overflow.
                    return unchecked(-1640531527 + LanguagePrimitives.GenericHashWithComparer(comp, found.item));
                }
                return Tag;
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Different tags or a non-outcome object are never equal. Two TargetFound values
            /// compare their units with the supplied comparer, and two DestinationReached values
            /// are always equal.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (!(obj is AttackMoveOutcome other) || Tag != other.Tag)
                {
                    return false;
                }
                if (this is TargetFound found && other is TargetFound otherFound)
                {
                    return LanguagePrimitives.GenericEqualityWithComparer(comp, found.item, otherFound.item);
                }
                return true;
            }

            /// <summary>
            /// Uses the same rules as the comparer overload, but compares units with F#'s default
            /// generic equality. A null argument returns false.
            /// </summary>
            public bool Equals(AttackMoveOutcome obj)
            {
                if (obj == null || Tag != obj.Tag)
                {
                    return false;
                }
                if (this is TargetFound found && obj is TargetFound otherFound)
                {
                    return LanguagePrimitives.GenericEqualityER(found.item, otherFound.item);
                }
                return true;
            }

            /// <summary>
            /// Sealed so that object equality always routes through the typed Equals above.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                return obj is AttackMoveOutcome outcome && Equals(outcome);
            }

            [Serializable]
            public class TargetFound : AttackMoveOutcome
            {
                internal readonly DomainTypes.IUnit item;

                internal TargetFound(DomainTypes.IUnit item)
                {
                    this.item = item;
                }

                public DomainTypes.IUnit Item => item;
            }

            [Serializable]
            internal class DestinationReachedCase : AttackMoveOutcome
            {
                internal DestinationReachedCase()
                {
                }
            }
        }

        /// <summary>
        /// Computes config.Attack for the given target. As with GoTo, YieldFrom must wrap it to
        /// emit the effect.
        /// </summary>
        public static FSharpFunc<TConfig, StateMachine.Detail.Step<TEffect, TContext, TItem>> Attack<TConfig, TEffect, TContext, TItem>(DomainTypes.IUnit target)
            where TConfig : IAttackMoveConfig<TEffect>
        {
            return FromConfig<TConfig, TEffect, TContext, TItem>(config => config.Attack.Invoke(target));
        }

        /// Chase a unit until it dies.
        public static FSharpFunc<IAttackMoveConfig<TEffect>, StateMachine.Detail.Step<FUnit, TContext, TEffect>> attack<TEffect, TContext>(DomainTypes.IUnit target)
            where TContext : IContext
        {
            // Each evaluation builds a fresh loop: the condition reads target.Dead live, and the
            // body first closes in with goToUnit and then attacks.
            return Delay<IAttackMoveConfig<TEffect>, FUnit, TContext, TEffect>(() =>
            {
                // The loop condition passed to whileLoop, re-read from the target rather than
                // captured as a snapshot.
                var alive = Fn<FUnit, bool>(unused => !target.Dead);
                // The target can die while this unit is still closing in, so Dead is checked again
                // after goToUnit before any Attack effect is emitted.
                var body = Delay<IAttackMoveConfig<TEffect>, FUnit, TContext, TEffect>(() =>
                    Bind<IAttackMoveConfig<TEffect>, FUnit, FUnit, TContext, TEffect>(
                        goToUnit<IAttackMoveConfig<TEffect>, TEffect, TContext>(target),
                        reached => target.Dead
                            ? Zero<IAttackMoveConfig<TEffect>, TContext, TEffect>()
                            : YieldFrom<IAttackMoveConfig<TEffect>, TContext, TEffect>(
                                Attack<IAttackMoveConfig<TEffect>, TEffect, TContext, TEffect>(target))));
                // whileLoop takes the condition, the delayed body and the config, and repeats the
                // body while the target is alive.
                return Fn<IAttackMoveConfig<TEffect>, StateMachine.Detail.Step<FUnit, TContext, TEffect>>(config =>
                    StateMachine.Detail.whileLoop<IAttackMoveConfig<TEffect>, FUnit, TContext, TEffect>(alive, body, config));
            });
        }

        /// Passively keep scanning for enemies to attack.
        public static FSharpFunc<IAttackMoveConfig<TEffect>, StateMachine.Detail.Step<TResult, TContext, TEffect>> seekPassively<TEffect, TResult, TContext>()
            where TContext : IContext
        {
            // Each pass reads the filter, then either emits Consume when no enemy passes it or
            // fights the nearest one until it dies. It then recurses through Delay. The result
            // type comes only from that recursive tail, so callers can choose TResult.
            return Delay<IAttackMoveConfig<TEffect>, TResult, TContext, TEffect>(() =>
                Bind<IAttackMoveConfig<TEffect>, FSharpFunc<DomainTypes.IUnit, bool>, TResult, TContext, TEffect>(
                    FromConfig<IAttackMoveConfig<TEffect>, FSharpFunc<DomainTypes.IUnit, bool>, TContext, TEffect>(
                        config => Filter<IAttackMoveConfig<TEffect>, TEffect>(config)),
                    filter => StateMachine.Detail.combine<IAttackMoveConfig<TEffect>, TContext, TEffect, TResult>(
                        Bind<IAttackMoveConfig<TEffect>, FSharpOption<DomainTypes.IUnit>, FUnit, TContext, TEffect>(
                            FromContext<IAttackMoveConfig<TEffect>, FSharpOption<DomainTypes.IUnit>, TContext, TEffect>(
                                ctx => tryFindNearestEnemyOf(filter, ctx)),
                            found => OptionModule.IsNone(found)
                                ? YieldFrom<IAttackMoveConfig<TEffect>, TContext, TEffect>(
                                    Consume<IAttackMoveConfig<TEffect>, TEffect, TContext, TEffect>())
                                : Do<IAttackMoveConfig<TEffect>, FUnit, TContext, TEffect>(
                                    attack<TEffect, TContext>(found.Value))),
                        Delay<IAttackMoveConfig<TEffect>, TResult, TContext, TEffect>(
                            () => seekPassively<TEffect, TResult, TContext>()))));
        }

        /// <summary>
        /// Emits a single GoTo toward dest, then waits, checking each time whether an enemy passing
        /// the filter is near or the unit has arrived.
        /// </summary>
        public static FSharpFunc<IMobile<TEffect>, StateMachine.Detail.Step<AttackMoveOutcome, TContext, TEffect>> attackMoveImpl<TEffect, TContext>(
            Geometry.DomainTypes.Vec dest)
            where TContext : IContext
        {
            return Delay<IMobile<TEffect>, AttackMoveOutcome, TContext, TEffect>(() =>
                StateMachine.Detail.combine<IMobile<TEffect>, TContext, TEffect, AttackMoveOutcome>(
                    YieldFrom<IMobile<TEffect>, TContext, TEffect>(GoTo<IMobile<TEffect>, TEffect, TContext, TEffect>(dest)),
                    Delay<IMobile<TEffect>, AttackMoveOutcome, TContext, TEffect>(() =>
                        Bind<IMobile<TEffect>, FSharpFunc<DomainTypes.IUnit, bool>, AttackMoveOutcome, TContext, TEffect>(
                            FromConfig<IMobile<TEffect>, FSharpFunc<DomainTypes.IUnit, bool>, TContext, TEffect>(
                                config => Filter<IMobile<TEffect>, TEffect>(config)),
                            filter => StateMachine.waitUntilSome<TContext, AttackMoveOutcome, IMobile<TEffect>, TEffect>(
                                Fn<TContext, FSharpOption<AttackMoveOutcome>>(ctx =>
                                {
                                    // The enemy check runs before the arrival check, so an enemy
                                    // in view wins even when the unit is already at dest.
                                    var found = tryFindNearestEnemyOf(filter, ctx);
                                    if (OptionModule.IsNone(found))
                                    {
                                        // Arrival means being within proximity 20 of dest.
                                        // Returning None keeps waitUntilSome waiting, and no
                                        // further GoTo is emitted while it waits.
                                        return Geometry.Vec.inProximity(dest, 20.0, ctx.This.Pos)
                                            ? FSharpOption<AttackMoveOutcome>.Some(AttackMoveOutcome.DestinationReached)
                                            : FSharpOption<AttackMoveOutcome>.None;
                                    }
                                    return FSharpOption<AttackMoveOutcome>.Some(AttackMoveOutcome.NewTargetFound(found.Value));
                                }))))));
        }

        /// Seek target, while it's alive: Attack it; else, move on.
        public static FSharpFunc<IAttackMoveConfig<TEffect>, StateMachine.Detail.Step<FUnit, TContext, TEffect>> attackMove<TEffect, TContext>(
            Geometry.DomainTypes.Vec dest)
            where TContext : IContext
        {
            // After a target is killed the whole attack-move restarts, re-issuing GoTo toward
            // dest. Reaching the destination hands over to seekPassively.
            return Delay<IAttackMoveConfig<TEffect>, FUnit, TContext, TEffect>(() =>
            {
                // attackMoveImpl takes an IMobile config, and the wrapper below passes the
                // IAttackMoveConfig through, which works because that interface extends IMobile.
                var moveOnce = attackMoveImpl<TEffect, TContext>(dest);
                // Any outcome other than TargetFound is treated as arrival and leads to passive
                // seeking.
                return Bind<IAttackMoveConfig<TEffect>, AttackMoveOutcome, FUnit, TContext, TEffect>(
                    Fn<IAttackMoveConfig<TEffect>, StateMachine.Detail.Step<AttackMoveOutcome, TContext, TEffect>>(config => moveOnce.Invoke(config)),
                    outcome => outcome is AttackMoveOutcome.TargetFound found
                        ? Bind<IAttackMoveConfig<TEffect>, FUnit, FUnit, TContext, TEffect>(
                            attack<TEffect, TContext>(found.Item),
                            killed => Do<IAttackMoveConfig<TEffect>, FUnit, TContext, TEffect>(attackMove<TEffect, TContext>(dest)))
                        : seekPassively<TEffect, FUnit, TContext>());
            });
        }

        /// Move to the destination, then passively seek enemies.
        public static FSharpFunc<IAttackMoveConfig<TEffect>, StateMachine.Detail.Step<TResult, TContext, TEffect>> move<TEffect, TResult, TContext>(
            Geometry.DomainTypes.Vec destination)
            where TContext : IContext
        {
            // Unlike attackMove, this never checks for enemies on the way. It emits GoTo, waits
            // until within proximity 50 of the destination, emits Consume and only then starts
            // seekPassively.
            return Delay<IAttackMoveConfig<TEffect>, TResult, TContext, TEffect>(() =>
                StateMachine.Detail.combine<IAttackMoveConfig<TEffect>, TContext, TEffect, TResult>(
                    YieldFrom<IAttackMoveConfig<TEffect>, TContext, TEffect>(
                        GoTo<IAttackMoveConfig<TEffect>, TEffect, TContext, TEffect>(destination)),
                    Delay<IAttackMoveConfig<TEffect>, TResult, TContext, TEffect>(() =>
                        Bind<IAttackMoveConfig<TEffect>, FUnit, TResult, TContext, TEffect>(
                            StateMachine.waitUntil<TContext, IAttackMoveConfig<TEffect>, TEffect>(
                                Fn<TContext, bool>(ctx => Geometry.Vec.inProximity(destination, 50.0, ctx.This.Pos))),
                            arrived => StateMachine.Detail.combine<IAttackMoveConfig<TEffect>, TContext, TEffect, TResult>(
                                YieldFrom<IAttackMoveConfig<TEffect>, TContext, TEffect>(
                                    Consume<IAttackMoveConfig<TEffect>, TEffect, TContext, TEffect>()),
                                Delay<IAttackMoveConfig<TEffect>, TResult, TContext, TEffect>(
                                    () => seekPassively<TEffect, TResult, TContext>()))))));
        }
    }
}
