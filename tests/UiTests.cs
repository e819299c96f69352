/*
 * Drives the player's side of the shared game: pause and options menus, victory and defeat
 * screens, selection, control groups, orders and the mothership's build queue. Input replays each
 * event the way the game's update would, so a test sees the state after the event's actions and
 * world effects are applied, while time moves only when the fixture steps frames. UiRuleTests
 * covers the rules underneath: digit keys to group events, device states to events, and which
 * events the UI root takes.
 */
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Xna.Framework.Input;
using Telnobex;
using Xunit;
using static Telnobex.UI.DomainTypes;
using Action = Telnobex.DomainTypes.Action;
using IUnit = Telnobex.DomainTypes.IUnit;
using Vec = Telnobex.Geometry.DomainTypes.Vec;
using Team = Telnobex.DomainTypes.Team;
using Cam = Telnobex.Presentation.Camera;
using UiElement = Telnobex.UI.Element;
using UiRoot = Telnobex.UI.Root;
using static Telnobex.HumanPlayerCoreModule;
using VecI = Telnobex.Common.DomainTypes.VecI;

// The player's side through the game's own UI root and human player, routed the way Telnobex.Game.Update routes
// input: what the UI root takes becomes GlobalActions, the rest (and the selection rectangle's Select) goes to the world.
[Collection("Game")]
public class UiTests
{
    readonly GameFixture fixture;
    public UiTests(GameFixture fixture) => this.fixture = fixture;
    /// <summary>
    /// Read on each use, since commands such as reset and Again replace game.world.
    /// </summary>
    Telnobex.Game game => fixture.Game;
    VecI res => game.resolution();
    Telnobex.Presentation.DomainTypes.Camera camera => game.world.HumanPlayer.self.camera;

    /// <summary>
    /// Internal so UiRuleTests builds modifier sets the same way.
    /// </summary>
    internal static FSharpSet<ButtonModifier> Mods(params ButtonModifier[] mods) => new FSharpSet<ButtonModifier>(mods);

    /// <summary>
    /// Each event goes first to the UI root; if it produced actions, or the game is paused, the
    /// world never sees it.
    /// </summary>
    void Input(params Event[] events)
    {
        foreach (var e in events)
        {
            var actions = UiRoot.handle(e, res, game.ui).ToList();
            foreach (var action in actions) game.handle(action);
            if (actions.Count > 0 || game.paused) continue;
            // The event goes into a ref cell handed to the aiming dispatcher when game.aiming is
            // set; whatever the cell holds afterwards goes on.
            var pending = new FSharpRef<FSharpList<Event>>(FSharpList<Event>.Cons(e, FSharpList<Event>.Empty));
            OptionModule.Iterate(new Adapters.MenuScreens.ButtonInputDispatcher { @this = game, events = pending }, game.aiming);
            // The world gets those events plus whatever the selection rectangle makes from them.
            var toWorld = ListModule.Append(pending.contents, ListModule.Choose(new Adapters.MenuScreens.SelectionRectangleUpdater(game.selectionRectangle), pending.contents));
            // A world update of 0 seconds applies the input without advancing time; each effect
            // goes to the game's handler.
            foreach (var effect in game.world.Update(0.0, game.random, res, toWorld))
                new Adapters.MenuScreens.WorldEffectHandler { @this = game }.Invoke(effect);
        }
    }

