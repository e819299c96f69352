/*
 * Function objects that the presentation renderer hands to F# collection helpers. They pick tile
 * colours, scale white by a factor, and draw sprites, text, paths, models and the minimap through
 * a SpriteBatch. Each drawing object holds the Renderer it reads textures, resolution, camera and
 * item lists from, and most also hold the batch to draw into. ScreenBatchDrawer is the top-level
 * pass over a screen batch: it builds the per-item drawers and runs them over the renderer's
 * collections in a fixed order. The segment drawers and the minimap pixel loop add one to the
 * renderer's renderInstructionCount for each draw call they issue.
 */
namespace Adapters;

using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VecI = Telnobex.Common.DomainTypes.VecI;
using Vec = Telnobex.Geometry.DomainTypes.Vec;
using GeometryTypes = Telnobex.Geometry.DomainTypes;
using PresentationTypes = Telnobex.Presentation.DomainTypes;
using Renderer = Telnobex.Presentation.Renderer;
using XnaColor = Microsoft.Xna.Framework.Color;

internal static class RendererClosures
{
	/// <summary>
	/// A two-argument function that ignores both integers and returns false for every pair.
	/// Deriving from the optimized closure base lets F# call it with both arguments at once instead
	/// of curried.
	/// </summary>
	[Serializable]
	internal sealed class ConstantFalseComparer : OptimizedClosures.FSharpFunc<int, int, bool>
	{
		internal ConstantFalseComparer()
		{
		}

		public override bool Invoke(int first, int second)
		{
			return false;
		}
	}

	/// <summary>
	/// Maps a tile position and wall flag to the wall colour when the flag is true and to the floor
	/// colour otherwise; the position is never read.
	/// </summary>
	[Serializable]
	internal sealed class TileColorSelector : FSharpFunc<Tuple<VecI, bool>, XnaColor>
	{
		internal TileColorSelector()
		{
		}

		public override XnaColor Invoke(Tuple<VecI, bool> tupledArg)
		{
			bool isWall = tupledArg.Item2;
			if (isWall)
				return Telnobex.Presentation.Color.wall;
			return Telnobex.Presentation.Color.floor;
		}
	}

	/// <summary>
	/// Multiplies every channel of opaque white, alpha included, by the tuple's factor and ignores
	/// the position. The cast to byte drops the fraction: a factor of 0.5 gives 255 * 0.5 = 127.5,
	/// so each channel is 127.
	/// </summary>
	[Serializable]
	internal sealed class WhiteScaler : FSharpFunc<Tuple<VecI, double>, XnaColor>
	{
		internal WhiteScaler()
		{
		}

		public override XnaColor Invoke(Tuple<VecI, double> tupledArg)
		{
			double factor = tupledArg.Item2;
			XnaColor white = XnaColor.White;
			return new XnaColor((byte)(white.R * factor), (byte)(white.G * factor), (byte)(white.B * factor), (byte)(white.A * factor));
		}
	}

	/// <summary>
	/// Applies the same per-channel scaling of white, alpha included, for fog; a factor of 0.25
	/// gives 63.75, stored as 63 in each channel.
	/// </summary>
	[Serializable]
	internal sealed class FogWhiteScaler : FSharpFunc<Tuple<VecI, double>, XnaColor>
	{
		internal FogWhiteScaler()
		{
		}

		public override XnaColor Invoke(Tuple<VecI, double> tupledArg)
		{
			double factor = tupledArg.Item2;
			XnaColor white = XnaColor.White;
			return new XnaColor((byte)(white.R * factor), (byte)(white.G * factor), (byte)(white.B * factor), (byte)(white.A * factor));
		}
	}

	/// <summary>
	/// Draws one sprite into the captured batch through the owner's drawSprite; FogSpritesDrawer
	/// creates one of these for each batch it walks.
	/// </summary>
	[Serializable]
	internal sealed class SpriteDrawer : FSharpFunc<PresentationTypes.Sprite, Unit>
	{
		public Renderer OwnerRenderer;
		public SpriteBatch batch;

		internal SpriteDrawer(Renderer ownerRenderer, SpriteBatch batch)
		{
			OwnerRenderer = ownerRenderer;
			this.batch = batch;
		}

		public override Unit Invoke(PresentationTypes.Sprite sprite)
		{
			OwnerRenderer.drawSprite(batch, sprite);
			// F# represents unit as null, so this null is the unit result the calling collection
			// helpers expect.
			return null!;
		}
	}

