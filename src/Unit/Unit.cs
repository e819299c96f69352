/*
 * Gives per-unit helpers for display colour, tag filtering, range and hostility tests, and the
 * rule for which units the player may select. Selectability is a chain of small function objects:
 * a unit must be on the friendly team and must carry at least one selectable tag. The static
 * Bindings class creates each of these objects once, and the properties on Unit read them back
 * from there. Each object looks up its neighbour through those properties every time it is
 * invoked, so the chain is resolved at call time rather than captured when the object is built.
 */
using System;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.Operators;

using Microsoft.FSharp.Collections;
using static Telnobex.DomainTypes;
using Telnobex.Extensions;
using Set = Telnobex.Extensions.Set;
using Microsoft.FSharp.Data;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using static Telnobex.Presentation.Color;

namespace Telnobex.Unit {
    public static class Unit {
        /// <summary>
        /// Walks the F# list node by node and uses F# structural equality for each head; a node
        /// with a null tail is the empty end, so an empty list returns false.
        /// </summary>
        internal static bool ListContains<T>(T e, FSharpList<T> xs) {
            while (xs.TailOrNull != null) {
                if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(e, xs.HeadOrDefault)) {
                    return true;
                }
                xs = xs.TailOrNull;
            }
            return false;
        }
        public static Color color(DomainTypes.Selection selection, IUnit @this) {
            // A selected unit takes priority over its team colour; among the selected units, those
            // carrying the selection's active tag get the primary highlight.
            if (ListContains(@this, selection.units)) {
                if (SetModule.Contains(selection.selectionTag, @this.Tags)) {
                    return selectedPrimary;
                } else {
                    return selected;
                }
            }
            else if (@this.Team.Equals(Team.Enemy)) {
                return enemy;
            } else {
                return ally;
            }
        }
        
