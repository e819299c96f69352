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
    using Telnobex.DomainTypes;
    using P = Telnobex.Presentation;
    internal static class WorkerAIState
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly W.Config DefaultConfig = new W.Config();
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<W.Config, SM.Step<Unit, Telnobex.Unit.AI.Context, W.Action>> StateMachineFactory = new W.DelayedSequence(new W.RepulsionSequence());
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int InitCount;
        [Serializable]
        internal sealed class TranslateBody : FSharpFunc<DST.GroundBody, DST.GroundBody>
        {
            public GD.Vec value;
            [DebuggerNonUserCode]
            internal TranslateBody(GD.Vec value)
            {
                this.value = value;
            }
        }
        [Serializable]
        internal sealed class SetCoreAction : FSharpFunc<Unit, Unit>
        {
            public Worker @this;
            public WorkerCore newCore;
            [DebuggerNonUserCode]
            public override Unit Invoke(Unit unitVar0)
            {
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
                ctx.Yield(arg00);
                return null;
            }
        }
    }
}
