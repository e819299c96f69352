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

    public FSharpOption<Event> Update(Event @event)
    {
      switch (@event)
      {
        case Event.ButtonDown evnt when evnt.Item1.IsLeft:
          {
            var m = evnt.Item3;

            selectStart = FSharpOption<VecI>.Some(m);

            return FSharpOption<Event>.None;
          }

        case Event.ButtonUp evnt when evnt.Item1.IsLeft:
          {
            var (mods, m) = (evnt.Item2, evnt.Item3);

            var rect = OptionModule.Map(FuncConvert.FromFunc<VecI, Event>(start => Event.NewOnObjectRect(start, m, mods)), selectStart);

            selectStart = FSharpOption<VecI>.None;

            return rect;
          }
      }

      return FSharpOption<Event>.None;
    }

    public void Render(Renderer renderer, VecI mousePos)
    {
      OptionModule.Iterate(FuncConvert.FromAction<VecI>(start =>
        renderer.sprites.Add(new Presentation.DomainTypes.Sprite(
          SpriteTarget.NewScreen((start, mousePos - start)),
          0d,
          Color.FromNonPremultiplied(0,255,255,128),
          0.9f,
          SpriteImage.WhiteSquare))), selectStart);
    }
  }
}
