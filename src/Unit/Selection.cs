/*
 * Tracks which tag is active in a unit selection. Tags are read from each unit, narrowed to the
 * selectable ones and merged into a set. alternate moves the active tag on within that set, and
 * set replaces the units while keeping or resetting the active tag. The function objects call each
 * other through the module values, which return shared instances from StartupCode.Unit.Selection.
 */
namespace Telnobex.Unit
{
    using static Telnobex.DomainTypes;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Telnobex.Extensions;
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Selection
    {
        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpFunc<FSharpList<IUnit>, FSharpSet<DomainTypes.Tag>> tags => StartupCode.Unit.Selection.TagsOfUnitsToSet;
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static FSharpFunc<FSharpList<IUnit>, IEnumerable<DomainTypes.Tag>> TagsOfUnits => StartupCode.Unit.Selection.CollectTagsFn;
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static FSharpFunc<IUnit, FSharpSet<DomainTypes.Tag>> TagsOfUnit => StartupCode.Unit.Selection.TagsOfUnitFn;
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static FSharpFunc<FSharpSet<DomainTypes.Tag>, FSharpSet<DomainTypes.Tag>> IntersectSelectable => StartupCode.Unit.Selection.IntersectFn;
        public static DomainTypes.Selection alternate(DomainTypes.Selection @this)
        {
            // The set holds each selectable tag of the selected units once, in the set's sorted
            // order.
            FSharpSet<DomainTypes.Tag> tags = Selection.tags.Invoke(@this.units);
            FSharpOption<DomainTypes.Tag> tag = Seq.tryFindNextOrHead<DomainTypes.Tag>(new EqualsTag(@this.selectionTag), tags);
            // If the lookup yields no tag, the current tag is kept, so the result always carries a
            // tag.
            return new DomainTypes.Selection(@this.units, OptionModule.DefaultValue<DomainTypes.Tag>(@this.selectionTag, tag));
        }
        // The units, keeping the active tag while one of them has it, else the first selectable tag they have.
        public static DomainTypes.Selection set(FSharpList<IUnit> units, DomainTypes.Selection @this)
        {
            FSharpSet<DomainTypes.Tag> tags = Selection.tags.Invoke(units);
            // With units tagged A and B and active tag B, B stays. With active tag C it becomes
            // the set's first tag. If the units have no selectable tags at all, C is kept.
            DomainTypes.Tag tag = tags.Contains(@this.selectionTag) ? @this.selectionTag : OptionModule.DefaultValue<DomainTypes.Tag>(@this.selectionTag, SeqModule.TryHead<DomainTypes.Tag>(tags));
            return new DomainTypes.Selection(units, tag);
        }
        [Serializable]
        internal sealed class IntersectWithSelectable : FSharpFunc<FSharpSet<DomainTypes.Tag>, FSharpSet<DomainTypes.Tag>>
        {
            [DebuggerNonUserCode]
            internal IntersectWithSelectable()
            {
            }
            [DebuggerNonUserCode]
            public override FSharpSet<DomainTypes.Tag> Invoke(FSharpSet<DomainTypes.Tag> set2)
            {
                // Tag.selectable is the fixed filter: a unit tag outside it never reaches any
                // selection's tag set.
                return SetModule.Intersect<DomainTypes.Tag>(Tag.selectable, set2);
            }
        }
        [Serializable]
        internal sealed class TagsOfUnitFn : FSharpFunc<IUnit, FSharpSet<DomainTypes.Tag>>
        {
            [DebuggerNonUserCode]
            internal TagsOfUnitFn()
            {
            }
            [DebuggerNonUserCode]
            public override FSharpSet<DomainTypes.Tag> Invoke(IUnit x)
            {
                return Selection.IntersectSelectable.Invoke(x.Tags);
            }
        }
        [Serializable]
        internal sealed class CollectTags : FSharpFunc<FSharpList<IUnit>, IEnumerable<DomainTypes.Tag>>
        {
            [DebuggerNonUserCode]
            internal CollectTags()
            {
            }
            [DebuggerNonUserCode]
            public override IEnumerable<DomainTypes.Tag> Invoke(FSharpList<IUnit> source)
            {
                // Concatenates the per-unit sets lazily; a tag carried by several units appears
                // once per unit here and is merged only in ToTagSet.
                return SeqModule.Collect<IUnit, FSharpSet<DomainTypes.Tag>, DomainTypes.Tag>(Selection.TagsOfUnit, source);
            }
        }
        [Serializable]
        internal sealed class ToTagSet : FSharpFunc<FSharpList<IUnit>, FSharpSet<DomainTypes.Tag>>
        {
            [DebuggerNonUserCode]
            internal ToTagSet()
            {
            }
            [DebuggerNonUserCode]
            public override FSharpSet<DomainTypes.Tag> Invoke(FSharpList<IUnit> x)
            {
                // Building the set forces the sequence and removes duplicates; an empty unit list
                // gives an empty set.
                return new FSharpSet<DomainTypes.Tag>(Selection.TagsOfUnits.Invoke(x));
            }
        }
        [Serializable]
        internal sealed class EqualsTag : FSharpFunc<DomainTypes.Tag, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public DomainTypes.Tag x;
            [DebuggerNonUserCode]
            internal EqualsTag(DomainTypes.Tag x)
            {
                this.x = x;
            }
            [DebuggerNonUserCode]
            public override bool Invoke(DomainTypes.Tag y)
            {
                // Uses F# generic equality, so tags that are equal by value match even when they
                // are different instances.
                return this.x.Equals(y, LanguagePrimitives.GenericEqualityComparer);
            }
        }
    }
}
