using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using GroundBody = Telnobex.Behavior.DomainTypes.GroundBody;
using Vec = Telnobex.Geometry.DomainTypes.Vec;

namespace Telnobex.Unit
{
    /// The worker's state. AssignedCrystal is the worker itself (the unit the AI runs for);
    /// Warp holds the minerals it carries (set by Worker.Store).
    public sealed record WorkerCore(
        DomainTypes.IUnit AssignedCrystal,
        GroundBody WorkerBody,
        int Warp,
        int Health,
        bool Repulse,
        Telnobex.Behavior.StateMachine.Detail.Step<Microsoft.FSharp.Core.Unit, AI.Context, WorkerAI.Action> WorkerState,
        FSharpList<DomainTypes.Action> ActionQueue);

    public static partial class WorkerCoreModule
    {
        /// Go to pos, mining the mineral cluster there if there is one.
        public static WorkerCore moveTo(WorkerCore core, Vec pos) =>
            new WorkerCore(core.AssignedCrystal, core.WorkerBody, core.Warp, core.Health, core.Repulse, WorkerAI.mineImpl(pos, 0.0).Invoke(WorkerAI.config), core.ActionQueue);

        public static WorkerCore mapBody(FSharpFunc<GroundBody, GroundBody> f, WorkerCore core) =>
            new WorkerCore(core.AssignedCrystal, f.Invoke(core.WorkerBody), core.Warp, core.Health, core.Repulse, core.WorkerState, core.ActionQueue);
    }
}