    /// <summary>
    /// Keys are pressed at screen (400, 240), so key orders that use a position, such as rally
    /// points, use that point.
    /// </summary>
    void Key(Keys key, params ButtonModifier[] mods) => Input(Event.NewButtonDown(ButtonPress.NewKey(key), Mods(mods), new VecI(400, 240)));
    /// <summary>
    /// A click is a down and an up at the same spot with the same modifiers.
    /// </summary>
    void Click(ButtonPress button, VecI at, params ButtonModifier[] mods) => Input(Event.NewButtonDown(button, Mods(mods), at), Event.NewButtonUp(button, Mods(mods), at));
    // just off the unit's centre: a click exactly on it is a zero-size box holding it
    VecI On(IUnit unit) => Cam.worldToScreen(unit.Pos, res, camera) + new VecI(2, 1);
    /// <summary>
    /// Finds the first button or command button with that label and clicks its centre, converted
    /// from UI to display coordinates.
    /// </summary>
    void Press(string label)
    {
        var element = game.ui.elements.First(e => e.content is ElementContent<GlobalActions>.Button b && b.item1 == label
            || e.content is ElementContent<GlobalActions>.CommandButton c && c.item.Label == label);
        Click(ButtonPress.Left, UiElement.toDisplayPos(res, element.position + element.size / 2));
    }
    /// <summary>
    /// Labels of buttons and command buttons plus the first line of each trimmed text; other
    /// elements are skipped.
    /// </summary>
    string[] Labels() => game.ui.elements.Select(e => e.content switch
    {
        ElementContent<GlobalActions>.Button b => b.item1,
        ElementContent<GlobalActions>.Text t => t.item2.Trim().Split('\n')[0],
        ElementContent<GlobalActions>.CommandButton c => c.item.Label,
        _ => null
    }).Where(x => x != null).ToArray();
    FSharpList<IUnit> Selected => game.world.HumanPlayer.self.selection.units;
    T[] Units<T>() => game.world.Units.OfType<T>().ToArray();

    [Fact]
    public void PauseOptionsBothControlsPagesAndConfirm()
    {
        // F10 pauses, and the pause menu shows the version text and four buttons.
        fixture.Type("level square-cave");
        var world = game.world;
        Key(Keys.F10);
        Assert.True(game.paused);
        Assert.Equal(new[] { "rev 0.1alpha", "Resume", "Reset", "Options", "Quit" }, Labels());
        Press("Options");
        Press("Controls");
        Assert.Equal("Unit Selection", Labels()[0]);
        // > and < page between the Controls pages.
        Press(">");
        Assert.Equal("General", Labels()[0]);
        Press("<");
        Assert.Equal("Unit Selection", Labels()[0]);
        Press("Back");
        Assert.Equal(new[] { "Controls", "Back" }, Labels());
        // Escape leaves Options for the pause menu; Quit asks for confirmation and No returns.
        Key(Keys.Escape);
        Press("Quit");
        Assert.Equal(new[] { "Quit the game?", "Yes", "No" }, Labels());
        Press("No");
        // Reset asks again; Yes unpauses with a new world.
        Press("Reset");
        Assert.Equal("Reload the game?", Labels()[0]);
        Press("Yes");
        Assert.False(game.paused);
        Assert.NotSame(world, game.world);
        // A frame runs before the HUD's Menu button is pressed; it pauses and Resume unpauses.
        fixture.Step(1);
        Press("Menu");
        Assert.True(game.paused);
        Press("Resume");
        Assert.False(game.paused);
    }

    [Fact]
    public void SpawnerDeathIsVictoryLosingAllIsDefeatAndAgainRestarts()
    {
        fixture.Type("level square-cave");
        // Damaging the single spawner far beyond any health, then two frames, gives the paused
        // victory screen.
        Units<Telnobex.Unit.Spawner>().Single().Damage(1000000);
        fixture.Step(2);
        Assert.True(game.paused);
        Assert.Equal(new[] { "Victory!", "Thanks for playing!", "Again", "Quit" }, Labels());
        // Quit then No leaves the victory screen, whose Again restarts unpaused.
        Press("Quit");
        Press("No");
        Press("Again");
        Assert.False(game.paused);
        // Killing every friendly unit and stepping two frames gives the defeat screen.
        foreach (var unit in game.world.Units.Where(u => u.Team.Equals(Team.Friendly)))
            unit.Damage(1000000);
        fixture.Step(2);
        Assert.Equal(new[] { "Defeat", "Again", "Quit" }, Labels());
    }

