/*
 * Binds TriangleExtractor to Telnobex.Geometry.Model3D.parse, which maps a Model to an optional
 * sequence of pairs of a double and a list of three-vector tuples.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Xna.Framework.Graphics;
using Telnobex.Geometry;

namespace StartupCode.Geometry
{
  static class Model3D
  {
    internal static readonly FSharpFunc<Model, FSharpOption<IEnumerable<Tuple<double, FSharpList<Tuple<Telnobex.Geometry.DomainTypes.Vec, Telnobex.Geometry.DomainTypes.Vec, Telnobex.Geometry.DomainTypes.Vec>>>>>> TriangleExtractor = Telnobex.Geometry.Model3D.parse;
    internal static int init;
  }
}
