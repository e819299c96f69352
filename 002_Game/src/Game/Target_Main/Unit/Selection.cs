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
        public static FSharpFunc<FSharpList<IUnit>, FSharpSet<Tag>> tags => h.ac.Unit.Selection.TagsOfUnitsToSet;
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static FSharpFunc<FSharpList<IUnit>, IEnumerable<Tag>> TagsOfUnits => h.ac.Unit.Selection.CollectTagsFn;
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static FSharpFunc<IUnit, FSharpSet<Tag>> TagsOfUnit => h.ac.Unit.Selection.TagsOfUnitFn;
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static FSharpFunc<FSharpSet<Tag>, FSharpSet<Tag>> IntersectSelectable => h.ac.Unit.Selection.IntersectFn;
        public static DomainTypes.Selection alternate(DomainTypes.Selection @this)
        {
            FSharpOption<Tag> tag;
            FSharpSet<Tag> tags = Selection.tags.Invoke(@this.units);
            Tag y = @this.selectionTag;
            tag = Seq.tryFindNextOrHead<Tag>(new EqualsTag(y), tags);
            return new DomainTypes.Selection(@this.units, OptionModule.DefaultValue<Tag>(@this.selectionTag, tag));
        }
        [Serializable]
        internal sealed class IntersectWithSelectable : FSharpFunc<FSharpSet<Tag>, FSharpSet<Tag>>
        {
            [DebuggerNonUserCode]
            internal IntersectWithSelectable()
            {
            }
            [DebuggerNonUserCode]
            public override FSharpSet<Tag> Invoke(FSharpSet<Tag> set2)
            {
                return SetModule.Intersect<Tag>(Tag.selectable, set2);
            }
        }
        [Serializable]
        internal sealed class TagsOfUnitFn : FSharpFunc<IUnit, FSharpSet<Tag>>
        {
            [DebuggerNonUserCode]
            internal TagsOfUnitFn()
            {
            }
            [DebuggerNonUserCode]
            public override FSharpSet<Tag> Invoke(IUnit x)
            {
                return Selection.IntersectSelectable.Invoke(x.Tags);
            }
        }
        [Serializable]
        internal sealed class CollectTags : FSharpFunc<FSharpList<IUnit>, IEnumerable<Tag>>
        {
            [DebuggerNonUserCode]
            internal CollectTags()
            {
            }
            [DebuggerNonUserCode]
            public override IEnumerable<Tag> Invoke(FSharpList<IUnit> source)
            {
                return SeqModule.Collect<IUnit, FSharpSet<Tag>, Tag>(Selection.TagsOfUnit, source);
            }
        }
        [Serializable]
        internal sealed class ToTagSet : FSharpFunc<FSharpList<IUnit>, FSharpSet<Tag>>
        {
            [DebuggerNonUserCode]
            internal ToTagSet()
            {
            }
            [DebuggerNonUserCode]
            public override FSharpSet<Tag> Invoke(FSharpList<IUnit> x)
            {
                return new FSharpSet<Tag>(Selection.TagsOfUnits.Invoke(x));
            }
        }
        [Serializable]
        internal sealed class EqualsTag : FSharpFunc<Tag, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Tag x;
            [DebuggerNonUserCode]
            internal EqualsTag(Tag x)
            {
                this.x = x;
            }
            [DebuggerNonUserCode]
            public override bool Invoke(Tag y)
            {
                return this.x.Equals(y, LanguagePrimitives.GenericEqualityComparer);
            }
        }
    }
}