    [Fact]
    public void SelectByClickCtrlClickBoxTabAndControlGroups()
    {
        fixture.Type("level square-cave");
        var mothership = Units<Telnobex.Unit.Mothership>().Single();
        var workers = Units<Telnobex.Unit.Worker>();
        // A plain click on a worker selects only it; a Ctrl-click selects every worker.
        Click(ButtonPress.Left, On(workers[0]));
        Assert.IsType<Telnobex.Unit.Worker>(Assert.Single(Selected));
        Click(ButtonPress.Left, On(workers[0]), ButtonModifier.Ctrl);
        Assert.Equal(workers.Length, Selected.Length);
        // Ctrl+1 makes group 1 of the workers; clicking the mothership selects it, and one frame
        // lets the HUD show its name and health.
        Key(Keys.D1, ButtonModifier.Ctrl);
        Click(ButtonPress.Left, On(mothership));
        fixture.Step(1);
        Assert.Contains("Mothership", Labels());
        Assert.Contains("500/500", Labels());
        // Shift+2 and Shift+1 append the mothership to groups 2 and 1, then Alt+3 makes group 3 of
        // it exclusively, taking it out of the others: groups 0 to 3 hold 0, the workers, 0 and 1.
        Key(Keys.D2, ButtonModifier.Shift);
        Key(Keys.D1, ButtonModifier.Shift);
        Key(Keys.D3, ButtonModifier.Alt);
        Assert.Equal(new[] { 0, workers.Length, 0, 1 }, game.world.HumanPlayer.self.groups.Take(4).Select(g => g.Length));
        // 1 selects group 1 again: the workers alone.
        Key(Keys.D1);
        Assert.Equal(workers.Length, Selected.Length);
        Assert.All(Selected, u => Assert.IsType<Telnobex.Unit.Worker>(u));

        // A box 20 pixels beyond every unit's screen point, dragged from its high corner to its
        // low one, must select all workers and the mothership.
        var corners = workers.Cast<IUnit>().Append(mothership).Select(On).ToArray();
        var low = new VecI(corners.Min(p => p.x) - 20, corners.Min(p => p.y) - 20);
        var high = new VecI(corners.Max(p => p.x) + 20, corners.Max(p => p.y) + 20);
        Input(Event.NewButtonDown(ButtonPress.Left, Mods(), high), Event.NewButtonUp(ButtonPress.Left, Mods(), low));
        Assert.Equal(workers.Length + 1, Selected.Length);
        var tag = game.world.HumanPlayer.self.selection.selectionTag;
        Key(Keys.Tab);
        Assert.NotEqual(tag, game.world.HumanPlayer.self.selection.selectionTag);
    }

    [Fact]
    public void OrdersByRightClickKeysAndCommandButtons()
    {
        fixture.Type("level square-cave");
        // no worker or enemy may walk into the marines (or under the aimed click) while they stand still
        foreach (var unit in game.world.Units.Where(u => u is Telnobex.Unit.Worker || u.Team.Equals(Team.Enemy) && !(u is Telnobex.Unit.Spawner)))
            unit.Damage(1000000);
        // Ctrl-click on one friendly marine selects every one of them.
        var marines = Units<Telnobex.Unit.Marine.Shell>().Where(u => u.Team.Equals(Team.Friendly)).ToArray();
        Click(ButtonPress.Left, On(marines[0]), ButtonModifier.Ctrl);
        Assert.Equal(marines.Length, Selected.Length);
        fixture.Step(1);
        // Movement is measured at the marines' average position.
        Vec Centre() => new Vec(marines.Average(m => m.Pos.xComponent), marines.Average(m => m.Pos.yComponent));
        double Far(Vec to) => Telnobex.Geometry.Vec.distance(Centre(), to);
        // Right-clicking 80 below the mothership sends them; after 20 frames the centre must be
        // over 20 closer.
        var target = Units<Telnobex.Unit.Mothership>().Single().Pos + new Vec(0, 80);
        var before = Far(target);
        Click(ButtonPress.Right, Cam.worldToScreen(target, res, camera));
        fixture.Step(20);
        Assert.True(Far(target) < before - 20);
        // S stops them: over 10 more frames the centre moves less than 3.
        Key(Keys.S);
        var stopped = Centre();
        fixture.Step(10);
        Assert.True(Far(stopped) < 3);

        // The ATK button starts aiming; the left click gives the aimed order and ends aiming.
        Press("ATK");
        Assert.NotNull(game.aiming);
        Mouse.SetPosition(100, 240); // the aimed order goes where the mouse is; no unit there (the click also selects)
        Click(ButtonPress.Left, new VecI(100, 240));
        Assert.Null(game.aiming);
        // The STP button stops them like the S key.
        Press("STP");
        stopped = Centre();
        fixture.Step(10);
        Assert.True(Far(stopped) < 3);
    }

