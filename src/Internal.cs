/*
 * Turns player input into GlobalActions and builds the worlds that levels load. globalActions
 * scans a batch of UI events for the Alt+Enter hotkey. parseConsoleCommand splits a console line
 * into words, handles reset and level loading itself, and passes the rest to ParseCommandWords;
 * level names are looked up in worldFactories. The factory classes here share that lookup's value
 * type: each builds a map, creates a World on it, then constructs units against that world and
 * adds them. Enemy groups and test lines are lazy sequences that construct new units each time
 * they are enumerated, so units exist only once a consumer walks them.
 */
using Microsoft.FSharp.Core;

namespace Telnobex
{
  public static partial class Internal
  {
    /// <summary>
    /// Returns a one-element list holding ToggleFullscreen when at least one event in the batch
    /// matches FullscreenHotkeyFilter, and an empty list otherwise, including for an empty batch.
    /// Several hotkey events in the same batch still give a single toggle, because Exists stops at
    /// the first match.
    /// </summary>
    public static global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.GlobalActions> globalActions(global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.UI.DomainTypes.Event> events)
    {
      if (global::Microsoft.FSharp.Collections.ListModule.Exists<global::Telnobex.UI.DomainTypes.Event>(new Internal.FullscreenHotkeyFilter(), events))
        return global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.GlobalActions>.Cons(global::Telnobex.GlobalActions.ToggleFullscreen, global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.GlobalActions>.Empty);
      return global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.GlobalActions>.Empty;
    }

    /// <summary>
    /// Level table read by parseConsoleCommand. The key is the name typed after level or load, and
    /// the value builds a World from a resource manager and a random source. The getter forwards to
    /// Adapters.MenuScreens.Levels, so the lookup and the list of names shown in the error read the
    /// same map.
    /// </summary>
    public static global::Microsoft.FSharp.Collections.FSharpMap<string, global::Microsoft.FSharp.Core.FSharpFunc<global::Telnobex.Presentation.DomainTypes.IResourceManager, global::Microsoft.FSharp.Core.FSharpFunc<global::Telnobex.Common.DomainTypes.IRandom, global::Telnobex.World>>> worldFactories
    {
      get
      {
        return global::Adapters.MenuScreens.Levels;
      }
    }

    /// <summary>
    /// Resolves the word lists that parseConsoleCommand does not handle itself. fog, grid and
    /// logging need exactly one more word, toggle; exit takes none. For example ["grid"; "toggle"]
    /// gives Ok ToggleGrid, while ["grid"] or ["grid"; "toggle"; "x"] fall through to "Invalid
    /// command". reset, level and load have no branch here, so they reach this method only in forms
    /// parseConsoleCommand rejected.
    /// </summary>
    internal static global::Microsoft.FSharp.Core.FSharpResult<global::Telnobex.GlobalActions, string> ParseCommandWords(global::Microsoft.FSharp.Collections.FSharpList<string> words)
    {
      // Reached only for an empty list passed in directly, because String.Split in
      // parseConsoleCommand returns at least one element.
      if (words.IsEmpty)
      {
        return global::Microsoft.FSharp.Core.FSharpResult<global::Telnobex.GlobalActions, string>.NewError("Enter a command. Commands: reset; level; load; fog; grid; exit");
      }
      string head = words.Head;
      global::Microsoft.FSharp.Collections.FSharpList<string> rest = words.Tail;
      // Shared by the three toggle commands. It is true only when exactly one word follows the
      // head and that word equals toggle. The comparison is ordinal and case-sensitive, so "fog
      // Toggle" is rejected.
      bool isToggle = !rest.IsEmpty && string.Equals(rest.Head, "toggle") && rest.Tail.IsEmpty;
      if (string.Equals(head, "fog"))
      {
        if (isToggle)
          return global::Microsoft.FSharp.Core.FSharpResult<global::Telnobex.GlobalActions, string>.NewOk(global::Telnobex.GlobalActions.ToggleFog);
      }
      else if (string.Equals(head, "grid"))
      {
        if (isToggle)
          return global::Microsoft.FSharp.Core.FSharpResult<global::Telnobex.GlobalActions, string>.NewOk(global::Telnobex.GlobalActions.ToggleGrid);
      }
      else if (string.Equals(head, "logging"))
      {
        if (isToggle)
          return global::Microsoft.FSharp.Core.FSharpResult<global::Telnobex.GlobalActions, string>.NewOk(global::Telnobex.GlobalActions.ToggleLogging);
      }
      else if (string.Equals(head, "exit"))
      {
        // exit must stand alone; "exit now" ends as Invalid command.
        if (rest.IsEmpty)
          return global::Microsoft.FSharp.Core.FSharpResult<global::Telnobex.GlobalActions, string>.NewOk(global::Telnobex.GlobalActions.Exit);
      }
      else if (string.Equals(head, "") && rest.IsEmpty)
      {
        return global::Microsoft.FSharp.Core.FSharpResult<global::Telnobex.GlobalActions, string>.NewError("Enter a command. Commands: reset; level; load; fog; grid; exit");
      }
      // Reached by unknown heads and by known heads with the wrong trailing words.
      return global::Microsoft.FSharp.Core.FSharpResult<global::Telnobex.GlobalActions, string>.NewError("Invalid command");
    }

