using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RendererClosures = Adapters.RendererClosures;
using VecI = Telnobex.Common.DomainTypes.VecI;
using XnaColor = Microsoft.Xna.Framework.Color;

namespace Telnobex.Presentation
{
  using Unit = Microsoft.FSharp.Core.Unit;

  /// <summary>Renderer's constructor and End(), which draws everything collected this frame.</summary>
  public partial class Renderer
  {
    internal ReusableList<DomainTypes.ScreenPath> screenPaths;
    internal FullScreenLayers layers;

    public Renderer(GraphicsDevice graphicsDevice)
    {
      this.graphicsDevice = graphicsDevice;
      batches = new SpriteBatchPool(graphicsDevice);
      resolution = getResolution();
      sprites = new ReusableList<DomainTypes.Sprite>();
      fogSprites = new ReusableList<DomainTypes.Sprite>();
      texts = new ReusableList<DomainTypes.Text>();
      paths = new ReusableList<DomainTypes.Path>();
      screenPaths = new ReusableList<DomainTypes.ScreenPath>();
      minimapPixels = new ReusableList<MinimapRenderingInstruction>();
      minimapDrawTarget = null;
      // A 1×1 white texture, tinted by the sprite colour, stands in for sprites without a frame or
      // texture.
      dummyTexture = new Texture2D(graphicsDevice, 1, 1);
      dummyTexture.SetData(new[] { XnaColor.White });
      camera = new DomainTypes.Camera(Geometry.DomainTypes.Vec.Zero, 1.0, 1.0, 1.0);
      layers = new FullScreenLayers(graphicsDevice, resolution);
      fogLayer = new RenderTarget2D(graphicsDevice, resolution.x, resolution.y, false, SurfaceFormat.Color, DepthFormat.Depth24Stencil8);
      // The minimap targets start at 1×1. SetMinimap resizes them through MinimapResolution when
      // it receives tiles.
      minimapLayer = new RenderTarget2D(graphicsDevice, 1, 1, false, SurfaceFormat.Color, DepthFormat.Depth24Stencil8);
      minimapBaseRender = new Texture2D(graphicsDevice, 1, 1);
      minimapShroud = new Texture2D(graphicsDevice, 1, 1);
      minimapFog = new Texture2D(graphicsDevice, 1, 1);
    }

    internal static XnaColor minimapColorFunc(VecI pos, bool wall) => new RendererClosures.TileColorSelector().Invoke(new Tuple<VecI, bool>(pos, wall));

    internal static XnaColor minimapShroudColorFunc(VecI pos, double value) => new RendererClosures.WhiteScaler().Invoke(new Tuple<VecI, double>(pos, value));

    internal static XnaColor minimapFogColorFunc(VecI pos, double value) => new RendererClosures.FogWhiteScaler().Invoke(new Tuple<VecI, double>(pos, value));

    /// <summary>
    /// Draws the frame: fog sprites into the fog layer, the minimap into its layer, the models of each depth
    /// into their full-screen layer, then one batch with sprites, layers, texts and paths; then empties the lists.
    /// </summary>
    public void End()
    {
      // Reset here, so after End RenderInstructionCount holds the draws of this frame only.
      renderInstructionCount = 0;

      // All off-screen targets are filled before SetRenderTarget(null), so the screen pass can use
      // them as textures.
      graphicsDevice.SetRenderTarget(fogLayer);
      graphicsDevice.Clear(XnaColor.Transparent);
      batches.Draw(new RendererClosures.FogSpritesDrawer(this));

      graphicsDevice.SetRenderTarget(minimapLayer);
      graphicsDevice.Clear(XnaColor.Transparent);
      batches.Draw(new RendererClosures.MinimapContentsDrawer(this));

      foreach (var (_, target, models) in layers)
      {
        graphicsDevice.SetRenderTarget(target);
        graphicsDevice.Clear(XnaColor.Transparent);
        // SpriteBatch leaves alpha blending and no depth test behind. Models need opaque blending
        // and a depth buffer, set again for each layer. CullNone draws faces of either winding.
        graphicsDevice.BlendState = BlendState.Opaque;
        graphicsDevice.DepthStencilState = DepthStencilState.Default;
        graphicsDevice.RasterizerState = RasterizerState.CullNone;
        SeqModule.Iterate(new RendererClosures.ModelDrawer(this), models);
      }

      // Switching back to the back buffer discards it (RenderTargetUsage.DiscardContents), so it is cleared here.
      graphicsDevice.SetRenderTarget(null);
      graphicsDevice.Clear(Color.background);
      batches.Draw(new RendererClosures.ScreenBatchDrawer(this));

      // Everything queued is dropped after drawing, so each frame starts empty. List.Clear keeps
      // the capacity.
      sprites.Clear();
      fogSprites.Clear();
      texts.Clear();
      paths.Clear();
      screenPaths.Clear();
      minimapPixels.Clear();
      // The minimap is drawn only in frames that call DrawMinimap(pos, size) again.
      minimapDrawTarget = null;
      layers.Clear();
    }
  }

  /// <summary>SpriteBatches reused from frame to frame; each Draw runs one Begin/End pass, higher layer depth on top.</summary>
  public sealed class SpriteBatchPool : IDisposable
  {
    private readonly GraphicsDevice graphicsDevice;
    private readonly Stack<SpriteBatch> free = new Stack<SpriteBatch>();

    public SpriteBatchPool(GraphicsDevice graphicsDevice)
    {
      this.graphicsDevice = graphicsDevice;
    }

    public void Draw(FSharpFunc<SpriteBatch, Unit> body)
    {
      // Draw calls run one after another, so the pool normally holds a single batch. A nested Draw
      // inside body takes a second one.
      var batch = free.Count > 0 ? free.Pop() : new SpriteBatch(graphicsDevice);
      // FrontToBack sorts by layer depth, so the order in which sprites are added does not decide
      // what is on top.
      batch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);
      body.Invoke(batch);
      batch.End();
      free.Push(batch);
    }

    public void Dispose()
    {
      // Only batches currently in the pool are disposed.
      foreach (var batch in free)
        batch.Dispose();
      free.Clear();
    }
  }

  /// <summary>A list emptied every frame that keeps its storage.</summary>
  public sealed class ReusableList<T> : List<T>
  {
  }

  /// <summary>A rectangle drawn into the minimap layer, in map tiles.</summary>
  public readonly record struct MinimapRenderingInstruction(VecI Pos, VecI Size, float Depth, XnaColor Color);
}