    [Fact]
    public void MothershipBuildsForMineralsEscRefundsAndSetsRallyPoints()
    {
        fixture.Type("level square-cave");
        var mothership = Units<Telnobex.Unit.Mothership>().Single();
        Click(ButtonPress.Left, On(mothership));
        int Minerals() => game.world.HumanPlayer.self.minerals;
        var minerals = Minerals();
        // Q and Shift+W together take 100 minerals; E leaves the minerals and the queue of two.
        Key(Keys.Q);
        Key(Keys.W, ButtonModifier.Shift);
        Assert.Equal(minerals - 100, Minerals());
        Key(Keys.E);
        Assert.Equal(minerals - 100, Minerals());
        Assert.Equal(2, mothership.UIInfo.buildQueue.Value.Queue.Length);
        // Two Escapes cancel both orders, refunding all 100 and leaving no queue.
        Key(Keys.Escape);
        Key(Keys.Escape);
        Assert.Equal(minerals, Minerals());
        Assert.Null(mothership.UIInfo.buildQueue);

        // Y sets the rally point and U the worker rally point at the world point under (400, 240),
        // where Key presses are placed.
        Key(Keys.Y);
        var at = Cam.screenToWorld(new VecI(400, 240), res, camera);
        Assert.Equal(at, mothership.core.rallyPosition.Value);
        Key(Keys.U);
        Assert.Equal(at, mothership.core.workerRallyPosition.Value);
        // Ctrl+right-click moves the rally point to the clicked point.
        Click(ButtonPress.Right, new VecI(500, 100), ButtonModifier.Ctrl);
        Assert.Equal(Cam.screenToWorld(new VecI(500, 100), res, camera), mothership.core.rallyPosition.Value);
    }
}

// Rules the player's input rests on (no device needed).
public class UiRuleTests
{
    static FSharpSet<ButtonModifier> Mods(params ButtonModifier[] mods) => UiTests.Mods(mods);

    [Fact]
    public void DigitKeysWithModifiersGiveGroupEvents()
    {
        // No modifier selects, Ctrl creates, Shift appends and Alt creates exclusively, each with
        // the digit as group number.
        var groups = new[] { (Mods(), GroupEvent.Select), (Mods(ButtonModifier.Ctrl), GroupEvent.Create),
            (Mods(ButtonModifier.Shift), GroupEvent.Append), (Mods(ButtonModifier.Alt), GroupEvent.ExclusiveCreate) };
        foreach (var (mods, expected) in groups)
            Assert.Equal(System.Tuple.Create(expected, 7), optsToGroupInt(mods, Keys.D7, null).Value);
        // D0 is group 0; a letter key gives no group.
        Assert.Equal(0, optsToGroupInt(Mods(), Keys.D0, null).Value.Item2);
        Assert.Null(optsToGroupInt(Mods(ButtonModifier.Ctrl), Keys.A, null));
        // Shift queues an order and Ctrl performs it.
        Assert.True(createCommand(Mods(ButtonModifier.Shift), Action.Stop).IsQueue);
        Assert.True(createCommand(Mods(ButtonModifier.Ctrl), Action.Stop).IsPerform);
    }

