/*
 * Turns player commands and per-tick AI output into new WorkerCore values, never changing the one
 * passed in. command either queues an action or runs it at once through perform. update moves the
 * body, steps the worker's state machine and then applies each emitted AI action in order, turning
 * mining steps into world effects through ctx.Yield. Consume actions pop the command queue, which
 * links queued player orders to the AI loop.
 */
namespace Telnobex.Unit
{
  using System;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;

  public static partial class WorkerCoreModule
  {
    /// <summary>
    /// Move and AttackMove both become a mining trip to the target. Stop halts the body at its
    /// current position and resets the AI to idle. Any other action returns core unchanged.
    /// </summary>
    public static WorkerCore perform(DomainTypes.Action action, WorkerCore core)
    {
      if (action is DomainTypes.Action.Move)
      {
        var t = (DomainTypes.Action.Move)action;
        return moveTo(core, t.Item);
      }
      if (action is DomainTypes.Action.AttackMove)
      {
        var t = (DomainTypes.Action.AttackMove)action;
        return moveTo(core, t.Item);
      }
      if (!action.IsStop)
        return core;
      return new WorkerCore(
          core.Self,
          Telnobex.Behavior.GroundBody.goTo(core.WorkerBody.PositionValue, core.WorkerBody),
          core.Minerals,
          core.Health,
          core.Repulse,
          WorkerAI.idleImpl.Invoke(WorkerAI.config),
          core.ActionQueue);
    }

    /// <summary>
    /// Queue appends to the end of ActionQueue, so actions run first in, first out. Perform runs
    /// the action at once and drops any queued actions.
    /// </summary>
    public static WorkerCore command(DomainTypes.Command command, WorkerCore core)
    {

      if (command is DomainTypes.Command.Queue)
      {
        var action = ((DomainTypes.Command.Queue)command).Item;
        return new WorkerCore(core.Self,
          core.WorkerBody,
          core.Minerals,
          core.Health,
          core.Repulse,
          core.WorkerState,
          Operators.op_Append(core.ActionQueue, FSharpList<DomainTypes.Action>.Cons(action, FSharpList<DomainTypes.Action>.Empty)));
      }
      else
      {
        // Any command that is not Queue is cast as Perform.
        var action = ((DomainTypes.Command.Perform)command).Item;
        var core2 = perform(action, core);
        return new WorkerCore(core2.Self,
          core2.WorkerBody,
          core2.Minerals,
          core2.Health,
          core2.Repulse,
          core2.WorkerState,
          FSharpList<DomainTypes.Action>.Empty);
      }
    }