    /// <summary>
    /// Parses one console line into a GlobalActions value or an error message. Words are split on
    /// single spaces with no trimming. For example "level  x" (two spaces) gives three words, one
    /// of them empty, and fails the one-argument check. reset and level loading are handled here
    /// because loading needs worldFactories.
    /// </summary>
    public static global::Microsoft.FSharp.Core.FSharpResult<global::Telnobex.GlobalActions, string> parseConsoleCommand(string line)
    {
      // Split keeps empty entries, so leading, trailing or doubled spaces produce empty words. The
      // matches below treat those as ordinary words.
      global::Microsoft.FSharp.Collections.FSharpList<string> args = global::Microsoft.FSharp.Collections.ArrayModule.ToList<string>(line.Split(' '));
      // Split never returns an empty array, so this test passes for every line.
      if (!args.IsEmpty)
      {
        string head = args.Head;
        // reset is accepted only on its own; "reset now" goes to ParseCommandWords and comes back
        // as Invalid command.
        if (string.Equals(head, "reset") && args.Tail.IsEmpty)
        {
          return global::Microsoft.FSharp.Core.FSharpResult<global::Telnobex.GlobalActions, string>.NewOk(global::Telnobex.GlobalActions.Reset);
        }
        // Exactly two words: a head and one argument. level and load are synonyms. A null option
        // from Common.tryFind is treated as "neither", and the line then goes to
        // ParseCommandWords.
        if (!args.Tail.IsEmpty && args.Tail.Tail.IsEmpty)
        {
          global::Microsoft.FSharp.Collections.FSharpList<string> levelWords = global::Microsoft.FSharp.Collections.FSharpList<string>.Cons("level", global::Microsoft.FSharp.Collections.FSharpList<string>.Cons("load", global::Microsoft.FSharp.Collections.FSharpList<string>.Empty));
          if (global::Common.tryFind<string>(levelWords, head) != null)
          {
            string levelName = args.Tail.Head;
            // F# Map compares string keys ordinally, so the level name must match a key exactly,
            // case included.
            global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpFunc<global::Telnobex.Presentation.DomainTypes.IResourceManager, global::Microsoft.FSharp.Core.FSharpFunc<global::Telnobex.Common.DomainTypes.IRandom, global::Telnobex.World>>> maker = worldFactories.TryFind(levelName);
            if (maker == null)
            {
              // On a miss, the error lists the names from Extensions.Map.keys joined with "; ",
              // after a line break.
              string levelNames = string.Join("; ", global::Telnobex.Extensions.Map.keys(worldFactories));
              return global::Microsoft.FSharp.Core.FSharpResult<global::Telnobex.GlobalActions, string>.NewError("Bad level name. Worlds Available: \n" + levelNames);
            }
            // The factory is wrapped in the action, not called here. No world is built until the
            // handler of LoadLevel invokes it with a resource manager and a random source.
            return global::Microsoft.FSharp.Core.FSharpResult<global::Telnobex.GlobalActions, string>.NewOk(global::Telnobex.GlobalActions.NewLoadLevel(maker.Value));
          }
        }
      }
      // Every other line ends here. That includes level or load with no argument or with several;
      // ParseCommandWords has no branch for those and reports Invalid command.
      return ParseCommandWords(args);
    }

    /// <summary>
    /// Reads the window's current client rectangle and returns its width and height as an integer
    /// vector. The rectangle's position is dropped.
    /// </summary>
    public static global::Telnobex.Common.DomainTypes.VecI clientSize(global::Microsoft.Xna.Framework.Game game)
    {
      global::Microsoft.Xna.Framework.Rectangle size = game.Window.ClientBounds;
      return new global::Telnobex.Common.DomainTypes.VecI(size.Width, size.Height);
    }

    /// <summary>
    /// Predicate used by globalActions. It matches Enter pressed while the modifier set is exactly
    /// {Alt}.
    /// </summary>
    internal sealed class FullscreenHotkeyFilter : global::Microsoft.FSharp.Core.FSharpFunc<global::Telnobex.UI.DomainTypes.Event, bool>
    {
      internal FullscreenHotkeyFilter()
      {
      }

      public override bool Invoke(global::Telnobex.UI.DomainTypes.Event inputEvent)
      {
        // Only ButtonDown events carrying a keyboard key can match. Releases and non-key presses
        // return false at the end.
        if (inputEvent is global::Telnobex.UI.DomainTypes.Event.ButtonDown buttonDown
            && buttonDown.Item1 is global::Telnobex.UI.DomainTypes.ButtonPress.Key buttonPress
            && buttonPress.Item == global::Microsoft.Xna.Framework.Input.Keys.Enter)
        {
          global::Microsoft.FSharp.Collections.FSharpSet<global::Telnobex.UI.DomainTypes.ButtonModifier> item = buttonDown.Item2;
          // Uses structural set equality. Alt together with Shift or Control does not match, and
          // Enter with an empty modifier set does not match either.
          return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<global::Microsoft.FSharp.Collections.FSharpSet<global::Telnobex.UI.DomainTypes.ButtonModifier>>(item, new global::Microsoft.FSharp.Collections.FSharpSet<global::Telnobex.UI.DomainTypes.ButtonModifier>(global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.UI.DomainTypes.ButtonModifier>.Cons(global::Telnobex.UI.DomainTypes.ButtonModifier.Alt, global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.UI.DomainTypes.ButtonModifier>.Empty)));
        }
        return false;
      }
    }

    /// <summary>
    /// Small fixed test level. The map is built from the meshes of the Test-Corner model, and three
    /// friendly marines and one Dummy are placed around (200, 200).
    /// </summary>
    internal sealed class TestCornerWorldFactory : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Telnobex.Presentation.DomainTypes.IResourceManager, global::Telnobex.Common.DomainTypes.IRandom, global::Telnobex.World>
    {
      internal TestCornerWorldFactory()
      {
      }

      public override global::Telnobex.World Invoke(global::Telnobex.Presentation.DomainTypes.IResourceManager resourceManager, global::Telnobex.Common.DomainTypes.IRandom random)
      {
        global::Telnobex.DomainTypes.WorldMap map;
        // The model is loaded through the resource manager by name, and WorldMap.fromMeshes is
        // applied to the random source and true, then to that model.
        global::Microsoft.Xna.Framework.Graphics.Model model = resourceManager.Model("Test-Corner");
        map = global::Microsoft.FSharp.Core.FSharpFunc<global::Telnobex.Common.DomainTypes.IRandom, bool>.InvokeFast<global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.Xna.Framework.Graphics.Model, global::Telnobex.DomainTypes.WorldMap>>(global::Telnobex.Environment.WorldMap.fromMeshes, random, true).Invoke(model);
        // The World is created before any unit, because every unit constructor takes the world.
        // The units are added to it afterwards.
        global::Telnobex.World world = new global::Telnobex.World(resourceManager, map);
        global::Telnobex.Geometry.DomainTypes.Vec pos = global::Telnobex.Geometry.DomainTypes.vec(200.0, 200.0);
        // Friendly marines at x 150, 200 and 250 on y 200. The Dummy sits at (200, 275), an offset
        // of 75 on y from the middle marine.
        global::Telnobex.Unit.Marine.Shell marine = new global::Telnobex.Unit.Marine.Shell(world, pos + global::Telnobex.Geometry.DomainTypes.vec(-50.0, 0.0), global::Telnobex.DomainTypes.Team.Friendly);
        global::Telnobex.Unit.Marine.Shell marine2 = new global::Telnobex.Unit.Marine.Shell(world, pos + global::Telnobex.Geometry.DomainTypes.vec(0.0, 0.0), global::Telnobex.DomainTypes.Team.Friendly);
        global::Telnobex.Unit.Marine.Shell marine3 = new global::Telnobex.Unit.Marine.Shell(world, pos + global::Telnobex.Geometry.DomainTypes.vec(50.0, 0.0), global::Telnobex.DomainTypes.Team.Friendly);
        global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit> units =
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Cons(marine,
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Cons(marine2,
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Cons(marine3,
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Cons(new global::Telnobex.Unit.Dummy(world, pos + global::Telnobex.Geometry.DomainTypes.vec(0.0, 75.0)),
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Empty))));
        // Units are added in list order: the three marines, then the Dummy.
        foreach (global::Telnobex.DomainTypes.IUnit unit in units)
        {
          world.Add(unit);
        }
        return world;
      }
    }

