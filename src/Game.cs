/*
 * Runs one game session on an XNA-style loop: the constructor builds the resources, a random
 * source, a world from the current world factory and the gameplay menu, and then the host calls
 * Update and Draw each frame. Update turns raw input into events and lets the UI claim them first.
 * Claimed events, global key bindings and one console command become GlobalActions that handle
 * applies, and then, unless paused, the unclaimed events go to the world. Draw queues sprites from
 * the world, telemetry, the input overlay, the selection box and the UI into one renderer and then
 * ends it. The world, UI root, aiming and paused flag are shared state that handle replaces
 * wholesale.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Telnobex.Common;
using static Telnobex.Common.DomainTypes;
using static Telnobex.Geometry.DomainTypes;
using Telnobex.Presentation;
using static Telnobex.Presentation.DomainTypes;
using static Telnobex.Telemetry.DomainTypes;
using Telnobex.UI;
using static Telnobex.UI.DomainTypes;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using VecI = Telnobex.Common.DomainTypes.VecI;
using Event = Telnobex.UI.DomainTypes.Event;

namespace Telnobex {
  [Serializable]
  public class Game : IDisposable {
    internal GraphicsDeviceManager GraphicsManager;
    internal Microsoft.Xna.Framework.Game game;
    /// <summary>
    /// window size saved just before entering fullscreen, so leaving fullscreen can put the window
    /// back to it.
    /// </summary>
    internal VecI lastClientSize;
    /// <summary>
    /// curried world builder; Reset calls it again with the resource manager and random source to
    /// get a fresh world, and LoadLevel replaces it.
    /// </summary>
    internal FSharpFunc<IResourceManager,FSharpFunc<IRandom,World>> currentWorldFactory;
    internal Console<GlobalActions> console;
    internal IResourceManager resourceManager;
    internal GraphicsDevice graphicsDevice;
    internal Renderer renderer;
    internal IRandom random;
    internal World world;
    /// <summary>
    /// null while not aiming; otherwise holds the function that turns a target position into the
    /// action to perform.
    /// </summary>
    internal FSharpOption<FSharpFunc<Vec,DomainTypes.Action>> aiming;
    internal Texture2D attackIcon;
    internal InputProcessor inputProcessor;
    internal SelectionRectangle selectionRectangle;
    internal StatCounter statCounter;
    internal Root<GlobalActions> ui;
    internal bool paused;
    public Game(Microsoft.Xna.Framework.Game game, GraphicsDeviceManager graphicsManager)
    {
      this.GraphicsManager = graphicsManager;
      this.game = game;
      this.lastClientSize = Internal.clientSize(game);
      this.currentWorldFactory = Internal.worldFactories["square-cave"];
      this.console = new Console<GlobalActions>(new Adapters.MenuScreens.ConsoleCommandParser());
      this.resourceManager = new Telnobex.Presentation.ResourceManager(game.Content, game.GraphicsDevice);
      this.graphicsDevice = game.GraphicsDevice;
      this.renderer = new Renderer(this.graphicsDevice);
      this.random = new Telnobex.Common.Random();
      // needs resourceManager and random, so it has to come after both are set.
      this.world = this.currentWorldFactory.Invoke(this.resourceManager).Invoke(this.random);
      this.aiming = null;
      this.attackIcon = this.resourceManager.Texture("UI/Attack");
      this.inputProcessor = new InputProcessor();
      this.selectionRectangle = new SelectionRectangle();
      this.statCounter = new StatCounter(this.resourceManager.Font("Fonts/Stats"), DateTime.Now, FSharpList<double>.Empty);
      this.ui = new Root<GlobalActions>(this.resourceManager.Font("Fonts/UI"), GlobalActions.Noop, new Adapters.MenuScreens.CameraRelativeAction(), Menu.gameplayMenu(this.world));
      this.paused = false;
      game.IsMouseVisible = true;
      game.Window.AllowUserResizing = true;
      var sync = new Adapters.MenuScreens.ClientSizeSyncHandler { @this = this };
      // window resizes are routed to the sync handler, which receives only the EventArgs; the
      // sender is dropped.
      new Adapters.MenuScreens.WindowResizeSubscriber(game.Window).Invoke(new Adapters.MenuScreens.EventHandlerFactory().Invoke(FuncConvert.FromFunc<object, EventArgs, Microsoft.FSharp.Core.Unit>((_, args) => sync.Invoke(args))));
    }
    public void Update(GameTime gameTime)
    {
      var dt = gameTime.ElapsedGameTime.TotalSeconds;
      var events = this.inputProcessor.Update();
      // what the UI takes (a button, a hook, the minimap) the world does not get
      var worldEvents = new List<Event>();
      var actions = new List<GlobalActions>();
      var uiHandler = new Adapters.MenuScreens.UiEventHandler { @this = this };
      foreach (var e in events) {
        // an event that yields no actions counts as unclaimed and passes on to the world; one that
        // yields any is withheld from it.
        var taken = new List<GlobalActions>(uiHandler.Invoke(e));
        if (taken.Count == 0) worldEvents.Add(e);
        actions.AddRange(taken);
      }
      // global bindings see every event, including the ones the UI claimed.
      actions.AddRange(Internal.globalActions(events));
      // at most one console command is taken per frame.
      actions.AddRange(OptionModule.ToList(Adapters.ConsoleExtensions.TryDequeue(this.console, null)));
      // actions run before the world update, so a Pause issued this frame already stops this
      // frame's world step.
      foreach (var action in actions)
        this.handle(action);
      if (!this.paused) {
        var pending = new FSharpRef<FSharpList<Event>>(ListModule.OfSeq(worldEvents));
        // when aiming, the dispatcher can rewrite the pending list through the ref before the
        // world sees it.
        OptionModule.Iterate(new Adapters.MenuScreens.ButtonInputDispatcher { @this = this, events = pending }, this.aiming);
        // events chosen by the selection rectangle updater are appended after the pending events
        // rather than replacing them.
        var playerEvents = ListModule.Append(pending.contents, ListModule.Choose(new Adapters.MenuScreens.SelectionRectangleUpdater(this.selectionRectangle), pending.contents));
        // while unpaused, the UI elements are rebuilt from the current world every frame, keeping
        // the font, consumed marker and camera-relative action.
        this.ui = new Root<GlobalActions>(this.ui.font, this.ui.consumed, this.ui.cameraRelative, Menu.gameplayMenu(this.world));
        SeqModule.Iterate(new Adapters.MenuScreens.WorldEffectHandler { @this = this }, this.world.Update(dt, this.random, this.resolution(), playerEvents));
      }
    }
    internal void handle(GlobalActions action)
    {
      switch (action) {
        case GlobalActions.LoadLevel load:
          this.currentWorldFactory = load.item;
          // Reset builds the world from the factory that was just stored.
          this.handle(GlobalActions.Reset);
          break;
        case GlobalActions.GameAction gameAction:
          // one context is shared by every selected unit so that ApplyContext can turn all their
          // commands into world effects at once.
          var context = new Telnobex.Unit.Context(0d, this.random, false);
          foreach (var unit in this.world.HumanPlayer.self.selection.units)
            unit.Command(context, Keyboard.GetState().IsKeyDown(Keys.LeftShift) ? DomainTypes.Command.NewQueue(gameAction.item) : DomainTypes.Command.NewPerform(gameAction.item));
          SeqModule.Iterate(new Adapters.MenuScreens.WorldEffectHandler { @this = this }, this.world.ApplyContext(context));
          break;
        case GlobalActions.AimAction aimAction:
          this.aiming = FSharpOption<FSharpFunc<Vec, DomainTypes.Action>>.Some(aimAction.item);
          break;
        case GlobalActions.SetCameraRelative setCamera:
          var size = Environment.WorldMap.size.Invoke(this.world.Map);
          var camera = this.world.HumanPlayer.Camera;
          // item holds fractions of the map size: on a 128 by 64 map, (0.5, 0.25) moves the camera
          // to (64, 16); the scale fields are kept.
          this.world.HumanPlayer.Camera = new Presentation.DomainTypes.Camera(new Vec(setCamera.item.x * size.x, setCamera.item.y * size.y), camera.scale, camera.targetScale, camera.oldScale);
          break;
        case GlobalActions.Confirm confirm:
          this.setUI(Menu.confirm(confirm.item2, confirm.item1, this.ui.elements));
          break;
        case GlobalActions.SetUIState setUIState:
          this.setUI(setUIState.item);
          break;
        default:
          if (action.IsToggleFullscreen) {
            // the size is recorded only while still windowed, before the toggle, so it is the real
            // window size.
            if (!this.GraphicsManager.IsFullScreen) this.lastClientSize = Internal.clientSize(this.game);
            this.GraphicsManager.ToggleFullScreen();
            // after returning to windowed mode the saved size is applied again.
            if (!this.GraphicsManager.IsFullScreen) this.setResolution(this.lastClientSize);
          } else if (action.IsReset) {
            this.world = this.currentWorldFactory.Invoke(this.resourceManager).Invoke(this.random);
            this.paused = false;
            this.aiming = null;
            this.setUI(Menu.gameplayMenu(this.world));
          } else if (action.IsToggleFog || action.IsToggleGrid || action.IsToggleLogging) {
            var s = this.world.Settings;
            // XOR with the action's flag flips only the matching setting; the other two are XORed
            // with false and stay as they were.
            this.world.Settings = new Settings(s.scrollEdge, s.cameraSpeed, s.fogOfWar ^ action.IsToggleFog, s.renderGrid ^ action.IsToggleGrid, s.logging ^ action.IsToggleLogging);
          } else if (action.IsResume) {
            this.paused = false;
          } else if (action.IsOptionsMenu) {
            this.setUI(Menu.options);
          } else if (action.IsControlsMenu) {
            this.setUI(Menu.controls);
          } else if (action.IsPause) {
            this.paused = true;
            // pausing drops any aim in progress, as Reset does.
            this.aiming = null;
            this.setUI(Menu.pause(this.resourceManager));
          } else if (action.IsExit) {
            this.game.Exit();
          }
          break;
      }
    }
    internal void setUI(FSharpList<Element<GlobalActions>> elements) {
      // only the elements change; the font, consumed marker and camera-relative action carry over.
      this.ui = new Root<GlobalActions>(this.ui.font, this.ui.consumed, this.ui.cameraRelative, elements);
    }
    public void Draw(GameTime _gameTime)
    {
      var resolution = this.resolution();
      var mouseState = Mouse.GetState();
      var mousePos = new VecI(mouseState.X, mouseState.Y);
      // stats are advanced with wall-clock time, not with the GameTime argument.
      this.statCounter = Telemetry.StatCounter.update(DateTime.Now, this.statCounter);
      this.graphicsDevice.Clear(Presentation.Color.background);
      OptionModule.Iterate(new Adapters.MenuScreens.CursorSpriteAdder(this, mousePos), this.aiming);
      // also handle paused stuff
      if (this.paused) {
        var shade = Presentation.Color.Solarized.Base03;
        // every channel, alpha included, is scaled to 80%, so the overlay is a partly transparent
        // dark layer.
        var dimmed = new Microsoft.Xna.Framework.Color((byte)(shade.R * 0.8), (byte)(shade.G * 0.8), (byte)(shade.B * 0.8), (byte)(shade.A * 0.8));
        // a screen sprite centred at half the resolution with the full resolution as its size
        // covers the whole viewport, at depth 0.9.
        this.renderer.sprites.Add(new Sprite(SpriteTarget.NewScreen(ValueTuple.Create(resolution/2, resolution)), 0d, dimmed, 0.9f, SpriteImage.WhiteSquare));
      }
      this.world.Render(renderer, resolution);
      Telemetry.StatCounter.render(this.renderer, this.world.Settings, this.statCounter);
      this.inputProcessor.Render(this.renderer, this.world.Settings);
      this.selectionRectangle.Render(this.renderer, mousePos);
      UI.Root.render(this.renderer, mousePos, resolution, this.ui);
      // End comes after every layer has queued its sprites.
      renderer.End();
    }
    /// <summary>
    /// only the renderer is disposed here.
    /// </summary>
    void IDisposable.Dispose() {
      ((IDisposable)renderer).Dispose();
    }
    internal void setResolution(VecI resolution) {
      GraphicsManager.PreferredBackBufferWidth = resolution.x;
      GraphicsManager.PreferredBackBufferHeight = resolution.y;
      // the preferred sizes take effect only once ApplyChanges is called.
      GraphicsManager.ApplyChanges();
    }
    internal VecI resolution() {
      // read from the current viewport on each call, so it follows resizes and fullscreen changes.
      return new VecI(graphicsDevice.Viewport.Width, graphicsDevice.Viewport.Height);
    }
  }
}
