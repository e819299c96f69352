/*
 * Holds the default worker configuration and the state-machine factory from the worker AI, along
 * with small function objects that let worker code pass state changes and particle output around
 * as F# callbacks. Each object captures its inputs when it is built and acts on them only when
 * invoked.
 */
namespace Adapters
{
    using Telnobex.Unit;
    using System;
    using System.Diagnostics;
    using Microsoft.FSharp.Core;
    using DST = Telnobex.Behavior.DomainTypes;
    using SM = Telnobex.Behavior.StateMachine.Detail;
    using W = Telnobex.Unit.WorkerAI;
    using GD = Telnobex.Geometry.DomainTypes;
    using static Telnobex.DomainTypes;
    using P = Telnobex.Presentation;
    using Unit = Microsoft.FSharp.Core.Unit;
    internal static class WorkerClosures
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly W.Config DefaultConfig = new W.Config();
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<W.Config, SM.Step<Unit, Telnobex.Unit.AI.Context, W.Action>> StateMachineFactory = W.CreateIdleImpl();
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int init;
        [Serializable]
        internal sealed class PosSetter : FSharpFunc<DST.GroundBody, DST.GroundBody>
        {
            public GD.Vec value;
            [DebuggerNonUserCode]
            internal PosSetter(GD.Vec value)
            {
                this.value = value;
            }
            public override DST.GroundBody Invoke(DST.GroundBody b)
            {
                // Builds a new ground body that copies all other fields of b, so only the position
                // differs and b itself is not changed here.
                return new DST.GroundBody(b.UnitRef, value, b.DestValue, b.RotationAngle, b.PathPoints, b.SpeedValue, b.RadiusValue, b.DesinkVelocityValue);
            }
        }
        [Serializable]
        internal sealed class SetCoreAction : FSharpFunc<Unit, Unit>
        {
            public Worker @this;
            public WorkerCore newCore;
            [DebuggerNonUserCode]
            internal SetCoreAction(Worker @this, WorkerCore newCore)
            {
                this.@this = @this;
                this.newCore = newCore;
            }
            [DebuggerNonUserCode]
            public override Unit Invoke(Unit unitVar0)
            {
                // The core is swapped when the function runs, not when it is built, so the caller
                // decides when the change takes effect.
                @this.core = newCore;
                return null;
            }
        }
        [Serializable]
        internal sealed class YieldParticle : FSharpFunc<P.DomainTypes.Particle.Any, Unit>
        {
            public IContext ctx;
            [DebuggerNonUserCode]
            internal YieldParticle(IContext ctx)
            {
                this.ctx = ctx;
            }
            [DebuggerNonUserCode]
            public override Unit Invoke(P.DomainTypes.Particle.Any arg00)
            {
                // Forwards each particle to the captured context; the F# unit result is returned
                // as null.
                ctx.Yield(arg00);
                return null;
            }
        }
    }
}
