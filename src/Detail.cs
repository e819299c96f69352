/*
 * Helpers for the player's view. smartAvg groups positions into proximity clusters and returns the
 * centre of the largest, pickScroll extracts the first scroll amount from a batch of events, and
 * trySelectOneUnit and selectionUpdate turn Tab, click and drag events into selection changes. The
 * nested sealed classes are hand-written F# closures: each captures its arguments in public fields
 * and does its work in Invoke, so they can be passed to SeqModule, ListModule and OptionModule
 * functions.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Telnobex {
  public static partial class Detail {
    /// <summary>
    /// Greedy single-pass clustering: each position joins the first cluster whose running mean is
    /// within delta of it by Vec.inProximity, or it starts a new cluster with count 1. A joined
    /// cluster's mean becomes (prev * count + position) / (count + 1). Example with delta 1, if
    /// inProximity treats (0.5,0) as near (0,0) and (10,0) as far: (0,0) starts cluster A, (0.5,0)
    /// moves A to (0.25,0) with count 2, (10,0) starts B, and A's mean (0.25,0) is returned.
    /// </summary>
    public static FSharpOption<Telnobex.Geometry.DomainTypes.Vec> smartAvg(double delta, FSharpList<Telnobex.Geometry.DomainTypes.Vec> positions) {
      List<Tuple<Telnobex.Geometry.DomainTypes.Vec, double>> averages = new List<Tuple<Telnobex.Geometry.DomainTypes.Vec, double>>();
      FSharpList<Telnobex.Geometry.DomainTypes.Vec> rest = positions;
      // TailOrNull is null only on the empty list, so the loop visits every element once, and an
      // empty input leaves averages empty.
      while (rest.TailOrNull != null) {
        Telnobex.Geometry.DomainTypes.Vec position = rest.HeadOrDefault;
        // TryFindIndex returns the earliest match, so a position near two clusters joins the older
        // one, clusters never merge, and input order can change the result.
        FSharpOption<int> found = SeqModule.TryFindIndex<Tuple<Telnobex.Geometry.DomainTypes.Vec, double>>(new ProximityFilter(delta, position), averages);
        if (found == null) {
          averages.Add(new Tuple<Telnobex.Geometry.DomainTypes.Vec, double>(position, 1.0));
        }
        else {
          int index = found.Value;
          Tuple<Telnobex.Geometry.DomainTypes.Vec, double> entry = averages[index];
          double count = entry.Item2;
          Telnobex.Geometry.DomainTypes.Vec prev = entry.Item1;
          averages[index] = new Tuple<Telnobex.Geometry.DomainTypes.Vec, double>(OptionModule.GetValue<Telnobex.Geometry.DomainTypes.Vec>((prev * count + position) / (count + 1.0)), count + 1.0);
        }

        rest = rest.TailOrNull;
      }
      // The result is mapped through LargestClusterPosition only when Seq.tryNotEmpty yields a
      // value for the collected clusters.
      return OptionModule.Map<IEnumerable<Tuple<Telnobex.Geometry.DomainTypes.Vec, double>>, Telnobex.Geometry.DomainTypes.Vec>(
        new LargestClusterPosition(),
        Telnobex.Extensions.Seq.tryNotEmpty<Tuple<Telnobex.Geometry.DomainTypes.Vec, double>>(averages)
      );
    }

    // The cluster holding the most positions.
    internal static Tuple<Telnobex.Geometry.DomainTypes.Vec, double> largestCluster(IEnumerable<Tuple<Telnobex.Geometry.DomainTypes.Vec, double>> clusters) {
      // Compares by the count in Item2. F# MaxBy keeps the first of equal maxima, so ties go to
      // the cluster created earliest, and it throws on an empty sequence.
      return SeqModule.MaxBy<Tuple<Telnobex.Geometry.DomainTypes.Vec, double>, double>(FSharpFunc<Tuple<Telnobex.Geometry.DomainTypes.Vec, double>, double>.FromConverter(x => x.Item2), clusters);
    }

    /// <summary>
    /// Yields the amount of the first ButtonDown Scroll event in the list, or 0 when there is none.
    /// For [Key press, Scroll 3, Scroll -1] it returns 3 and ignores the later scroll.
    /// </summary>
    public static FSharpFunc<FSharpList<Telnobex.UI.DomainTypes.Event>, int> pickScroll {
      get { return Adapters.SelectorTable.ScrollPicker; }
    }

    internal static FSharpFunc<FSharpList<Telnobex.UI.DomainTypes.Event>, FSharpOption<int>> TryFindScroll {
      get { return Adapters.SelectorTable.ScrollChooser; }
    }

    internal static FSharpFunc<FSharpOption<int>, int> ScrollOrZero {
      get { return Adapters.SelectorTable.OptionToInt; }
    }

    /// <summary>
    /// Keeps the units whose position lies within their own Radius of pos. Without exactly one
    /// previous selection, the first such unit is returned, or none if there are no hits.
    /// </summary>
    public static FSharpOption<Telnobex.DomainTypes.IUnit> trySelectOneUnit(Telnobex.Geometry.DomainTypes.Vec pos, FSharpList<Telnobex.DomainTypes.IUnit> oldSelected, FSharpList<Telnobex.DomainTypes.IUnit> units) {
      FSharpList<Telnobex.DomainTypes.IUnit> xs = ListModule.Filter<Telnobex.DomainTypes.IUnit>(new UnitNearPosition(pos), units);
      // True only for a one-element list: the tail exists and has no tail of its own. The hits and
      // that previous unit then go to Seq.tryFindNextOrHead with an equality test on the previous
      // unit.
      if (oldSelected.TailOrNull != null && oldSelected.TailOrNull.TailOrNull == null) {
        Telnobex.DomainTypes.IUnit previous = oldSelected.HeadOrDefault;
        return Telnobex.Extensions.Seq.tryFindNextOrHead<Telnobex.DomainTypes.IUnit>(new UnitEquals(previous), xs);
      }

      return ListModule.TryHead<Telnobex.DomainTypes.IUnit>(xs);
    }

    /// <summary>
    /// The viewport arrives as two corners and is packed into a tuple for SelectInArea. Only a Tab
    /// key press (alternate) and a Select event (area selection) change the selection. Every other
    /// event, including other keys, returns it unchanged.
    /// </summary>
    public static Telnobex.DomainTypes.Selection selectionUpdate(FSharpFunc<Telnobex.Common.DomainTypes.VecI, Telnobex.Geometry.DomainTypes.Vec> screenToWorld, Telnobex.Geometry.DomainTypes.Vec viewport_0, Telnobex.Geometry.DomainTypes.Vec viewport_1, Telnobex.DomainTypes.IWorld world, Telnobex.UI.DomainTypes.Event @event, Telnobex.DomainTypes.Selection @this) {
      Tuple<Telnobex.Geometry.DomainTypes.Vec, Telnobex.Geometry.DomainTypes.Vec> viewport = new Tuple<Telnobex.Geometry.DomainTypes.Vec, Telnobex.Geometry.DomainTypes.Vec>(viewport_0, viewport_1);
      if (@event.Tag == Telnobex.UI.DomainTypes.Event.Tags.ButtonDown) {
        Telnobex.UI.DomainTypes.ButtonPress item1 = ((Telnobex.UI.DomainTypes.Event.ButtonDown)@event).item1;
        if (item1.Tag == Telnobex.UI.DomainTypes.ButtonPress.Tags.Key && ((Telnobex.UI.DomainTypes.ButtonPress.Key)item1).item == Microsoft.Xna.Framework.Input.Keys.Tab) {
          return Telnobex.Unit.Selection.alternate(@this);
        }
      }
      else if (@event.Tag == Telnobex.UI.DomainTypes.Event.Tags.Select) {
        Telnobex.UI.DomainTypes.Event.Select select = (Telnobex.UI.DomainTypes.Event.Select)@event;
        FSharpSet<Telnobex.UI.DomainTypes.ButtonModifier> modifiers = select.item1;
        Tuple<Telnobex.Common.DomainTypes.VecI, Telnobex.Common.DomainTypes.VecI> area = select.item2;
        // F# represents the unit value as null, so null fills the final unit parameter.
        return SelectInArea(screenToWorld, viewport, world, @this, modifiers, area, null);
      }

      return @this;
    }

    /// <summary>
    /// Predicate on a (mean, count) cluster: true when the cluster mean lies within delta of the
    /// captured position.
    /// </summary>
    internal sealed class ProximityFilter : FSharpFunc<Tuple<Telnobex.Geometry.DomainTypes.Vec, double>, bool> {
      public double delta;
      public Telnobex.Geometry.DomainTypes.Vec position;

      internal ProximityFilter(double delta, Telnobex.Geometry.DomainTypes.Vec position) {
        this.delta = delta;
        this.position = position;
      }

      public override bool Invoke(Tuple<Telnobex.Geometry.DomainTypes.Vec, double> x) {
        return Telnobex.Geometry.Vec.inProximity(position, delta, x.Item1);
      }
    }

    internal sealed class LargestClusterPosition : FSharpFunc<IEnumerable<Tuple<Telnobex.Geometry.DomainTypes.Vec, double>>, Telnobex.Geometry.DomainTypes.Vec> {
      internal LargestClusterPosition() {
      }

      public override Telnobex.Geometry.DomainTypes.Vec Invoke(IEnumerable<Tuple<Telnobex.Geometry.DomainTypes.Vec, double>> x) {
        return Detail.largestCluster(x).Item1;
      }
    }

    /// <summary>
    /// Returns Some amount only for a ButtonDown carrying a Scroll press. Every other event gives
    /// None, which is represented as null.
    /// </summary>
    internal sealed class ScrollEventChooser : FSharpFunc<Telnobex.UI.DomainTypes.Event, FSharpOption<int>> {
      internal ScrollEventChooser() {
      }

      public override FSharpOption<int> Invoke(Telnobex.UI.DomainTypes.Event @event) {
        if (@event.Tag == Telnobex.UI.DomainTypes.Event.Tags.ButtonDown) {
          Telnobex.UI.DomainTypes.ButtonPress item = ((Telnobex.UI.DomainTypes.Event.ButtonDown)@event).item1;
          if (item.Tag == Telnobex.UI.DomainTypes.ButtonPress.Tags.Scroll) {
            int scroll = ((Telnobex.UI.DomainTypes.ButtonPress.Scroll)item).item;
            return FSharpOption<int>.Some(scroll);
          }
          else {
            return null;
          }
        }
        else {
          return null;
        }
      }
    }

    /// <summary>
    /// TryPick applies the chooser in list order and stops at the first Some, so later events are
    /// never examined.
    /// </summary>
    internal sealed class ListChooser : FSharpFunc<FSharpList<Telnobex.UI.DomainTypes.Event>, FSharpOption<int>> {
      public FSharpFunc<Telnobex.UI.DomainTypes.Event, FSharpOption<int>> chooser;

      internal ListChooser(FSharpFunc<Telnobex.UI.DomainTypes.Event, FSharpOption<int>> chooser) {
        this.chooser = chooser;
      }

      public override FSharpOption<int> Invoke(FSharpList<Telnobex.UI.DomainTypes.Event> list) {
        return ListModule.TryPick<Telnobex.UI.DomainTypes.Event, int>(chooser, list);
      }
    }

    /// <summary>
    /// None and a real scroll of 0 both come out as 0, so callers cannot tell them apart.
    /// </summary>
    internal sealed class OptionOrZero : FSharpFunc<FSharpOption<int>, int> {
      internal OptionOrZero() {
      }

      public override int Invoke(FSharpOption<int> option) {
        return OptionModule.DefaultValue<int>(0, option);
      }
    }

    /// <summary>
    /// Reads the chooser and the default through Detail's properties, which return SelectorTable's
    /// static fields. Touching those fields runs SelectorTable's static constructor first, so they
    /// are set by the time Invoke uses them.
    /// </summary>
    internal sealed class ScrollPickerFunc : FSharpFunc<FSharpList<Telnobex.UI.DomainTypes.Event>, int> {
      internal ScrollPickerFunc() {
      }

      public override int Invoke(FSharpList<Telnobex.UI.DomainTypes.Event> x) {
        return Detail.ScrollOrZero.Invoke(Detail.TryFindScroll.Invoke(x));
      }
    }

    /// <summary>
    /// The radius used is each unit's own, so larger units can be picked from farther away.
    /// </summary>
    internal sealed class UnitNearPosition : FSharpFunc<Telnobex.DomainTypes.IUnit, bool> {
      public Telnobex.Geometry.DomainTypes.Vec pos;

      internal UnitNearPosition(Telnobex.Geometry.DomainTypes.Vec pos) {
        this.pos = pos;
      }

      public override bool Invoke(Telnobex.DomainTypes.IUnit unit) {
        Telnobex.Geometry.DomainTypes.Vec unitPos = unit.Pos;
        return Telnobex.Geometry.Vec.inProximity(pos, unit.Radius, unitPos);
      }
    }

    /// <summary>
    /// Uses F# generic equality, which defers to the units' Equals rather than plain reference
    /// comparison.
    /// </summary>
    internal sealed class UnitEquals : FSharpFunc<Telnobex.DomainTypes.IUnit, bool> {
      public Telnobex.DomainTypes.IUnit unit;

      internal UnitEquals(Telnobex.DomainTypes.IUnit unit) {
        this.unit = unit;
      }

      public override bool Invoke(Telnobex.DomainTypes.IUnit y) {
        return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Telnobex.DomainTypes.IUnit>(unit, y);
      }
    }

    /// <summary>
    /// Start and End are the two world-space drag corners, in the order they were given.
    /// </summary>
    internal sealed class RectContains : FSharpFunc<Telnobex.Geometry.DomainTypes.Vec, bool> {
      public Telnobex.Geometry.DomainTypes.Vec Start;
      public Telnobex.Geometry.DomainTypes.Vec End;

      internal RectContains(Telnobex.Geometry.DomainTypes.Vec start, Telnobex.Geometry.DomainTypes.Vec end) {
        Start = start;
        End = end;
      }

      public override bool Invoke(Telnobex.Geometry.DomainTypes.Vec pos) {
        return Telnobex.Geometry.Vec.inRect(Start, End, pos);
      }
    }

    /// <summary>
    /// Adapts a position predicate to units by testing each unit's Pos.
    /// </summary>
    internal sealed class UnitPositionMatch : FSharpFunc<Telnobex.DomainTypes.IUnit, bool> {
      public FSharpFunc<Telnobex.Geometry.DomainTypes.Vec, bool> func2;

      internal UnitPositionMatch(FSharpFunc<Telnobex.Geometry.DomainTypes.Vec, bool> func2) {
        this.func2 = func2;
      }

      public override bool Invoke(Telnobex.DomainTypes.IUnit x) {
        return func2.Invoke(x.Pos);
      }
    }

    /// <summary>
    /// Repeats the selectable test because the viewport query in SelectInArea is not pre-filtered,
    /// then requires exact runtime type equality.
    /// </summary>
    internal sealed class SameUnitType : FSharpFunc<Telnobex.DomainTypes.IUnit, bool> {
      public System.Type unitType;

      internal SameUnitType(System.Type unitType) {
        this.unitType = unitType;
      }

      public override bool Invoke(Telnobex.DomainTypes.IUnit unit) {
        if (Telnobex.Unit.Unit.isSelectable.Invoke(unit)) {
          return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<System.Type>(unit.GetType(), unitType);
        }
        return false;
      }
    }
  }
}
