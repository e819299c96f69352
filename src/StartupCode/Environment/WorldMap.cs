/*
 * Holds the world-map operations as shared static function values, each in curried form. Create
 * takes seven arguments in turn: a bool grid, a quad tree of model placements, position lists, a
 * Vec, a Vec list, an IRandom and a bool, and yields a WorldMap. CreateWorld builds one from just
 * an IRandom, a bool and a Model.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vec = Telnobex.Geometry.DomainTypes.Vec;

namespace StartupCode.Environment  {

	
	internal static class WorldMap {
		
		/// <summary>
		/// Evaluates to 0.25.
		/// </summary>
		internal static readonly double QuarterScale = 1.0 / 4.0;

		
		/// <summary>
		/// Same signature as IsTraversable, taking a position then a world map and giving a bool;
		/// this one comes from TraversableAtFactory, the other from Detail.traversable.
		/// </summary>
		internal static readonly FSharpFunc<Vec, FSharpFunc<Telnobex.DomainTypes.WorldMap, bool>> IsPassable = new Telnobex.Environment.WorldMap.Detail.TraversableAtFactory();

		
		internal static readonly FSharpFunc<Telnobex.Common.DomainTypes.IRandom, FSharpFunc<bool, FSharpFunc<Microsoft.Xna.Framework.Graphics.Model, Telnobex.DomainTypes.WorldMap>>> CreateWorld = new Telnobex.Environment.WorldMap.MeshesFactory();

		
		internal static readonly FSharpFunc<bool[,], FSharpFunc<Telnobex.Geometry.DomainTypes.QuadTree<Tuple<Microsoft.Xna.Framework.Graphics.Model, Telnobex.Geometry.DomainTypes.Vec, double>>, FSharpFunc<IEnumerable<FSharpList<Telnobex.Geometry.DomainTypes.Vec>>, FSharpFunc<Telnobex.Geometry.DomainTypes.Vec, FSharpFunc<FSharpList<Telnobex.Geometry.DomainTypes.Vec>, FSharpFunc<Telnobex.Common.DomainTypes.IRandom, FSharpFunc<bool, Telnobex.DomainTypes.WorldMap>>>>>>> Create = new Telnobex.Environment.WorldMap.CreateFactory();

		
		/// <summary>
		/// Gives a world map's size as a Vec.
		/// </summary>
		internal static readonly FSharpFunc<Telnobex.DomainTypes.WorldMap, Vec> Size = new Telnobex.Environment.WorldMap.SizeSelector();

		
		internal static readonly FSharpFunc<Vec, FSharpFunc<Telnobex.DomainTypes.WorldMap, bool>> IsTraversable = Telnobex.Environment.WorldMap.Detail.traversable;

		internal static int init;
	}
}
