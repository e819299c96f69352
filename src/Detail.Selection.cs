/*
 * Turns a drag rectangle given in screen coordinates into a new unit selection. Both corners are
 * mapped to world space, selectable units are gathered from the world inside that rectangle, and
 * each is kept only if its own position passes Vec.inRect. A non-empty result becomes the
 * selection. Otherwise the first corner is treated as a click point and trySelectOneUnit picks at
 * most one unit, which Ctrl widens to every selectable unit of the same runtime type in the
 * viewport.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Telnobex {
  public static partial class Detail {
    internal static DomainTypes.Selection SelectInArea(FSharpFunc<Telnobex.Common.DomainTypes.VecI, Telnobex.Geometry.DomainTypes.Vec> screenToWorld, Tuple<Telnobex.Geometry.DomainTypes.Vec, Telnobex.Geometry.DomainTypes.Vec> viewport, DomainTypes.IWorld world, DomainTypes.Selection @this, FSharpSet<Telnobex.UI.DomainTypes.ButtonModifier> modifiers, Tuple<Telnobex.Common.DomainTypes.VecI, Telnobex.Common.DomainTypes.VecI> area, Microsoft.FSharp.Core.Unit unitVar) {
      Tuple<Telnobex.Geometry.DomainTypes.Vec, Telnobex.Geometry.DomainTypes.Vec> relativeArea;
              Telnobex.Common.DomainTypes.VecI item1 = area.Item1;
              Telnobex.Common.DomainTypes.VecI item2 = area.Item2;
              relativeArea =
                new Tuple<Telnobex.Geometry.DomainTypes.Vec, Telnobex.Geometry.DomainTypes.Vec>(
                  screenToWorld.Invoke(item1),
                  screenToWorld.Invoke(item2)
                );

              FSharpFunc<DomainTypes.IUnit, bool> isSelectable = Telnobex.Unit.Unit.isSelectable;

              FSharpList<DomainTypes.IUnit> candidates =
                SeqModule.ToList<DomainTypes.IUnit>(
                  SeqModule.Filter<DomainTypes.IUnit>(
                    isSelectable,
                    world.FindInRect(relativeArea)
                  )
                );
              FSharpFunc<Telnobex.Geometry.DomainTypes.Vec, bool> inArea =
                new RectContains(
                  relativeArea.Item1,
                  relativeArea.Item2
                );

              FSharpList<DomainTypes.IUnit> selected =
                ListModule.Filter<DomainTypes.IUnit>(
                  new UnitPositionMatch(inArea),
                  candidates
                );
              // TailOrNull is null only for the empty F# list, so this branch runs when at least
              // one unit lies inside the rectangle.
              if (selected.TailOrNull != null) {
                return Telnobex.Unit.Selection.@set(selected, @this);
              } else {
                FSharpOption<DomainTypes.IUnit> picked =
                  trySelectOneUnit(relativeArea.Item1, @this.units, candidates);

                // Nothing is under the click, so the selection is rebuilt from its current units
                // rather than cleared.
                if (picked == null) {
                  return Telnobex.Unit.Selection.@set(@this.units, @this);
                }
                else {
                  DomainTypes.IUnit first = picked.Value;
                  FSharpList<DomainTypes.IUnit> units;
                  // Ctrl matches by exact runtime type, so an instance of a subclass of the
                  // clicked unit's class is not included, and SameUnitType also drops units that
                  // are not selectable.
                  if (modifiers.Contains(Telnobex.UI.DomainTypes.ButtonModifier.Ctrl)) {
                    System.Type t = first.GetType();
                    units =
                      SeqModule.ToList<DomainTypes.IUnit>(
                        SeqModule.Filter<DomainTypes.IUnit>(
                          new SameUnitType(t),
                          world.FindInRect(viewport)
                        )
                      );
                  }
                  else {
                    units = FSharpList<DomainTypes.IUnit>.Cons(first, FSharpList<DomainTypes.IUnit>.Empty);
                  }
                  return Telnobex.Unit.Selection.@set(units, @this);
                }
              }
    }
  }
}