	/// <summary>
	/// Given a batch, draws every sprite in the owner's fogSprites in sequence order.
	/// </summary>
	[Serializable]
	internal sealed class FogSpritesDrawer : FSharpFunc<SpriteBatch, Unit>
	{
		public Renderer OwnerRenderer;

		internal FogSpritesDrawer(Renderer ownerRenderer)
		{
			OwnerRenderer = ownerRenderer;
		}

		public override Unit Invoke(SpriteBatch batch)
		{
			SeqModule.Iterate(new SpriteDrawer(OwnerRenderer, batch), OwnerRenderer.fogSprites);
			return null!;
		}
	}

	[Serializable]
	internal sealed partial class MinimapContentsDrawer : FSharpFunc<SpriteBatch, Unit>
	{
		public Renderer OwnerRenderer;

		internal MinimapContentsDrawer(Renderer ownerRenderer)
		{
			OwnerRenderer = ownerRenderer;
		}

		/// <summary>
		/// Covers the full MinimapResolution rectangle three times: the base render in untinted
		/// white, the fog texture tinted with half-opacity Base03, then the shroud tinted with
		/// solid Base03, at layer depths 0, 0.1 and 0.2.
		/// </summary>
		public override Unit Invoke(SpriteBatch batch)
		{
			Rectangle full = new Rectangle(0, 0, OwnerRenderer.MinimapResolution.x, OwnerRenderer.MinimapResolution.y);
			XnaColor shade = Telnobex.Presentation.Color.Solarized.Base03;
			batch.Draw(OwnerRenderer.minimapBaseRender, full, null, XnaColor.White, 0f, default(Vector2), SpriteEffects.None, 0f);
			batch.Draw(OwnerRenderer.minimapFog, full, null, Telnobex.Presentation.Color.withOpacity(0.5, shade), 0f, default(Vector2), SpriteEffects.None, 0.1f);
			batch.Draw(OwnerRenderer.minimapShroud, full, null, shade, 0f, default(Vector2), SpriteEffects.None, 0.2f);
			// Each instruction becomes one dummyTexture rectangle with its own position, size,
			// colour and depth, so the counter grows by the number of minimapPixels on every call.
			foreach (Telnobex.Presentation.MinimapRenderingInstruction pixel in OwnerRenderer.minimapPixels)
			{
				OwnerRenderer.renderInstructionCount = OwnerRenderer.renderInstructionCount + 1;
				batch.Draw(OwnerRenderer.dummyTexture, new Rectangle(pixel.Pos.x, pixel.Pos.y, pixel.Size.x, pixel.Size.y), null, pixel.Color, 0f, default(Vector2), SpriteEffects.None, pixel.Depth);
			}
			return null!;
		}
	}

	/// <summary>
	/// Unpacks a model, world position, rotation and tint from the tuple and forwards them to
	/// drawModel; unlike the sprite drawers it holds no batch.
	/// </summary>
	[Serializable]
	internal sealed class ModelDrawer : FSharpFunc<Tuple<Model, Vec, double, XnaColor>, Unit>
	{
		public Renderer OwnerRenderer;

		internal ModelDrawer(Renderer ownerRenderer)
		{
			OwnerRenderer = ownerRenderer;
		}

		public override Unit Invoke(Tuple<Model, Vec, double, XnaColor> tupledArg)
		{
			Model model = tupledArg.Item1;
			Vec position = tupledArg.Item2;
			double rotation = tupledArg.Item3;
			XnaColor color = tupledArg.Item4;
			OwnerRenderer.drawModel(model, position, rotation, color);
			return null!;
		}
	}

	/// <summary>
	/// Draws the minimap into a screen area. A black backdrop fills the whole area at depth 0.8,
	/// then minimapLayer is drawn at 0.81, scaled to fit with its aspect ratio kept and centred
	/// along the spare axis.
	/// </summary>
	[Serializable]
	internal sealed class MinimapDrawer : FSharpFunc<Tuple<VecI, VecI>, Unit>
	{
		public Renderer OwnerRenderer;
		public SpriteBatch batch;

		internal MinimapDrawer(Renderer ownerRenderer, SpriteBatch batch)
		{
			OwnerRenderer = ownerRenderer;
			this.batch = batch;
		}

