/*
 * Creates the function objects behind the Telnobex.Unit.Selection values once, when the class
 * initializes, so every read of those properties returns the same shared instance.
 */
namespace StartupCode.Unit
{
    using static Telnobex.DomainTypes;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using System.Collections.Generic;
    using System.Diagnostics;
    using UnitSelection = Telnobex.Unit.Selection;
    static class Selection
    {
        /// <summary>
        /// Maps a unit list to the set of their selectable tags, with duplicates removed.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<FSharpList<IUnit>, FSharpSet<Telnobex.DomainTypes.Tag>> TagsOfUnitsToSet = new UnitSelection.ToTagSet();
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<FSharpList<IUnit>, IEnumerable<Telnobex.DomainTypes.Tag>> CollectTagsFn = new UnitSelection.CollectTags();
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<IUnit, FSharpSet<Telnobex.DomainTypes.Tag>> TagsOfUnitFn = new UnitSelection.TagsOfUnitFn();
        /// <summary>
        /// Keeps only the tags that are also in Tag.selectable.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<FSharpSet<Telnobex.DomainTypes.Tag>, FSharpSet<Telnobex.DomainTypes.Tag>> IntersectFn = new UnitSelection.IntersectWithSelectable();
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int init;
    }
}
