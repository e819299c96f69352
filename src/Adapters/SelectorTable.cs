/*
 * Builds, once in the static constructor, the shared function objects that turn a list of UI
 * events into one scroll amount: a per-event scroll chooser lifted to a list picker, an
 * option-to-zero default, and a picker that chains the two. ActionHandler is a closure over a
 * player, world and resolution that passes each event to HumanPlayerCoreModule.action.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Adapters {
  internal static class SelectorTable {
    internal static readonly FSharpFunc<FSharpList<Telnobex.UI.DomainTypes.Event>, int> ScrollPicker;
    internal static readonly FSharpFunc<FSharpList<Telnobex.UI.DomainTypes.Event>, FSharpOption<int>> ScrollChooser;
    internal static readonly FSharpFunc<FSharpOption<int>, int> OptionToInt;

    static SelectorTable() {
      FSharpFunc<Telnobex.UI.DomainTypes.Event, FSharpOption<int>> chooser = new Telnobex.Detail.ScrollEventChooser();
      ScrollChooser = new Telnobex.Detail.ListChooser(chooser);
      OptionToInt = new Telnobex.Detail.OptionOrZero();
      // ScrollPickerFunc reads the two fields above only when invoked, through Detail's
      // properties, so the assignment order here does not affect it.
      ScrollPicker = new Telnobex.Detail.ScrollPickerFunc();
    }

    internal sealed class ActionHandler : FSharpFunc<Telnobex.UI.DomainTypes.Event, IEnumerable<Tuple<Telnobex.DomainTypes.IUnit, Telnobex.DomainTypes.Command>>> {
      public Telnobex.HumanPlayer @this;
      public Telnobex.DomainTypes.IWorld world;
      public Telnobex.Common.DomainTypes.VecI resolution;

      public override IEnumerable<Tuple<Telnobex.DomainTypes.IUnit, Telnobex.DomainTypes.Command>> Invoke(Telnobex.UI.DomainTypes.Event @event) {
        return Telnobex.HumanPlayerCoreModule.action(world, resolution, @event, this.@this.self);
      }
    }
  }
}
