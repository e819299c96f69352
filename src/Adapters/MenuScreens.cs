/*
 * Holds the level table, the prebuilt menu element lists and a set of small classes that subclass
 * F# function types, so game code written in F# can call into C# logic. Most of the function
 * classes keep a reference to the running Telnobex.Game in a public field and read or replace its
 * ui, paused, aiming, world and renderer state when invoked. Window resize handling is split into
 * three steps: a factory turns a curried callback into a .NET delegate, one object subscribes that
 * delegate to ClientSizeChanged, and another unsubscribes it. Button clicks, UI events and world
 * win or loss effects are each routed through their own function object.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Xna.Framework.Input;
using Telnobex;
using static Telnobex.Common.DomainTypes;
using static Telnobex.Presentation.DomainTypes;
using static Telnobex.UI.DomainTypes;
using Unit = Microsoft.FSharp.Core.Unit;

namespace Adapters
{
  internal static class MenuScreens
  {
    /// <summary>
    /// Maps each level name to a curried factory that takes a resource manager and then a random
    /// source and returns a World. Map.ofSeq adds the pairs in order, so a repeated key would keep
    /// only its last factory.
    /// </summary>
    internal static readonly FSharpMap<string, FSharpFunc<IResourceManager, FSharpFunc<IRandom, World>>> Levels
      = MapModule.OfSeq(ListModule.OfArray(new[]
      {
        Tuple.Create("test-corner", (FSharpFunc<IResourceManager, FSharpFunc<IRandom, World>>)new Telnobex.Internal.TestCornerWorldFactory()),
        Tuple.Create("square-cave", (FSharpFunc<IResourceManager, FSharpFunc<IRandom, World>>)new Telnobex.Internal.GeneratedWorldFactory()),
        Tuple.Create("line-of-fire", (FSharpFunc<IResourceManager, FSharpFunc<IRandom, World>>)new Telnobex.Internal.EmptyMarineWorldFactory()),
        Tuple.Create("line-of-wraith", (FSharpFunc<IResourceManager, FSharpFunc<IRandom, World>>)new Telnobex.Internal.EmptyWraithWorldFactory())
      }));

    /// <summary>
    /// Composes a list mapper with a per-button element mapper, turning (label, action) pairs into
    /// clickable elements.
    /// </summary>
    internal static readonly FSharpFunc<FSharpList<Tuple<string, GlobalActions>>, FSharpList<Element<GlobalActions>>> ButtonListBuilder
      = new Telnobex.Menu.ButtonListMapper(new Telnobex.Menu.ButtonElementMapper());

    /// <summary>
    /// The nested Cons calls put the title first, the subtitle second and the generated buttons
    /// after them. Quit does not carry Exit directly; Exit is wrapped in a Confirm action together
    /// with its prompt text.
    /// </summary>
    internal static readonly FSharpList<Element<GlobalActions>> VictoryElements
      = FSharpList<Element<GlobalActions>>.Cons(
        new Element<GlobalActions>(new VecI(335, 20), new VecI(40, 168), 0.95f, ElementContent<GlobalActions>.NewText(3f, "Victory!")),
        FSharpList<Element<GlobalActions>>.Cons(
          new Element<GlobalActions>(new VecI(290, 100), new VecI(40, 168), 0.95f, ElementContent<GlobalActions>.NewText(2f, "Thanks for playing!")),
          Telnobex.Menu.buttonList.Invoke(ListModule.OfArray(new[]
          {
            Tuple.Create("Again", GlobalActions.Reset),
            Tuple.Create("Quit", GlobalActions.NewConfirm(GlobalActions.Exit, "Quit the game?"))
          }))));

    /// <summary>
    /// Same layout as the victory screen, but without the subtitle line.
    /// </summary>
    internal static readonly FSharpList<Element<GlobalActions>> DefeatElements
      = FSharpList<Element<GlobalActions>>.Cons(
        new Element<GlobalActions>(new VecI(340, 100), new VecI(40, 168), 0.95f, ElementContent<GlobalActions>.NewText(3f, "Defeat")),
        Telnobex.Menu.buttonList.Invoke(ListModule.OfArray(new[]
        {
          Tuple.Create("Again", GlobalActions.Reset),
          Tuple.Create("Quit", GlobalActions.NewConfirm(GlobalActions.Exit, "Quit the game?"))
        })));

    /// <summary>
    /// string.Format fills {0} to {3} in order, so the Q line reads "Build Marine, Siege" and the R
    /// line reads "Build Wraith". The indentation and newlines inside the literal are part of the
    /// displayed text. The "&gt;" button starts at x 560, which leaves a 10 pixel gap after the
    /// Back button (250 + 300 = 550).
    /// </summary>
    internal static readonly FSharpList<Element<GlobalActions>> UnitSelectionHelpElements
      = ListModule.OfArray(new[]
      {
        new Element<GlobalActions>(new VecI(50, 50), new VecI(700, 400), 0.96f, ElementContent<GlobalActions>.NewText(1f, string.Format(
          "\n                    Unit Selection\n\n                    LMB - Select\n                    RMB - Move\n                    Ctrl + RMB - (Mothership) Rally Point / worker rally point (if on minerals)\n                    1, 2, 3, ... - Select a control group\n                    Ctrl + 1, 2, 3... - Create a control group\n                    Shift + 1, 2, 3... - Add to a control group\n                    Alt + 1, 2, 3... - Create control group, remove from other control groups\n\n                    Abilities\n\n                    Q - Ability 1 (Build {0}, Siege)\n                    W - Ability 2 (Build {1})\n                    E - Ability 3 (Build {2})\n                    R - Ability 4 (Build {3})\n                    A - Attack Move\n                    S - Stop\n                    Shift + <ability key> - queue an action\n                    Y - Set rally point\n                    U - Set worker rally point\n                    ESC - Cancel production\n                ",
          "Marine", "Worker", "Tank", "Wraith"))),
        new Element<GlobalActions>(new VecI(250, 500), new VecI(300, 50), 0.95f, ElementContent<GlobalActions>.NewButton("Back", Telnobex.Presentation.Color.wall, new Telnobex.Menu.OpenOptionsAction())),
        new Element<GlobalActions>(new VecI(560, 500), new VecI(50, 50), 0.95f, ElementContent<GlobalActions>.NewButton(">", Telnobex.Presentation.Color.wall, new Telnobex.Menu.ControlsPageAction()))
      });

    /// <summary>
    /// The "&lt;" button spans x 190 to 240, which leaves a 10 pixel gap before Back at x 250,
    /// mirroring the "&gt;" button on the unit selection page.
    /// </summary>
    internal static readonly FSharpList<Element<GlobalActions>> GeneralHelpElements
      = ListModule.OfArray(new[]
      {
        new Element<GlobalActions>(new VecI(50, 50), new VecI(700, 400), 0.96f, ElementContent<GlobalActions>.NewText(1f,
          "\n                    General\n\n                    Mouse to the edge of the screen - move camera\n                    F10 - Pause Menu\n                    F12 - Toggle Debug Mode\n                    Alt + Enter - toggle full screen\n                ")),
        new Element<GlobalActions>(new VecI(250, 500), new VecI(300, 50), 0.95f, ElementContent<GlobalActions>.NewButton("Back", Telnobex.Presentation.Color.wall, new Telnobex.Menu.ReturnToOptionsAction())),
        new Element<GlobalActions>(new VecI(190, 500), new VecI(50, 50), 0.95f, ElementContent<GlobalActions>.NewButton("<", Telnobex.Presentation.Color.wall, new Telnobex.Menu.ControlsAction()))
      });

    /// <summary>
    /// Append places the Escape key hook after the Controls and Back buttons. The hook triggers a
    /// PauseAction.
    /// </summary>
    internal static readonly FSharpList<Element<GlobalActions>> OptionsMenuElements
      = ListModule.Append(
        Telnobex.Menu.buttonList.Invoke(ListModule.OfArray(new[]
        {
          Tuple.Create("Controls", GlobalActions.ControlsMenu),
          Tuple.Create("Back", GlobalActions.Pause)
        })),
        FSharpList<Element<GlobalActions>>.Cons(
          Telnobex.Menu.hook<GlobalActions>(Keys.Escape, new Telnobex.Menu.PauseAction()),
          FSharpList<Element<GlobalActions>>.Empty));

    internal static int init;

    /// <summary>
    /// Wraps parseConsoleCommand as an F# function; a line becomes either Ok with an action or
    /// Error with a message string.
    /// </summary>
    internal sealed class ConsoleCommandParser : FSharpFunc<string, FSharpResult<GlobalActions, string>>
    {
      internal ConsoleCommandParser()
      {
      }

      public override FSharpResult<GlobalActions, string> Invoke(string line)
      {
        return Telnobex.Internal.parseConsoleCommand(line);
      }
    }

    /// <summary>
    /// Adds the given delegate to the window's ClientSizeChanged event. Returning null is how F#
    /// unit is represented from C#.
    /// </summary>
    internal sealed class WindowResizeSubscriber : FSharpFunc<EventHandler<EventArgs>, Unit>
    {
      public Microsoft.Xna.Framework.GameWindow eventTarget;

      internal WindowResizeSubscriber(Microsoft.Xna.Framework.GameWindow eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(EventHandler<EventArgs> eventDelegate)
      {
        eventTarget.ClientSizeChanged += eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Removal only works with the same delegate instance that was subscribed; a different delegate
    /// leaves the existing handler attached.
    /// </summary>
    internal sealed class WindowResizeUnsubscriber : FSharpFunc<EventHandler<EventArgs>, Unit>
    {
      public Microsoft.Xna.Framework.GameWindow eventTarget;

      internal WindowResizeUnsubscriber(Microsoft.Xna.Framework.GameWindow eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(EventHandler<EventArgs> eventDelegate)
      {
        eventTarget.ClientSizeChanged -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Adapts a curried F# callback (sender, then args) to the two-argument .NET event handler
    /// signature.
    /// </summary>
    internal sealed class EventCallbackWrapper
    {
      public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

      public EventCallbackWrapper(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
      {
        this.callback = callback;
      }

      internal void Invoke(object sender, EventArgs args)
      {
        // InvokeFast supplies both arguments in one call and the unit result is discarded.
        FSharpFunc<object, EventArgs>.InvokeFast(callback, sender, args);
      }
    }

    /// <summary>
    /// Every call creates a new wrapper object, so two delegates built from the same callback have
    /// different targets and are not equal. Unsubscribing therefore requires the exact delegate
    /// this returned.
    /// </summary>
    internal sealed class EventHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler<EventArgs>>
    {
      internal EventHandlerFactory()
      {
      }

      public override EventHandler<EventArgs> Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
      {
        return new EventHandler<EventArgs>(new EventCallbackWrapper(callback).Invoke);
      }
    }

    internal sealed class ClientSizeSyncHandler : FSharpFunc<EventArgs, Unit>
    {
      public Telnobex.Game @this;

      public override Unit Invoke(EventArgs args)
      {
        // setResolution runs only when the preferred back buffer width or height differs from the
        // window's client bounds. A resize event that leaves the size unchanged does nothing.
        if (@this.GraphicsManager.PreferredBackBufferWidth != @this.game.Window.ClientBounds.Width
          || @this.GraphicsManager.PreferredBackBufferHeight != @this.game.Window.ClientBounds.Height)
        {
          @this.setResolution(Telnobex.Internal.clientSize(@this.game));
        }
        return null;
      }
    }

    internal sealed class CameraRelativeAction : FSharpFunc<Telnobex.Geometry.DomainTypes.Vec, GlobalActions>
    {
      internal CameraRelativeAction()
      {
      }

      public override GlobalActions Invoke(Telnobex.Geometry.DomainTypes.Vec offset)
      {
        return GlobalActions.NewSetCameraRelative(offset);
      }
    }

    /// <summary>
    /// The resolution and ui are read fresh on each call, so a UI replaced by WorldEffectHandler
    /// applies from the next event on.
    /// </summary>
    internal sealed class UiEventHandler : FSharpFunc<Telnobex.UI.DomainTypes.Event, System.Collections.Generic.IEnumerable<GlobalActions>>
    {
      public Telnobex.Game @this;

      public override System.Collections.Generic.IEnumerable<GlobalActions> Invoke(Telnobex.UI.DomainTypes.Event @event)
      {
        return Telnobex.UI.Root.handle(@event, @this.resolution(), @this.ui);
      }
    }

    /// <summary>
    /// Handles a batch of UI events while an aimed ability waits for a target; events is a shared
    /// ref cell whose contents the right-click branch can clear.
    /// </summary>
    internal sealed class ButtonInputDispatcher : FSharpFunc<FSharpFunc<Telnobex.Geometry.DomainTypes.Vec, Telnobex.DomainTypes.Action>, Unit>
    {
      public Telnobex.Game @this;
      public FSharpRef<FSharpList<Telnobex.UI.DomainTypes.Event>> events;

      public override Unit Invoke(FSharpFunc<Telnobex.Geometry.DomainTypes.Vec, Telnobex.DomainTypes.Action> action)
      {
        // One context, with a zero first value and the game's random source, is built per call and
        // shared by every command issued in this pass.
        var context = new Telnobex.Unit.Context(0d, @this.random, false);

        // The empty F# list has a null tail, so the loop visits every element and stops at the
        // empty terminator.
        for (var list = events.contents; list.TailOrNull != null; list = list.TailOrNull)
        {
          if (!list.HeadOrDefault.IsButtonDown)
            continue;

          // The cast is valid because the IsButtonDown check above filtered out other cases.
          var button = ((Telnobex.UI.DomainTypes.Event.ButtonDown)list.HeadOrDefault).item1;
          if (button.IsLeft)
          {
            // The target comes from the current cursor position, not from data carried by the
            // event. The position is converted from screen to world coordinates with the current
            // resolution and camera before being passed to the action function.
            var ms = Mouse.GetState();
            var vec = new VecI(ms.X, ms.Y);
            var camera = @this.world.HumanPlayer.self.camera;
            var target = action.Invoke(Telnobex.Presentation.Camera.screenToWorld(vec, @this.resolution(), camera));

            foreach (var unit in @this.world.HumanPlayer.self.selection.units)
            {
              // Holding left Shift queues the action behind existing orders; otherwise it is
              // performed immediately. Each left-button event in the batch commands every selected
              // unit again.
              unit.Command(context,
                Keyboard.GetState().IsKeyDown(Keys.LeftShift)
                ? Telnobex.DomainTypes.Command.NewQueue(target)
                : Telnobex.DomainTypes.Command.NewPerform(target)
              );
            }

            @this.aiming = null;
          }
          else if (button.IsRight)
          {
            @this.aiming = null;
            // Replacing the ref cell's contents does not change the list the loop is already
            // walking, so the remaining events of this batch are still visited.
            events.contents = FSharpList<Telnobex.UI.DomainTypes.Event>.Empty;
          }
        }
        return null;
      }
    }

    /// <summary>
    /// Passes each event to the selection rectangle and returns its optional result unchanged.
    /// </summary>
    internal sealed class SelectionRectangleUpdater : FSharpFunc<Telnobex.UI.DomainTypes.Event, FSharpOption<Telnobex.UI.DomainTypes.Event>>
    {
      public Telnobex.UI.SelectionRectangle selection;

      internal SelectionRectangleUpdater(Telnobex.UI.SelectionRectangle selection)
      {
        this.selection = selection;
      }

      public override FSharpOption<Telnobex.UI.DomainTypes.Event> Invoke(Telnobex.UI.DomainTypes.Event @event)
      {
        return selection.Update(@event);
      }
    }

    internal sealed class WorldEffectHandler : FSharpFunc<WorldEffect, Unit>
    {
      public Telnobex.Game @this;

      /// <summary>
      /// Only Defeat is tested; any other effect falls through to the victory screen.
      /// </summary>
      public override Unit Invoke(WorldEffect effect)
      {
        if (effect.Equals(WorldEffect.Defeat))
        {
          @this.paused = true;
          var ui = @this.ui;
          // A new Root is built that copies font, consumed and cameraRelative from the current
          // one, so only the displayed menu elements change. The game is paused first.
          @this.ui = new Root<GlobalActions>(ui.font, ui.consumed, ui.cameraRelative, Telnobex.Menu.defeat);
          return null;
        }

        @this.paused = true;
        var current = @this.ui;
        @this.ui = new Root<GlobalActions>(current.font, current.consumed, current.cameraRelative, Telnobex.Menu.victory);
        return null;
      }
    }

    /// <summary>
    /// mousePos is captured at construction, so the sprite appears where the cursor was when this
    /// object was created.
    /// </summary>
    internal sealed class CursorSpriteAdder : FSharpFunc<FSharpFunc<Telnobex.Geometry.DomainTypes.Vec, Telnobex.DomainTypes.Action>, Unit>
    {
      public Telnobex.Game @this;
      public VecI mousePos;

      internal CursorSpriteAdder(Telnobex.Game @this, VecI mousePos)
      {
        this.@this = @this;
        this.mousePos = mousePos;
      }

      /// <summary>
      /// The target argument is ignored. Each call adds one 32 by 32 screen-space sprite of the
      /// attack icon with a white tint at mousePos.
      /// </summary>
      public override Unit Invoke(FSharpFunc<Telnobex.Geometry.DomainTypes.Vec, Telnobex.DomainTypes.Action> target)
      {
        @this.renderer.sprites.Add(new Sprite(
          SpriteTarget.NewScreen((mousePos, new VecI(32, 32))),
          0d,
          Microsoft.Xna.Framework.Color.White,
          1f,
          SpriteImage.NewTexture(@this.attackIcon)));
        return null;
      }
    }
  }
}
