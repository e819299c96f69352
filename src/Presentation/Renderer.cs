/*
 * Collects drawing requests during a frame and turns them into GPU draw calls, while owning the
 * render targets and textures for the fog layer and the minimap. The public Draw overloads only
 * append items to per-kind lists or to a layer entry, and the internal draw helpers convert one
 * recorded item into SpriteBatch or mesh calls against the current camera and resolution. Begin
 * must run first each frame, because it syncs the resolution with the viewport and stores the
 * camera that the helpers read. SetMinimap uploads minimap textures whose sizes come from the
 * MinimapResolution setter.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using static Telnobex.Common.DomainTypes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Vec = Telnobex.Geometry.DomainTypes.Vec;
using XnaColor = Microsoft.Xna.Framework.Color;

namespace Telnobex.Presentation
{
  [Serializable]
  public partial class Renderer : IDisposable
  {
    internal GraphicsDevice graphicsDevice;
    internal SpriteBatchPool batches;
    internal VecI resolution;
    internal ReusableList<DomainTypes.Sprite> sprites;
    internal ReusableList<DomainTypes.Sprite> fogSprites;
    internal ReusableList<DomainTypes.Text> texts;
    internal ReusableList<DomainTypes.Path> paths;
    internal ReusableList<MinimapRenderingInstruction> minimapPixels;
    /// <summary>
    /// Holds at most one minimap target; each call to the four-argument-free DrawMinimap overload
    /// replaces it.
    /// </summary>
    internal FSharpOption<Tuple<VecI, VecI>> minimapDrawTarget;
    internal Texture2D dummyTexture;
    internal DomainTypes.Camera camera;
    /// <summary>
    /// Incremented once per sprite, text or model drawn by the helpers below.
    /// </summary>
    internal int renderInstructionCount;
    internal RenderTarget2D fogLayer;
    internal RenderTarget2D minimapLayer;
    /// <summary>
    /// Last tile grid uploaded, kept so SetMinimap can skip re-rendering an unchanged grid.
    /// </summary>
    internal bool[,] minimapBase;
    internal Texture2D minimapBaseRender;
    internal Texture2D minimapShroud;
    internal Texture2D minimapFog;

    public void Draw(DomainTypes.Sprite sprite)
    {
      sprites.Add(sprite);
    }

    public void DrawFog(DomainTypes.Sprite sprite)
    {
      fogSprites.Add(sprite);
    }

    public void Draw(DomainTypes.Text text)
    {
      texts.Add(text);
    }

    public void Draw(DomainTypes.ScreenPath path)
    {
      screenPaths.Add(path);
    }

    public void Draw(DomainTypes.Path path)
    {
      paths.Add(path);
    }

    public void Draw(float layer, Model model, Vec pos, double rotation, XnaColor color)
    {
      var (_, items) = layers.Item(layer);

      items.Add(new Tuple<Model, Vec, double, XnaColor>(model, pos, rotation, color));
    }

    public void DrawMinimap(VecI pos, VecI size)
    {
      minimapDrawTarget = FSharpOption<Tuple<VecI, VecI>>.Some(new Tuple<VecI, VecI>(pos, size));
    }

    public void DrawMinimap(VecI pos, VecI size, float depth, XnaColor color)
    {
      // Each axis is clamped to at least one pixel, so a requested size of (0, 3) is recorded as
      // (1, 3).
      minimapPixels.Add(new MinimapRenderingInstruction(pos, new VecI(Math.Max(1, size.x), Math.Max(1, size.y)), depth, color));
    }

    public void SetMinimap(bool[,] tiles, double[,] shroud, double[,] fog)
    {
      // The base texture is rebuilt only when F# generic equality reports a different tile grid;
      // shroud and fog below are re-uploaded on every call.
      if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(minimapBase, tiles))
      {
        minimapBase = tiles;
        // Set before SetData so the textures are reallocated to the grid's dimensions first; if
        // the size is unchanged the setter keeps the existing textures.
        MinimapResolution = new VecI(tiles.GetLength(0), tiles.GetLength(1));
        var colors = Telnobex.Extensions.Array2D.enumerate(tiles)
            .Select(x =>
            {
              var (pos, flag) = x;
              return Renderer.minimapColorFunc(pos, flag);
            }).ToArray();
        minimapBaseRender.SetData(colors);
      }

      {
        var colors = Telnobex.Extensions.Array2D.enumerate(shroud)
            .Select(x =>
            {
              var (pos, value) = x;
              return Renderer.minimapShroudColorFunc(pos, value);
            }).ToArray();
        minimapShroud.SetData(colors);
      }

      {
        var colors = Telnobex.Extensions.Array2D.enumerate(fog)
            .Select(x =>
            {
              var (pos, value) = x;
              return Renderer.minimapFogColorFunc(pos, value);
            }).ToArray();
        minimapFog.SetData(colors);
      }
    }

    public void Begin(DomainTypes.Camera newCamera)
    {
      // Reads the viewport size each frame; setResolution does nothing unless it differs from the
      // layers' current resolution.
      setResolution(getResolution());
      camera = newCamera;
    }

    public VecI MinimapResolution
    {
      get =>
          new VecI(
            minimapLayer.Width,
            minimapLayer.Height);
      set
      {
        // Every dependent texture is replaced only when the size actually changes, avoiding a GPU
        // reallocation on each frame.
        if (!
            new VecI(
                  minimapLayer.Width,
                  minimapLayer.Height)
            .Equals(value))
        {
          minimapLayer.Dispose();
          minimapLayer =
          new RenderTarget2D(
            graphicsDevice,
            value.x,
            value.y,
            false,
            SurfaceFormat.Color,
            DepthFormat.Depth24Stencil8
          );

          minimapBaseRender.Dispose();
          minimapBaseRender =
              new Texture2D(
                graphicsDevice,
                value.x,
                value.y
              );

          minimapShroud.Dispose();
          // Shroud and fog use a quarter-size grid rounded up, so a 130 by 64 minimap gives
          // (130+3)/4 = 33 by (64+3)/4 = 16.
          minimapShroud =
              new Texture2D(
                  graphicsDevice,
                  (value.x + 3) / 4,
                  (value.y + 3) / 4);

          minimapFog.Dispose();
          minimapFog =
              new Texture2D(
                  graphicsDevice,
                  (value.x + 3) / 4,
                  (value.y + 3) / 4);

        }
      }
    }

    public int RenderInstructionCount => renderInstructionCount;

    /// <summary>
    /// Releases every GPU resource this class owns; the renderer is unusable afterwards.
    /// </summary>
    void IDisposable.Dispose()
    {
      batches.Dispose();
      dummyTexture.Dispose();
      layers.Dispose();
      fogLayer.Dispose();
      minimapLayer.Dispose();
      minimapBaseRender.Dispose();
      minimapShroud.Dispose();
      minimapFog.Dispose();
    }

    internal VecI getResolution()
    {
      return new VecI(
              graphicsDevice.Viewport.Width,
              graphicsDevice.Viewport.Height
              );
    }

    internal void setResolution(VecI newResolution)
    {
      // The comparison is against the layers' resolution, so the fog render target is recreated
      // only together with a layer resize.
      if (!layers.Resolution
        .Equals(newResolution))
      {
        resolution = newResolution;

        layers.Resolution = resolution;

        fogLayer.Dispose();
        fogLayer =
            new RenderTarget2D(
              graphicsDevice,
              resolution.x,
              resolution.y,
              false,
              SurfaceFormat.Color,
              DepthFormat.Depth24Stencil8
            );
      }
    }

    internal void drawSprite(SpriteBatch batch, DomainTypes.Sprite sprite)
    {
      // Converts the sprite's world or screen target into a pixel position and size using the
      // camera stored by Begin.
      var (screenPos, size) =
          Detail.posAndSize(camera, resolution, sprite.Target);

      Rectangle? rectOption;
      Texture2D tex;
      Vec texSize;

      switch (sprite.Image)
      {
        case DomainTypes.SpriteImage.Frame f:
          {
            var (sheet, index) = (f.Item1, f.Item2);
            // Frames are laid out on a grid, so with 32 by 32 frames, index (2, 1) selects the
            // source rectangle at (64, 32) of size 32 by 32.
            var offset = new VecI(index.x * sheet.FrameSize.x, index.y * sheet.FrameSize.y);
            var r = new Rectangle(offset.x, offset.y, sheet.FrameSize.x, sheet.FrameSize.y);

            tex = sheet.Texture;
            rectOption = r;
            texSize = Geometry.DomainTypes.ToVec(sheet.FrameSize);
          }

          break;
        case DomainTypes.SpriteImage.Texture f:
          {
            tex = f.Item;
            rectOption = null;
            texSize = Extensions.Texture2D.size(tex);
          }

          break;
        // Any other image kind draws the whole dummy texture.
        default:
          {
            tex = dummyTexture;
            rectOption = null;
            texSize = Extensions.Texture2D.size(dummyTexture);
          }

          break;
      }

      // The origin is half the source size, so rotation turns the sprite around its centre; for
      // frames that is half a frame, not half the sheet.
      var origin = 0.5 * texSize;
      // Position and size are rounded to whole pixels because a Rectangle takes integers.
      var dest =
          new Rectangle(
            (int)Math.Round(screenPos.xComponent),
            (int)Math.Round(screenPos.yComponent),
            (int)Math.Round(size.xComponent),
            (int)Math.Round(size.yComponent)
            );

      ++renderInstructionCount;
      
      batch.Draw(tex, dest, rectOption, sprite.Color, (float)sprite.Rotation, Extensions.Vec.toXNA(origin), SpriteEffects.None, sprite.Layer);
    }

    internal void drawText(SpriteBatch batch, DomainTypes.Text text)
    {
      var (screenPos, size) = Detail.posAndSize(camera, resolution, text.Target);

      ++renderInstructionCount;

      // Text is drawn unrotated from its top-left corner with a uniform scale; the computed size
      // is not used.
      batch.DrawString(text.Font, text.Message, Extensions.Vec.toXNA(screenPos), text.Color, 0f, Extensions.Vec.toXNA(Vec.Zero), new Vector2(text.Scale, text.Scale), SpriteEffects.None, text.Layer);
    }

    internal void drawScreenPath(SpriteBatch batch, DomainTypes.ScreenPath path)
    {
      // Consecutive points become segments, so three points give two segments and a path with
      // fewer than two points draws nothing.
      var pairs = SeqModule.Pairwise(path.Points);

      SeqModule.Iterate(new global::Adapters.RendererClosures.ScreenSegmentDrawer { OwnerRenderer = this, batch = batch, path = path }, pairs);
    }

    internal void drawPath(SpriteBatch batch, DomainTypes.Path path)
    {
      var pairs = SeqModule.Pairwise(path.Points);

      SeqModule.Iterate(new global::Adapters.RendererClosures.WorldSegmentDrawer { OwnerRenderer = this, batch = batch, path = path }, pairs);
    }

    internal void drawModel(Model model, Vec pos, double rotation, XnaColor color)
    {
      ++renderInstructionCount;

      var posX = (float)pos.xComponent;
      // The y axis is negated for both the model and the camera so that the two stay consistent
      // under a Vector3.Up view.
      var posY = -(float)pos.yComponent;

      var camZoom = (float)camera.Scale;

      // The camera offset is scaled by zoom because the world transform applies zoom last: with
      // zoom 2, a model at (10, 5) ends at (20, -10), which is exactly where a camera offset of
      // (10, 5) now looks.
      var camX = (float)camera.Offset.xComponent * camZoom;
      var camY = (float)camera.Offset.yComponent * camZoom * -1;

      var view = Matrix.CreateLookAt(
            new Vector3(camX, camY, 1000),
            new Vector3(camX, camY, 0),
            Vector3.Up
            );

      // An orthographic projection spanning the resolution makes one view unit equal one screen
      // pixel.
      var proj = Matrix.CreateOrthographic(resolution.x, resolution.y, -100, 10000);

      // Rotation is negated to match the flipped y axis, and the fixed factor of 200 scales model
      // units before placement.
      var trans =
          Matrix.CreateRotationZ(-(float)rotation) *
          Matrix.CreateScale(200f) *
          Matrix.CreateTranslation(new Vector3(posX, posY, 0)) *
          Matrix.CreateScale(camZoom);

      foreach (var mesh in model.Meshes)
      {
        foreach (var effect in mesh.Effects)
        {
          // Only BasicEffect instances get the transform and colour; other effect types are drawn
          // with whatever state they already hold.
          switch (effect)
          {
            case BasicEffect basicEffect:
              {
                basicEffect.World = trans;
                basicEffect.View = view;
                basicEffect.Projection = proj;

                basicEffect.AmbientLightColor = XnaColor.White.ToVector3();
                basicEffect.Alpha = 1f;
                basicEffect.DiffuseColor = color.ToVector3();
              }

              break;
          }
        }
        mesh.Draw();
      }
    }
  }
}
