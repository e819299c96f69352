/*
 * Turns raw mouse and keyboard polling into domain events by comparing each frame's state with the
 * previous one. The constructor records an initial snapshot, so the first Update reports only
 * changes since construction. Render draws a small cursor marker when logging is enabled.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using static Telnobex.Common.DomainTypes;
using Telnobex.Presentation;
using static Telnobex.Presentation.DomainTypes;
using Color = Microsoft.Xna.Framework.Color;

namespace Telnobex.UI
{
  [Serializable]
  public class InputProcessor
  {
    internal MouseState mouseState;
    internal KeyboardState keyboardState;

    public InputProcessor()
    {
      mouseState = Mouse.GetState();
      keyboardState = Keyboard.GetState();
    }

    public Microsoft.FSharp.Collections.FSharpList<DomainTypes.Event> Update()
    {
      MouseState mouse = Mouse.GetState();
      KeyboardState keyboard = Keyboard.GetState();
      // Events must be computed before the stored states are overwritten, or no change would ever
      // be seen.
      var events = Event.fromStateChange(mouseState, keyboardState, mouse, keyboard);
      mouseState = mouse;
      keyboardState = keyboard;
      return events;
    }

    public void Render(Renderer renderer, Settings settings)
    {
      var mousePos = new VecI(mouseState.X, mouseState.Y);

      if (settings.logging)
      {
        // Appends straight to the renderer's sprite list, placing a 10 by 10 square at the mouse
        // position from the last Update.
        renderer.sprites.Add(new Presentation.DomainTypes.Sprite(
                  SpriteTarget.NewScreen((mousePos, new VecI(10, 10))),
                  0d,
                  Color.NavajoWhite,
                  0.9F,
                  SpriteImage.WhiteSquare
              ));
      }
    }
  }
}