    [Fact]
    public void InputStatesBecomeKeyAndButtonEventsWithModifiers()
    {
        // Between the two states the left button goes down, A is let go and S goes down with left
        // Ctrl held.
        var mouse = new MouseState(10, 20, 0, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
        var clicked = new MouseState(10, 20, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
        var events = Telnobex.UI.Event.fromStateChange(mouse, new KeyboardState(Keys.A), clicked, new KeyboardState(Keys.LeftControl, Keys.S));
        // The new presses carry Ctrl and the mouse position; the release of A is a ButtonUp.
        Assert.Contains(Event.NewButtonDown(ButtonPress.Left, Mods(ButtonModifier.Ctrl), new VecI(10, 20)), events);
        Assert.Contains(Event.NewButtonDown(ButtonPress.NewKey(Keys.S), Mods(ButtonModifier.Ctrl), new VecI(10, 20)), events);
        Assert.Contains(events, e => e is Event.ButtonUp up && up.item1.Equals(ButtonPress.NewKey(Keys.A)));
        // With no change between states there are no button events, though S and the left button
        // are held.
        Assert.DoesNotContain(Telnobex.UI.Event.fromStateChange(clicked, new KeyboardState(Keys.S), clicked, new KeyboardState(Keys.S)), e => e.IsButtonDown || e.IsButtonUp);
    }

    [Fact]
    public void UiRootTakesButtonsAndHooksAndLetsClicksThroughPlainImages()
    {
        // A button, a plain image over the lower half of the 800 by 600 UI and an F10 hook, on a
        // root given null, Noop and a CameraRelativeAction.
        var go = FSharpFunc<Unit, GlobalActions>.FromConverter(_ => GlobalActions.Resume);
        var elements = ListModule.OfArray(new[] {
            new Element<GlobalActions>(new VecI(100, 100), new VecI(100, 50), 0.9f, ElementContent<GlobalActions>.NewButton("Go", Telnobex.Presentation.Color.wall, go)),
            new Element<GlobalActions>(new VecI(0, 300), new VecI(800, 300), 0.9f, ElementContent<GlobalActions>.NewImage(Telnobex.Presentation.DomainTypes.SpriteImage.WhiteSquare, Microsoft.Xna.Framework.Color.White, 0.0, false)),
            Menu.hook(Keys.F10, go) });
        var root = new Root<GlobalActions>(null, GlobalActions.Noop, new Adapters.MenuScreens.CameraRelativeAction(), elements);
        var none = Mods();
        // At two resolutions shaped unlike 800 by 600, fromDisplayPos must undo toDisplayPos, a
        // click in the button gives Resume and a click on the image gives nothing.
        foreach (var res in new[] { new VecI(1000, 600), new VecI(600, 800) })
        {
            var button = UiElement.toDisplayPos(res, new VecI(150, 120));
            Assert.Equal(new VecI(150, 120), UiElement.fromDisplayPos(res, button));
            Assert.Single(UiRoot.handle(Event.NewButtonDown(ButtonPress.Left, none, button), res, root), GlobalActions.Resume);
            Assert.Empty(UiRoot.handle(Event.NewButtonDown(ButtonPress.Left, none, UiElement.toDisplayPos(res, new VecI(150, 400))), res, root));
        }
        // The hooked F10 gives Resume; F11 has no hook and gives nothing.
        Assert.Single(UiRoot.handle(Event.NewButtonDown(ButtonPress.NewKey(Keys.F10), none, new VecI(0, 0)), new VecI(800, 600), root), GlobalActions.Resume);
        Assert.Empty(UiRoot.handle(Event.NewButtonDown(ButtonPress.NewKey(Keys.F11), none, new VecI(0, 0)), new VecI(800, 600), root));
    }
}