    /// <summary>
    /// The steps run in a fixed order: repulsion and physics, then one state-machine step, then the
    /// emitted actions. An action therefore acts on the body as it is after this tick's physics.
    /// </summary>
    public static WorkerCore update(DomainTypes.IContext ctx, DomainTypes.IWorld world, WorkerCore core)
    {
      var core2 = core;
      var info = new Telnobex.Common.DomainTypes.UpdateInfo(ctx.Dt, ctx.Random);
      var repulse = core2.Repulse;

      // This uses the Repulse value from before this tick's actions, so a SetRepulsion emitted
      // below only takes effect on the next update.
      core2 = mapBody(new RepulseBodyMapper(world, info, repulse), core2);
      var workerState = core2.WorkerState;
      var aiContext = new AI.Context(ctx.Dt, world, ctx.Random, core2.Self);
      var stepResult = Telnobex.Behavior.StateMachine.step<AI.Context, Microsoft.FSharp.Core.Unit, WorkerAI.Action>().Invoke(aiContext).Invoke(workerState);
      var newWorkerState = stepResult.Item1;
      var actions = stepResult.Item2;

      core2 = new WorkerCore(core2.Self, core2.WorkerBody, core2.Minerals, core2.Health, core2.Repulse, newWorkerState, core2.ActionQueue);
      var remaining = actions;

      // For F# lists, a null TailOrNull marks the empty list, so the loop ends after the last
      // action.
      while (remaining.TailOrNull != null)
      {
        var act = remaining.HeadOrDefault;
        if (act is WorkerAI.Action.GoTo)
        {
          var pos = ((WorkerAI.Action.GoTo)act).Item;
          core2 = mapBody(new GoToBodyMapper(pos), core2);
        }
        else if (act is WorkerAI.Action.TryStartMining)
        {
          var crystal = ((WorkerAI.Action.TryStartMining)act).Item;
          // This only asks the world to lock the worker to the crystal. The outcome is not seen
          // here.
          ctx.Yield(DomainTypes.Effect.NewTryLock(core2.Self, crystal));
        }
        else if (act is WorkerAI.Action.FinishMining)
        {
          var crystal = ((WorkerAI.Action.FinishMining)act).Item;
          // A finished mining cycle moves 10 minerals from the crystal to the worker and then
          // releases both locks. Deposit below yields the same fixed amount of 10.
          ctx.Yield(DomainTypes.Effect.NewTransferMinerals(10, crystal, core2.Self));
          ctx.Yield(DomainTypes.Effect.NewUnlock(crystal));
          ctx.Yield(DomainTypes.Effect.NewUnlock(core2.Self));
        }
        else if (act.IsDeposit)
        {
          ctx.Yield(DomainTypes.Effect.NewYieldMinerals(10));
        }
        else if (act.IsUnlock)
        {
          ctx.Yield(DomainTypes.Effect.NewUnlock(core2.Self));
        }
        else if (act is WorkerAI.Action.SetRepulsion)
        {
          var repulse2 = (((WorkerAI.Action.SetRepulsion)act).Item);
          core2 = new WorkerCore(core2.Self, core2.WorkerBody, core2.Minerals, core2.Health, repulse2, core2.WorkerState, core2.ActionQueue);
        }
        else if (act.IsConsume)
        {
          // A Consume with an empty queue does nothing. Otherwise the head is performed and the
          // rest kept. The new AI state from perform starts stepping on the next update.
          if (core2.ActionQueue.TailOrNull != null)
          {
            var queue = core2.ActionQueue;
            var rest = queue.TailOrNull;
            var x = queue.HeadOrDefault;
            var core3a = perform(x, core2);
            core2 = new WorkerCore(core3a.Self, core3a.WorkerBody, core3a.Minerals, core3a.Health, core3a.Repulse, core3a.WorkerState, rest);
          }
        }

        remaining = remaining.TailOrNull;
      }

      return core2;
    }

    [Serializable]
    internal sealed partial class RepulseBodyMapper : FSharpFunc<Telnobex.Behavior.DomainTypes.GroundBody, Telnobex.Behavior.DomainTypes.GroundBody>
    {
      /// <summary>
      /// These values are captured when the mapper is built and are read on each Invoke.
      /// </summary>
      public DomainTypes.IWorld world;
      public Telnobex.Common.DomainTypes.UpdateInfo info;
      public bool repulse;

      internal RepulseBodyMapper(DomainTypes.IWorld world, Telnobex.Common.DomainTypes.UpdateInfo info, bool repulse)
      {
        this.world = world;
        this.info = info;
        this.repulse = repulse;
      }

      public override Telnobex.Behavior.DomainTypes.GroundBody Invoke(Telnobex.Behavior.DomainTypes.GroundBody body)
      {
        return Telnobex.Behavior.GroundBody.update(info, world, repulse, body);
      }
    }

    /// <summary>
    /// Wraps goTo(pos, body) as an F# function so mapBody can apply it to the body.
    /// </summary>
    [Serializable]
    internal sealed class GoToBodyMapper : FSharpFunc<Telnobex.Behavior.DomainTypes.GroundBody, Telnobex.Behavior.DomainTypes.GroundBody>
    {
      public Telnobex.Geometry.DomainTypes.Vec pos;

      internal GoToBodyMapper(Telnobex.Geometry.DomainTypes.Vec pos)
      {
        this.pos = pos;
      }

      public override Telnobex.Behavior.DomainTypes.GroundBody Invoke(Telnobex.Behavior.DomainTypes.GroundBody body)
      {
        return Telnobex.Behavior.GroundBody.goTo(pos, body);
      }
    }
  }
}
