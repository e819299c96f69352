/*
 * Function objects for the mothership unit live here. The static constructor builds an idle AI
 * step and a factory for it once, before the class is first used. The small classes each capture a
 * value or reference, such as a position, the mothership and a new core, a renderer and origin, or
 * a context, and use it only when invoked. FirstBuildTaskStep reads the mothership's build queue
 * and chains TryHead, Option.Bind, ProgressTaskStep and ReturnProgressOption to produce an
 * optional progress gauge. The last three classes wrap a Vec in a RallyPoint, WorkerRallyPoint or
 * AttackMove action.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using BuildQueueTask = Telnobex.DomainTypes.BuildQueueTask;
using FlyingBody = Telnobex.Behavior.DomainTypes.FlyingBody;
using IContext = Telnobex.DomainTypes.IContext;
using Particle = Telnobex.Presentation.DomainTypes.Particle;
using Renderer = Telnobex.Presentation.Renderer;
using Return = FSharpPlus.Control.Return;
using Vec = Telnobex.Geometry.DomainTypes.Vec;


namespace Adapters
{
  static class MothershipClosures
  {
    /// <summary>
    /// Factory for the idle step, made by wrapping a ConsumeLoop in DelayedStep; assigned only in
    /// the static constructor.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpFunc<Unit, Telnobex.Behavior.StateMachine.Detail.Step<Unit, Telnobex.Unit.AI.IContext, Telnobex.Unit.MothershipAI.Action>> IdleStateFactory;

    /// <summary>
    /// Idle step made by invoking idleImpl with F# unit, which is represented as null.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly Telnobex.Behavior.StateMachine.Detail.Step<Unit, Telnobex.Unit.AI.IContext, Telnobex.Unit.MothershipAI.Action> IdleState;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static int init;

    /// <summary>
    /// Runs once before first use of the class; consumeLoop must exist before DelayedStep wraps it,
    /// while IdleState does not depend on either.
    /// </summary>
    static MothershipClosures()
    {
      FSharpFunc<Unit, FSharpFunc<Unit, Telnobex.Behavior.StateMachine.Detail.Step<Unit, Telnobex.Unit.AI.IContext, Telnobex.Unit.MothershipAI.Action>>> consumeLoop = new Telnobex.Unit.MothershipAI.ConsumeLoop();
      IdleStateFactory = new Telnobex.Unit.MothershipAI.DelayedStep(consumeLoop);
      IdleState = Telnobex.Unit.MothershipAI.idleImpl.Invoke(null);
    }

    [Serializable]
    internal sealed partial class PosSetter : FSharpFunc<FlyingBody, FlyingBody>
    {
      public Vec value;
      [DebuggerNonUserCode]
      internal PosSetter(Vec value) { this.value = value; }
      /// <summary>
      /// Returns a new FlyingBody that copies every field of b, except the slot between UnitRef and
      /// DestState, which gets the captured value; b itself is not changed.
      /// </summary>
      public override FlyingBody Invoke(FlyingBody b) { return new FlyingBody(b.UnitRef, value, b.DestState, b.RotationAngle, b.PathPoints, b.MaxSpeedValue, b.SpeedValue, b.AccelerationValue, b.AngularSpeedValue, b.AngularAccelerationValue, b.RadiusValue, b.DesinkVelocityValue, b.FlyingState); }
    }

    [Serializable]
    internal sealed class CoreSwapAction : FSharpFunc<Unit, Unit>
    {
      public Telnobex.Unit.Mothership @this;
      public Telnobex.Unit.MothershipCore newCore;
      [DebuggerNonUserCode]
      internal CoreSwapAction(Telnobex.Unit.Mothership @this, Telnobex.Unit.MothershipCore newCore) { this.@this = @this; this.newCore = newCore; }
      /// <summary>
      /// The core swap happens only when this is invoked, not when it is built; it returns null
      /// because that is how F# unit is represented.
      /// </summary>
      public override Unit Invoke(Unit unitVar0) { @this.core = newCore; return null; }
    }

    [Serializable]
    internal sealed class RallyPointRenderer : FSharpFunc<Vec, Unit>
    {
      public Renderer renderer;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Vec thisPos;
      [DebuggerNonUserCode]
      internal RallyPointRenderer(Renderer renderer, Vec thisPos) { this.renderer = renderer; this.thisPos = thisPos; }
      /// <summary>
      /// Draws from the captured thisPos to pos in the rally point color; WorkerRallyPointRenderer
      /// differs only in its color.
      /// </summary>
      public override Unit Invoke(Vec pos) { Telnobex.Unit.Detail.renderRallyPoint(renderer, Telnobex.Presentation.Color.rallyPoint, thisPos, pos); return null; }
    }

    [Serializable]
    internal sealed class WorkerRallyPointRenderer : FSharpFunc<Vec, Unit>
    {
      public Renderer renderer;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Vec thisPos;
      [DebuggerNonUserCode]
      internal WorkerRallyPointRenderer(Renderer renderer, Vec thisPos) { this.renderer = renderer; this.thisPos = thisPos; }
      /// <summary>
      /// Same call as RallyPointRenderer, with the worker rally point color.
      /// </summary>
      public override Unit Invoke(Vec pos) { Telnobex.Unit.Detail.renderRallyPoint(renderer, Telnobex.Presentation.Color.workerRallyPoint, thisPos, pos); return null; }
    }

    [Serializable]
    internal sealed class YieldParticleFunc : FSharpFunc<Particle.Any, Unit>
    {
      public IContext ctx;
      [DebuggerNonUserCode]
      internal YieldParticleFunc(IContext ctx) { this.ctx = ctx; }
      /// <summary>
      /// Passes each particle straight to ctx.Yield, so every call adds one item to the context.
      /// </summary>
      public override Unit Invoke(Particle.Any arg00) { ctx.Yield(arg00); return null; }
    }

    [Serializable]
    internal sealed class ReturnProgressOption : FSharpFunc<Tuple<Return, FSharpOption<BuildQueueGauge<double, double, FSharpList<BuildQueueTask>>>>, FSharpFunc<BuildQueueGauge<double, double, FSharpList<BuildQueueTask>>, FSharpOption<BuildQueueGauge<double, double, FSharpList<BuildQueueTask>>>>>
    {
      [DebuggerNonUserCode]
      internal ReturnProgressOption() { }
      /// <summary>
      /// Calls Return.Return with the option witness (Item2) and the Return instance (Item1), which
      /// gives a function that wraps a gauge in an option. ProgressTaskStep passes null for both
      /// items, and the Option overload is chosen by their static types.
      /// </summary>
      public override FSharpFunc<BuildQueueGauge<double, double, FSharpList<BuildQueueTask>>, FSharpOption<BuildQueueGauge<double, double, FSharpList<BuildQueueTask>>>> Invoke(Tuple<Return, FSharpOption<BuildQueueGauge<double, double, FSharpList<BuildQueueTask>>>> tupledArg) { return Return.Return<BuildQueueGauge<double, double, FSharpList<BuildQueueTask>>>(tupledArg.Item2, tupledArg.Item1); }
    }

    [Serializable]
    internal sealed class ProgressTaskStep : FSharpFunc<BuildQueueTask, FSharpOption<BuildQueueGauge<double, double, FSharpList<BuildQueueTask>>>>
    {
      public FSharpList<BuildQueueTask> tasks;
      public double progress;
      [DebuggerNonUserCode]
      internal ProgressTaskStep(FSharpList<BuildQueueTask> tasks, double progress) { this.tasks = tasks; this.progress = progress; }
      public override FSharpOption<BuildQueueGauge<double, double, FSharpList<BuildQueueTask>>> Invoke(BuildQueueTask _arg1)
      {
        // Combines the captured queue progress, the time of the head task and the full task list;
        // for example, progress 2.5 with a head task of time 10 gives gauge(2.5, 10, tasks).
        var gauge = new BuildQueueGauge<double, double, FSharpList<BuildQueueTask>>(progress, Telnobex.Behavior.BuildQueueTask.time(_arg1), tasks);
        // InvokeFast applies ReturnProgressOption to the tuple and then to the gauge in one call,
        // which gives Some gauge.
        return FSharpFunc<Tuple<Return, FSharpOption<BuildQueueGauge<double, double, FSharpList<BuildQueueTask>>>>, BuildQueueGauge<double, double, FSharpList<BuildQueueTask>>>.InvokeFast<FSharpOption<BuildQueueGauge<double, double, FSharpList<BuildQueueTask>>>>(new ReturnProgressOption(), new Tuple<Return, FSharpOption<BuildQueueGauge<double, double, FSharpList<BuildQueueTask>>>>(null, null), gauge);
      }
    }

    [Serializable]
    internal sealed class FirstBuildTaskStep : FSharpFunc<Unit, FSharpOption<BuildQueueGauge<double, double, FSharpList<BuildQueueTask>>>>
    {
      public Telnobex.Unit.Mothership _;
      [DebuggerNonUserCode]
      internal FirstBuildTaskStep(Telnobex.Unit.Mothership _) { this._ = _; }
      public override FSharpOption<BuildQueueGauge<double, double, FSharpList<BuildQueueTask>>> Invoke(Unit unitVar)
      {
        // The queue is read from the current core each time this is invoked, so the result follows
        // any core swap done before the call.
        var queue = _.core.buildingQueue;
        var tasks = queue.TaskList;
        var progress = queue.ProgressValue;
        // If the task list is empty, TryHead gives None and Bind returns None without calling
        // ProgressTaskStep, so an empty queue yields no gauge.
        var head = SeqModule.TryHead<BuildQueueTask>(tasks);
        return OptionModule.Bind<BuildQueueTask, BuildQueueGauge<double, double, FSharpList<BuildQueueTask>>>(new ProgressTaskStep(tasks, progress), head);
      }
    }

    [Serializable]
    internal sealed class ReturnUnitOption : FSharpFunc<Tuple<Return, FSharpOption<Unit>>, FSharpFunc<Unit, FSharpOption<Unit>>>
    {
      [DebuggerNonUserCode]
      internal ReturnUnitOption() { }
      /// <summary>
      /// Does the same as ReturnProgressOption, but for a unit option instead of a gauge option.
      /// </summary>
      public override FSharpFunc<Unit, FSharpOption<Unit>> Invoke(Tuple<Return, FSharpOption<Unit>> tupledArg) { return Return.Return<Unit>(tupledArg.Item2, tupledArg.Item1); }
    }

    [Serializable]
    internal sealed class RallyPointAction : FSharpFunc<Vec, Telnobex.DomainTypes.Action>
    {
      [DebuggerNonUserCode]
      internal RallyPointAction() { }
      /// <summary>
      /// Builds the RallyPoint case from the given position.
      /// </summary>
      public override Telnobex.DomainTypes.Action Invoke(Vec arg0) { return Telnobex.DomainTypes.Action.NewRallyPoint(arg0); }
    }

    [Serializable]
    internal sealed class WorkerRallyPointAction : FSharpFunc<Vec, Telnobex.DomainTypes.Action>
    {
      [DebuggerNonUserCode]
      internal WorkerRallyPointAction() { }
      /// <summary>
      /// Builds the WorkerRallyPoint case from the given position.
      /// </summary>
      public override Telnobex.DomainTypes.Action Invoke(Vec arg0) { return Telnobex.DomainTypes.Action.NewWorkerRallyPoint(arg0); }
    }

    [Serializable]
    internal sealed class AttackMoveAction : FSharpFunc<Vec, Telnobex.DomainTypes.Action>
    {
      [DebuggerNonUserCode]
      internal AttackMoveAction() { }
      /// <summary>
      /// Builds the AttackMove case from the given position.
      /// </summary>
      public override Telnobex.DomainTypes.Action Invoke(Vec arg0) { return Telnobex.DomainTypes.Action.NewAttackMove(arg0); }
    }
  }
}