        public static Color teamColor(IUnit @this) {
            if (@this.Team.Equals(Team.Enemy)) {
                return enemy;
            } else {
                return ally;
            }
        }
        /// <summary>
        /// Returns an F# function value, so the filter can be passed straight to F# collection
        /// functions such as List.filter.
        /// </summary>
        public static FSharpFunc<IUnit, Boolean> hasTag(DomainTypes.Tag tag) {
            return new TagFilter(tag);
        }
        public static double spotRange {
            get { return Adapters.Bindings.SpotRangeValue; }
        }
        public static bool inRange(IUnit target, double range, IUnit @this) {
            // Measures the gap between the two units' edges rather than their centres: with
            // centres 320 apart and radii 10 and 15, the gap is 295, which is within a range of
            // 300.
            return Telnobex.Geometry.Vec.distance(target.Pos, @this.Pos) - target.Radius - @this.Radius <= range;
        }
        public static bool isEnemyOf(IUnit target, IUnit @this) {
            // Neutral on either side rules out hostility, so two Neutral units are never enemies;
            // otherwise any two different teams count as enemies.
            return (((!@this.Team.Equals(Team.Neutral)) && (!target.Team.Equals(Team.Neutral))) && (!target.Team.Equals(@this.Team)));
        }
        public static FSharpFunc<IUnit, bool> isSelectable {
            get {
                // Resolves to SelectableUnitTest, which first checks the team through
                // FriendlyUnitTest and FriendlyTeamTest and then checks the tags through
                // SelectableTagTest and SelectableTagSetTest.
                return Adapters.Bindings.SelectablePredicate;
            }
        }
        internal static Team FriendlyTeam {
            get {
                return Adapters.Bindings.FriendlyTeamValue;
            }
        }
        internal static FSharpFunc<Team, bool> IsFriendlyTeam {
            get {
                return Adapters.Bindings.FriendlyTeamPredicate;
            }
        }
        internal static FSharpFunc<IUnit, bool> IsFriendlyUnit {
            get {
                return Adapters.Bindings.FriendlyUnitPredicate;
            }
        }
        internal static FSharpFunc<FSharpSet<DomainTypes.Tag>, bool> SharesSelectableTag {
            get {
                return Adapters.Bindings.SelectableTagSetPredicate;
            }
        }
        internal static FSharpFunc<IUnit, bool> HasSelectableTag {
            get {
                return Adapters.Bindings.SelectableTagPredicate;
            }
        }
        [Serializable]
        internal class TagFilter : FSharpFunc<IUnit, Boolean> {
            public DomainTypes.Tag tag;
            [DebuggerNonUserCode()]
            internal TagFilter(DomainTypes.Tag tag) { this.tag = tag; }
            /// <summary>
            /// Reports membership of the single tag given at construction, in the unit's tag set.
            /// </summary>
            public override bool Invoke(IUnit unit) {
                return unit.Tags.Contains(tag);
            }
        }
        internal class FriendlyTeamTest : FSharpFunc<DomainTypes.Team, bool> {
            [DebuggerNonUserCode()]
            internal FriendlyTeamTest() { }
            public override bool Invoke(DomainTypes.Team y) {
                // Compares the team with FriendlyTeamValue, so changing that binding changes which
                // units count as friendly.
                return DomainTypes.Team.Equals(FriendlyTeam, y);
            }
        }
        internal class FriendlyUnitTest : FSharpFunc<IUnit, bool> {
            [DebuggerNonUserCode()]
            internal FriendlyUnitTest() { }
            public override bool Invoke(IUnit x) {
                return IsFriendlyTeam.Invoke(x.Team);
            }
        }
        internal class SelectableTagSetTest : FSharpFunc<FSharpSet<DomainTypes.Tag>, bool> {
            [DebuggerNonUserCode()]
            internal SelectableTagSetTest() { }
            public override bool Invoke(FSharpSet<DomainTypes.Tag> @this) {
                // True when the unit's tags and Tag.selectable have at least one element in
                // common; an empty tag set never matches.
                return Telnobex.Extensions.Set.hasCommonElement<DomainTypes.Tag>(Tag.selectable, @this);
            }
        }
        internal class SelectableTagTest : FSharpFunc<IUnit, bool> {
            [DebuggerNonUserCode()]
            internal SelectableTagTest() { }
            public override bool Invoke(IUnit x) {
                return SharesSelectableTag.Invoke(x.Tags);
            }
        }
        internal class SelectableUnitTest : FSharpFunc<IUnit, bool> {
            [DebuggerNonUserCode()]
            internal SelectableUnitTest() { }
            public override bool Invoke(IUnit value) {
                // The tag check runs only for friendly units; any other unit is rejected without
                // looking at its tags.
                return (IsFriendlyUnit.Invoke(value) ? HasSelectableTag.Invoke(value) : false);
            }
        }
    }
}
namespace Adapters {
    internal static class Bindings {
        /// <summary>
        /// Spot range is measured in the same units as the positions and radii that inRange
        /// compares it with.
        /// </summary>
        internal static readonly double SpotRangeValue = 300;
        internal static readonly Telnobex.DomainTypes.Team FriendlyTeamValue = Telnobex.DomainTypes.Team.Friendly;
        /// <summary>
        /// Each predicate is created once here and shared by every caller through the matching
        /// property on Unit.
        /// </summary>
        internal static readonly FSharpFunc<Telnobex.DomainTypes.Team, bool> FriendlyTeamPredicate = new Telnobex.Unit.Unit.FriendlyTeamTest();
        internal static readonly FSharpFunc<Telnobex.DomainTypes.IUnit, bool> FriendlyUnitPredicate = new Telnobex.Unit.Unit.FriendlyUnitTest();
        internal static readonly FSharpFunc<FSharpSet<Telnobex.DomainTypes.Tag>, bool> SelectableTagSetPredicate = new Telnobex.Unit.Unit.SelectableTagSetTest();
        internal static readonly FSharpFunc<Telnobex.DomainTypes.IUnit, bool> SelectableTagPredicate = new Telnobex.Unit.Unit.SelectableTagTest();
        internal static readonly FSharpFunc<Telnobex.DomainTypes.IUnit, bool> SelectablePredicate = new Telnobex.Unit.Unit.SelectableUnitTest();
    }
}
