/*
 * Builds a worker unit's behaviour as state-machine steps made from F# closures. Each builder
 * returns a function from Config to a Step that carries a value and a list of Actions. Push emits
 * one action and Empty emits none, while Delay, Then, Bind, While and State wrap the
 * StateMachine.Detail combinators so C# lambdas can chain them. The mining routine picks a
 * resource in a cluster and keeps mining it until it is dead, carrying each load to storage. It
 * then searches again around that resource's position. Action is a record hierarchy numbered by
 * Tag, and Config supplies the mobile settings.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using StateMachine = Telnobex.Behavior.StateMachine;
using Detail = Telnobex.Behavior.StateMachine.Detail;
using Vec = Telnobex.Geometry.DomainTypes.Vec;
using FUnit = Microsoft.FSharp.Core.Unit;

namespace Telnobex.Unit
{
    using WorkerStep = Telnobex.Behavior.StateMachine.Detail.Step<Microsoft.FSharp.Core.Unit, Telnobex.Unit.AI.Context, Telnobex.Unit.WorkerAI.Action>;

    static public partial class WorkerAI
    {
        /// <summary>
        /// Expression-bodied, so the adapter's value is read on every access.
        /// </summary>
        static public Config config => Adapters.WorkerClosures.DefaultConfig;

        /// <summary>
        /// MineAtCluster falls back to this step when a cluster has no resource to pick.
        /// </summary>
        static public FSharpFunc<Config, WorkerStep> idleImpl => Adapters.WorkerClosures.StateMachineFactory;

        /// <summary>
        /// Delay keeps MineAtCluster from running until the step is invoked with a config. State
        /// reads the live context and passes it on as an IContext.
        /// </summary>
        static public FSharpFunc<Config, WorkerStep> mineImpl(Vec pos, double radius) =>
            Delay(() =>
                Bind(State<AI.IContext>(FuncConvert.FromFunc<AI.Context, AI.IContext>(context => context)),
                    context => MineAtCluster(context, pos, radius)));

        /// <summary>
        /// Repulsion is enabled and the unit unlocked once. The loop condition is constantly true,
        /// so each pass pushes Consume and waits once, indefinitely.
        /// </summary>
        internal static FSharpFunc<Config, WorkerStep> CreateIdleImpl() =>
            Delay(() =>
                Then(Push(Action.NewSetRepulsion(true)), () =>
                    Then(Push(Action.Unlock), () =>
                        While(() => true, () =>
                            Then(Push(Action.Consume), () =>
                                Bind(StateMachine.waitOnce<Config, AI.Context, Action>(), waited => Empty()))))));

        static FSharpFunc<Config, WorkerStep> MineAtCluster(AI.IContext context, Vec pos, double radius)
        {
            // Resource-tagged units within radius of pos, materialised as a list so they can be
            // filtered and indexed.
            FSharpList<DomainTypes.IUnit> units = SeqModule.ToList(Telnobex.Environment.World.findClusterAt(pos, radius, Unit.hasTag(DomainTypes.Tag.Resource), context.World));
            FSharpFunc<DomainTypes.IUnit, bool> inUse = Unit.hasTag(DomainTypes.Tag.InUse);
            FSharpList<DomainTypes.IUnit> freeUnits = ListModule.Filter(FuncConvert.FromFunc<DomainTypes.IUnit, bool>(unit => !inUse.Invoke(unit)), units);
            // Free units are preferred. If every unit is in use, any unit is picked at random, and
            // an empty cluster gives None.
            FSharpOption<DomainTypes.IUnit> target = freeUnits.IsEmpty
                ? Telnobex.Extensions.List.tryPickRandom(context.Random, units)
                : FSharpOption<DomainTypes.IUnit>.Some(freeUnits[context.Random.Int(0, freeUnits.Length)]);
            // F# represents None as null, so this is the no-target case.
            if (target == null)
            {
                // Nothing to mine: walk to pos, wait until arrived there, then switch to idle
                // behaviour.
                return Then(Push(Action.NewGoTo(pos)), () =>
                    Bind(StateMachine.waitUntil<AI.Context, Config, Action>(new ArrivedAtPredicate(pos)), arrived => idleImpl));
            }
            DomainTypes.IUnit resource = target.Value;
            // Repulsion is turned off while mining. After the resource dies, the search restarts
            // at its last position with spotRange, moving on to the next resource in the cluster.
            return Then(Push(Action.Unlock), () =>
                Then(Push(Action.NewSetRepulsion(false)), () =>
                    Then(While(() => !resource.Dead, () => MineOnce(resource)), () =>
                        mineImpl(resource.Pos, Unit.spotRange))));
        }

        /// <summary>
        /// One mining attempt: go to the resource, wait until it is available, then ask to start
        /// mining. The InUse tag on the worker's own unit shows whether the attempt took. On
        /// success it waits 5.0, finishes, finds storage, goes there and deposits. Otherwise it
        /// yields nothing, and the caller's loop re-checks Dead and retries.
        /// </summary>
        static FSharpFunc<Config, WorkerStep> MineOnce(DomainTypes.IUnit resource) =>
            Then(Push(Action.NewGoTo(resource.Pos)), () =>
                Bind(StateMachine.waitUntil<AI.Context, Config, Action>(new UnitAvailabilityPredicate(resource)), available =>
                    Then(Push(Action.NewTryStartMining(resource)), () =>
                        Bind(State<DomainTypes.IUnit>(new ContextToUnitFunc()), self =>
                            self.Tags.Contains(DomainTypes.Tag.InUse)
                                ? Bind(StateMachine.waitFor<Config, AI.Context, Action>(5.0), mined =>
                                    Then(Push(Action.NewFinishMining(resource)), () =>
                                        Bind(AI.keepSearching<Config, AI.Context, Action>(Unit.hasTag(DomainTypes.Tag.Storage)), storage =>
                                            Bind(AI.goToUnit<Config, Action, AI.Context>(storage), reached => Push(Action.Deposit)))))
                                : Empty()))));

        /// <summary>
        /// The step's value is null, which is the F# unit value.
        /// </summary>
        static FSharpFunc<Config, WorkerStep> Push(Action action) =>
            FuncConvert.FromFunc<Config, WorkerStep>(_config => WorkerStep.NewValue(null, FSharpList<Action>.Cons(action, FSharpList<Action>.Empty)));

        static FSharpFunc<Config, WorkerStep> Empty() =>
            FuncConvert.FromFunc<Config, WorkerStep>(_config => WorkerStep.NewValue(null, FSharpList<Action>.Empty));

        /// <summary>
        /// body is invoked only inside the returned function, so nested steps are built lazily.
        /// </summary>
        static FSharpFunc<Config, WorkerStep> Delay(Func<FSharpFunc<Config, WorkerStep>> body)
        {
            FSharpFunc<FUnit, FSharpFunc<Config, WorkerStep>> func = FuncConvert.FromFunc<FUnit, FSharpFunc<Config, WorkerStep>>(unitVar => body());
            return FuncConvert.FromFunc<Config, WorkerStep>(config => StateMachine.Detail.delay<Config, FUnit, AI.Context, Action>(func, config));
        }

        /// <summary>
        /// rest goes through Delay, so it is not constructed until combine runs it after first.
        /// </summary>
        static FSharpFunc<Config, WorkerStep> Then(FSharpFunc<Config, WorkerStep> first, Func<FSharpFunc<Config, WorkerStep>> rest) =>
            StateMachine.Detail.combine<Config, AI.Context, Action, FUnit>(first, Delay(rest));

        /// <summary>
        /// next becomes the continuation that receives the value produced by step.
        /// </summary>
        static FSharpFunc<Config, WorkerStep> Bind<A>(FSharpFunc<Config, StateMachine.Detail.Step<A, AI.Context, Action>> step, Func<A, FSharpFunc<Config, WorkerStep>> next)
        {
            FSharpFunc<A, FSharpFunc<Config, WorkerStep>> func = FuncConvert.FromFunc<A, FSharpFunc<Config, WorkerStep>>(next);
            return FuncConvert.FromFunc<Config, WorkerStep>(config => StateMachine.Detail.bind<A, Config, FUnit, AI.Context, Action>(func, step, config));
        }

        /// <summary>
        /// The condition is re-evaluated on each iteration, and the body is rebuilt through Delay
        /// each time.
        /// </summary>
        static FSharpFunc<Config, WorkerStep> While(Func<bool> condition, Func<FSharpFunc<Config, WorkerStep>> body)
        {
            FSharpFunc<FUnit, bool> pred = FuncConvert.FromFunc<FUnit, bool>(unitVar => condition());
            FSharpFunc<Config, WorkerStep> loopBody = Delay(body);
            return FuncConvert.FromFunc<Config, WorkerStep>(config => StateMachine.Detail.whileLoop<Config, FUnit, AI.Context, Action>(pred, loopBody, config));
        }

        /// <summary>
        /// Turns a read of the context into a step whose value is the function's result and which
        /// pushes no actions.
        /// </summary>
        static FSharpFunc<Config, StateMachine.Detail.Step<A, AI.Context, Action>> State<A>(FSharpFunc<AI.Context, A> func) =>
            FuncConvert.FromFunc<Config, StateMachine.Detail.Step<A, AI.Context, Action>>(config => StateMachine.state<AI.Context, A, Config, Action>(func, config));

        /// <summary>
        /// Tags 0 to 6 identify the cases. Payload cases are nested sealed records, and the
        /// payload-free cases are shared static instances.
        /// </summary>
        public record Action
        {
            internal Action(int tag)
            {
                Tag = tag;
            }

            public int Tag { get; }

            public static Action NewGoTo(Vec item) => new GoTo(item);
            public static Action NewTryStartMining(DomainTypes.IUnit item) => new TryStartMining(item);
            public static Action NewFinishMining(DomainTypes.IUnit item) => new FinishMining(item);
            public static Action Deposit { get; } = new Action(3);
            public static Action Unlock { get; } = new Action(4);
            public static Action NewSetRepulsion(bool item) => new SetRepulsion(item);
            public static Action Consume { get; } = new Action(6);

            public bool IsGoTo => Tag == 0;
            public bool IsTryStartMining => Tag == 1;
            public bool IsFinishMining => Tag == 2;
            public bool IsDeposit => Tag == 3;
            public bool IsUnlock => Tag == 4;
            public bool IsSetRepulsion => Tag == 5;
            public bool IsConsume => Tag == 6;

            public sealed record GoTo(Vec Item) : Action(0);
            public sealed record TryStartMining(DomainTypes.IUnit Item) : Action(1);
            public sealed record FinishMining(DomainTypes.IUnit Item) : Action(2);
            public sealed record SetRepulsion(bool Item) : Action(5);
        }

        /// <summary>
        /// Range is 10.0 and Filter accepts every unit.
        /// </summary>
        public class Config : AI.IMobile<Action>
        {
            FSharpFunc<Vec, Action> AI.IMobile<Action>.GoTo => new GoToFactory();
            Action AI.IMobile<Action>.Consume => Action.Consume;
            double AI.IMobile<Action>.Range => 10.0;
            bool AI.IMobile<Action>.Filter(DomainTypes.IUnit unit) => true;
            double AI.IMobile<Action>.TargetDelta => Telnobex.Behavior.GroundBody.targetDelta;
        }
    }
}
