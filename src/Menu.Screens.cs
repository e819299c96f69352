/*
 * Builds the UI element lists for the menu screens and the in-game interface, where each element
 * has a position, a size, a layer value and content that may produce a GlobalActions value. The
 * victory, defeat, help and options screens come ready-made from Adapters.MenuScreens. The pause
 * screen is put together here from a logo, a version label, a column of buttons and an Escape
 * hook. gameplayMenu reads the world's current selection and yields the unit details, minimap,
 * frame images, buttons and key hooks, then copies them into an F# list. color supplies the health
 * tint used by both selection views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Math = System.Math;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using UDomainTypes = Telnobex.UI.DomainTypes;
using PDomainTypes = Telnobex.Presentation.DomainTypes;
using GDomainTypes = Telnobex.Geometry.DomainTypes;
using CDomainTypes = Telnobex.Common.DomainTypes;
namespace Telnobex {
  public static partial class Menu {
    /// <summary>
    /// Turns a list of (label, action) pairs into button elements; pause uses it for its button
    /// column.
    /// </summary>
    public static FSharpFunc<FSharpList<Tuple<string, GlobalActions>>, FSharpList<UDomainTypes.Element<GlobalActions>>> buttonList {
      get {
        return Adapters.MenuScreens.ButtonListBuilder;
      }
    }

    public static FSharpList<UDomainTypes.Element<GlobalActions>> pause (PDomainTypes.IResourceManager resourceManager) {
      // Order is logo, version label, the four buttons, then the Escape hook, joined with
      // op_Append. Reset and Quit are wrapped in Confirm with a prompt, so they ask the player
      // before acting. Escape yields Pause.
      return Operators.op_Append<UDomainTypes.Element<GlobalActions>>(FSharpList<UDomainTypes.Element<GlobalActions>>.Cons(new UDomainTypes.Element<GlobalActions>(new CDomainTypes.VecI(250, 20), new CDomainTypes.VecI(294, 168), 0.95f, UDomainTypes.ElementContent<GlobalActions>.NewImage(PDomainTypes.SpriteImage.NewTexture(resourceManager.Texture("Logo")),  Microsoft.Xna.Framework.Color.White, 0.0, true)), FSharpList<UDomainTypes.Element<GlobalActions>>.Cons(new UDomainTypes.Element<GlobalActions>(new CDomainTypes.VecI(460, 178), new CDomainTypes.VecI(40, 20), 0.95f, UDomainTypes.ElementContent<GlobalActions>.NewText(1.0f, "rev 0.1alpha")), buttonList.Invoke(FSharpList<Tuple<string, GlobalActions>>.Cons(new Tuple<string, GlobalActions>("Resume", GlobalActions.Resume), FSharpList<Tuple<string, GlobalActions>>.Cons(new Tuple<string, GlobalActions>("Reset", GlobalActions.NewConfirm(GlobalActions.Reset, "Reload the game?")), FSharpList<Tuple<string, GlobalActions>>.Cons(new Tuple<string, GlobalActions>("Options", GlobalActions.OptionsMenu), FSharpList<Tuple<string, GlobalActions>>.Cons(new Tuple<string, GlobalActions>("Quit", GlobalActions.NewConfirm(GlobalActions.Exit, "Quit the game?")), FSharpList<Tuple<string, GlobalActions>>.Empty))))))), FSharpList<UDomainTypes.Element<GlobalActions>>.Cons(hook<GlobalActions>(Keys.Escape, FSharpFunc<Microsoft.FSharp.Core.Unit, GlobalActions>.FromConverter(_ => GlobalActions.Pause)), FSharpList<UDomainTypes.Element<GlobalActions>>.Empty));
    }

    /// <summary>
    /// Fixed element lists passed through from the adapter, not rebuilt from game state.
    /// </summary>
    public static FSharpList<UDomainTypes.Element<GlobalActions>> victory {
      get {
        return Adapters.MenuScreens.VictoryElements;
      }
    }

    public static FSharpList<UDomainTypes.Element<GlobalActions>> defeat {
      get {
        return Adapters.MenuScreens.DefeatElements;
      }
    }

    /// <summary>
    /// controls gives the unit-selection help page, while controlsPage1 gives the general help
    /// page.
    /// </summary>
    public static FSharpList<UDomainTypes.Element<GlobalActions>> controls {
      get {
        return Adapters.MenuScreens.UnitSelectionHelpElements;
      }
    }

    public static FSharpList<UDomainTypes.Element<GlobalActions>> controlsPage1 {
      get {
        return Adapters.MenuScreens.GeneralHelpElements;
      }
    }

    public static FSharpList<UDomainTypes.Element<GlobalActions>> options {
      get {
        return Adapters.MenuScreens.OptionsMenuElements;
      }
    }

    /// <summary>
    /// The tint runs from red to green with the health ratio w = Cur/Max; red is 255*(1-w) and
    /// green is 255*w. For example, Cur 30 and Max 120 give w 0.25, which is red 191 and green 63.
    /// Units without a health gauge get AntiqueWhite.
    /// </summary>
    public static Color color(DomainTypes.UnitUIInfo info) {
      var health = info.health;
      if (health != null) {
        var gauge = health.Value;
        // The cast to double keeps the division from being integer division, which would round
        // every partial value down to 0.
        var w = ((double) gauge.Cur) / gauge.Max;
        return new Color((int) (255.0 * (1.0 - w)), (int) (255.0 * w), 0, 255);
      } else {
        return Color.AntiqueWhite;
      }
    }

    public static FSharpList<UDomainTypes.Element<GlobalActions>> gameplayMenu(DomainTypes.IWorld world) {
      // The border texture is loaded once, outside the iterator, and every command button captures
      // it.
      var buttonBorder = world.ResourceManager.Texture("UI/Border");
      // ToList runs the local iterator to the end, so the selection is read once during this call.
      return SeqModule.ToList(CustomSeq());

      IEnumerable<UDomainTypes.Element<GlobalActions>> CustomSeq() {
        var selectedUnits = world.SelectedUnits;
        // The detail view appears only for exactly one selected unit that is alive. No selection,
        // several units, or one dead unit fall through to the icon grid.
        if (!selectedUnits.IsEmpty && selectedUnits.Tail.IsEmpty && !selectedUnits.Head.Dead) {
          // single selected unit
          var info = selectedUnits.Head.UIInfo;
          var color = Menu.color(info);
          // The portrait is 80*iconScale wide and moves up and left by 40*(iconScale-1) so it
          // stays centred on the 80x80 slot. With iconScale 1.5 it is 120 wide at (195, 465), and
          // its centre stays at (255, 525).
          var portraitPos = new CDomainTypes.VecI(215, 485) - Geometry.Vec.discrete(GDomainTypes.vec(40, 40) * (info.iconScale - 1));
          yield return new UDomainTypes.Element<GlobalActions>(portraitPos, Geometry.Vec.discrete(GDomainTypes.vec(80, 80) * info.iconScale), 0.8f, UDomainTypes.ElementContent<GlobalActions>.NewImage(PDomainTypes.SpriteImage.NewTexture(info.icon), color, info.rotation, true));
          // unit name
          yield return new UDomainTypes.Element<GlobalActions>(new CDomainTypes.VecI(330, 480), new CDomainTypes.VecI(400, 155), 0.80f, UDomainTypes.ElementContent<GlobalActions>.NewText(1.0f, info.name));
          // unit health
          if (info.health != null) {
            var health = info.health.Value;
            yield return new UDomainTypes.Element<GlobalActions>(new CDomainTypes.VecI(330, 495), new CDomainTypes.VecI(400, 155), 0.80f, UDomainTypes.ElementContent<GlobalActions>.NewText(1.0f, $"{health.Cur}/{health.Max}"));
          }
          // build queue
          if (info.buildQueue != null) {
            // The progress bar width scales from 0 to 240 with Cur/Max; Cur 3 with Max 4 gives
            // 180. It sits on layer 0.81, just above the 0.80 background strip.
            var buildQueue = info.buildQueue.Value;
            // background
            yield return new UDomainTypes.Element<GlobalActions>(new CDomainTypes.VecI(330, 515), new CDomainTypes.VecI(240, 8), 0.80f, UDomainTypes.ElementContent<GlobalActions>.NewImage(PDomainTypes.SpriteImage.WhiteSquare, Presentation.Color.background, 0.0, true));
            // progress-bar
            yield return new UDomainTypes.Element<GlobalActions>(
              new CDomainTypes.VecI(330, 515),
              new CDomainTypes.VecI((int) Math.Round(240 * buildQueue.Cur / buildQueue.Max), 8),
              0.81f,
              UDomainTypes.ElementContent<GlobalActions>.NewImage(PDomainTypes.SpriteImage.WhiteSquare, Color.AntiqueWhite, 0.0, true)
            );
            // queue icons
            foreach (var (index, task) in Extensions.Seq.enumerate(buildQueue.Queue)) {
              string textureName;
              // The task's union tag picks the icon texture, and any tag not listed falls back to
              // "Triangle".
              switch (task.Tag) {
                case 1: // Worker
                  textureName = "Worker";
                  break;
                case 2: // Tank
                  textureName = "Tank";
                  break;
                case 3: // Wraith
                  textureName = "X-Wing";
                  break;
                default:
                  textureName = "Triangle";
                  break;
              }
              var texture = world.ResourceManager.Texture(textureName);
              // Queue icons are 40 px apart from x 330, so index 2 is at x 410. The angle 45/180 *
              // -Pi is -45 degrees in radians.
              yield return new UDomainTypes.Element<GlobalActions>(new CDomainTypes.VecI(330 + index * 40, 530), new CDomainTypes.VecI(30, 30), 0.81f, 
                UDomainTypes.ElementContent<GlobalActions>.NewImage(PDomainTypes.SpriteImage.NewTexture(texture), Color.AntiqueWhite, 45.0 / 180.0 * -global::Common.Pi, true)
              );
            }
          }
        } else {
          // selected unit icons, eight per row
          var unitIcons = SeqModule.ChunkBySize(8, selectedUnits)
            .SelectMany((row, y) => row.Select((unit, x) => {
              var info = unit.UIInfo;
              var color = Menu.color(info);
              // This is the same centring as the portrait, scaled to the 20 px icon.
              var origin = new CDomainTypes.VecI(196, 460) - Geometry.Vec.discrete(GDomainTypes.vec(10, 10) * (info.iconScale - 1));
              var iconPos = origin + new CDomainTypes.VecI(x, y) * 20;
              // Positions are assigned before dead units are filtered out, so a dead unit leaves a
              // gap instead of moving the icons after it.
              return Tuple.Create(unit.Dead, new UDomainTypes.Element<GlobalActions>(iconPos, Geometry.Vec.discrete(GDomainTypes.vec(20, 20) * info.iconScale), 0.8f, UDomainTypes.ElementContent<GlobalActions>.NewImage(PDomainTypes.SpriteImage.NewTexture(info.icon), color, info.rotation, true)));
            }))
            .Where(entry => !entry.Item1)
            .Select(entry => entry.Item2);
          foreach (var current in unitIcons) {
            yield return current;
          }
        }
        // Layer values here are: shadow 0.74, frame 0.75, minimap 0.76, unit images and text 0.8,
        // queue bar and icons 0.81, buttons 0.95, overlay 0.99.
        yield return new UDomainTypes.Element<GlobalActions>(new CDomainTypes.VecI(3, 417), new CDomainTypes.VecI(180, 180), 0.76f, UDomainTypes.ElementContent<GlobalActions>.Minimap);
        // interface frame
        yield return new UDomainTypes.Element<GlobalActions>(new CDomainTypes.VecI(0, 0), new CDomainTypes.VecI(800, 600), 0.75f, UDomainTypes.ElementContent<GlobalActions>.NewImage(PDomainTypes.SpriteImage.NewTexture(world.ResourceManager.Texture("UI/UI-Background")), Color.White, 0.0, false));
        // The shadow spans x from -133 to 934, past both sides of the 800-wide frame.
        yield return new UDomainTypes.Element<GlobalActions>(new CDomainTypes.VecI(-133, 0), new CDomainTypes.VecI(1067, 600), 0.74f, UDomainTypes.ElementContent<GlobalActions>.NewImage(PDomainTypes.SpriteImage.NewTexture(world.ResourceManager.Texture("UI/UI-Shadow")), Color.White, 0.0, false));
        yield return new UDomainTypes.Element<GlobalActions>(new CDomainTypes.VecI(0, 0), new CDomainTypes.VecI(800, 600), 0.99f, UDomainTypes.ElementContent<GlobalActions>.NewImage(PDomainTypes.SpriteImage.NewTexture(world.ResourceManager.Texture("UI/UI-Overlay")), Color.White, 0.0, false));
        // menu button
        yield return new UDomainTypes.Element<GlobalActions>(
          new CDomainTypes.VecI(485, 455),
          new CDomainTypes.VecI(100, 30),
          0.95f,
          UDomainTypes.ElementContent<GlobalActions>.NewButton("Menu", Presentation.Color.wall, FSharpFunc<Microsoft.FSharp.Core.Unit, GlobalActions>.FromConverter(_ => GlobalActions.Pause))
        );
        // command buttons of the first selected unit
        foreach (var unit in OptionModule.ToList(SeqModule.TryHead(world.SelectedUnits))) {
          // Only the first selected unit's commands are shown, even when several units are
          // selected. TryHead turned into a list gives zero or one unit, so an empty selection
          // shows no command buttons. Each command's Pos is a grid cell 40 px apart from (597,
          // 437), and 38 px buttons leave a 2 px gap.
          foreach (var command in unit.UIInfo.commands) {
            // commandAction runs only when the button's function is invoked, not while the list is
            // built.
            yield return new UDomainTypes.Element<GlobalActions>(
              new CDomainTypes.VecI(597, 437) + command.Pos * 40,
              new CDomainTypes.VecI(38, 38),
              0.95f,
              UDomainTypes.ElementContent<GlobalActions>.NewCommandButton(new ButtonSpec<Texture2D, Color, string, Texture2D, string, FSharpFunc<Microsoft.FSharp.Core.Unit, GlobalActions>, string>(buttonBorder, command.Color, command.Hotkey, command.Icon, command.Label, FSharpFunc<Microsoft.FSharp.Core.Unit, GlobalActions>.FromConverter(_ => commandAction(command.Action)), command.Tooltip))
            );
          }
        }
        // The in-game view hooks F10 to pause and F12 to toggle logging. These hooks are yielded
        // last, after all visible elements.
        yield return hook<GlobalActions>(Keys.F10, FSharpFunc<Microsoft.FSharp.Core.Unit, GlobalActions>.FromConverter(_ => GlobalActions.Pause));
        yield return hook<GlobalActions>(Keys.F12, FSharpFunc<Microsoft.FSharp.Core.Unit, GlobalActions>.FromConverter(_ => GlobalActions.ToggleLogging));
      }
    }

    /// <summary>
    /// Kindwise, Merrygoround and Universal become a GameAction that applies directly. Aimable and
    /// AimableUniversal become an AimAction that waits for a target. The default branch treats
    /// every remaining case as Universal through a cast.
    /// </summary>
    private static GlobalActions commandAction(DomainTypes.ActionInfo action) {
      switch (action) {
        case DomainTypes.ActionInfo.Kindwise kindwise:
          return GlobalActions.NewGameAction(kindwise.Item);
        case DomainTypes.ActionInfo.Merrygoround merrygoround:
          return GlobalActions.NewGameAction(merrygoround.Item);
        case DomainTypes.ActionInfo.AimableUniversal aimableUniversal:
          return GlobalActions.NewAimAction(aimableUniversal.Item);
        case DomainTypes.ActionInfo.Aimable aimable:
          return GlobalActions.NewAimAction(aimable.Item);
        default:
          return GlobalActions.NewGameAction(((DomainTypes.ActionInfo.Universal) action).Item);
      }
    }
  }
}
