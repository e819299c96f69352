/*
 * Serializable F# function objects that the worker AI hands to F# code. Two predicates test a
 * context: one for arrival near a point, one for a unit being in range and unlocked. A selector
 * returns the context's own unit, and a factory turns a position into a GoTo action.
 */
using System;
using Microsoft.FSharp.Core;
using Vec = Telnobex.Geometry.DomainTypes.Vec;

namespace Telnobex.Unit
{
    static public partial class WorkerAI
    {
        // The worker is at pos.
        [Serializable]
        internal sealed class ArrivedAtPredicate : FSharpFunc<AI.Context, bool>
        {
            public Vec pos;
            internal ArrivedAtPredicate(Vec pos) { this.pos = pos; }
            /// <summary>
            /// Arrival means the worker's position lies within a fixed proximity of 50 of pos; the
            /// cast to AI.IContext is how This is reached.
            /// </summary>
            public override bool Invoke(AI.Context ctx) => Telnobex.Geometry.Vec.inProximity(pos, 50.0, ((AI.IContext)ctx).This.Pos);
        }

        // The worker has reached the resource and nobody is mining it.
        [Serializable]
        internal sealed class UnitAvailabilityPredicate : FSharpFunc<AI.Context, bool>
        {
            public DomainTypes.IUnit unit;
            internal UnitAvailabilityPredicate(DomainTypes.IUnit unit) { this.unit = unit; }
            public override bool Invoke(AI.Context ctx)
            {
                AI.IContext c = ctx;
                // Both must hold: the worker is within AI.Range for config, and World.IsLocked is
                // false. A unit another worker has locked therefore reads as unavailable.
                return Unit.inRange(unit, AI.Range<Config, Action>(config), c.This) && !c.World.IsLocked(unit);
            }
        }

        [Serializable]
        internal sealed class ContextToUnitFunc : FSharpFunc<AI.Context, DomainTypes.IUnit>
        {
            internal ContextToUnitFunc() { }
            public override DomainTypes.IUnit Invoke(AI.Context ctx) => ((AI.IContext)ctx).This;
        }

        [Serializable]
        internal sealed class GoToFactory : FSharpFunc<Vec, Action>
        {
            internal GoToFactory() { }
            public override Action Invoke(Vec pos) => Action.NewGoTo(pos);
        }
    }
}