		public override Unit Invoke(Tuple<VecI, VecI> tupledArg)
		{
			VecI position = tupledArg.Item1;
			VecI size = tupledArg.Item2;
			batch.Draw(OwnerRenderer.dummyTexture, new Rectangle(position.x, position.y, size.x, size.y), null, XnaColor.Black, 0f, default(Vector2), SpriteEffects.None, 0.8f);

			Texture2D minimap = OwnerRenderer.minimapLayer;
			Rectangle destination;
			// A texture at least as tall as it is wide fills the height. For example, area 200x100
			// and texture 50x100 give width 100 * 50 / 100 = 50 and offset (200 - 50) / 2 = 75;
			// integer division truncates both.
			if (minimap.Height >= minimap.Width)
			{
				int height = size.y;
				int width = height * minimap.Width / minimap.Height;
				int offset = (size.x - width) / 2;
				destination = new Rectangle(position.x + offset, position.y, width, height);
			}
			else
			{
				// A wider texture fills the width and is centred vertically; area 100x100 and
				// texture 200x50 give height 25 and offset 37.
				int width = size.x;
				int height = width * minimap.Height / minimap.Width;
				int offset = (size.y - height) / 2;
				destination = new Rectangle(position.x, position.y + offset, width, height);
			}

			batch.Draw(OwnerRenderer.minimapLayer, destination, null, XnaColor.White, 0f, default(Vector2), SpriteEffects.None, 0.81f);
			return null!;
		}
	}

	/// <summary>
	/// Draws one of the owner's sprites into the screen batch; ScreenBatchDrawer creates it for its
	/// pass over sprites.
	/// </summary>
	[Serializable]
	internal sealed class SpriteLayerDrawer : FSharpFunc<PresentationTypes.Sprite, Unit>
	{
		public Renderer OwnerRenderer;
		public SpriteBatch batch;

		internal SpriteLayerDrawer(Renderer ownerRenderer, SpriteBatch batch)
		{
			OwnerRenderer = ownerRenderer;
			this.batch = batch;
		}

		public override Unit Invoke(PresentationTypes.Sprite sprite)
		{
			OwnerRenderer.drawSprite(batch, sprite);
			return null!;
		}
	}

	/// <summary>
	/// Forwards one text item to drawText with the captured batch.
	/// </summary>
	[Serializable]
	internal sealed class TextDrawer : FSharpFunc<PresentationTypes.Text, Unit>
	{
		public Renderer OwnerRenderer;
		public SpriteBatch batch;

		internal TextDrawer(Renderer ownerRenderer, SpriteBatch batch)
		{
			OwnerRenderer = ownerRenderer;
			this.batch = batch;
		}

		public override Unit Invoke(PresentationTypes.Text text)
		{
			OwnerRenderer.drawText(batch, text);
			return null!;
		}
	}

	/// <summary>
	/// Forwards one world-space path to drawPath with the captured batch.
	/// </summary>
	[Serializable]
	internal sealed class PathDrawer : FSharpFunc<PresentationTypes.Path, Unit>
	{
		public Renderer OwnerRenderer;
		public SpriteBatch batch;

		internal PathDrawer(Renderer ownerRenderer, SpriteBatch batch)
		{
			OwnerRenderer = ownerRenderer;
			this.batch = batch;
		}

		public override Unit Invoke(PresentationTypes.Path path)
		{
			OwnerRenderer.drawPath(batch, path);
			return null!;
		}
	}

	/// <summary>
	/// Forwards one screen-space path to drawScreenPath with the captured batch.
	/// </summary>
	[Serializable]
	internal sealed class ScreenPathDrawer : FSharpFunc<PresentationTypes.ScreenPath, Unit>
	{
		public Renderer OwnerRenderer;
		public SpriteBatch batch;

		internal ScreenPathDrawer(Renderer ownerRenderer, SpriteBatch batch)
		{
			OwnerRenderer = ownerRenderer;
			this.batch = batch;
		}

		public override Unit Invoke(PresentationTypes.ScreenPath path)
		{
			OwnerRenderer.drawScreenPath(batch, path);
			return null!;
		}
	}

	[Serializable]
	internal sealed partial class ScreenBatchDrawer : FSharpFunc<SpriteBatch, Unit>
	{
		public Renderer OwnerRenderer;

		internal ScreenBatchDrawer(Renderer ownerRenderer)
		{
			OwnerRenderer = ownerRenderer;
		}

