/*
 * Keeps a map from float depth to a screen-sized render target paired with a list of entries
 * (model, vector, double, color), and creates a layer on the first lookup of its depth. Changing
 * the resolution disposes each target and rebuilds it at the new size, keeping its entry list.
 * Clear empties the lists but keeps the targets, and Dispose releases the targets. Enumeration
 * yields each layer as a (depth, target, list) triple.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Telnobex.Common;
using Telnobex.Geometry;
using Vec = Telnobex.Geometry.DomainTypes.Vec;
using VecI = Telnobex.Common.DomainTypes.VecI;
using LayerEntry = System.Tuple<Microsoft.Xna.Framework.Graphics.Model, Telnobex.Geometry.DomainTypes.Vec, double, Microsoft.Xna.Framework.Color>;
using Layer = System.Tuple<Microsoft.Xna.Framework.Graphics.RenderTarget2D, System.Collections.Generic.List<System.Tuple<Microsoft.Xna.Framework.Graphics.Model, Telnobex.Geometry.DomainTypes.Vec, double, Microsoft.Xna.Framework.Color>>>;

namespace Telnobex.Presentation
{
  [Serializable]
  public partial class FullScreenLayers : IEnumerable<Tuple<float, RenderTarget2D, List<LayerEntry>>>, IDisposable
  {
    public VecI Resolution
    {
      get { return resolution; }
      set
      {
        // Setting an equal resolution keeps the existing targets instead of recreating them.
        if (!resolution.Equals(value))
        {
          resolution = value;
          // The rebuilt layers go into a new dictionary because assigning into the one being
          // enumerated would break the foreach.
          var tmp = new Dictionary<float, Layer>();
          foreach (var kvp in layers)
          {
            RenderTarget2D renderTarget2D = kvp.Value.Item1;
            List<LayerEntry> lst = kvp.Value.Item2;
            renderTarget2D.Dispose();
            tmp[kvp.Key] = new Layer(new RenderTarget2D(graphicsDevice, resolution.x, resolution.y, false, SurfaceFormat.Color, DepthFormat.Depth24Stencil8), lst);
          }
          layers = tmp;
        }
      }
    }

    public Layer Item(float depth)
    {
      Layer result;
      if (layers.TryGetValue(depth, out result))
      {
        return result;
      }
      var lst = new List<LayerEntry>();
      var renderTarget2D = new RenderTarget2D(graphicsDevice, resolution.x, resolution.y, false, SurfaceFormat.Color, DepthFormat.Depth24Stencil8);
      layers[depth] = new Layer(renderTarget2D, lst);
      // The returned tuple is a new instance but holds the same target and list as the stored
      // layer, so entries added through it reach the stored layer.
      return new Layer(renderTarget2D, lst);
    }

    public void Dispose()
    {
      foreach (var kvp in layers)
      {
        kvp.Value.Item1.Dispose();
      }
    }

    public void Clear()
    {
      foreach (var kvp in layers)
      {
        // Only the entry lists are emptied, so render targets are reused across frames.
        kvp.Value.Item2.Clear();
      }
    }

    IEnumerator<Tuple<float, RenderTarget2D, List<LayerEntry>>> IEnumerable<Tuple<float, RenderTarget2D, List<LayerEntry>>>.GetEnumerator()
    {
      return layers.Select(keyValue => new Tuple<float, RenderTarget2D, List<LayerEntry>>(keyValue.Key, keyValue.Value.Item1, keyValue.Value.Item2)).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      // The non-generic enumerator reuses the generic one through the explicit interface cast.
      return ((IEnumerable<Tuple<float, RenderTarget2D, List<LayerEntry>>>)this).GetEnumerator();
    }
  }
}
