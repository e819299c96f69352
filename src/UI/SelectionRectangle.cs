/*
 * Tracks a left-button drag and turns it into a selection event when the button is released. A
 * left press stores the start point and emits nothing. A release maps that stored start, together
 * with the release position and modifiers, into an event and clears the start. Render draws the
 * rectangle only while a drag is in progress.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.FSharp.Core;
using static Telnobex.Common.DomainTypes;
using Telnobex.Presentation;
using static Telnobex.Presentation.DomainTypes;
using Microsoft.FSharp.Collections;
using static Telnobex.UI.DomainTypes;

namespace Telnobex.UI
{
  [Serializable]
  public class SelectionRectangle
  {
    internal FSharpOption<VecI> selectStart;

    public FSharpOption<DomainTypes.Event> Update(DomainTypes.Event @event)
    {
      switch (@event)
      {
        case DomainTypes.Event.ButtonDown evnt when evnt.Item1.IsLeft:
          {
            var m = evnt.Item3;

            selectStart = FSharpOption<VecI>.Some(m);

            return FSharpOption<DomainTypes.Event>.None;
          }

        case DomainTypes.Event.ButtonUp evnt when evnt.Item1.IsLeft:
          {
            var (mods, m) = (evnt.Item2, evnt.Item3);

            // If no press was recorded, the start is None and the release yields no event.
            var rect = OptionModule.Map(new Adapters.SelectionFunctions.SelectEventFactory(m, mods), selectStart);

            selectStart = FSharpOption<VecI>.None;

            return rect;
          }
      }

      return FSharpOption<DomainTypes.Event>.None;
    }

    public void Render(Renderer renderer, VecI mousePos)
    {
      // Nothing is drawn unless a start point is stored.
      OptionModule.Iterate(new Adapters.SelectionFunctions.SelectionSpriteDrawer(renderer, mousePos), selectStart);
    }
  }
}