    /// <summary>
    /// Predicate used by RandomSpawnGroups to require open ground around a candidate point. Each
    /// (x, y) index pair from 0 to 9 becomes the offset ((x - 5) * 20, (y - 5) * 20), so the 100
    /// tested points run from -100 to +80 on each axis around pos. For example (0, 0) tests pos +
    /// (-100, -100) and (9, 9) tests pos + (80, 80), so the square is not centered on pos.
    /// </summary>
    internal sealed class TraversableTileCheck : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<int, int>, bool>
    {
      public global::Telnobex.World world;

      public global::Telnobex.Geometry.DomainTypes.Vec pos;

      internal TraversableTileCheck(global::Telnobex.World world, global::Telnobex.Geometry.DomainTypes.Vec pos)
      {
        this.world = world;
        this.pos = pos;
      }

      public override bool Invoke(global::System.Tuple<int, int> tupledArg)
      {
        int x = tupledArg.Item1;
        int y = tupledArg.Item2;
        // The map is read from the world on every call, so the check always uses the world's
        // current map.
        global::Telnobex.DomainTypes.WorldMap map = world.Map;
        global::Microsoft.FSharp.Core.FSharpFunc<global::Telnobex.Geometry.DomainTypes.Vec, global::Microsoft.FSharp.Core.FSharpFunc<global::Telnobex.DomainTypes.WorldMap, bool>> traversable = global::Telnobex.Environment.WorldMap.traversable;
        global::Telnobex.Geometry.DomainTypes.Vec offset = global::Telnobex.Geometry.DomainTypes.ToVec(new global::Telnobex.Common.DomainTypes.VecI(x - 5, y - 5)) * 20.0;
        return traversable.Invoke(this.pos + offset).Invoke(map);
      }
    }

    /// <summary>
    /// Identity index function passed to Seq.init, so that one axis of the 10 × 10 grid yields 0 to
    /// 9.
    /// </summary>
    internal sealed class RangeIndexMapper : global::Microsoft.FSharp.Core.FSharpFunc<int, int>
    {
      internal RangeIndexMapper()
      {
      }

      public override int Invoke(int x)
      {
        return x;
      }
    }

    /// <summary>
    /// Same identity as RangeIndexMapper, used for the second axis of the grid.
    /// </summary>
    internal sealed class RangeIndexMapperAlt : global::Microsoft.FSharp.Core.FSharpFunc<int, int>
    {
      internal RangeIndexMapperAlt()
      {
      }

      public override int Invoke(int x)
      {
        return x;
      }
    }

    /// <summary>
    /// Lazy sequence of one enemy formation built around pos: three sieged tanks made by
    /// siegedEnemyTank with the shared ctx, then five enemy marines. State records the next unit to
    /// produce. GenerateNext returns 1 after putting a new unit in current, and 0 once the
    /// formation is finished.
    /// </summary>
    internal sealed class EnemyMarineFormation : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<global::Telnobex.DomainTypes.IUnit>
    {
      public global::Telnobex.World world;

      public global::Telnobex.Unit.Context ctx;

      public global::Telnobex.Geometry.DomainTypes.Vec pos;

      /// <summary>
      /// 0 before the first unit, 1 to 7 after successive yields, 8 after the last marine, and 9 as
      /// the terminal state.
      /// </summary>
      public int State;

      public global::Telnobex.DomainTypes.IUnit current;

      public EnemyMarineFormation(global::Telnobex.World world, global::Telnobex.Unit.Context ctx, global::Telnobex.Geometry.DomainTypes.Vec pos, int state, global::Telnobex.DomainTypes.IUnit current)
      {
        this.world = world;
        this.ctx = ctx;
        this.pos = pos;
        this.State = state;
        this.current = current;
      }

