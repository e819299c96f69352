/*
 * Drops dead units from a unit list, calling OnDeath on each one with the given context before it
 * is removed.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using Microsoft.FSharp.Collections;
using Adapters;
using static Telnobex.DomainTypes;

namespace Telnobex
{
    public static partial class DomainTypes {
        public static FSharpList<IUnit> removeDead(IContext ctx, FSharpList<IUnit> list) {
            // The Exists check returns a list with no dead units as it is, without grouping or
            // copying it.
            return ListModule.Exists<IUnit>(new WorldClosures.IsDeadUnit(), list)
                ? ListModule.Collect<Tuple<bool, FSharpList<IUnit>>, IUnit>(
                    new WorldClosures.DeathProcessor(ctx),
                    ListModule.GroupBy<IUnit, bool>(new WorldClosures.IsDeadUnit(), list)
                ) : list;
        }
    }
}
