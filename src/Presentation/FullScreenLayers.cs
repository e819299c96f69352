/*
 * Holds the graphics device, the resolution and a dictionary of layers keyed by depth. The
 * constructor stores only the device and the resolution, and layers are added later.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using VecI = Telnobex.Common.DomainTypes.VecI;
using Layer = System.Tuple<Microsoft.Xna.Framework.Graphics.RenderTarget2D, System.Collections.Generic.List<System.Tuple<Microsoft.Xna.Framework.Graphics.Model, Telnobex.Geometry.DomainTypes.Vec, double, Microsoft.Xna.Framework.Color>>>;

namespace Telnobex.Presentation
{
  /// <summary>Fields and constructor of FullScreenLayers: one full-screen render target per model layer depth.</summary>
  public partial class FullScreenLayers
  {
    internal GraphicsDevice graphicsDevice;
    internal VecI resolution;
    /// <summary>
    /// Maps a layer depth to a render target paired with the models queued for it, each with a
    /// position, a number and a colour.
    /// </summary>
    internal Dictionary<float, Layer> layers = new Dictionary<float, Layer>();

    /// <summary>
    /// No render target is created here, so layers starts empty.
    /// </summary>
    public FullScreenLayers(GraphicsDevice graphicsDevice, VecI resolution)
    {
      this.graphicsDevice = graphicsDevice;
      this.resolution = resolution;
    }
  }
}