		/// <summary>
		/// Fills a screen batch in this order: the minimap when minimapDrawTarget holds a value
		/// (nothing for None), sprites, each render-target layer stretched over the full resolution
		/// at its own depth, the fog layer in half-opacity white at depth 0.59, then texts, world
		/// paths and screen paths.
		/// </summary>
		public override Unit Invoke(SpriteBatch batch)
		{
			Rectangle screen = new Rectangle(0, 0, OwnerRenderer.resolution.x, OwnerRenderer.resolution.y);
			OptionModule.Iterate(new MinimapDrawer(OwnerRenderer, batch), OwnerRenderer.minimapDrawTarget);
			SeqModule.Iterate(new SpriteLayerDrawer(OwnerRenderer, batch), OwnerRenderer.sprites);
			// Each layer tuple carries its depth first and its render target second; the model
			// list in the third slot is not read here.
			foreach (Tuple<float, RenderTarget2D, List<Tuple<Model, Vec, double, XnaColor>>> layer in OwnerRenderer.layers)
				batch.Draw(layer.Item2, screen, null, XnaColor.White, 0f, default(Vector2), SpriteEffects.None, layer.Item1);
			batch.Draw(OwnerRenderer.fogLayer, screen, null, Telnobex.Presentation.Color.withOpacity(0.5, XnaColor.White), 0f, default(Vector2), SpriteEffects.None, 0.59f);
			SeqModule.Iterate(new TextDrawer(OwnerRenderer, batch), OwnerRenderer.texts);
			SeqModule.Iterate(new PathDrawer(OwnerRenderer, batch), OwnerRenderer.paths);
			SeqModule.Iterate(new ScreenPathDrawer(OwnerRenderer, batch), OwnerRenderer.screenPaths);
			return null!;
		}
	}

	/// <summary>
	/// Draws one segment of a screen path as a one-pixel-high dummyTexture rectangle rotated by the
	/// segment angle. It has no constructor, so OwnerRenderer, batch and path must all be assigned
	/// before Invoke, which takes its colour and layer from path.
	/// </summary>
	[Serializable]
	internal sealed class ScreenSegmentDrawer : FSharpFunc<Tuple<VecI, VecI>, Unit>
	{
		public Renderer OwnerRenderer = null!;
		public SpriteBatch batch = null!;
		public PresentationTypes.ScreenPath path = null!;

		public override Unit Invoke(Tuple<VecI, VecI> segment)
		{
			VecI to = segment.Item2;
			VecI from = segment.Item1;
			Tuple<int, double> components = Telnobex.Presentation.Detail.segmentToComponents(GeometryTypes.ToVec(from), GeometryTypes.ToVec(to));
			double angle = components.Item2;
			int length = components.Item1;
			// Length and angle come from segmentToComponents on the two endpoints. The rectangle
			// starts at from, and the origin at half the source height on the left edge pins that
			// end while the rectangle turns.
			Rectangle destination = new Rectangle(from.x, from.y, length, 1);
			OwnerRenderer.renderInstructionCount = OwnerRenderer.renderInstructionCount + 1;
			batch.Draw(OwnerRenderer.dummyTexture, destination, null, path.color, (float)angle, new Vector2(0f, 0.5f), SpriteEffects.None, path.Layer);
			return null!;
		}
	}

	/// <summary>
	/// Draws one segment of a world-space path the same way; its three fields must likewise be
	/// assigned before Invoke.
	/// </summary>
	[Serializable]
	internal sealed class WorldSegmentDrawer : FSharpFunc<Tuple<Vec, Vec>, Unit>
	{
		public Renderer OwnerRenderer = null!;
		public SpriteBatch batch = null!;
		public PresentationTypes.Path path = null!;

		public override Unit Invoke(Tuple<Vec, Vec> segment)
		{
			Vec to = segment.Item2;
			Vec from = segment.Item1;
			Tuple<int, double> components = Telnobex.Presentation.Detail.segmentToComponents(from, to);
			double angle = components.Item2;
			// Only the start point is projected to the screen. The world length is scaled by
			// camera.Scale and rounded, so 10 at scale 1.5 gives 15, while the angle is used
			// unchanged.
			VecI screenFrom = Telnobex.Presentation.Camera.worldToScreen(from, OwnerRenderer.resolution, OwnerRenderer.camera);
			int length = (int)Math.Round(components.Item1 * OwnerRenderer.camera.Scale);
			Rectangle destination = new Rectangle(screenFrom.x, screenFrom.y, length, 1);
			OwnerRenderer.renderInstructionCount = OwnerRenderer.renderInstructionCount + 1;
			batch.Draw(OwnerRenderer.dummyTexture, destination, null, path.color, (float)angle, new Vector2(0f, 0.5f), SpriteEffects.None, path.Layer);
			return null!;
		}
	}
}
