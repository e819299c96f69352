/*
 * Groups units into clusters by flood fill over the world's spatial search, and decides whether a
 * unit is visible. findClusterFor repeatedly takes a cluster member not yet inspected, marks it,
 * and adds each unit within 100 of it that passes the predicate, until no member is left
 * uninspected. findClusterAt starts that search from each matching unit near a point. The nested
 * classes are the functions handed to the F# sequence calls, and two of them share the search's
 * sets.
 */
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Telnobex.DomainTypes;
using static Telnobex.Geometry.DomainTypes;

namespace Telnobex.Environment
{
  using Unit = Microsoft.FSharp.Core.Unit;
  public static partial class World
  {
    /// <summary>
    /// Returns the first cluster member that is not in inspected, or None (null) once every member
    /// has been inspected; unitVar0 is ignored.
    /// </summary>
    internal static FSharpOption<IUnit> FindUninspectedUnit(HashSet<IUnit> inspected, HashSet<IUnit> cluster, Unit unitVar0) =>
        Microsoft.FSharp.Collections.SeqModule.TryFind<IUnit>(
            (FSharpFunc<IUnit, bool>)new World.NotInspectedPredicate(inspected),
            (IEnumerable<IUnit>)cluster);

    public static IEnumerable<IUnit> findClusterFor(IUnit unit, FSharpFunc<IUnit, bool> pred, IWorld world)
    {
      HashSet<IUnit> inspected = new HashSet<IUnit>((IEnumerable<IUnit>)FSharpList<IUnit>.Empty);
      HashSet<IUnit> cluster = new HashSet<IUnit>((IEnumerable<IUnit>)FSharpList<IUnit>.Cons(unit, FSharpList<IUnit>.Empty));
      // The seed unit is never tested against pred, so it is always in the result. Example: A is
      // within 100 of B, and B is within 100 of C. Inspecting A adds B, inspecting B adds C, and
      // inspecting C adds nothing new, so the result is {A, B, C}.
      for (FSharpOption<IUnit> next = World.FindUninspectedUnit(inspected, cluster, (Unit)null); next != null; next = World.FindUninspectedUnit(inspected, cluster, (Unit)null))
      {
        IUnit x = next.Value;
        inspected.Add(x);
        // TryFind has finished scanning cluster before these additions, so cluster is not changed
        // while it is being enumerated.
        SeqModule.Iterate<IUnit>((FSharpFunc<IUnit, Unit>)new World.ClusterCollector(cluster), SeqModule.Filter<IUnit>(pred, world.Find(x.Pos, 100.0)));
      }
      return (IEnumerable<IUnit>) cluster;
    }

    /// <summary>
    /// Each matching unit within radius seeds its own flood fill. Distinct merges the overlapping
    /// clusters, and the result is empty when nothing nearby matches.
    /// </summary>
    public static IEnumerable<IUnit> findClusterAt(Vec pos, double radius, FSharpFunc<IUnit, bool> pred, IWorld world)
    {
      return Microsoft.FSharp.Collections.SeqModule.Distinct<IUnit>(
          Microsoft.FSharp.Collections.SeqModule.Collect<IUnit, IEnumerable<IUnit>, IUnit>(
              (FSharpFunc<IUnit, IEnumerable<IUnit>>)new World.ClusterNeighborMapper(pred, world),
              Microsoft.FSharp.Collections.SeqModule.Filter<IUnit>(pred, world.Find(pos, radius))));
    }

    /// <summary>
    /// A friendly unit is always visible; any other unit is visible when a friendly unit is within
    /// 500 of it.
    /// </summary>
    public static bool isUnitVisible(IUnit unit, IWorld @this) =>
      unit.Team.Equals((object) Team.Friendly, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer) ||
      Microsoft.FSharp.Collections.SeqModule.Exists<IUnit>(
          (FSharpFunc<IUnit, bool>) new World.IsFriendlyPredicate(),
          @this.Find(unit.Pos, 500.0));

    internal sealed class ClusterCollector : FSharpFunc<IUnit, Unit>
    {
      public HashSet<IUnit> cluster;

      internal ClusterCollector(HashSet<IUnit> cluster)
      {
        this.cluster = cluster;
      }

      /// <summary>
      /// Null is the F# unit value.
      /// </summary>
      public override Unit Invoke(IUnit x)
      {
        cluster.Add(x);
        return null;
      }
    }

    internal sealed partial class NotInspectedPredicate : FSharpFunc<IUnit, bool>
    {
      public HashSet<IUnit> inspected;

      internal NotInspectedPredicate(HashSet<IUnit> inspected)
      {
        this.inspected = inspected;
      }

      public override bool Invoke(IUnit x) => !inspected.Contains(x);
    }

    internal sealed partial class ClusterNeighborMapper : FSharpFunc<IUnit, IEnumerable<IUnit>>
    {
      public FSharpFunc<IUnit, bool> pred;
      public IWorld world;

      internal ClusterNeighborMapper(FSharpFunc<IUnit, bool> pred, IWorld world)
      {
        this.pred = pred;
        this.world = world;
      }

      public override IEnumerable<IUnit> Invoke(IUnit unit) => World.findClusterFor(unit, pred, world);
    }

    internal sealed class IsFriendlyPredicate : FSharpFunc<IUnit, bool>
    {
      internal IsFriendlyPredicate()
      {
      }

      public override bool Invoke(IUnit unit) =>
        unit.Team.Equals((object) Team.Friendly, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    }
  }
}
