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

namespace Telnobex {
  [Serializable]
  public class Game : IDisposable {
    internal GraphicsDeviceManager GraphicsManager;
    internal Microsoft.Xna.Framework.Game game;
    internal VecI lastClientSize;
    internal FSharpFunc<IResourceManager,FSharpFunc<IRandom,World>> currentWorldFactory;
    internal Console<GlobalActions> console;
    internal IResourceManager resourceManager;
    internal GraphicsDevice graphicsDevice;
    internal Renderer renderer;
    internal IRandom random;
    internal World world;
    internal FSharpOption<FSharpFunc<Vec,DomainTypes.Action>> aiming;
    internal Texture2D attackIcon;
    internal InputProcessor inputProcessor;
    internal SelectionRectangle selectionRectangle;
    internal StatCounter statCounter;
    internal Root<GlobalActions> ui;
    internal bool paused;
    public void Draw(GameTime _gameTime)
    {
      var game = this;
      var resolution = game.resolution();
      var vecI = Mouse.GetState();
      var vecI2 = new VecI(vecI.X, vecI.Y);
      this.statCounter = Telemetry.StatCounter.update(DateTime.Now, this.statCounter);
      this.graphicsDevice.Clear(Presentation.Color.background);
      OptionModule.Iterate(new Adapters.MenuScreens.CursorSpriteAdder(this, vecI2), this.aiming);
      // also handle paused stuff
      if (this.paused) {
        var shade = Presentation.Color.Solarized.Base03;
        var dimmed = new Microsoft.Xna.Framework.Color((byte)(shade.R * 0.8), (byte)(shade.G * 0.8), (byte)(shade.B * 0.8), (byte)(shade.A * 0.8));
        this.renderer.sprites.Add(new Sprite(SpriteTarget.NewScreen(ValueTuple.Create(resolution/2, resolution)), 0d, dimmed, 0.9f, SpriteImage.WhiteSquare));
      } else {

      }
      this.world.Render(renderer, resolution);
      Telemetry.StatCounter.render(this.renderer, this.world.Settings, this.statCounter);
      this.inputProcessor.Render(this.renderer, this.world.Settings);
      this.selectionRectangle.Render(this.renderer, vecI2);
      UI.Root.render(this.renderer, vecI2, resolution, this.ui);
      renderer.End();
    }
    void IDisposable.Dispose() {
      ((IDisposable)renderer).Dispose();
    }
    internal void setResolution(VecI resolution) {
      GraphicsManager.PreferredBackBufferWidth = resolution.x;
      GraphicsManager.PreferredBackBufferHeight = resolution.y;
      GraphicsManager.ApplyChanges();
    }
    internal VecI resolution() {
      return new VecI(graphicsDevice.Viewport.Width, graphicsDevice.Viewport.Height);
    }
  }
}
