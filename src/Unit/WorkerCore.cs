using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using GroundBody = Telnobex.Behavior.DomainTypes.GroundBody;
using Vec = Telnobex.Geometry.DomainTypes.Vec;

namespace Telnobex.Unit
{
    /// The worker's state: Self is the worker itself (the unit the AI runs for);
    /// Minerals holds the minerals it carries (set by Worker.Store).
    public sealed record WorkerCore(
        DomainTypes.IUnit Self,
        GroundBody WorkerBody,
        int Minerals,
        int Health,
        bool Repulse,
        Telnobex.Behavior.StateMachine.Detail.Step<Microsoft.FSharp.Core.Unit, AI.Context, WorkerAI.Action> WorkerState,
        FSharpList<DomainTypes.Action> ActionQueue);

    public static partial class WorkerCoreModule
    {
        /// Go to pos, mining the mineral cluster there if there is one.
        public static WorkerCore moveTo(WorkerCore core, Vec pos) =>
            new WorkerCore(core.Self, core.WorkerBody, core.Minerals, core.Health, core.Repulse, WorkerAI.mineImpl(pos, 0.0).Invoke(WorkerAI.config), core.ActionQueue);

        /// <summary>
        /// Only the body changes. Every WorkerCore change here rebuilds the record positionally,
        /// and Minerals and Health are both int, so swapping them still compiles.
        /// </summary>
        public static WorkerCore mapBody(FSharpFunc<GroundBody, GroundBody> f, WorkerCore core) =>
            new WorkerCore(core.Self, f.Invoke(core.WorkerBody), core.Minerals, core.Health, core.Repulse, core.WorkerState, core.ActionQueue);
    }
}
