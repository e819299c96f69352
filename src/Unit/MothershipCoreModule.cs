/*
 * Drives a mothership unit from player commands, its AI state machine and its build queue,
 * returning a new immutable MothershipCore each time. Player commands enter through command:
 * immediate actions run via perform at once, movement actions are either queued or performed with
 * the queue cleared. Each tick update steps the AI state machine, advances the build queue and
 * spawns finished units, updates the flying body and spinner, then folds the AI's emitted actions
 * through apply. apply either pops and performs the next queued action or steers the body toward a
 * point. Production and cancellation are not applied here; they are emitted as effects through
 * ctx.Yield.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using static Telnobex.DomainTypes;
using Vec = Telnobex.Geometry.DomainTypes.Vec;

namespace Telnobex.Unit
{
    public static partial class MothershipCoreModule
    {
        /// <summary>
        /// Only Move, Stop and AttackMove count as non-immediate and can wait in the action queue;
        /// production, cancel and rally actions always run as soon as they are given.
        /// </summary>
        public static bool isImmediate(Action action)
        {
            switch(action.Tag)
            {
                case Action.Tags.Move:
                case Action.Tags.Stop:
                case Action.Tags.AttackMove:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Returns the updated core; cases that only yield effects return the input core unchanged.
        /// </summary>
        public static MothershipCore perform(IContext ctx, IWorld world, Producer @this, Action action, MothershipCore core)
        {
            switch(action.Tag)
            {
                case Action.Tags.AttackMove:
                    // Attack-move switches the state machine to moving toward the point with no
                    // resource check, unlike Move.
                    var attackPos = ((Action.AttackMove)action).item;
                    return new MothershipCore(MothershipAI.move(attackPos), core.hitPoints, core.flyingBody, core.buildingQueue, core.rallyPosition, core.workerRallyPosition, core.spinningActor, core.actionQueue);
                case Action.Tags.Move:
                    var movePos = ((Action.Move)action).item;
                    // Looks up units exactly at the target (radius 0) and takes the first tagged
                    // as a resource.
                    var resourceAtTarget = SeqModule.TryHead(
                                            SeqModule.Filter(Unit.hasTag(DomainTypes.Tag.Resource), world.Find(movePos, 0f)));

                    if(OptionModule.IsNone(resourceAtTarget))
                    {
                        return new MothershipCore(MothershipAI.move(movePos), core.hitPoints, core.flyingBody, core.buildingQueue, core.rallyPosition, core.workerRallyPosition, core.spinningActor, core.actionQueue);
                    }
                    else
                    {
                        // Moving onto a resource does not move the ship; it sets the worker rally
                        // point to the resource's position and keeps the current state machine.
                        var pos = resourceAtTarget.Value.Pos;
                        return new MothershipCore(core.stateMachine, core.hitPoints, core.flyingBody, core.buildingQueue, core.rallyPosition, FSharpOption<Vec>.Some(pos), core.spinningActor, core.actionQueue);
                    }
                case Action.Tags.Stop:
                    // Stop halts the flying body first, then resets the AI to idle using the
                    // fields from that stopped copy.
                    var result = mapBody(FuncConvert.FromFunc<Telnobex.Behavior.DomainTypes.FlyingBody, Telnobex.Behavior.DomainTypes.FlyingBody>(body => Telnobex.Behavior.FlyingBody.stop(body)), core);
                    return new MothershipCore(MothershipAI.idle, result.hitPoints, result.flyingBody, result.buildingQueue, result.rallyPosition, result.workerRallyPosition, result.spinningActor, result.actionQueue);
                case Action.Tags.Cancel:
                    ctx.Yield(Effect.NewCancelProduction(@this));
                    return core;
                case Action.Tags.Ability1:
                    ctx.Yield(Effect.NewProduce(@this, BuildQueueTask.Marine));
                    return core;
                case Action.Tags.Ability2:
                    ctx.Yield(Effect.NewProduce(@this, BuildQueueTask.Worker));
                    return core;
                case Action.Tags.Ability3:
                    ctx.Yield(Effect.NewProduce(@this, BuildQueueTask.Tank));
                    return core;
                case Action.Tags.Ability4:
                    ctx.Yield(Effect.NewProduce(@this, BuildQueueTask.Wraith));
                    return core;
                case Action.Tags.RallyPoint:
                    var rallyPos = ((Action.RallyPoint)action).item;
                    return new MothershipCore(core.stateMachine, core.hitPoints, core.flyingBody, core.buildingQueue, FSharpOption<Vec>.Some(rallyPos), core.workerRallyPosition, core.spinningActor, core.actionQueue);
                case Action.Tags.WorkerRallyPoint:
                    var workerRallyPos = ((Action.WorkerRallyPoint)action).item;
                    return new MothershipCore(core.stateMachine, core.hitPoints, core.flyingBody, core.buildingQueue, core.rallyPosition, FSharpOption<Vec>.Some(workerRallyPos), core.spinningActor, core.actionQueue);
            }
            return core;
        }

        public static MothershipCore command(IContext ctx, IWorld world, Producer @this, Command command, MothershipCore core)
        {
            // Queue commands with an immediate action run at once and leave the queue as it was;
            // other queued actions are appended to the end, so they run in the order given.
            if (command is Command.Queue)
            {
                var item = ((Command.Queue)command).item;
                
                if (isImmediate(item))
                {
                    return perform(ctx, world, @this, item, core);
                }

                return new MothershipCore(
                    core.stateMachine,
                    core.hitPoints, 
                    core.flyingBody, 
                    core.buildingQueue,
                    core.rallyPosition,
                    core.workerRallyPosition,
                    core.spinningActor,
                    ListModule.Append(
                        core.actionQueue,
                        FSharpList<Action>.Cons(
                            item, FSharpList<Action>.Empty)));
            }

            // Any non-Queue command is treated as Perform: the action runs now and the pending
            // queue is emptied, replacing earlier queued orders.
            var action = ((Command.Perform)command).item;
            var out2 = perform(ctx, world, @this, action, core);

            return new MothershipCore(
                out2.stateMachine, 
                out2.hitPoints, 
                out2.flyingBody, 
                out2.buildingQueue, 
                out2.rallyPosition, 
                out2.workerRallyPosition, 
                out2.spinningActor, 
                FSharpList<Action>.Empty);
        }

        /// <summary>
        /// Handles one action emitted by the AI state machine during update.
        /// </summary>
        public static MothershipCore apply(
                IContext ctx, 
                IWorld world, 
                Producer @this, 
                MothershipAI.Action action, 
                MothershipCore core)
        {
            if (action is MothershipAI.Action._Consume)
            {
                var actions = core.actionQueue;

                // An empty queue makes _Consume a no-op.
                if(actions.IsEmpty)
                {
                    return core;
                }

                var head = actions.Head;
                var tail = actions.Tail;

                // The head is performed first and the tail is then stored, so the head is removed
                // even when performing it changes nothing.
                var modified = perform(ctx, world, @this, head, core);

                return new MothershipCore(
                    modified.stateMachine,
                    modified.hitPoints, 
                    modified.flyingBody,
                    modified.buildingQueue,
                    modified.rallyPosition,
                    modified.workerRallyPosition,
                    modified.spinningActor,
                    tail);
            }

            // Any other AI action is read as GoTo and retargets the flying body toward the given
            // point.
            var pos = ((MothershipAI.Action.GoTo) action).item;
            return mapBody(FuncConvert.FromFunc<Telnobex.Behavior.DomainTypes.FlyingBody, Telnobex.Behavior.DomainTypes.FlyingBody>(body => Telnobex.Behavior.FlyingBody.goTo(pos, body)), core);
        }

        public static MothershipCore update(IContext ctx, IWorld world, Producer @this, MothershipCore core)
        {
            // Closure over the tick's context so the fold below can thread the core through each
            // AI action in order.
            var applyAction = FuncConvert.FromFunc<MothershipCore, MothershipAI.Action, MothershipCore>(
                                (current, aiAction) => apply(ctx, world, @this, aiAction, current));

            // Steps the state machine with the elapsed time, world, random source and this ship's
            // unit reference, yielding the next state and the actions it emits this tick.
            var stepped = Telnobex.Behavior.StateMachine.step<AI.IContext, Microsoft.FSharp.Core.Unit, MothershipAI.Action>()
                .Invoke(new AI.Context(ctx.Dt, world, ctx.Random, core.flyingBody.UnitRef))
                .Invoke(core.stateMachine);
            var state = stepped.Item1;
            var actions = stepped.Item2;

            var built = Telnobex.Behavior.BuildQueue.update(ctx.Dt, core.buildingQueue);
            var buildOperation = built.Item1;
            var buildQueue = built.Item2;

            // When the build queue finishes a task this tick, the spawned unit is placed using the
            // position from before this tick's body update, with both rally points passed on.
            OptionModule.Iterate(
                FuncConvert.FromAction<BuildQueueTask>(x => ctx.Yield(Effect.NewSpawn(Detail.spawn(world, ctx, core.flyingBody.PositionValue, core.rallyPosition, core.workerRallyPosition, x)))),
                buildOperation);

            // AI actions are applied after the body, build queue and spinner are updated, so a
            // GoTo targets the updated body and a consumed Move can replace the stepped state; the
            // spinner is told whether the new queue is empty.
            return SeqModule.Fold(
                    applyAction, 
                    new MothershipCore(
                        state, 
                        core.hitPoints,
                        Telnobex.Behavior.FlyingBody.update(new Telnobex.Common.DomainTypes.UpdateInfo(ctx.Dt, ctx.Random), world, core.flyingBody),
                        buildQueue,
                        core.rallyPosition,
                        core.workerRallyPosition,
                        Telnobex.Presentation.SpinningActor.update(ctx.Dt, buildQueue.TaskList.IsEmpty, core.spinningActor),
                        core.actionQueue),
                    actions);
        }
    }
}