      /// <summary>
      /// Each call constructs one new unit. Order of offsets from pos: tanks at +(40, 60), +(60,
      /// -20) and +(-80, 0), then marines at +(20, 0), -Vec.xy(20), +(20, -20), +(0, -20) and +(0,
      /// 20). next is never assigned because this sequence does not hand off to a nested one.
      /// </summary>
      public override int GenerateNext(ref global::System.Collections.Generic.IEnumerable<global::Telnobex.DomainTypes.IUnit> next)
      {
        switch (State)
        {
          case 1:
            State = 2;
            current = global::Telnobex.Internal.siegedEnemyTank(world, ctx, pos + global::Telnobex.Geometry.DomainTypes.vec(60.0, -20.0));
            return 1;
          case 2:
            State = 3;
            current = global::Telnobex.Internal.siegedEnemyTank(world, ctx, pos + global::Telnobex.Geometry.DomainTypes.vec(-80.0, 0.0));
            return 1;
          case 3:
            State = 4;
            current = new global::Telnobex.Unit.Marine.Shell(world, pos + new global::Telnobex.Geometry.DomainTypes.Vec(20.0, 0.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 4:
            State = 5;
            current = new global::Telnobex.Unit.Marine.Shell(world, pos - global::Telnobex.Geometry.Vec.xy(20.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 5:
            State = 6;
            current = new global::Telnobex.Unit.Marine.Shell(world, pos + global::Telnobex.Geometry.DomainTypes.vec(20.0, -20.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 6:
            State = 7;
            current = new global::Telnobex.Unit.Marine.Shell(world, pos - new global::Telnobex.Geometry.DomainTypes.Vec(0.0, 20.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 7:
            State = 8;
            current = new global::Telnobex.Unit.Marine.Shell(world, pos - new global::Telnobex.Geometry.DomainTypes.Vec(0.0, -20.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 8:
            State = 9;
            // After the eighth unit the state becomes terminal, and the shared tail clears current
            // and reports the end.
            break;
          case 9:
            break;
          default:
            State = 1;
            // State 0, and any value not listed above, starts the formation with the first tank.
            current = global::Telnobex.Internal.siegedEnemyTank(world, ctx, pos + global::Telnobex.Geometry.DomainTypes.vec(40.0, 60.0));
            return 1;
        }
        current = null;
        return 0;
      }

      /// <summary>
      /// Closing only marks the sequence finished; there is nothing to release.
      /// </summary>
      public override void Close()
      {
        State = 9;
      }

      /// <summary>
      /// false tells the base class there is nothing to dispose on close.
      /// </summary>
      public override bool CheckClose
      {
        get
        {
          return false;
        }
      }

      public override global::Telnobex.DomainTypes.IUnit LastGenerated
      {
        get
        {
          return current;
        }
      }

      /// <summary>
      /// Returns a new instance at state 0 with the same world, ctx and pos. Each enumeration
      /// therefore starts over and constructs its own fresh units.
      /// </summary>
      public override global::System.Collections.Generic.IEnumerator<global::Telnobex.DomainTypes.IUnit> GetFreshEnumerator()
      {
        return new global::Telnobex.Internal.EnemyMarineFormation(world, ctx, pos, 0, null);
      }
    }

    /// <summary>
    /// Lazy ring of nine enemy marines: one on pos, then eight more at offsets built from 20 around
    /// it, one per GenerateNext call. States 0 to 8 yield, 9 moves to the terminal state 10, and 10
    /// only reports the end.
    /// </summary>
    internal sealed class EnemyMarineRing : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<global::Telnobex.DomainTypes.IUnit>
    {
      public global::Telnobex.World world;

      public global::Telnobex.Geometry.DomainTypes.Vec pos;

      public int State;

      public global::Telnobex.DomainTypes.IUnit current;

      public EnemyMarineRing(global::Telnobex.World world, global::Telnobex.Geometry.DomainTypes.Vec pos, int state, global::Telnobex.DomainTypes.IUnit current)
      {
        this.world = world;
        this.pos = pos;
        this.State = state;
        this.current = current;
      }

      /// <summary>
      /// Order after the center marine: +(20, 0), +Vec.xy(20), +(0, 20), -(20, 0), -Vec.xy(20),
      /// -(0, 20), +(20, -20), +(-20, 20).
      /// </summary>
      public override int GenerateNext(ref global::System.Collections.Generic.IEnumerable<global::Telnobex.DomainTypes.IUnit> next)
      {
        switch (State)
        {
          case 1:
            State = 2;
            current = new global::Telnobex.Unit.Marine.Shell(world, pos + new global::Telnobex.Geometry.DomainTypes.Vec(20.0, 0.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 2:
            State = 3;
            current = new global::Telnobex.Unit.Marine.Shell(world, pos + global::Telnobex.Geometry.Vec.xy(20.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 3:
            State = 4;
            current = new global::Telnobex.Unit.Marine.Shell(world, pos + global::Telnobex.Geometry.DomainTypes.vec(0.0, 20.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 4:
            State = 5;
            current = new global::Telnobex.Unit.Marine.Shell(world, pos - new global::Telnobex.Geometry.DomainTypes.Vec(20.0, 0.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 5:
            State = 6;
            current = new global::Telnobex.Unit.Marine.Shell(world, pos - global::Telnobex.Geometry.Vec.xy(20.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 6:
            State = 7;
            current = new global::Telnobex.Unit.Marine.Shell(world, pos - global::Telnobex.Geometry.DomainTypes.vec(0.0, 20.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 7:
            State = 8;
            current = new global::Telnobex.Unit.Marine.Shell(world, pos + global::Telnobex.Geometry.DomainTypes.vec(20.0, -20.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 8:
            State = 9;
            current = new global::Telnobex.Unit.Marine.Shell(world, pos + global::Telnobex.Geometry.DomainTypes.vec(-20.0, 20.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 9:
            State = 10;
            break;
          case 10:
            break;
          default:
            State = 1;
            current = new global::Telnobex.Unit.Marine.Shell(world, pos, global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
        }
        current = null;
        return 0;
      }

      public override void Close()
      {
        // Closing jumps straight to the terminal state.
        State = 10;
      }

      public override bool CheckClose
      {
        get
        {
          return false;
        }
      }

      public override global::Telnobex.DomainTypes.IUnit LastGenerated
      {
        get
        {
          return current;
        }
      }

      /// <summary>
      /// A new instance at state 0, so each enumeration constructs a new set of marines.
      /// </summary>
      public override global::System.Collections.Generic.IEnumerator<global::Telnobex.DomainTypes.IUnit> GetFreshEnumerator()
      {
        return new global::Telnobex.Internal.EnemyMarineRing(world, pos, 0, null);
      }
    }

    /// <summary>
    /// Same nine-position layout and state numbering as EnemyMarineRing, but every unit is an enemy
    /// Wraith.
    /// </summary>
    internal sealed class EnemyWraithRing : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<global::Telnobex.DomainTypes.IUnit>
    {
      public global::Telnobex.World world;

      public global::Telnobex.Geometry.DomainTypes.Vec pos;

      public int State;

      public global::Telnobex.DomainTypes.IUnit current;

      public EnemyWraithRing(global::Telnobex.World world, global::Telnobex.Geometry.DomainTypes.Vec pos, int state, global::Telnobex.DomainTypes.IUnit current)
      {
        this.world = world;
        this.pos = pos;
        this.State = state;
        this.current = current;
      }

      /// <summary>
      /// Offsets match EnemyMarineRing: the center first, then the same eight positions in the same
      /// order.
      /// </summary>
      public override int GenerateNext(ref global::System.Collections.Generic.IEnumerable<global::Telnobex.DomainTypes.IUnit> next)
      {
        switch (State)
        {
          case 1:
            State = 2;
            current = new global::Telnobex.Unit.Wraith.Shell(world, pos + new global::Telnobex.Geometry.DomainTypes.Vec(20.0, 0.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 2:
            State = 3;
            current = new global::Telnobex.Unit.Wraith.Shell(world, pos + global::Telnobex.Geometry.Vec.xy(20.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 3:
            State = 4;
            current = new global::Telnobex.Unit.Wraith.Shell(world, pos + global::Telnobex.Geometry.DomainTypes.vec(0.0, 20.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 4:
            State = 5;
            current = new global::Telnobex.Unit.Wraith.Shell(world, pos - new global::Telnobex.Geometry.DomainTypes.Vec(20.0, 0.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 5:
            State = 6;
            current = new global::Telnobex.Unit.Wraith.Shell(world, pos - global::Telnobex.Geometry.Vec.xy(20.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 6:
            State = 7;
            current = new global::Telnobex.Unit.Wraith.Shell(world, pos - global::Telnobex.Geometry.DomainTypes.vec(0.0, 20.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 7:
            State = 8;
            current = new global::Telnobex.Unit.Wraith.Shell(world, pos + global::Telnobex.Geometry.DomainTypes.vec(20.0, -20.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 8:
            State = 9;
            current = new global::Telnobex.Unit.Wraith.Shell(world, pos + global::Telnobex.Geometry.DomainTypes.vec(-20.0, 20.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 9:
            State = 10;
            break;
          case 10:
            break;
          default:
            State = 1;
            current = new global::Telnobex.Unit.Wraith.Shell(world, pos, global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
        }
        current = null;
        return 0;
      }

      public override void Close()
      {
        // Closing jumps to the terminal state; no resource is held.
        State = 10;
      }

      public override bool CheckClose
      {
        get
        {
          return false;
        }
      }

      public override global::Telnobex.DomainTypes.IUnit LastGenerated
      {
        get
        {
          return current;
        }
      }

      /// <summary>
      /// A fresh instance at state 0; each enumeration builds new wraiths.
      /// </summary>
      public override global::System.Collections.Generic.IEnumerator<global::Telnobex.DomainTypes.IUnit> GetFreshEnumerator()
      {
        return new global::Telnobex.Internal.EnemyWraithRing(world, pos, 0, null);
      }
    }

    /// <summary>
    /// Endless lazy sequence of enemy groups for the generated level. Each step picks a random map
    /// point that passes the spawn checks, then fully builds one of the three group sequences at
    /// that point as a list. It stops only when closed or when the consumer stops pulling, as
    /// GeneratedWorldFactory does with Take 10.
    /// </summary>
    internal sealed class RandomSpawnGroups : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>>
    {
      public global::Telnobex.Common.DomainTypes.IRandom random;

      public global::Telnobex.World world;

      public global::Telnobex.Unit.Context ctx;

      public global::Telnobex.Geometry.DomainTypes.Vec pos;

      /// <summary>
      /// 4 is terminal and is set by Close. 1, 2 and 3 record which kind of group was produced
      /// last, but every value other than 4 leads to the same sampling loop on the next call.
      /// </summary>
      public int State;

      public global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit> current;

      public RandomSpawnGroups(global::Telnobex.Common.DomainTypes.IRandom random, global::Telnobex.World world, global::Telnobex.Unit.Context ctx, global::Telnobex.Geometry.DomainTypes.Vec pos, int state, global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit> current)
      {
        this.random = random;
        this.world = world;
        this.ctx = ctx;
        this.pos = pos;
        this.State = state;
        this.current = current;
      }

      public override int GenerateNext(ref global::System.Collections.Generic.IEnumerable<global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>> next)
      {
        // Only the closed state ends the sequence.
        if (State == 4)
        {
          current = null;
          return 0;
        }
        // Rejection sampling: draw a point scaled by the map size, test it, and draw again until
        // one passes. There is no retry limit, so on a map with no qualifying point this loop
        // keeps running.
        while (true)
        {
          global::Telnobex.Geometry.DomainTypes.Vec size = global::Telnobex.Environment.WorldMap.size.Invoke(world.Map);
          double x = random.Float() * size.xComponent;
          double y = random.Float() * size.yComponent;
          pos = global::Telnobex.Geometry.DomainTypes.vec(x, y);
          global::Telnobex.DomainTypes.WorldMap map = world.Map;
          // The cheap tests come first. The point itself must be traversable and at least 1000
          // away from the map's spawnPos.
          if (global::Telnobex.Environment.WorldMap.traversable.Invoke(pos).Invoke(map) && global::Telnobex.Geometry.Vec.distance(pos, world.Map.spawnPos) >= 1000.0)
          {
            // Then the costly tests. findPath must return a route from the point to spawnPos (a
            // null result means none), and all 100 points of the TraversableTileCheck grid around
            // the point must be traversable. Seq.forall stops at the first blocked point.
            if (global::Telnobex.Environment.WorldMap.findPath(pos, world.Map.spawnPos, map) != null && global::Microsoft.FSharp.Collections.SeqModule.ForAll<global::System.Tuple<int, int>>(new Internal.TraversableTileCheck(world, pos), global::Microsoft.FSharp.Collections.SeqModule.AllPairs<int, int>(global::Microsoft.FSharp.Collections.SeqModule.Initialize<int>(10, new Internal.RangeIndexMapper()), global::Microsoft.FSharp.Collections.SeqModule.Initialize<int>(10, new Internal.RangeIndexMapperAlt()))))
            {
              // random.Int(0, 3) chooses the group: 0 gives a marine ring, 1 a wraith ring, and
              // any other result the formation with sieged tanks.
              switch (random.Int(0, 3))
              {
                case 0:
                  State = 1;
                  // ToList enumerates the group at once, so its units are constructed against
                  // world right here, inside GenerateNext. The whole group is yielded as one list.
                  current = global::Microsoft.FSharp.Collections.SeqModule.ToList<global::Telnobex.DomainTypes.IUnit>(new Internal.EnemyMarineRing(world, pos, 0, null));
                  return 1;
                case 1:
                  State = 2;
                  current = global::Microsoft.FSharp.Collections.SeqModule.ToList<global::Telnobex.DomainTypes.IUnit>(new Internal.EnemyWraithRing(world, pos, 0, null));
                  return 1;
                default:
                  State = 3;
                  current = global::Microsoft.FSharp.Collections.SeqModule.ToList<global::Telnobex.DomainTypes.IUnit>(new Internal.EnemyMarineFormation(world, ctx, pos, 0, null));
                  return 1;
              }
            }
          }
          // A rejected candidate resets pos before the next draw; pos holds a real value only
          // right after a successful pick.
          pos = default;
        }
      }

      public override void Close()
      {
        State = 4;
      }

      public override bool CheckClose
      {
        get
        {
          return false;
        }
      }

      public override global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit> LastGenerated
      {
        get
        {
          return current;
        }
      }

      /// <summary>
      /// A fresh enumeration starts with a default pos; the last sampled position is not carried
      /// over.
      /// </summary>
      public override global::System.Collections.Generic.IEnumerator<global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>> GetFreshEnumerator()
      {
        global::Telnobex.Geometry.DomainTypes.Vec pos = default;
        return new global::Telnobex.Internal.RandomSpawnGroups(random, world, ctx, pos, 0, null);
      }
    }

    /// <summary>
    /// Adapter that lets Seq.iter add each unit to the captured world. The null return is how F#'s
    /// unit value is represented.
    /// </summary>
    internal sealed class AddUnitToWorld : global::Microsoft.FSharp.Core.FSharpFunc<global::Telnobex.DomainTypes.IUnit, global::Microsoft.FSharp.Core.Unit>
    {
      public global::Telnobex.World world;

      internal AddUnitToWorld(global::Telnobex.World world)
      {
        this.world = world;
      }

      public override global::Microsoft.FSharp.Core.Unit Invoke(global::Telnobex.DomainTypes.IUnit arg00)
      {
        world.Add(arg00);
        return null;
      }
    }

    /// <summary>
    /// Builds the procedurally generated level. Every placement is relative to map.spawnPos: a
    /// mothership, four workers, five mineral fields, a small friendly army, a Spawner on the first
    /// enemy spawn point, and ten random enemy groups. Order matters: the mothership's rally
    /// commands are issued before anything is added, then every unit is added, and only then are
    /// the workers ordered to move.
    /// </summary>
    internal sealed class GeneratedWorldFactory : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Telnobex.Presentation.DomainTypes.IResourceManager, global::Telnobex.Common.DomainTypes.IRandom, global::Telnobex.World>
    {
      internal GeneratedWorldFactory()
      {
      }

      public override global::Telnobex.World Invoke(global::Telnobex.Presentation.DomainTypes.IResourceManager resourceManager, global::Telnobex.Common.DomainTypes.IRandom random)
      {
        // generate takes the random source, so the layout and spawnPos depend on its state.
        global::Telnobex.DomainTypes.WorldMap map = global::Telnobex.Environment.WorldMap.Detail.generate(resourceManager, random, true);
        global::Telnobex.World world = new global::Telnobex.World(resourceManager, map);

        // Workers in a row at y offset -75, with x offsets -30, -10, 10 and 30.
        global::Telnobex.Unit.Worker worker = new global::Telnobex.Unit.Worker(world, map.spawnPos + global::Telnobex.Geometry.DomainTypes.vec(-30.0, -75.0));
        global::Telnobex.Unit.Worker worker2 = new global::Telnobex.Unit.Worker(world, map.spawnPos + global::Telnobex.Geometry.DomainTypes.vec(-10.0, -75.0));
        global::Telnobex.Unit.Worker worker3 = new global::Telnobex.Unit.Worker(world, map.spawnPos + global::Telnobex.Geometry.DomainTypes.vec(10.0, -75.0));
        global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit> workers =
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Cons(worker,
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Cons(worker2,
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Cons(worker3,
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Cons(new global::Telnobex.Unit.Worker(world, map.spawnPos + global::Telnobex.Geometry.DomainTypes.vec(30.0, -75.0)),
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Empty))));

        // Five mineral fields at y offset -80, with x offsets -80, -40, 0, 40 and 80, each
        // constructed with 1000.
        global::Telnobex.Unit.MineralField mineral = new global::Telnobex.Unit.MineralField(world, map.spawnPos + global::Telnobex.Geometry.DomainTypes.vec(-80.0, -80.0), 1000);
        global::Telnobex.Unit.MineralField mineral2 = new global::Telnobex.Unit.MineralField(world, map.spawnPos + global::Telnobex.Geometry.DomainTypes.vec(-40.0, -80.0), 1000);
        global::Telnobex.Unit.MineralField mineral3 = new global::Telnobex.Unit.MineralField(world, map.spawnPos + global::Telnobex.Geometry.DomainTypes.vec(0.0, -80.0), 1000);
        global::Telnobex.Unit.MineralField mineral4 = new global::Telnobex.Unit.MineralField(world, map.spawnPos + global::Telnobex.Geometry.DomainTypes.vec(40.0, -80.0), 1000);
        global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit> minerals =
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Cons(mineral,
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Cons(mineral2,
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Cons(mineral3,
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Cons(mineral4,
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Cons(new global::Telnobex.Unit.MineralField(world, map.spawnPos + global::Telnobex.Geometry.DomainTypes.vec(80.0, -80.0), 1000),
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Empty)))));

        // One Context is shared by every command issued below and by the sieged tanks that the
        // enemy formations create.
        global::Telnobex.Unit.Context ctx = new global::Telnobex.Unit.Context(0.0, random, false);
        global::Telnobex.Unit.Mothership santa = new global::Telnobex.Unit.Mothership(world, map.spawnPos + global::Telnobex.Geometry.DomainTypes.vec(0.0, 50.0));
        // minerals[2] is the middle field at spawnPos + (0, -80), and it becomes the worker rally
        // point. The general rally point at +(-50, 225) lies beside the army's positions.
        santa.Command(ctx, global::Telnobex.DomainTypes.Command.NewPerform(global::Telnobex.DomainTypes.Action.NewWorkerRallyPoint(minerals[2].Pos)));
        santa.Command(ctx, global::Telnobex.DomainTypes.Command.NewPerform(global::Telnobex.DomainTypes.Action.NewRallyPoint(map.spawnPos + global::Telnobex.Geometry.DomainTypes.vec(-50.0, 225.0))));

        // The mothership comes first, followed by the workers.
        global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit> baseUnits = global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Cons(santa, workers);
        global::Telnobex.Unit.Marine.Shell marine = new global::Telnobex.Unit.Marine.Shell(world, map.spawnPos + global::Telnobex.Geometry.DomainTypes.vec(-50.0, 175.0), global::Telnobex.DomainTypes.Team.Friendly);
        global::Telnobex.Unit.Marine.Shell marine2 = new global::Telnobex.Unit.Marine.Shell(world, map.spawnPos + global::Telnobex.Geometry.DomainTypes.vec(0.0, 175.0), global::Telnobex.DomainTypes.Team.Friendly);
        global::Telnobex.Unit.Marine.Shell marine3 = new global::Telnobex.Unit.Marine.Shell(world, map.spawnPos + global::Telnobex.Geometry.DomainTypes.vec(50.0, 175.0), global::Telnobex.DomainTypes.Team.Friendly);
        global::Telnobex.Unit.Tank.Shell tank = new global::Telnobex.Unit.Tank.Shell(world, map.spawnPos + global::Telnobex.Geometry.DomainTypes.vec(50.0, 225.0), global::Telnobex.DomainTypes.Team.Friendly);
        // Three marines on y offset 175, a tank at (50, 225) and a wraith at (0, 225), all
        // Friendly. The Spawner uses map.enemySpawnPoints.Head, which throws if the generated map
        // has no enemy spawn points.
        global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit> army =
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Cons(marine,
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Cons(marine2,
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Cons(marine3,
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Cons(tank,
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Cons(new global::Telnobex.Unit.Wraith.Shell(world, map.spawnPos + global::Telnobex.Geometry.DomainTypes.vec(0.0, 225.0), global::Telnobex.DomainTypes.Team.Friendly),
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Cons(new global::Telnobex.Unit.Spawner(world, map.enemySpawnPoints.Head),
          global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>.Empty))))));
        // Final friendly order: mothership, workers, minerals, then the army with the Spawner
        // last.
        global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit> units = global::Microsoft.FSharp.Core.Operators.op_Append<global::Telnobex.DomainTypes.IUnit>(baseUnits, global::Microsoft.FSharp.Core.Operators.op_Append<global::Telnobex.DomainTypes.IUnit>(minerals, army));

        // Take 10 over the endless RandomSpawnGroups, flattened by Concat. Both are lazy, so no
        // point has been sampled and no enemy exists yet.
        global::System.Collections.Generic.IEnumerable<global::Telnobex.DomainTypes.IUnit> enemies = global::Microsoft.FSharp.Collections.SeqModule.Concat<global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>, global::Telnobex.DomainTypes.IUnit>(global::Microsoft.FSharp.Collections.SeqModule.Take<global::Microsoft.FSharp.Collections.FSharpList<global::Telnobex.DomainTypes.IUnit>>(10, new Internal.RandomSpawnGroups(random, world, ctx, default, 0, null)));
        // Seq.append walks the friendly list first and only then pulls the enemy groups. Sampling
        // and enemy construction therefore happen inside this Iterate call, after every friendly
        // unit is already in the world. Each unit is added as soon as it is reached.
        global::Microsoft.FSharp.Collections.SeqModule.Iterate<global::Telnobex.DomainTypes.IUnit>(new Internal.AddUnitToWorld(world), global::Microsoft.FSharp.Collections.SeqModule.Append<global::Telnobex.DomainTypes.IUnit>(units, enemies));

        // Runs after all units are in the world. Every worker is sent to minerals.Head, the field
        // at spawnPos + (-80, -80).
        foreach (global::Telnobex.DomainTypes.IUnit unit in workers)
        {
          unit.Command(ctx, global::Telnobex.DomainTypes.Command.NewPerform(global::Telnobex.DomainTypes.Action.NewMove(minerals.Head.Pos)));
        }
        return world;
      }
    }

    /// <summary>
    /// Same adapter as AddUnitToWorld, typed for marines.
    /// </summary>
    internal sealed class AddMarineToWorld : global::Microsoft.FSharp.Core.FSharpFunc<global::Telnobex.Unit.Marine.Shell, global::Microsoft.FSharp.Core.Unit>
    {
      public global::Telnobex.World world;

      internal AddMarineToWorld(global::Telnobex.World world)
      {
        this.world = world;
      }

      public override global::Microsoft.FSharp.Core.Unit Invoke(global::Telnobex.Unit.Marine.Shell arg00)
      {
        world.Add(arg00);
        return null;
      }
    }

    /// <summary>
    /// Lazy sequence of marines along two vertical lines. For each i from 0 to 30 it yields a
    /// friendly marine at (400, (i + 1) * 50), then an enemy marine at (1600, (i + 1) * 50): 31
    /// pairs, 62 marines, with y from 50 to 1550. The integer range enumerator is kept in a field,
    /// so Close and CheckClose exist to dispose it if enumeration stops early.
    /// </summary>
    internal sealed class MarineLineSequence : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<global::Telnobex.Unit.Marine.Shell>
    {
      public global::Telnobex.World world;

      public int Index;

      public global::System.Collections.Generic.IEnumerator<int> enumerator;

      /// <summary>
      /// 0 not started, 1 range enumerator created, 2 friendly yielded with its enemy partner due,
      /// 3 pair finished, 4 done with the enumerator released.
      /// </summary>
      public int State;

      public global::Telnobex.Unit.Marine.Shell current;

      public MarineLineSequence(global::Telnobex.World world, int index, global::System.Collections.Generic.IEnumerator<int> enumerator, int state, global::Telnobex.Unit.Marine.Shell current)
      {
        this.world = world;
        this.Index = index;
        this.enumerator = enumerator;
        this.State = state;
        this.current = current;
      }

      public override int GenerateNext(ref global::System.Collections.Generic.IEnumerable<global::Telnobex.Unit.Marine.Shell> next)
      {
        bool advance;
        switch (State)
        {
          case 1:
            advance = false;
            break;
          case 2:
            State = 3;
            // The enemy partner reuses Index, so both marines of a pair share one y; for Index 0
            // both sit at y 50.
            current = new global::Telnobex.Unit.Marine.Shell(world, global::Telnobex.Geometry.DomainTypes.vec(80.0 * 20.0, (Index + 1) * 50.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 3:
            // Index is cleared, then replaced by the next range value as soon as MoveNext
            // succeeds.
            Index = 0;
            advance = true;
            break;
          case 4:
            current = null;
            return 0;
          default:
            // RangeInt32(0, 1, 30) is the inclusive range 0 to 30 with step 1, which gives 31
            // values.
            enumerator = global::Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(0, 1, 30).GetEnumerator();
            State = 1;
            advance = true;
            break;
        }
        // When the range runs out, or state 1 is entered again, control falls to the cleanup
        // below.
        if (advance && enumerator.MoveNext())
        {
          Index = enumerator.Current;
          State = 2;
          // Friendlies use x = 20 * 20 = 400, and enemies use x = 80 * 20 = 1600.
          current = new global::Telnobex.Unit.Marine.Shell(world, global::Telnobex.Geometry.DomainTypes.vec(20.0 * 20.0, (Index + 1) * 50.0), global::Telnobex.DomainTypes.Team.Friendly);
          return 1;
        }
        // End of the sequence: mark it done, dispose the range enumerator and drop references, so
        // any later call returns 0 from state 4.
        State = 4;
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<global::System.Collections.Generic.IEnumerator<int>>(enumerator);
        enumerator = null;
        current = null;
        return 0;
      }

      /// <summary>
      /// Runs when a consumer stops early. If enumeration had started, the state is set to 4 before
      /// disposing, so a throwing Dispose still leaves the loop. The exception is kept and rethrown
      /// once the state is final.
      /// </summary>
      public override void Close()
      {
        global::System.Exception failure = null;
        while (State != 4)
        {
          try
          {
            if (State != 0)
            {
              State = 4;
              global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<global::System.Collections.Generic.IEnumerator<int>>(enumerator);
            }
            State = 4;
            current = null;
          }
          catch (global::System.Exception e)
          {
            failure = e;
          }
        }
        if (failure != null)
        {
          throw failure;
        }
      }

      /// <summary>
      /// True only in states 1 to 3, while the range enumerator may still be live, which tells the
      /// base class that Close must run.
      /// </summary>
      public override bool CheckClose
      {
        get
        {
          switch (State)
          {
            case 0:
            case 4:
              return false;
            default:
              return true;
          }
        }
      }

      public override global::Telnobex.Unit.Marine.Shell LastGenerated
      {
        get
        {
          return current;
        }
      }

      /// <summary>
      /// A new instance with no enumerator; each enumeration builds its own range and its own
      /// marines.
      /// </summary>
      public override global::System.Collections.Generic.IEnumerator<global::Telnobex.Unit.Marine.Shell> GetFreshEnumerator()
      {
        return new global::Telnobex.Internal.MarineLineSequence(world, 0, null, 0, null);
      }
    }

    /// <summary>
    /// Test level: a 100 × 100 empty map whose spawnPos is replaced with (50 * 20, 50 * 20) =
    /// (1000, 1000), populated with the two marine lines from MarineLineSequence.
    /// </summary>
    internal sealed class EmptyMarineWorldFactory : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Telnobex.Presentation.DomainTypes.IResourceManager, global::Telnobex.Common.DomainTypes.IRandom, global::Telnobex.World>
    {
      internal EmptyMarineWorldFactory()
      {
      }

      public override global::Telnobex.World Invoke(global::Telnobex.Presentation.DomainTypes.IResourceManager resourceManager, global::Telnobex.Common.DomainTypes.IRandom random)
      {
        global::Telnobex.DomainTypes.WorldMap worldMap;
        global::Telnobex.DomainTypes.WorldMap emptyMap = global::Telnobex.Environment.WorldMap.emptyFromSize(new global::Telnobex.Common.DomainTypes.VecI(100, 100), random, true);
        // The WorldMap is rebuilt field by field because only spawnPos changes; every other field
        // is copied from emptyMap.
        worldMap = new global::Telnobex.DomainTypes.WorldMap(emptyMap.tiles, emptyMap.model, emptyMap.fogOfWar, emptyMap.shroud, emptyMap.edges, global::Telnobex.Geometry.DomainTypes.vec(50.0 * 20.0, 50.0 * 20.0), emptyMap.enemySpawnPoints, emptyMap.grid, emptyMap.doodads);
        global::Telnobex.World world = new global::Telnobex.World(resourceManager, worldMap);
        // Iterating consumes the sequence once, constructing and adding all 62 marines in pair
        // order.
        global::Microsoft.FSharp.Collections.SeqModule.Iterate<global::Telnobex.Unit.Marine.Shell>(new Internal.AddMarineToWorld(world), new Internal.MarineLineSequence(world, 0, null, 0, null));
        return world;
      }
    }

    /// <summary>
    /// Same adapter as AddUnitToWorld, typed for wraiths.
    /// </summary>
    internal sealed class AddWraithToWorld : global::Microsoft.FSharp.Core.FSharpFunc<global::Telnobex.Unit.Wraith.Shell, global::Microsoft.FSharp.Core.Unit>
    {
      public global::Telnobex.World world;

      internal AddWraithToWorld(global::Telnobex.World world)
      {
        this.world = world;
      }

      public override global::Microsoft.FSharp.Core.Unit Invoke(global::Telnobex.Unit.Wraith.Shell arg00)
      {
        world.Add(arg00);
        return null;
      }
    }

    /// <summary>
    /// Same two-line layout and state handling as MarineLineSequence, but with wraiths: 31 friendly
    /// at x 400 and 31 enemy at x 1600, with y from 50 to 1550.
    /// </summary>
    internal sealed class WraithLineSequence : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<global::Telnobex.Unit.Wraith.Shell>
    {
      public global::Telnobex.World world;

      public int Index;

      public global::System.Collections.Generic.IEnumerator<int> enumerator;

      public int State;

      public global::Telnobex.Unit.Wraith.Shell current;

      public WraithLineSequence(global::Telnobex.World world, int index, global::System.Collections.Generic.IEnumerator<int> enumerator, int state, global::Telnobex.Unit.Wraith.Shell current)
      {
        this.world = world;
        this.Index = index;
        this.enumerator = enumerator;
        this.State = state;
        this.current = current;
      }

      public override int GenerateNext(ref global::System.Collections.Generic.IEnumerable<global::Telnobex.Unit.Wraith.Shell> next)
      {
        bool advance;
        switch (State)
        {
          case 1:
            advance = false;
            break;
          case 2:
            State = 3;
            current = new global::Telnobex.Unit.Wraith.Shell(world, global::Telnobex.Geometry.DomainTypes.vec(80.0 * 20.0, (Index + 1) * 50.0), global::Telnobex.DomainTypes.Team.Enemy);
            return 1;
          case 3:
            Index = 0;
            advance = true;
            break;
          case 4:
            current = null;
            return 0;
          default:
            // Inclusive range 0 to 30, giving 31 pairs.
            enumerator = global::Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(0, 1, 30).GetEnumerator();
            State = 1;
            advance = true;
            break;
        }
        // When the range is exhausted, control falls to the cleanup that disposes the enumerator.
        if (advance && enumerator.MoveNext())
        {
          Index = enumerator.Current;
          State = 2;
          current = new global::Telnobex.Unit.Wraith.Shell(world, global::Telnobex.Geometry.DomainTypes.vec(20.0 * 20.0, (Index + 1) * 50.0), global::Telnobex.DomainTypes.Team.Friendly);
          return 1;
        }
        State = 4;
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<global::System.Collections.Generic.IEnumerator<int>>(enumerator);
        enumerator = null;
        current = null;
        return 0;
      }

      /// <summary>
      /// As in MarineLineSequence, the state becomes 4 before Dispose, so the loop ends even if
      /// Dispose throws, and the kept exception is rethrown afterwards.
      /// </summary>
      public override void Close()
      {
        global::System.Exception failure = null;
        while (State != 4)
        {
          try
          {
            if (State != 0)
            {
              State = 4;
              global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<global::System.Collections.Generic.IEnumerator<int>>(enumerator);
            }
            State = 4;
            current = null;
          }
          catch (global::System.Exception e)
          {
            failure = e;
          }
        }
        if (failure != null)
        {
          throw failure;
        }
      }

      public override bool CheckClose
      {
        get
        {
          switch (State)
          {
            case 0:
            case 4:
              return false;
            default:
              return true;
          }
        }
      }

      public override global::Telnobex.Unit.Wraith.Shell LastGenerated
      {
        get
        {
          return current;
        }
      }

      public override global::System.Collections.Generic.IEnumerator<global::Telnobex.Unit.Wraith.Shell> GetFreshEnumerator()
      {
        return new global::Telnobex.Internal.WraithLineSequence(world, 0, null, 0, null);
      }
    }

    /// <summary>
    /// Wraith counterpart of EmptyMarineWorldFactory, with the same 100 × 100 empty map and
    /// spawnPos (1000, 1000).
    /// </summary>
    internal sealed class EmptyWraithWorldFactory : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Telnobex.Presentation.DomainTypes.IResourceManager, global::Telnobex.Common.DomainTypes.IRandom, global::Telnobex.World>
    {
      internal EmptyWraithWorldFactory()
      {
      }

      public override global::Telnobex.World Invoke(global::Telnobex.Presentation.DomainTypes.IResourceManager resourceManager, global::Telnobex.Common.DomainTypes.IRandom random)
      {
        global::Telnobex.DomainTypes.WorldMap worldMap;
        global::Telnobex.DomainTypes.WorldMap emptyMap = global::Telnobex.Environment.WorldMap.emptyFromSize(new global::Telnobex.Common.DomainTypes.VecI(100, 100), random, true);
        worldMap = new global::Telnobex.DomainTypes.WorldMap(emptyMap.tiles, emptyMap.model, emptyMap.fogOfWar, emptyMap.shroud, emptyMap.edges, global::Telnobex.Geometry.DomainTypes.vec(50.0 * 20.0, 50.0 * 20.0), emptyMap.enemySpawnPoints, emptyMap.grid, emptyMap.doodads);
        global::Telnobex.World world = new global::Telnobex.World(resourceManager, worldMap);
        // One pass over WraithLineSequence constructs and adds all 62 wraiths.
        global::Microsoft.FSharp.Collections.SeqModule.Iterate<global::Telnobex.Unit.Wraith.Shell>(new Internal.AddWraithToWorld(world), new Internal.WraithLineSequence(world, 0, null, 0, null));
        return world;
      }
    }
  }
}
