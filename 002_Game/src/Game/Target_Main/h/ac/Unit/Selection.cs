namespace h.ac.Unit
{
    using static Telnobex.DomainTypes;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using System.Collections.Generic;
    using System.Diagnostics;
    using UnitSelection = Telnobex.Unit.Selection;
    static class Selection
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<FSharpList<IUnit>, FSharpSet<Tag>> TagsOfUnitsToSet = new UnitSelection.ToTagSet();
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<FSharpList<IUnit>, IEnumerable<Tag>> CollectTagsFn = new UnitSelection.CollectTags();
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<IUnit, FSharpSet<Tag>> TagsOfUnitFn = new UnitSelection.TagsOfUnitFn();
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<FSharpSet<Tag>, FSharpSet<Tag>> IntersectFn = new UnitSelection.IntersectWithSelectable();
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int InitCount;
    }
}
