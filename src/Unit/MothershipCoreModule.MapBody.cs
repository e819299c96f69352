/*
 * Returns a new MothershipCore with f applied to the flying body and every other field copied
 * unchanged.
 */
using Microsoft.FSharp.Core;
using FlyingBody = Telnobex.Behavior.DomainTypes.FlyingBody;

namespace Telnobex.Unit
{
    public static partial class MothershipCoreModule
    {
        public static MothershipCore mapBody(FSharpFunc<FlyingBody, FlyingBody> f, MothershipCore core) =>
            new MothershipCore(core.stateMachine, core.hitPoints, f.Invoke(core.flyingBody), core.buildingQueue, core.rallyPosition, core.workerRallyPosition, core.spinningActor, core.actionQueue);
    }
}
