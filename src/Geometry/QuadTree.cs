/*
 * Builds a rectangle-keyed quad tree over arbitrary values and queries it by area. init wraps each
 * value in a QuadTreeContainer with bounds from a caller-supplied function, and adds them all to
 * the storage. find and findInCircle both turn their shape into a RectangleF, ask the storage for
 * the containers it returns for that rectangle, and then unwrap the values. empty is init over no
 * items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

using Operators = Microsoft.FSharp.Core.Operators;
using PrintfModule = Microsoft.FSharp.Core.PrintfModule;
using FuncConvert = Microsoft.FSharp.Core.FuncConvert;
namespace Telnobex.Geometry
{
  using Microsoft.FSharp.Collections;
  using QuadTrees.Common;
  using QuadTrees.QTreeRect;
  using static DomainTypes;
  using System;
  using System.Diagnostics;
  using System.Drawing;
  using System.Collections;
  using System.Collections.Generic;
  using Microsoft.FSharp.Core;

  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class QuadTree
  {
    [CompilationArgumentCounts(new int[] { 2, 1 })]
    public static IEnumerable<T> find<T>(DomainTypes.Vec bounds_0, DomainTypes.Vec bounds_1, QuadTree<T> @this)
    {
      // The two corners go through Rectangle.normalize, which returns an origin and a size; that
      // is the form toRectangleF needs, since it reads its second Vec as width and height.
      Tuple<DomainTypes.Vec, DomainTypes.Vec> tuple;
      tuple = Rectangle.normalize(bounds_0, bounds_1);
      RectangleF toRectangleF;
      toRectangleF = Rectangle.toRectangleF(tuple.Item1, tuple.Item2);
      List<QuadTreeContainer<T>> GetObjects;
      // GetObjects fills a list right away, but the Seq.map below is lazy, so values are unwrapped
      // only as the caller enumerates the result.
      GetObjects = ((QuadTreeCommon<QuadTreeContainer<T>, QuadTreeRectNode<QuadTreeContainer<T>, RectangleF>, RectangleF>)@this.storage).GetObjects(toRectangleF);
      return Microsoft.FSharp.Collections.SeqModule.Map<QuadTreeContainer<T>, T>(new ContainerValueSelector<T>(), GetObjects);
    }

    [CompilationArgumentCounts(new int[]{2, 1})]
    public static IEnumerable<T> findInCircle<T>(DomainTypes.Vec circle_0, double circle_1, QuadTree<T> @this)
    {
      List<QuadTreeContainer<T>> GetObjects;
      // Only the rectangle from Circle.boundingRectangleF is queried, and no distance check
      // follows here, so the results are whatever the storage returns for that rectangle.
      GetObjects = ((QuadTreeCommon<QuadTreeContainer<T>, QuadTreeRectNode<QuadTreeContainer<T>, RectangleF>, RectangleF>)@this.storage).GetObjects(Circle.boundingRectangleF(circle_0, circle_1));
      return Microsoft.FSharp.Collections.SeqModule.Map<QuadTreeContainer<T>, T>(new CircleValueSelector<T>(), GetObjects);
    }

    [CompilationArgumentCounts(new int[] { 1, 1 })]
    public static QuadTree<T> init<T>(FSharpFunc<T, RectangleF> bounds, IEnumerable<T> items)
    {
      // Bounds are computed once per item as it is wrapped, so an item whose extent changes later
      // keeps the rectangle it had when added.
      QuadTrees.QuadTreeRect<QuadTreeContainer<T>> storage = new QuadTrees.QuadTreeRect<QuadTreeContainer<T>>();
      storage.AddRange(Microsoft.FSharp.Collections.SeqModule.Map<T, QuadTreeContainer<T>>(new BoundedContainerFactory<T>(bounds), items));
      return new QuadTree<T>(storage);
    }

    public static QuadTree<T> empty<T>()
    {
      // With no items, the bounds provider is never called; it exists only to satisfy init's
      // signature.
      return init<T>(new EmptyBoundsProvider<T>(), Microsoft.FSharp.Collections.SeqModule.Empty<T>());
    }

    [Serializable]
    internal sealed partial class BoundedContainerFactory<T> : FSharpFunc<T, QuadTreeContainer<T>>
    {
      /// <summary>
      /// Held so that each call to Invoke can compute the rectangle of the item it wraps.
      /// </summary>
      public FSharpFunc<T, RectangleF> bounds;

      [DebuggerNonUserCode]
      internal BoundedContainerFactory(FSharpFunc<T, RectangleF> bounds)
      {
        this.bounds = bounds;
      }

      public override QuadTreeContainer<T> Invoke(T x)
      {
        return new QuadTreeContainer<T>(x, bounds.Invoke(x));
      }
    }

    [Serializable]
    internal sealed class ContainerValueSelector<T> : FSharpFunc<QuadTreeContainer<T>, T>
    {
      [DebuggerNonUserCode]
      internal ContainerValueSelector()
      {
      }

      public override T Invoke(QuadTreeContainer<T> container)
      {
        return container.value;
      }
    }

    [Serializable]
    internal sealed class CircleValueSelector<T> : FSharpFunc<QuadTreeContainer<T>, T>
    {
      [DebuggerNonUserCode]
      internal CircleValueSelector()
      {
      }

      public override T Invoke(QuadTreeContainer<T> container)
      {
        return container.value;
      }
    }

    [Serializable]
    internal sealed class EmptyBoundsProvider<T> : FSharpFunc<T, RectangleF>
    {
      [DebuggerNonUserCode]
      internal EmptyBoundsProvider()
      {
      }

      /// <summary>
      /// Returns the default RectangleF for any input; it is reached only through empty, where
      /// there are no items.
      /// </summary>
      public override RectangleF Invoke(T _arg1)
      {
        return default;
      }
    }
  }
}
