/*
 * Defines the data the program's units and world share: a WorldMap record that bundles grids,
 * spatial trees, spawn points and a path grid; closed case types for build tasks, actions,
 * commands, teams, unit tags, action-button kinds and effects; and the IUnit, IContext, IWorld and
 * Producer contracts that connect them. IUnit.Command receives a Command, and each Command wraps
 * an Action. IContext.Yield accepts Effect values, and the Produce and CancelProduction effects
 * carry a Producer, whose Build takes a BuildQueueTask. Most case types store an integer tag, with
 * payload cases as nested subclasses and payload-free cases as shared static instances. Where a
 * type defines equality, hashing or ordering, it matches tags first and then compares payloads
 * field by field, and it builds hashes by repeating one shift-and-add step per field, seeded with
 * the tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Telnobex {
  [AutoOpen]
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class DomainTypes {
    /// <summary>
    /// Folds all nine WorldMap fields into one int, starting from 0 and applying the same mixing
    /// step once per field: doodads first, then grid, enemySpawnPoints, spawnPos, edges, shroud,
    /// fogOfWar, model, and tiles last. Because each step shifts the running value before adding,
    /// the result depends on this order. The comparer passed in decides how nested values hash. Any
    /// field added to WorldMap must be added here and in both equality helpers below, or two maps
    /// that compare equal could produce different hashes.
    /// </summary>
    internal static int ComputeHash(IEqualityComparer comp, WorldMap map, Microsoft.FSharp.Core.Unit unitVar) {
      int h = 0;
      // With h = 0 the shifts contribute nothing, so this first step leaves h equal to the doodads
      // hash minus 1640531527. For example, a doodads hash of 100 gives -1640531427. Every later
      // step shifts that running value left by 6 and right by 2 before adding the fixed constant
      // and the next field's hash.
      h = (h << 6) + (h >> 2) - 1640531527 + map.doodads.GetHashCode(comp);
      // The path grid and the arrays go through F# generic hashing with the given comparer rather
      // than their own GetHashCode, so the comparer also governs their contents.
      h = (h << 6) + (h >> 2) - 1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Pathfind.JPSPlus.PathGrid>(comp, map.grid);
      h = (h << 6) + (h >> 2) - 1640531527 + map.enemySpawnPoints.GetHashCode(comp);
      h = (h << 6) + (h >> 2) - 1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Geometry.DomainTypes.Vec>(comp, map.spawnPos);
      h = (h << 6) + (h >> 2) - 1640531527 + map.edges.GetHashCode(comp);
      // The two-dimensional double arrays are hashed by F# structural hashing of their contents,
      // not by reference, so two distinct arrays holding the same values contribute the same
      // amount.
      h = (h << 6) + (h >> 2) - 1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double[,]>(comp, map.shroud);
      h = (h << 6) + (h >> 2) - 1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double[,]>(comp, map.fogOfWar);
      h = (h << 6) + (h >> 2) - 1640531527 + map.model.GetHashCode(comp);
      // Tiles is mixed in last, even though both Equals paths compare it first. The order of
      // comparison does not affect the result, but the order of hashing does.
      h = (h << 6) + (h >> 2) - 1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<bool[,]>(comp, map.tiles);
      return h;
    }
    /// <summary>
    /// Compares every field except tiles, in the order model, fogOfWar, shroud, edges, spawnPos,
    /// enemySpawnPoints, grid, doodads, and stops at the first mismatch. Tiles is left out because
    /// Equals(object, IEqualityComparer) checks it before calling this helper, so calling this
    /// helper alone would ignore differences in tiles. The comparer is passed through to each
    /// field, including the nested QuadTree and list Equals calls.
    /// </summary>
    internal static bool WorldMapEqualsWithComparer(WorldMap @this, WorldMap obj, IEqualityComparer comp, Microsoft.FSharp.Core.Unit unitVar) =>
      @this.model.Equals(obj.model, comp) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<double[,]>(comp, @this.fogOfWar, obj.fogOfWar) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<double[,]>(comp, @this.shroud, obj.shroud) && @this.edges.Equals(obj.edges, comp)
      && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Geometry.DomainTypes.Vec>(comp, @this.spawnPos, obj.spawnPos) && @this.enemySpawnPoints.Equals(obj.enemySpawnPoints, comp) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Pathfind.JPSPlus.PathGrid>(comp, @this.grid, obj.grid) && @this.doodads.Equals(obj.doodads, comp);
    /// <summary>
    /// Implements IEquatable equality. A null obj returns false at once. Otherwise it compares
    /// tiles and then the remaining fields in the same order as the comparer variant, using F# ER
    /// equality. Under ER equality a NaN stored in fogOfWar or shroud counts as equal to NaN, so a
    /// map always equals itself even when those arrays hold NaN.
    /// </summary>
    internal static bool WorldMapEquals(WorldMap @this, WorldMap obj, Microsoft.FSharp.Core.Unit unitVar) =>
      obj != null && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<bool[,]>(@this.tiles, obj.tiles) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.model, obj.model) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<double[,]>(@this.fogOfWar, obj.fogOfWar) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<double[,]>(@this.shroud, obj.shroud)
      && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.edges, obj.edges) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.spawnPos, obj.spawnPos) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.enemySpawnPoints, obj.enemySpawnPoints) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.grid, obj.grid) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.doodads, obj.doodads);

    /// <summary>
    /// Nine-field F# record describing one map. The constructor sets every field once, and the
    /// read-only properties expose them. The arrays and trees it points to are ordinary mutable
    /// objects held by reference, so writes made through Tiles, FogOfWar or Shroud are visible to
    /// every holder of the same map. Equality and hashing are structural over all fields through
    /// the static helpers above, so two separately built maps with equal contents compare equal and
    /// hash alike.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class WorldMap : IEquatable<WorldMap>, IStructuralEquatable {
      /// <summary>
      /// Two-dimensional flag grid. It is the first field both Equals paths compare and the last
      /// one the hash mixes in.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal bool[,] tiles;
      /// <summary>
      /// Spatial tree whose entries each pair an XNA Model with a Vec position and a double.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Geometry.DomainTypes.QuadTree<Tuple<Microsoft.Xna.Framework.Graphics.Model, Geometry.DomainTypes.Vec, double>> model;
      /// <summary>
      /// Two-dimensional grid of doubles, compared and hashed by content like shroud.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal double[,] fogOfWar;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal double[,] shroud;
      /// <summary>
      /// Spatial tree whose entries are F# lists of Vec points.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Geometry.DomainTypes.QuadTree<FSharpList<Geometry.DomainTypes.Vec>> edges;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Geometry.DomainTypes.Vec spawnPos;
      /// <summary>
      /// Immutable F# list of points, compared element by element in order.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpList<Geometry.DomainTypes.Vec> enemySpawnPoints;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Pathfind.JPSPlus.PathGrid grid;
      /// <summary>
      /// Spatial tree whose entries are tuples of one Vec and two doubles.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Geometry.DomainTypes.QuadTree<Tuple<Geometry.DomainTypes.Vec, double, double>> doodads;
      
      /// <summary>
      /// Stores each argument exactly as passed, with no copying or checks. The arrays and trees
      /// therefore stay shared with the caller, and later changes the caller makes to them are seen
      /// through this record.
      /// </summary>
      public WorldMap(bool[,] tiles, Geometry.DomainTypes.QuadTree<Tuple<Microsoft.Xna.Framework.Graphics.Model, Geometry.DomainTypes.Vec, double>> model, double[,] fogOfWar, double[,] shroud, Geometry.DomainTypes.QuadTree<FSharpList<Geometry.DomainTypes.Vec>> edges, Geometry.DomainTypes.Vec spawnPos, FSharpList<Geometry.DomainTypes.Vec> enemySpawnPoints, Pathfind.JPSPlus.PathGrid grid, Geometry.DomainTypes.QuadTree<Tuple<Geometry.DomainTypes.Vec, double, double>> doodads) {
        this.tiles = tiles;
        this.model = model;
        this.fogOfWar = fogOfWar;
        this.shroud = shroud;
        this.edges = edges;
        this.spawnPos = spawnPos;
        this.enemySpawnPoints = enemySpawnPoints;
        this.grid = grid;
        this.doodads = doodads;
      }
      
      /// <summary>
      /// The CompilationMapping index on each property gives the record field's position (0 to 8).
      /// F# reflection and printing use it to list fields in this order.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public bool[,] Tiles => this.tiles;

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public Geometry.DomainTypes.QuadTree<Tuple<Microsoft.Xna.Framework.Graphics.Model, Geometry.DomainTypes.Vec, double>> Model => this.model;

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public double[,] FogOfWar => this.fogOfWar;

      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public double[,] Shroud => this.shroud;

      [CompilationMapping(SourceConstructFlags.Field, 4)]
      public Geometry.DomainTypes.QuadTree<FSharpList<Geometry.DomainTypes.Vec>> Edges => this.edges;

      [CompilationMapping(SourceConstructFlags.Field, 5)]
      public Geometry.DomainTypes.Vec SpawnPos => this.spawnPos;

      [CompilationMapping(SourceConstructFlags.Field, 6)]
      public FSharpList<Geometry.DomainTypes.Vec> EnemySpawnPoints => this.enemySpawnPoints;

      [CompilationMapping(SourceConstructFlags.Field, 7)]
      public Pathfind.JPSPlus.PathGrid Grid => this.grid;

      [CompilationMapping(SourceConstructFlags.Field, 8)]
      public Geometry.DomainTypes.QuadTree<Tuple<Geometry.DomainTypes.Vec, double, double>> Doodads => this.doodads;

      /// <summary>
      /// Builds an F# printf formatter for "%+A" on every call and applies it to this record,
      /// producing the structured F# text of all nine fields. Large arrays make this output long.
      /// </summary>
      public override string ToString() {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<WorldMap, string>>(new PrintfFormat<FSharpFunc<WorldMap, string>, Microsoft.FSharp.Core.Unit, string, string, WorldMap>("%+A")).Invoke(this);
      }
      
      /// <summary>
      /// Delegates to ComputeHash with the caller's comparer, so the comparer handed in by a
      /// structural collection reaches every nested field.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        if (this != null) {
          return DomainTypes.ComputeHash(comp, this, null);
        } else {
          return 0;
        }
      }
      /// <summary>
      /// Uses the F# generic equality comparer, which makes the result agree with Equals(object,
      /// IEqualityComparer) when that method is called with the same comparer.
      /// </summary>
      public override int GetHashCode()
        => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      
      /// <summary>
      /// Returns false when obj is null or not a WorldMap, since the as cast then yields null.
      /// Otherwise it checks tiles and hands the other eight fields to WorldMapEqualsWithComparer.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) {
        if (this != null) {
          var res = obj as WorldMap;
          if (res != null) {
            // Tiles is compared here, outside the helper, and the helper is skipped entirely when
            // tiles differ.
            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<bool[,]>(comp, this.tiles, res.tiles)) {
              return DomainTypes.WorldMapEqualsWithComparer(this, res, comp, null);
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }
      /// <summary>
      /// A null obj is handled inside WorldMapEquals, which returns false for it.
      /// </summary>
      public bool Equals(WorldMap obj) {
        if (this != null) {
          return DomainTypes.WorldMapEquals(this, obj, null);
        } else {
          return obj == null;
        }
      }
      /// <summary>
      /// The as cast turns a null obj or an object of another type into false instead of throwing.
      /// </summary>
      public override bool Equals(object obj) {
        var res = obj as WorldMap;
        if (res != null) {
          return Equals(res);
        } else {
          return false;
        }
      }
    }

    /// <summary>
    /// Payload-free F# union with four cases: Marine 0, Worker 1, Tank 2, Wraith 3. Each case is
    /// one shared instance created in a static readonly field and handed out by its static
    /// property, so equality, ordering and hashing need only the integer tag. Producer.Build,
    /// Effect.Produce and UnitUIInfo's build queue all carry these values.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class BuildQueueTask : IEquatable<BuildQueueTask>, IStructuralEquatable, IComparable<BuildQueueTask>, IComparable, IStructuralComparable {
      /// <summary>
      /// The case number, fixed at construction and read by Tag, the IsX properties, CompareTo,
      /// Equals and GetHashCode.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;
      /// <summary>
      /// Created once during static initialisation. Every use of Marine returns this same object,
      /// so reference equality and tag equality agree for values obtained through the properties.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly BuildQueueTask _unique_Marine = new BuildQueueTask(0);
      /// <summary>
      /// Internal, so code outside the assembly can obtain cases only through the static
      /// properties. The value passed must lie in 0 to 3 to match one of the IsX tests.
      /// </summary>
      [DebuggerNonUserCode]
      internal BuildQueueTask(int _tag) {
        this._tag = _tag;
      }
      /// <summary>
      /// Returns the shared tag-0 instance; it never allocates.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static BuildQueueTask Marine {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get {
          return BuildQueueTask._unique_Marine;
        }
      }
      
      /// <summary>
      /// True only when the tag is 0. Each IsX property tests one of the four tag values.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsMarine {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 0;
        }
      }
      
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly BuildQueueTask _unique_Worker = new BuildQueueTask(1);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static BuildQueueTask Worker {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        get {
          return BuildQueueTask._unique_Worker;
        }
      }
      
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsWorker {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 1;
        }
      }
      
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly BuildQueueTask _unique_Tank = new BuildQueueTask(2);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static BuildQueueTask Tank {
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        get {
          return BuildQueueTask._unique_Tank;
        }
      }
      
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTank {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 2;
        }
      }
      
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly BuildQueueTask _unique_Wraith = new BuildQueueTask(3);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static BuildQueueTask Wraith {
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        get {
          return BuildQueueTask._unique_Wraith;
        }
      }
      
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsWraith {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 3;
        }
      }
      
      /// <summary>
      /// Constant names for the tag values, so switch statements on Tag can use names instead of
      /// bare numbers. They must stay equal to the numbers passed to the private singletons above.
      /// </summary>
      public static class Tags {
        public const int Marine = 0;
        public const int Worker = 1;
        public const int Tank = 2;
        public const int Wraith = 3;
      }
      /// <summary>
      /// The case number 0 to 3; it is the single value all comparisons use.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag {
        [DebuggerNonUserCode]
        get {
          return this._tag;
        }
      }
      
      /// <summary>
      /// Used by the DebuggerDisplay attribute on the class, where nq makes the debugger show the
      /// formatted text without surrounding quotes.
      /// </summary>
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
        => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BuildQueueTask, string>>(new PrintfFormat<FSharpFunc<BuildQueueTask, string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
      /// <summary>
      /// Formats the value with F# "%+A", which prints the case name.
      /// </summary>
      public override string ToString()
        => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BuildQueueTask, string>>(new PrintfFormat<FSharpFunc<BuildQueueTask, string>, Microsoft.FSharp.Core.Unit, string, string, BuildQueueTask>("%+A")).Invoke(this);
      /// <summary>
      /// Orders by tag, giving Marine &lt; Worker &lt; Tank &lt; Wraith. A non-null value sorts
      /// after null (result 1), null sorts before any value (-1), and two nulls compare 0.
      /// </summary>
      public int CompareTo(BuildQueueTask obj) {
        if (this != null) {
          if (obj != null) {
            var this_tag = this._tag;
            var obj_tag = obj._tag;
            if (this_tag == obj_tag) {
              return 0;
            } else {
              // Returns the raw tag difference rather than -1 or 1. For example, Marine against
              // Tank gives 0 - 2 = -2, so callers must test only the sign.
              return this_tag - obj_tag;
            }
          } else {
            return 1;
          }
        } else {
          if (obj != null) {
            return -1;
          } else {
            return 0;
          }
        }
      }
      /// <summary>
      /// A direct cast. An argument of another type throws InvalidCastException, while null becomes
      /// a null BuildQueueTask and compares as 1.
      /// </summary>
      public int CompareTo(object obj)
        => this.CompareTo((BuildQueueTask) obj);
      /// <summary>
      /// The comparer is not used because no case has a payload. The cast runs before the null
      /// tests, so a wrong type still throws.
      /// </summary>
      public int CompareTo(object obj, IComparer comp) {
        var obj2 = (BuildQueueTask) obj;
        if (this != null) {
          // Tests the original argument. It is the same reference as obj2, so a null here means
          // obj2 is null as well.
          if ((object) obj != null) {
            var this_tag = this._tag;
            var obj_tag = obj2._tag;
            if (this_tag == obj_tag) {
              return 0;
            } else {
              return this_tag - obj_tag;
            }
          } else {
            return 1;
          }
        } else {
          if ((object) obj != null) {
            return -1;
          } else {
            return 0;
          }
        }
      }
      /// <summary>
      /// The hash is the tag itself, so Marine hashes to 0 and Wraith to 3. Marine's hash matches
      /// the value used for null.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        if (this != null) {
          return this._tag;
        } else {
          return 0;
        }
      }
      /// <summary>
      /// Same value as the comparer overload, since the comparer plays no part.
      /// </summary>
      public override int GetHashCode()
        => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      
      /// <summary>
      /// True only for another BuildQueueTask with the same tag. A null obj or an object of another
      /// type gives false.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) {
        if (this != null) {
          var res = obj as BuildQueueTask;
          if (res != null) {
            var this_tag = this._tag;
            var res_tag = res._tag;
            return this_tag == res_tag;
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }
      /// <summary>
      /// Tag comparison, with null handled explicitly: a null obj gives false.
      /// </summary>
      public bool Equals(BuildQueueTask obj) {
        if (this != null) {
          if (obj != null) {
            var this_tag = this._tag;
            var obj_tag = obj._tag;
            return this_tag == obj_tag;
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }
      /// <summary>
      /// Routes through the as cast, so objects of another type give false instead of throwing.
      /// </summary>
      public override bool Equals(object obj) {
        var res = obj as BuildQueueTask;
        if (res != null) {
          return this.Equals(res);
        } else {
          return false;
        }
      }
    }

    /// <summary>
    /// Ten-case F# union with tags 0 to 9. Move 0, AttackMove 6, RallyPoint 7 and WorkerRallyPoint
    /// 8 carry a Vec and are nested subclasses built by the NewX factories. Stop, Ability1 to
    /// Ability4 and Cancel are shared base instances. Ordering, equality and hashing match tags
    /// first and then cast both sides to the subclass the tag implies. This works because each
    /// subclass constructor passes its own fixed tag to the base.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public class Action : IEquatable<Action>, IStructuralEquatable, IComparable<Action>, IComparable, IStructuralComparable {
      /// <summary>
      /// The case number. Subclasses fix it through the base constructor; the payload-free
      /// singletons receive it directly.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;
      /// <summary>
      /// Serves both as the base call for the four payload subclasses and as the constructor of the
      /// six payload-free singletons. Being internal keeps other assemblies from making untagged
      /// Actions.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode]
      internal Action(int _tag) {
        this._tag = _tag;
      }
      
      /// <summary>
      /// Allocates a new Move on each call. Two Moves to equal points are distinct objects but
      /// compare equal and hash alike.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static Action NewMove(Geometry.DomainTypes.Vec item)
        => new Move(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsMove {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 0;
        }
      }
      
      /// <summary>
      /// Shared tag-1 instance. Stop, the four abilities and Cancel have no payload, so one object
      /// per case is enough.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Action _unique_Stop = new Action(1);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Action Stop {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        get {
          return Action._unique_Stop;
        }
      }
      
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsStop {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 1;
        }
      }
      
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Action _unique_Ability1 = new Action(2);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Action Ability1 {
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        get {
          return Action._unique_Ability1;
        }
      }
      
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsAbility1 {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 2;
        }
      }
      
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Action _unique_Ability2 = new Action(3);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Action Ability2 {
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        get {
          return Action._unique_Ability2;
        }
      }
      
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsAbility2 {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 3;
        }
      }
      
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Action _unique_Ability3 = new Action(4);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Action Ability3 {
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        get {
          return Action._unique_Ability3;
        }
      }
      
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsAbility3 {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 4;
        }
      }
      
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Action _unique_Ability4 = new Action(5);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Action Ability4 {
        [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
        get {
          return Action._unique_Ability4;
        }
      }
      
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsAbility4 {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 5;
        }
      }
      
      /// <summary>
      /// Allocates an AttackMove (tag 6) around the given point. It sorts after all the
      /// payload-free cases except Cancel.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
      public static Action NewAttackMove(Geometry.DomainTypes.Vec item)
        => new AttackMove(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsAttackMove {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 6;
        }
      }
      
      [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
      public static Action NewRallyPoint(Geometry.DomainTypes.Vec item)
        => new RallyPoint(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsRallyPoint {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 7;
        }
      }
      
      [CompilationMapping(SourceConstructFlags.UnionCase, 8)]
      public static Action NewWorkerRallyPoint(Geometry.DomainTypes.Vec item)
        => new WorkerRallyPoint(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsWorkerRallyPoint {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 8;
        }
      }
      
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Action _unique_Cancel = new Action(9);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Action Cancel {
        [CompilationMapping(SourceConstructFlags.UnionCase, 9)]
        get {
          return Action._unique_Cancel;
        }
      }
      
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsCancel {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 9;
        }
      }
      
      /// <summary>
      /// Ability1 to Ability4 occupy 2 to 5, between Stop and AttackMove. These numbers must match
      /// the constructor arguments, because CompareTo's ordering and the GetHashCode seeds use them
      /// directly.
      /// </summary>
      public static class Tags {
        public const int Move = 0;
        public const int Stop = 1;
        public const int Ability1 = 2;
        public const int Ability2 = 3;
        public const int Ability3 = 4;
        public const int Ability4 = 5;
        public const int AttackMove = 6;
        public const int RallyPoint = 7;
        public const int WorkerRallyPoint = 8;
        public const int Cancel = 9;
      }
      /// <summary>
      /// Reads the stored case number; payload cases get theirs from their subclass constructor.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag {
        [DebuggerNonUserCode]
        get {
          return this._tag;
        }
      }
      
      /// <summary>
      /// Feeds the DebuggerDisplay attribute, which shows the case and, for the four positional
      /// cases, its Vec.
      /// </summary>
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
        => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Action, string>>(new PrintfFormat<FSharpFunc<Action, string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
      public override string ToString()
        => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Action, string>>(new PrintfFormat<FSharpFunc<Action, string>, Microsoft.FSharp.Core.Unit, string, string, Action>("%+A")).Invoke(this);
      /// <summary>
      /// Compares tags first, so cases sort in tag order (Move(p) against Stop gives 0 - 1 = -1).
      /// When the tags match and the case carries a Vec, the points are compared with the F#
      /// generic comparer. Matching payload-free cases compare 0. A non-null value sorts after
      /// null.
      /// </summary>
      public int CompareTo(Action obj) {
        if (this != null) {
          if (obj != null) {
            var this_tag = this._tag;
            var obj_tag = obj._tag;
            if (this_tag == obj_tag) {
              // Only tags 0, 6, 7 and 8 have payloads. Every other tag falls to the default
              // branch.
              switch (this.Tag) {
                case 0: {
                  // The cast relies on tag 0 being given only by the Move constructor. With equal
                  // tags, both this and obj must then be Move.
                  var x = ((Move)this);
                  var y = ((Move)obj);
                  return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Geometry.DomainTypes.Vec>(LanguagePrimitives.GenericComparer, x.item, y.item);
                }
                case 6: {
                  var x = ((AttackMove)this);
                  var y = ((AttackMove)obj);
                  return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Geometry.DomainTypes.Vec>(LanguagePrimitives.GenericComparer, x.item, y.item);
                }
                case 7: {
                  var x = ((RallyPoint)this);
                  var y = ((RallyPoint)obj);
                  return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Geometry.DomainTypes.Vec>(LanguagePrimitives.GenericComparer, x.item, y.item);
                }
                case 8: {
                  var x = ((WorkerRallyPoint)this);
                  var y = ((WorkerRallyPoint)obj);
                  return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Geometry.DomainTypes.Vec>(LanguagePrimitives.GenericComparer, x.item, y.item);
                }
                // Same tag with no payload means the same case, so the values are equal in order.
                default: {
                  return 0;
                }
              }
            } else {
              // A raw difference: Cancel against Move gives 9 - 0 = 9. Only the sign is
              // meaningful.
              return this_tag - obj_tag;
            }
          } else {
            return 1;
          }
        } else {
          if (obj != null) {
            return -1;
          } else {
            return 0;
          }
        }
      }
      /// <summary>
      /// Casts directly, so an argument of another type throws InvalidCastException.
      /// </summary>
      public int CompareTo(object obj)
        => this.CompareTo((Action) obj);
      /// <summary>
      /// The same algorithm as the typed CompareTo, except that the caller's comparer, not the
      /// generic one, orders the Vec payloads.
      /// </summary>
      public int CompareTo(object obj, IComparer comp) {
        var obj2 = (Action) obj;
        if (this != null) {
          if ((object) obj != null) {
            var this_tag = this._tag;
            var obj_tag = obj2._tag;
            if (this_tag == obj_tag) {
              switch (this.Tag) {
                case 0: {
                  var x = ((Move)this);
                  var y = ((Move)obj2);
                  return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Geometry.DomainTypes.Vec>(comp, x.item, y.item);
                }
                case 6: {
                  var x = ((AttackMove)this);
                  var y = ((AttackMove)obj2);
                  return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Geometry.DomainTypes.Vec>(comp, x.item, y.item);
                }
                case 7: {
                  var x = ((RallyPoint)this);
                  var y = ((RallyPoint)obj2);
                  return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Geometry.DomainTypes.Vec>(comp, x.item, y.item);
                }
                case 8: {
                  var x = ((WorkerRallyPoint)this);
                  var y = ((WorkerRallyPoint)obj2);
                  return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Geometry.DomainTypes.Vec>(comp, x.item, y.item);
                }
                default: {
                  return 0;
                }
              }
            } else {
              return this_tag - obj_tag;
            }
          } else {
            return 1;
          }
        } else {
          if ((object) obj != null) {
            return -1;
          } else {
            return 0;
          }
        }
      }
      /// <summary>
      /// Payload cases seed h with their tag and mix in the Vec hash once. Payload-free cases
      /// return the tag itself, so Stop hashes to 1 and Cancel to 9.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        if (this != null) {
          int h;
          switch (this.Tag) {
            case 0: {
              var x = ((Move)this);
              // With seed 0 the shifts vanish, so a Move's hash is the Vec hash minus 1640531527.
              h = 0;
              h = (h << 6) + (h >> 2) - 1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Geometry.DomainTypes.Vec>(comp, x.item));
              return h;
            }
            case 6: {
              var x = ((AttackMove)this);
              // Seed 6 gives (6 << 6) + (6 >> 2) = 384 + 1 = 385, so an AttackMove hashes to 385 -
              // 1640531527 plus the Vec hash. That differs from a Move to the same point, whose
              // shifts add 0.
              h = 6;
              h = (h << 6) + (h >> 2) - 1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Geometry.DomainTypes.Vec>(comp, x.item));
              return h;
            }
            case 7: {
              var x = ((RallyPoint)this);
              h = 7;
              h = (h << 6) + (h >> 2) - 1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Geometry.DomainTypes.Vec>(comp, x.item));
              return h;
            }
            case 8: {
              var x = ((WorkerRallyPoint)this);
              h = 8;
              h = (h << 6) + (h >> 2) - 1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Geometry.DomainTypes.Vec>(comp, x.item));
              return h;
            }
            // Reached for tags 1 to 5 and 9, whose only identity is the tag.
            default: {
              return this._tag;
            }
          }
        } else {
          return 0;
        }
      }
      public override int GetHashCode()
        => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      
      /// <summary>
      /// Returns false for null, for an object of another type, or for a different tag. For
      /// matching payload cases it compares the Vec payloads using the caller's comparer.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) {
        if (this != null) {
          var res = obj as Action;
          if (res != null) {
            var this_tag = this._tag;
            var res_tag = res._tag;
            if (this_tag == res_tag) {
              switch (this.Tag) {
                case 0: {
                  var x = ((Move)this);
                  var y = ((Move)res);
                  return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Geometry.DomainTypes.Vec>(comp, x.item, y.item);
                }
                case 6: {
                  var x = ((AttackMove)this);
                  var y = ((AttackMove)res);
                  return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Geometry.DomainTypes.Vec>(comp, x.item, y.item);
                }
                case 7: {
                  var x = ((RallyPoint)this);
                  var y = ((RallyPoint)res);
                  return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Geometry.DomainTypes.Vec>(comp, x.item, y.item);
                }
                case 8: {
                  var x = ((WorkerRallyPoint)this);
                  var y = ((WorkerRallyPoint)res);
                  return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Geometry.DomainTypes.Vec>(comp, x.item, y.item);
                }
                // Matching payload-free tags are the same case, so they are equal.
                default: {
                  return true;
                }
              }
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }
      /// <summary>
      /// IEquatable path. It compares points with F# ER equality, under which a point holding NaN
      /// components still equals itself.
      /// </summary>
      public bool Equals(Action obj) {
        if (this != null) {
          if (obj != null) {
            var this_tag = this._tag;
            var obj_tag = obj._tag;
            if (this_tag == obj_tag) {
              switch (this.Tag) {
                case 0: {
                  var x = ((Move)this);
                  var y = ((Move)obj);
                  return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Geometry.DomainTypes.Vec>(x.item, y.item);
                }
                case 6: {
                  var x = ((AttackMove)this);
                  var y = ((AttackMove)obj);
                  return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Geometry.DomainTypes.Vec>(x.item, y.item);
                }
                case 7: {
                  var x = ((RallyPoint)this);
                  var y = ((RallyPoint)obj);
                  return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Geometry.DomainTypes.Vec>(x.item, y.item);
                }
                case 8: {
                  var x = ((WorkerRallyPoint)this);
                  var y = ((WorkerRallyPoint)obj);
                  return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Geometry.DomainTypes.Vec>(x.item, y.item);
                }
                default: {
                  return true;
                }
              }
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }
      /// <summary>
      /// Any object that is not an Action, including null, gives false without an exception.
      /// </summary>
      public override bool Equals(object obj) {
        var res = obj as Action;
        if (res != null) {
          return this.Equals(res);
        } else {
          return false;
        }
      }
      
      /// <summary>
      /// Payload case for tag 0 holding one point. Its constructor is internal, so other assemblies
      /// create it only through NewMove, and the hidden field is shown in the debugger through
      /// MoveDebugView.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(MoveDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class Move : Action {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Geometry.DomainTypes.Vec item;
        [DebuggerNonUserCode]
        internal Move(Geometry.DomainTypes.Vec item) : base(0) {
          this.item = item;
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public Geometry.DomainTypes.Vec Item {
          [DebuggerNonUserCode]
          get {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Payload case for tag 6. It has the same shape as Move, but the differing tag keeps an
      /// AttackMove unequal to a Move with the same point.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(AttackMoveDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class AttackMove : Action {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Geometry.DomainTypes.Vec item;
        [DebuggerNonUserCode]
        internal AttackMove(Geometry.DomainTypes.Vec item) : base(6) {
          this.item = item;
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
        [DebuggerNonUserCode]
        public Geometry.DomainTypes.Vec Item {
          [DebuggerNonUserCode]
          get {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Payload case for tag 7, built only through NewRallyPoint from outside the assembly.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(RallyPointDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class RallyPoint : Action {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Geometry.DomainTypes.Vec item;
        [DebuggerNonUserCode]
        internal RallyPoint(Geometry.DomainTypes.Vec item) : base(7) {
          this.item = item;
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 7, 0)]
        [DebuggerNonUserCode]
        public Geometry.DomainTypes.Vec Item {
          [DebuggerNonUserCode]
          get {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Payload case for tag 8. It sorts last among the positional cases and just before Cancel.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(WorkerRallyPointDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class WorkerRallyPoint : Action {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Geometry.DomainTypes.Vec item;
        [DebuggerNonUserCode]
        internal WorkerRallyPoint(Geometry.DomainTypes.Vec item) : base(8) {
          this.item = item;
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 8, 0)]
        [DebuggerNonUserCode]
        public Geometry.DomainTypes.Vec Item {
          [DebuggerNonUserCode]
          get {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Debugger proxy named by Move's DebuggerTypeProxy attribute. It exposes the hidden item
      /// field as Item when Move is inspected. The proxies that follow do the same for their cases.
      /// </summary>
      [SpecialName]
      internal class MoveDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Move _obj;
        [DebuggerNonUserCode]
        public MoveDebugView(Move obj) {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public Geometry.DomainTypes.Vec Item {
          [DebuggerNonUserCode]
          get {
            return this._obj.item;
          }
        }
      }
      
      [SpecialName]
      internal class AttackMoveDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal AttackMove _obj;
        [DebuggerNonUserCode]
        public AttackMoveDebugView(AttackMove obj) {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
        [DebuggerNonUserCode]
        public Geometry.DomainTypes.Vec Item {
          [DebuggerNonUserCode]
          get {
            return this._obj.item;
          }
        }
      }
      
      [SpecialName]
      internal class RallyPointDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal RallyPoint _obj;
        [DebuggerNonUserCode]
        public RallyPointDebugView(RallyPoint obj) {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 7, 0)]
        [DebuggerNonUserCode]
        public Geometry.DomainTypes.Vec Item {
          [DebuggerNonUserCode]
          get {
            return this._obj.item;
          }
        }
      }
      
      [SpecialName]
      internal class WorkerRallyPointDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WorkerRallyPoint _obj;
        [DebuggerNonUserCode]
        public WorkerRallyPointDebugView(WorkerRallyPoint obj) {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 8, 0)]
        [DebuggerNonUserCode]
        public Geometry.DomainTypes.Vec Item {
          [DebuggerNonUserCode]
          get {
            return this._obj.item;
          }
        }
      }
    }

    /// <summary>
    /// Two-case F# union, Perform and Queue, each wrapping one Action. No tag is stored: the case
    /// is found by type test, with Queue as 1 and anything else as 0. Ordering puts every Perform
    /// before every Queue and then defers to Action's own comparison. Hashing and equality likewise
    /// delegate to the wrapped Action.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class Command : IEquatable<Command>, IStructuralEquatable, IComparable<Command>, IComparable, IStructuralComparable {
      /// <summary>
      /// Internal and parameterless, so only Perform and Queue in this assembly derive from
      /// Command. The type tests in every method assume these are the only subclasses.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode]
      internal Command() {
      }
      
      /// <summary>
      /// Each call allocates a new Perform. Equality is still by the wrapped Action, not by
      /// reference.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static Command NewPerform(Action item)
        => new Perform(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsPerform {
        [DebuggerNonUserCode]
        get {
          return this is Perform;
        }
      }
      
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static Command NewQueue(Action item)
        => new Queue(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsQueue {
        [DebuggerNonUserCode]
        get {
          return this is Queue;
        }
      }
      
      /// <summary>
      /// Derived on each read by type test rather than stored. Any non-Queue instance reports 0.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag {
        [DebuggerNonUserCode]
        get {
          if (this is Queue) {
            return 1;
          } else {
            return 0;
          }
        }
      }
      
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
        => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Command, string>>(new PrintfFormat<FSharpFunc<Command, string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
      public override string ToString()
        => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Command, string>>(new PrintfFormat<FSharpFunc<Command, string>, Microsoft.FSharp.Core.Unit, string, string, Command>("%+A")).Invoke(this);
      /// <summary>
      /// Compares case first, so Perform(Stop) against Queue(Move p) is 0 - 1 = -1 whatever the
      /// actions are. With equal cases it delegates to Action.CompareTo with the generic comparer;
      /// for example, Perform(Move p) against Perform(Stop) gives -1 from Action's tag difference.
      /// </summary>
      public int CompareTo(Command obj) {
        if (this != null) {
          if (obj != null) {
            var this_tag = this is Queue ? 1 : 0;
            var obj_tag = obj is Queue ? 1 : 0;
            if (this_tag == obj_tag) {
              // With equal tags, being a Perform means both sides are Perform, and otherwise both
              // are Queue. That is why the casts in each branch hold.
              if (this is Perform) {
                var x = ((Perform)this);
                var y = ((Perform)obj);
                // Uses Action's IStructuralComparable overload, so the Vec inside a positional
                // action is ordered by the generic comparer.
                return x.item.CompareTo(y.item, LanguagePrimitives.GenericComparer);
              } else {
                var x = ((Queue)this);
                var y = ((Queue)obj);
                return x.item.CompareTo(y.item, LanguagePrimitives.GenericComparer);
              }
            } else {
              // The difference is -1, 0 or 1 here, since the tags are only 0 or 1.
              return this_tag - obj_tag;
            }
          } else {
            return 1;
          }
        } else {
          if (obj != null) {
            return -1;
          } else {
            return 0;
          }
        }
      }
      /// <summary>
      /// Direct cast, so an object of another type throws InvalidCastException and null compares as
      /// 1.
      /// </summary>
      public int CompareTo(object obj)
        => this.CompareTo((Command) obj);
      /// <summary>
      /// Like the typed CompareTo, but passes the caller's comparer down into Action and on into
      /// its Vec payloads.
      /// </summary>
      public int CompareTo(object obj, IComparer comp) {
        var obj2 = (Command) obj;
        if (this != null) {
          if ((object) obj != null) {
            var this_tag = this is Queue ? 1 : 0;
            var obj_tag = obj2 is Queue ? 1 : 0;
            if (this_tag == obj_tag) {
              if (this is Perform) {
                var x = ((Perform)this);
                var y = ((Perform)obj2);
                return x.item.CompareTo(y.item, comp);
              } else {
                var x = ((Queue)this);
                var y = ((Queue)obj2);
                return x.item.CompareTo(y.item, comp);
              }
            } else {
              return this_tag - obj_tag;
            }
          } else {
            return 1;
          }
        } else {
          if ((object) obj != null) {
            return -1;
          } else {
            return 0;
          }
        }
      }
      /// <summary>
      /// Seeds h with 0 for Perform or 1 for Queue, then mixes in the Action's hash once. A Perform
      /// therefore hashes to the action hash minus 1640531527.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        if (this != null) {
          int h = 0;
          if (this is Perform) {
            var x = ((Perform)this);
            h = 0;
            h = (h << 6) + (h >> 2) - 1640531527 + (x.item.GetHashCode(comp));
            return h;
          } else {
            var x = ((Queue)this);
            // Seed 1 gives (1 << 6) + (1 >> 2) = 64, so a Queue's hash is 64 - 1640531527 plus the
            // action hash. This keeps it apart from a Perform of the same action.
            h = 1;
            h = (h << 6) + (h >> 2) - 1640531527 + (x.item.GetHashCode(comp));
            return h;
          }
        } else {
          return 0;
        }
      }
      public override int GetHashCode()
        => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      
      /// <summary>
      /// False for null, for another type, or for different cases. With the same case, the wrapped
      /// Actions are compared through their comparer-taking Equals.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) {
        if (this != null) {
          var res = obj as Command;
          if (res != null) {
            var this_tag = this is Queue ? 1 : 0;
            var res_tag = res is Queue ? 1 : 0;
            if (this_tag == res_tag) {
              if (this is Perform) {
                var x = ((Perform)this);
                var y = ((Perform)res);
                return x.item.Equals(y.item, comp);
              } else {
                var x = ((Queue)this);
                var y = ((Queue)res);
                return x.item.Equals(y.item, comp);
              }
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }
      /// <summary>
      /// Compares the wrapped Actions through Action.Equals(object), which routes to Action's
      /// typed, ER-based equality.
      /// </summary>
      public bool Equals(Command obj) {
        if (this != null) {
          if (obj != null) {
            var this_tag = this is Queue ? 1 : 0;
            var obj_tag = obj is Queue ? 1 : 0;
            if (this_tag == obj_tag) {
              if (this is Perform) {
                var x = ((Perform)this);
                var y = ((Perform)obj);
                return x.item.Equals(y.item);
              } else {
                var x = ((Queue)this);
                var y = ((Queue)obj);
                return x.item.Equals(y.item);
              }
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }
      public override bool Equals(object obj) {
        var res = obj as Command;
        if (res != null) {
          return this.Equals(res);
        } else {
          return false;
        }
      }
      
      /// <summary>
      /// Case 0 wrapping the Action to run. It calls Command's parameterless constructor, since
      /// Command keeps no tag field.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(PerformDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class Perform : Command {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Action item;
        /// <summary>
        /// Stores the Action as passed. Nothing rejects a null Action at this point.
        /// </summary>
        [DebuggerNonUserCode]
        internal Perform(Action item) {
          this.item = item;
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public Action Item {
          [DebuggerNonUserCode]
          get {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Case 1 wrapping an Action; type tests treat it as tag 1.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(QueueDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class Queue : Command {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Action item;
        [DebuggerNonUserCode]
        internal Queue(Action item) {
          this.item = item;
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public Action Item {
          [DebuggerNonUserCode]
          get {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Debugger proxies that expose the wrapped Action of Perform and of Queue as Item.
      /// </summary>
      [SpecialName]
      internal class PerformDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Perform _obj;
        [DebuggerNonUserCode]
        public PerformDebugView(Perform obj) {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public Action Item {
          [DebuggerNonUserCode]
          get {
            return this._obj.item;
          }
        }
      }
      
      [SpecialName]
      internal class QueueDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Queue _obj;
        [DebuggerNonUserCode]
        public QueueDebugView(Queue obj) {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public Action Item {
          [DebuggerNonUserCode]
          get {
            return this._obj.item;
          }
        }
      }
    }

    /// <summary>
    /// Three-case payload-free union, Neutral 0, Friendly 1, Enemy 2, each a shared static
    /// instance. IUnit.Team returns one of these, and comparisons use only the tag, so sorting
    /// gives Neutral &lt; Friendly &lt; Enemy.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class Team : IEquatable<Team>, IStructuralEquatable, IComparable<Team>, IComparable, IStructuralComparable {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;
      /// <summary>
      /// Created during static initialisation and returned by every use of Team.Neutral.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Team _unique_Neutral = new Team(0);
      [DebuggerNonUserCode]
      internal Team(int _tag) {
        this._tag = _tag;
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Team Neutral {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get {
          return Team._unique_Neutral;
        }
      }
      
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsNeutral {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 0;
        }
      }
      
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Team _unique_Friendly = new Team(1);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Team Friendly {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        get {
          return Team._unique_Friendly;
        }
      }
      
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsFriendly {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 1;
        }
      }
      
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Team _unique_Enemy = new Team(2);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Team Enemy {
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        get {
          return Team._unique_Enemy;
        }
      }
      
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsEnemy {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 2;
        }
      }
      
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag {
        [DebuggerNonUserCode]
        get {
          return this._tag;
        }
      }
      
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
        => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Team, string>>(new PrintfFormat<FSharpFunc<Team, string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
      public override string ToString()
        => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Team, string>>(new PrintfFormat<FSharpFunc<Team, string>, Microsoft.FSharp.Core.Unit, string, string, Team>("%+A")).Invoke(this);
      /// <summary>
      /// Orders by tag difference. Enemy against Neutral gives 2 - 0 = 2, and a non-null team sorts
      /// after null.
      /// </summary>
      public int CompareTo(Team obj) {
        if (this != null) {
          if (obj != null) {
            var this_tag = this._tag;
            var obj_tag = obj._tag;
            if (this_tag == obj_tag) {
              return 0;
            } else {
              // A raw difference; only its sign should be used.
              return this_tag - obj_tag;
            }
          } else {
            return 1;
          }
        } else {
          if (obj != null) {
            return -1;
          } else {
            return 0;
          }
        }
      }
      /// <summary>
      /// Direct cast, so a non-Team argument throws instead of returning a result.
      /// </summary>
      public int CompareTo(object obj)
        => this.CompareTo((Team) obj);
      public int CompareTo(object obj, IComparer comp) {
        var obj2 = (Team) obj;
        if (this != null) {
          if ((object) obj != null) {
            var this_tag = this._tag;
            var obj_tag = obj2._tag;
            if (this_tag == obj_tag) {
              return 0;
            } else {
              return this_tag - obj_tag;
            }
          } else {
            return 1;
          }
        } else {
          if ((object) obj != null) {
            return -1;
          } else {
            return 0;
          }
        }
      }
      /// <summary>
      /// The tag is the hash, so Neutral hashes to 0, the same value used for null.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        if (this != null) {
          return this._tag;
        } else {
          return 0;
        }
      }
      public override int GetHashCode()
        => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      
      /// <summary>
      /// Tag comparison with the comparer unused. A null obj or an object of another type gives
      /// false.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) {
        if (this != null) {
          var res = obj as Team;
          if (res != null) {
            var this_tag = this._tag;
            var res_tag = res._tag;
            return this_tag == res_tag;
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }
      public bool Equals(Team obj) {
        if (this != null) {
          if (obj != null) {
            var this_tag = this._tag;
            var obj_tag = obj._tag;
            return this_tag == obj_tag;
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }
      /// <summary>
      /// The as cast makes a null obj, or an object of another type, give false.
      /// </summary>
      public override bool Equals(object obj) {
        var res = obj as Team;
        if (res != null) {
          return this.Equals(res);
        } else {
          return false;
        }
      }
    }

    /// <summary>
    /// Seven-case payload-free union, Offensive 0, Storage 1, Miner 2, Neutral 3, Resource 4, InUse
    /// 5, Flying 6, each a shared static instance. IUnit.Tags holds these in an F# set, which
    /// orders elements through CompareTo, so a set lists them by tag number. The case number is
    /// exposed as Index instead of Tag because C# does not allow a member to share its enclosing
    /// type's name.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class Tag : IEquatable<Tag>, IStructuralEquatable, IComparable<Tag>, IComparable, IStructuralComparable {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;
      /// <summary>
      /// Created during static initialisation. This type's Neutral (tag 3) is unrelated to
      /// Team.Neutral (tag 0).
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Tag _unique_Offensive = new Tag(0);
      [DebuggerNonUserCode]
      internal Tag(int _tag) {
        this._tag = _tag;
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Tag Offensive {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get {
          return Tag._unique_Offensive;
        }
      }
      
      /// <summary>
      /// Reads _tag directly, since this type has no Tag property.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsOffensive {
        [DebuggerNonUserCode]
        get {
          return this._tag == 0;
        }
      }
      
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Tag _unique_Storage = new Tag(1);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Tag Storage {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        get {
          return Tag._unique_Storage;
        }
      }
      
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsStorage {
        [DebuggerNonUserCode]
        get {
          return this._tag == 1;
        }
      }
      
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Tag _unique_Miner = new Tag(2);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Tag Miner {
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        get {
          return Tag._unique_Miner;
        }
      }
      
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsMiner {
        [DebuggerNonUserCode]
        get {
          return this._tag == 2;
        }
      }
      
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Tag _unique_Neutral = new Tag(3);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Tag Neutral {
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        get {
          return Tag._unique_Neutral;
        }
      }
      
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsNeutral {
        [DebuggerNonUserCode]
        get {
          return this._tag == 3;
        }
      }
      
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Tag _unique_Resource = new Tag(4);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Tag Resource {
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        get {
          return Tag._unique_Resource;
        }
      }
      
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsResource {
        [DebuggerNonUserCode]
        get {
          return this._tag == 4;
        }
      }
      
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Tag _unique_InUse = new Tag(5);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Tag InUse {
        [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
        get {
          return Tag._unique_InUse;
        }
      }
      
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsInUse {
        [DebuggerNonUserCode]
        get {
          return this._tag == 5;
        }
      }
      
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Tag _unique_Flying = new Tag(6);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Tag Flying {
        [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
        get {
          return Tag._unique_Flying;
        }
      }
      
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsFlying {
        [DebuggerNonUserCode]
        get {
          return this._tag == 6;
        }
      }
      
      /// <summary>
      /// The case number 0 to 6, fulfilling the role the Tag property plays in the other unions.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Index {
        [DebuggerNonUserCode]
        get {
          return this._tag;
        }
      }
      
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
        => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Tag, string>>(new PrintfFormat<FSharpFunc<Tag, string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
      public override string ToString()
        => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Tag, string>>(new PrintfFormat<FSharpFunc<Tag, string>, Microsoft.FSharp.Core.Unit, string, string, Tag>("%+A")).Invoke(this);
      /// <summary>
      /// Orders by tag difference. Flying against Offensive gives 6 - 0 = 6, so in an F# set
      /// Offensive comes first and Flying last.
      /// </summary>
      public int CompareTo(Tag obj) {
        if (this != null) {
          if (obj != null) {
            var this_tag = this._tag;
            var obj_tag = obj._tag;
            if (this_tag == obj_tag) {
              return 0;
            } else {
              return this_tag - obj_tag;
            }
          } else {
            return 1;
          }
        } else {
          if (obj != null) {
            return -1;
          } else {
            return 0;
          }
        }
      }
      public int CompareTo(object obj)
        => this.CompareTo((Tag) obj);
      public int CompareTo(object obj, IComparer comp) {
        var obj2 = (Tag) obj;
        if (this != null) {
          if ((object) obj != null) {
            var this_tag = this._tag;
            var obj_tag = obj2._tag;
            if (this_tag == obj_tag) {
              return 0;
            } else {
              return this_tag - obj_tag;
            }
          } else {
            return 1;
          }
        } else {
          if ((object) obj != null) {
            return -1;
          } else {
            return 0;
          }
        }
      }
      /// <summary>
      /// Returns the tag as the hash. Offensive hashes to 0, the same value returned for null.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        if (this != null) {
          return this._tag;
        } else {
          return 0;
        }
      }
      public override int GetHashCode()
        => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      
      public bool Equals(object obj, IEqualityComparer comp) {
        if (this != null) {
          var res = obj as Tag;
          if (res != null) {
            var this_tag = this._tag;
            var res_tag = res._tag;
            return this_tag == res_tag;
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }
      public bool Equals(Tag obj) {
        if (this != null) {
          if (obj != null) {
            var this_tag = this._tag;
            var obj_tag = obj._tag;
            return this_tag == obj_tag;
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }
      public override bool Equals(object obj) {
        var res = obj as Tag;
        if (res != null) {
          return this.Equals(res);
        } else {
          return false;
        }
      }
    }

    /// <summary>
    /// Abstract five-case union describing how an action can be issued. Universal, Kindwise and
    /// Merrygoround wrap a ready Action. AimableUniversal and Aimable instead wrap a function from
    /// Vec to Action, which a caller invokes with a position to get the Action. The type defines no
    /// equality or hashing of its own, so two instances compare by reference. UnitUIInfo's command
    /// buttons use it as their first type argument.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class ActionInfo {
      /// <summary>
      /// Set once by each subclass constructor: 0 to 4 in the order the factories are declared.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;
      [DebuggerNonUserCode]
      internal ActionInfo(int _tag) {
        this._tag = _tag;
      }
      
      /// <summary>
      /// Each factory allocates a new case object, so two wraps of the same Action are distinct
      /// and, with only reference equality, unequal.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static ActionInfo NewUniversal(Action item)
        => new Universal(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsUniversal {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 0;
        }
      }
      
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static ActionInfo NewKindwise(Action item)
        => new Kindwise(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsKindwise {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 1;
        }
      }
      
      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      public static ActionInfo NewMerrygoround(Action item)
        => new Merrygoround(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsMerrygoround {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 2;
        }
      }
      
      /// <summary>
      /// Wraps a function rather than an Action. The Action is produced only when the function is
      /// invoked with a point.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
      public static ActionInfo NewAimableUniversal(FSharpFunc<Geometry.DomainTypes.Vec, Action> item)
        => new AimableUniversal(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsAimableUniversal {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 3;
        }
      }

      /// <summary>
      /// Tag 4; holds a Vec-to-Action function like AimableUniversal, with a different tag.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
      public static ActionInfo NewAimable(FSharpFunc<Geometry.DomainTypes.Vec, Action> item)
        => new Aimable(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsAimable {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 4;
        }
      }
      
      /// <summary>
      /// Reads the stored case number 0 to 4 that the IsX properties test.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag {
        [DebuggerNonUserCode]
        get {
          return this._tag;
        }
      }
      
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
        => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ActionInfo, string>>(new PrintfFormat<FSharpFunc<ActionInfo, string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
      public override string ToString()
        => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ActionInfo, string>>(new PrintfFormat<FSharpFunc<ActionInfo, string>, Microsoft.FSharp.Core.Unit, string, string, ActionInfo>("%+A")).Invoke(this);

      /// <summary>
      /// Tag 0 case holding a fixed Action.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(UniversalDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class Universal : ActionInfo {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Action item;
        [DebuggerNonUserCode]
        internal Universal(Action item) : base(0) {
          this.item = item;
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public Action Item {
          [DebuggerNonUserCode]
          get {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Tag 1 case holding a fixed Action; it has the same shape as Universal and is distinguished
      /// only by its tag.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(KindwiseDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class Kindwise : ActionInfo {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Action item;
        [DebuggerNonUserCode]
        internal Kindwise(Action item) : base(1) {
          this.item = item;
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public Action Item {
          [DebuggerNonUserCode]
          get {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Tag 2 case holding a fixed Action.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(MerrygoroundDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class Merrygoround : ActionInfo {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Action item;
        [DebuggerNonUserCode]
        internal Merrygoround(Action item) : base(2) {
          this.item = item;
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [DebuggerNonUserCode]
        public Action Item {
          [DebuggerNonUserCode]
          get {
            return this.item;
          }
        }
      }
      
      /// <summary>
      /// Tag 3 case. Its Item is an FSharpFunc, and calling Invoke with a Vec yields the Action.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(AimableUniversalDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class AimableUniversal : ActionInfo {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpFunc<Geometry.DomainTypes.Vec, Action> item;
        [DebuggerNonUserCode]
        internal AimableUniversal(FSharpFunc<Geometry.DomainTypes.Vec, Action> item) : base(3) {
          this.item = item;
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
        [DebuggerNonUserCode]
        public FSharpFunc<Geometry.DomainTypes.Vec, Action> Item {
          [DebuggerNonUserCode]
          get {
            return this.item;
          }
        }
      }
      
      /// <summary>
      /// Tag 4 case. Like AimableUniversal, it resolves to an Action only once Invoke is called
      /// with a point.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(AimableDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class Aimable : ActionInfo {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpFunc<Geometry.DomainTypes.Vec, Action> item;
        [DebuggerNonUserCode]
        internal Aimable(FSharpFunc<Geometry.DomainTypes.Vec, Action> item) : base(4) {
          this.item = item;
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
        [DebuggerNonUserCode]
        public FSharpFunc<Geometry.DomainTypes.Vec, Action> Item {
          [DebuggerNonUserCode]
          get {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Debugger proxies, one per case, that show the hidden item field (an Action or a function)
      /// as Item.
      /// </summary>
      [SpecialName]
      internal class UniversalDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Universal _obj;
        [DebuggerNonUserCode]
        public UniversalDebugView(Universal obj) {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public Action Item {
          [DebuggerNonUserCode]
          get {
            return this._obj.item;
          }
        }
      }
      
      [SpecialName]
      internal class KindwiseDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Kindwise _obj;
        [DebuggerNonUserCode]
        public KindwiseDebugView(Kindwise obj) {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public Action Item {
          [DebuggerNonUserCode]
          get {
            return this._obj.item;
          }
        }
      }
      
      [SpecialName]
      internal class MerrygoroundDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Merrygoround _obj;
        [DebuggerNonUserCode]
        public MerrygoroundDebugView(Merrygoround obj) {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [DebuggerNonUserCode]
        public Action Item {
          [DebuggerNonUserCode]
          get {
            return this._obj.item;
          }
        }
      }
      
      [SpecialName]
      internal class AimableUniversalDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal AimableUniversal _obj;
        [DebuggerNonUserCode]
        public AimableUniversalDebugView(AimableUniversal obj) {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
        [DebuggerNonUserCode]
        public FSharpFunc<Geometry.DomainTypes.Vec, Action> Item {
          [DebuggerNonUserCode]
          get {
            return this._obj.item;
          }
        }
      }
      
      [SpecialName]
      internal class AimableDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Aimable _obj;
        [DebuggerNonUserCode]
        public AimableDebugView(Aimable obj) {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
        [DebuggerNonUserCode]
        public FSharpFunc<Geometry.DomainTypes.Vec, Action> Item {
          [DebuggerNonUserCode]
          get {
            return this._obj.item;
          }
        }
      }
    }

    /// <summary>
    /// Seven-field F# record of what a unit shows in the interface: a name, optional health and
    /// build-queue gauges, an icon with its scale and rotation, and a list of command buttons keyed
    /// by ActionInfo. The record declares no equality or hashing, so instances compare by
    /// reference, and IUnit.UIInfo returns one.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class UnitUIInfo {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string name;
      /// <summary>
      /// An FSharpOption, so None is stored as null. Check IsSome, or check for null, before
      /// reading Value.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpOption<Gauge<int, int>> health;
      /// <summary>
      /// Optional gauge over doubles that carries the pending BuildQueueTask list. Like Health,
      /// None here is null.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpOption<BuildQueueGauge<double, double, FSharpList<BuildQueueTask>>> buildQueue;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Microsoft.Xna.Framework.Graphics.Texture2D icon;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal double iconScale;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal double rotation;
      /// <summary>
      /// Each button's first type argument is an ActionInfo, which connects a UI button to either a
      /// fixed Action or a Vec-to-Action function.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpList<CommandButtonInfo<ActionInfo, Microsoft.Xna.Framework.Graphics.Texture2D, Microsoft.Xna.Framework.Color, string, Microsoft.Xna.Framework.Graphics.Texture2D, string, Common.DomainTypes.VecI, string>> commands;
      
      /// <summary>
      /// Stores each argument as given. The textures and the list are shared with the caller, not
      /// copied.
      /// </summary>
      public UnitUIInfo(string name, FSharpOption<Gauge<int, int>> health, FSharpOption<BuildQueueGauge<double, double, FSharpList<BuildQueueTask>>> buildQueue, Microsoft.Xna.Framework.Graphics.Texture2D icon, double iconScale, double rotation, FSharpList<CommandButtonInfo<ActionInfo, Microsoft.Xna.Framework.Graphics.Texture2D, Microsoft.Xna.Framework.Color, string, Microsoft.Xna.Framework.Graphics.Texture2D, string, Common.DomainTypes.VecI, string>> commands) {
        this.name = name;
        this.health = health;
        this.buildQueue = buildQueue;
        this.icon = icon;
        this.iconScale = iconScale;
        this.rotation = rotation;
        this.commands = commands;
      }
      
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public string Name => this.name;

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public FSharpOption<Gauge<int, int>> Health => this.health;

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public FSharpOption<BuildQueueGauge<double, double, FSharpList<BuildQueueTask>>> BuildQueue => this.buildQueue;

      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public Microsoft.Xna.Framework.Graphics.Texture2D Icon => this.icon;

      [CompilationMapping(SourceConstructFlags.Field, 4)]
      public double IconScale => this.iconScale;

      [CompilationMapping(SourceConstructFlags.Field, 5)]
      public double Rotation => this.rotation;

      [CompilationMapping(SourceConstructFlags.Field, 6)]
      public FSharpList<CommandButtonInfo<ActionInfo, Microsoft.Xna.Framework.Graphics.Texture2D, Microsoft.Xna.Framework.Color, string, Microsoft.Xna.Framework.Graphics.Texture2D, string, Common.DomainTypes.VecI, string>> Commands => this.commands;

      /// <summary>
      /// Renders the record with F# "%+A" on each call, including the textures' own ToString
      /// output.
      /// </summary>
      public override string ToString() {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<UnitUIInfo, string>>(new PrintfFormat<FSharpFunc<UnitUIInfo, string>, Microsoft.FSharp.Core.Unit, string, string, UnitUIInfo>("%+A")).Invoke(this);
      }
    }

    /// <summary>
    /// Record pairing a list of units with a Tag. It is passed to IUnit.Render. Equality compares
    /// the unit list element by element and then the tag. The hash mixes the tag first and the list
    /// second; this order differs from the comparison order but still keeps equal selections
    /// hashing alike.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Selection : IEquatable<Selection>, IStructuralEquatable {
      /// <summary>
      /// F# list of the selected units in insertion order. List equality compares elements
      /// pairwise, so the same units in a different order are not equal.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpList<IUnit> units;
      /// <summary>
      /// The backing field is named selectionTag but exposed as the Tag property. The constructor
      /// parameter tag feeds it.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Tag selectionTag;
      
      /// <summary>
      /// Stores both arguments as passed. An empty list is accepted.
      /// </summary>
      public Selection(FSharpList<IUnit> units, Tag tag) {
        this.units = units;
        this.selectionTag = tag;
      }
      
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public FSharpList<IUnit> Units => this.units;

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public Tag Tag => this.selectionTag;

      public override string ToString() {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Selection, string>>(new PrintfFormat<FSharpFunc<Selection, string>, Microsoft.FSharp.Core.Unit, string, string, Selection>("%+A")).Invoke(this);
      }
      
      /// <summary>
      /// Mixes the tag, then the unit list, starting from 0.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        if (this != null) {
          int h = 0;
          // Tag.GetHashCode returns the tag number, so for Miner (2) this step gives h = 2 -
          // 1640531527 = -1640531525 before the list is mixed in.
          h = (h << 6) + (h >> 2) - 1640531527 + this.selectionTag.GetHashCode(comp);
          // The list hash depends on each unit's own hash and on element order.
          h = (h << 6) + (h >> 2) - 1640531527 + this.units.GetHashCode(comp);
          return h;
        } else {
          return 0;
        }
      }
      public override int GetHashCode()
        => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      
      /// <summary>
      /// Returns false for null or another type. Otherwise it compares the unit lists first and the
      /// tags only when the lists match, both with the caller's comparer.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) {
        if (this != null) {
          var res = obj as Selection;
          if (res != null) {
            var x = this.units;
            var y = res.units;
            // Per-element equality is up to the comparer and to each unit's Equals.
            if (x.Equals(y, comp)) {
              var x_2 = this.selectionTag;
              var y_2 = res.selectionTag;
              return x_2.Equals(y_2, comp);
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }
      /// <summary>
      /// ER-equality on the unit lists, then Tag's typed Equals, which compares tag numbers.
      /// </summary>
      public bool Equals(Selection obj) {
        if (this != null) {
          if (obj != null) {
            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<IUnit>>(this.units, obj.units)) {
              return this.selectionTag.Equals(obj.selectionTag);
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }
      public override bool Equals(object obj) {
        var res = obj as Selection;
        if (res != null) {
          return this.Equals(res);
        } else {
          return false;
        }
      }
    }

    /// <summary>
    /// Nine-case F# union, tags 0 to 8. Eight cases carry payloads as nested subclasses: Spawn,
    /// TryLock, Unlock, YieldMinerals, TransferMinerals, Damage, Produce, CancelProduction.
    /// CompleteLevel (8) is a shared base instance. It implements equality and hashing but no
    /// ordering. IContext.Yield accepts these values.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public class Effect : IEquatable<Effect>, IStructuralEquatable {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;
      /// <summary>
      /// The only payload-free case, built once with tag 8 during static initialisation. It is
      /// declared before the factories, but its number is still the highest.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Effect _unique_CompleteLevel = new Effect(8);
      [DebuggerNonUserCode]
      internal Effect(int _tag) {
        this._tag = _tag;
      }
      
      /// <summary>
      /// Wraps one unit in a new tag-0 case on each call.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static Effect NewSpawn(IUnit item)
        => new Spawn(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsSpawn {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 0;
        }
      }
      
      /// <summary>
      /// Holds two units as an ordered pair. Equality compares item1 with item1 and item2 with
      /// item2, so swapping the arguments gives an unequal effect.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static Effect NewTryLock(IUnit item1, IUnit item2)
        => new TryLock(item1, item2);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTryLock {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 1;
        }
      }
      
      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      public static Effect NewUnlock(IUnit item)
        => new Unlock(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsUnlock {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 2;
        }
      }
      
      /// <summary>
      /// Tag 3 case carrying a single int, compared with == and mixed into the hash directly.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
      public static Effect NewYieldMinerals(int item)
        => new YieldMinerals(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsYieldMinerals {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 3;
        }
      }
      
      /// <summary>
      /// Carries an int and two units in that order. Equality checks the int first, then the first
      /// unit, then the second.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
      public static Effect NewTransferMinerals(int item1, IUnit item2, IUnit item3)
        => new TransferMinerals(item1, item2, item3);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTransferMinerals {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 4;
        }
      }
      
      /// <summary>
      /// Carries a unit followed by an int. Equality tests the unit before the number.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
      public static Effect NewDamage(IUnit item1, int item2)
        => new Damage(item1, item2);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsDamage {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 5;
        }
      }
      
      /// <summary>
      /// Pairs a Producer with the BuildQueueTask to build; both take part in equality.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
      public static Effect NewProduce(Producer item1, BuildQueueTask item2)
        => new Produce(item1, item2);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsProduce {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 6;
        }
      }
      
      /// <summary>
      /// Tag 7 case wrapping only the Producer.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
      public static Effect NewCancelProduction(Producer item)
        => new CancelProduction(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsCancelProduction {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 7;
        }
      }
      
      /// <summary>
      /// Returns the shared tag-8 instance, so every CompleteLevel is the same object.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Effect CompleteLevel {
        [CompilationMapping(SourceConstructFlags.UnionCase, 8)]
        get {
          return Effect._unique_CompleteLevel;
        }
      }
      
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsCompleteLevel {
        [DebuggerNonUserCode]
        get {
          return this.Tag == 8;
        }
      }
      
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag {
        [DebuggerNonUserCode]
        get {
          return this._tag;
        }
      }
      
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
        => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Effect, string>>(new PrintfFormat<FSharpFunc<Effect, string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
      public override string ToString()
        => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Effect, string>>(new PrintfFormat<FSharpFunc<Effect, string>, Microsoft.FSharp.Core.Unit, string, string, Effect>("%+A")).Invoke(this);
      /// <summary>
      /// Seeds h with the case tag and then mixes in each payload field in reverse of its declared
      /// order. CompleteLevel returns its tag, 8.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        if (this != null) {
          // Each case overwrites this initial 0 with its own tag seed.
          int h = 0;
          switch (this.Tag) {
            case 0: {
              var x = ((Spawn)this);
              h = 0;
              h = (h << 6) + (h >> 2) - 1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<IUnit>(comp, x.item));
              return h;
            }
            case 1: {
              var x = ((TryLock)this);
              h = 1;
              // The second unit is mixed before the first. Because each step shifts the running
              // value, TryLock(a, b) and TryLock(b, a) normally hash differently, in line with
              // their being unequal.
              h = (h << 6) + (h >> 2) - 1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<IUnit>(comp, x.item2));
              h = (h << 6) + (h >> 2) - 1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<IUnit>(comp, x.item1));
              return h;
            }
            case 2: {
              var x = ((Unlock)this);
              h = 2;
              h = (h << 6) + (h >> 2) - 1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<IUnit>(comp, x.item));
              return h;
            }
            case 3: {
              var x = ((YieldMinerals)this);
              h = 3;
              // Seed 3 gives (3 << 6) + (3 >> 2) = 192. For example, YieldMinerals(5) hashes to
              // 192 - 1640531527 + 5 = -1640531330.
              h = (h << 6) + (h >> 2) - 1640531527 + x.item;
              return h;
            }
            case 4: {
              var x = ((TransferMinerals)this);
              h = 4;
              // Mixes item3, then item2, then the int item1, each step shifting the running value.
              h = (h << 6) + (h >> 2) - 1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<IUnit>(comp, x.item3));
              h = (h << 6) + (h >> 2) - 1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<IUnit>(comp, x.item2));
              h = (h << 6) + (h >> 2) - 1640531527 + x.item1;
              return h;
            }
            case 5: {
              var x = ((Damage)this);
              h = 5;
              // Damage mixes the int amount before the unit.
              h = (h << 6) + (h >> 2) - 1640531527 + x.item2;
              h = (h << 6) + (h >> 2) - 1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<IUnit>(comp, x.item1));
              return h;
            }
            case 6: {
              var x = ((Produce)this);
              h = 6;
              // BuildQueueTask hashes to its tag, so a Tank task contributes 2 here before the
              // Producer is mixed in.
              h = (h << 6) + (h >> 2) - 1640531527 + (x.item2.GetHashCode(comp));
              h = (h << 6) + (h >> 2) - 1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Producer>(comp, x.item1));
              return h;
            }
            case 7: {
              var x = ((CancelProduction)this);
              h = 7;
              h = (h << 6) + (h >> 2) - 1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Producer>(comp, x.item));
              return h;
            }
            // Only CompleteLevel reaches this branch, returning 8.
            default: {
              return this._tag;
            }
          }
        } else {
          return 0;
        }
      }
      public override int GetHashCode()
        => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      
      /// <summary>
      /// Returns false for null, for another type, or for different tags. With equal tags, it
      /// compares each payload in declared order and stops at the first mismatch, using the
      /// caller's comparer for units and Producers and == for ints.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) {
        if (this != null) {
          var res = obj as Effect;
          if (res != null) {
            var this_tag = this._tag;
            var res_tag = res._tag;
            if (this_tag == res_tag) {
              switch (this.Tag) {
                case 0: {
                  var x = ((Spawn)this);
                  var y = ((Spawn)res);
                  return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<IUnit>(comp, x.item, y.item);
                }
                case 1: {
                  var x = ((TryLock)this);
                  var y = ((TryLock)res);
                  // Both positions must match. A unit equal to the other side's second unit does
                  // not count.
                  if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<IUnit>(comp, x.item1, y.item1)) {
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<IUnit>(comp, x.item2, y.item2);
                  } else {
                    return false;
                  }
                }
                case 2: {
                  var x = ((Unlock)this);
                  var y = ((Unlock)res);
                  return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<IUnit>(comp, x.item, y.item);
                }
                case 3: {
                  var x = ((YieldMinerals)this);
                  var y = ((YieldMinerals)res);
                  return x.item == y.item;
                }
                case 4: {
                  var x = ((TransferMinerals)this);
                  var y = ((TransferMinerals)res);
                  // The int is checked first because it is the cheapest test, and the two units
                  // are compared only when it matches.
                  if (x.item1 == y.item1) {
                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<IUnit>(comp, x.item2, y.item2)) {
                      return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<IUnit>(comp, x.item3, y.item3);
                    } else {
                      return false;
                    }
                  } else {
                    return false;
                  }
                }
                case 5: {
                  var x = ((Damage)this);
                  var y = ((Damage)res);
                  if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<IUnit>(comp, x.item1, y.item1)) {
                    return x.item2 == y.item2;
                  } else {
                    return false;
                  }
                }
                case 6: {
                  var x = ((Produce)this);
                  var y = ((Produce)res);
                  if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Producer>(comp, x.item1, y.item1)) {
                    return x.item2.Equals(y.item2, comp);
                  } else {
                    return false;
                  }
                }
                case 7: {
                  var x = ((CancelProduction)this);
                  var y = ((CancelProduction)res);
                  return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Producer>(comp, x.item, y.item);
                }
                // Reached only by CompleteLevel; equal tags make them equal.
                default: {
                  return true;
                }
              }
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }
      /// <summary>
      /// The same case-by-case comparison as the comparer overload, using F# ER equality for units
      /// and Producers and BuildQueueTask's typed Equals for the task.
      /// </summary>
      public bool Equals(Effect obj) {
        if (this != null) {
          if (obj != null) {
            var this_tag = this._tag;
            var obj_tag = obj._tag;
            if (this_tag == obj_tag) {
              switch (this.Tag) {
                case 0: {
                  var x = ((Spawn)this);
                  var y = ((Spawn)obj);
                  return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IUnit>(x.item, y.item);
                }
                case 1: {
                  var x = ((TryLock)this);
                  var y = ((TryLock)obj);
                  if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IUnit>(x.item1, y.item1)) {
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IUnit>(x.item2, y.item2);
                  } else {
                    return false;
                  }
                }
                case 2: {
                  var x = ((Unlock)this);
                  var y = ((Unlock)obj);
                  return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IUnit>(x.item, y.item);
                }
                case 3: {
                  var x = ((YieldMinerals)this);
                  var y = ((YieldMinerals)obj);
                  return x.item == y.item;
                }
                case 4: {
                  var x = ((TransferMinerals)this);
                  var y = ((TransferMinerals)obj);
                  if (x.item1 == y.item1) {
                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IUnit>(x.item2, y.item2)) {
                      return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IUnit>(x.item3, y.item3);
                    } else {
                      return false;
                    }
                  } else {
                    return false;
                  }
                }
                case 5: {
                  var x = ((Damage)this);
                  var y = ((Damage)obj);
                  if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IUnit>(x.item1, y.item1)) {
                    return x.item2 == y.item2;
                  } else {
                    return false;
                  }
                }
                case 6: {
                  var x = ((Produce)this);
                  var y = ((Produce)obj);
                  if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Producer>(x.item1, y.item1)) {
                    return x.item2.Equals(y.item2);
                  } else {
                    return false;
                  }
                }
                case 7: {
                  var x = ((CancelProduction)this);
                  var y = ((CancelProduction)obj);
                  return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Producer>(x.item, y.item);
                }
                default: {
                  return true;
                }
              }
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }
      /// <summary>
      /// A null obj or an object of another type returns false through the as cast.
      /// </summary>
      public override bool Equals(object obj) {
        var res = obj as Effect;
        if (res != null) {
          return this.Equals(res);
        } else {
          return false;
        }
      }
      
      /// <summary>
      /// Tag 0 case wrapping one unit; its constructor is internal, so it is reached through
      /// NewSpawn.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(SpawnDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class Spawn : Effect {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly IUnit item;
        [DebuggerNonUserCode]
        internal Spawn(IUnit item) : base(0) {
          this.item = item;
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public IUnit Item {
          [DebuggerNonUserCode]
          get {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Tag 1 case holding two units in a fixed order. Both the hash and equality depend on that
      /// order.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(TryLockDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class TryLock : Effect {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly IUnit item1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly IUnit item2;
        [DebuggerNonUserCode]
        internal TryLock(IUnit item1, IUnit item2) : base(1) {
          this.item1 = item1;
          this.item2 = item2;
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public IUnit Item1 {
          [DebuggerNonUserCode]
          get {
            return this.item1;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
        [DebuggerNonUserCode]
        public IUnit Item2 {
          [DebuggerNonUserCode]
          get {
            return this.item2;
          }
        }
      }

      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(UnlockDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class Unlock : Effect {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly IUnit item;
        [DebuggerNonUserCode]
        internal Unlock(IUnit item) : base(2) {
          this.item = item;
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [DebuggerNonUserCode]
        public IUnit Item {
          [DebuggerNonUserCode]
          get {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Tag 3 case holding an int.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(YieldMineralsDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class YieldMinerals : Effect {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int item;
        [DebuggerNonUserCode]
        internal YieldMinerals(int item) : base(3) {
          this.item = item;
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
        [DebuggerNonUserCode]
        public int Item {
          [DebuggerNonUserCode]
          get {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Tag 4 case holding an int and two units.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(TransferMineralsDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class TransferMinerals : Effect {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int item1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly IUnit item2;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly IUnit item3;
        [DebuggerNonUserCode]
        internal TransferMinerals(int item1, IUnit item2, IUnit item3) : base(4) {
          this.item1 = item1;
          this.item2 = item2;
          this.item3 = item3;
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
        [DebuggerNonUserCode]
        public int Item1 {
          [DebuggerNonUserCode]
          get {
            return this.item1;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 4, 1)]
        [DebuggerNonUserCode]
        public IUnit Item2 {
          [DebuggerNonUserCode]
          get {
            return this.item2;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 4, 2)]
        [DebuggerNonUserCode]
        public IUnit Item3 {
          [DebuggerNonUserCode]
          get {
            return this.item3;
          }
        }
      }
      
      /// <summary>
      /// Tag 5 case holding a unit and an int.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(DamageDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class Damage : Effect {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly IUnit item1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int item2;
        [DebuggerNonUserCode]
        internal Damage(IUnit item1, int item2) : base(5) {
          this.item1 = item1;
          this.item2 = item2;
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
        [DebuggerNonUserCode]
        public IUnit Item1 {
          [DebuggerNonUserCode]
          get {
            return this.item1;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 5, 1)]
        [DebuggerNonUserCode]
        public int Item2 {
          [DebuggerNonUserCode]
          get {
            return this.item2;
          }
        }
      }

      /// <summary>
      /// Tag 6 case holding a Producer and a BuildQueueTask.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(ProduceDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class Produce : Effect {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Producer item1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly BuildQueueTask item2;
        [DebuggerNonUserCode]
        internal Produce(Producer item1, BuildQueueTask item2) : base(6) {
          this.item1 = item1;
          this.item2 = item2;
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
        [DebuggerNonUserCode]
        public Producer Item1 {
          [DebuggerNonUserCode]
          get {
            return this.item1;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 6, 1)]
        [DebuggerNonUserCode]
        public BuildQueueTask Item2 {
          [DebuggerNonUserCode]
          get {
            return this.item2;
          }
        }
      }

      /// <summary>
      /// Tag 7 case holding only a Producer.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(CancelProductionDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class CancelProduction : Effect {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Producer item;
        [DebuggerNonUserCode]
        internal CancelProduction(Producer item) : base(7) {
          this.item = item;
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 7, 0)]
        [DebuggerNonUserCode]
        public Producer Item {
          [DebuggerNonUserCode]
          get {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Debugger proxies, one per payload case, that expose the hidden item fields as properties
      /// when an Effect is inspected.
      /// </summary>
      [SpecialName]
      internal class SpawnDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Spawn _obj;
        [DebuggerNonUserCode]
        public SpawnDebugView(Spawn obj) {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public IUnit Item {
          [DebuggerNonUserCode]
          get {
            return this._obj.item;
          }
        }
      }
      
      [SpecialName]
      internal class TryLockDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal TryLock _obj;
        [DebuggerNonUserCode]
        public TryLockDebugView(TryLock obj) {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public IUnit Item1 {
          [DebuggerNonUserCode]
          get {
            return this._obj.item1;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
        [DebuggerNonUserCode]
        public IUnit Item2 {
          [DebuggerNonUserCode]
          get {
            return this._obj.item2;
          }
        }
      }
      
      [SpecialName]
      internal class UnlockDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Unlock _obj;
        [DebuggerNonUserCode]
        public UnlockDebugView(Unlock obj) {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [DebuggerNonUserCode]
        public IUnit Item {
          [DebuggerNonUserCode]
          get {
            return this._obj.item;
          }
        }
      }
      
      [SpecialName]
      internal class YieldMineralsDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal YieldMinerals _obj;
        [DebuggerNonUserCode]
        public YieldMineralsDebugView(YieldMinerals obj) {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
        [DebuggerNonUserCode]
        public int Item {
          [DebuggerNonUserCode]
          get {
            return this._obj.item;
          }
        }
      }
      
      [SpecialName]
      internal class TransferMineralsDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal TransferMinerals _obj;
        [DebuggerNonUserCode]
        public TransferMineralsDebugView(TransferMinerals obj) {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
        [DebuggerNonUserCode]
        public int Item1 {
          [DebuggerNonUserCode]
          get {
            return this._obj.item1;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 4, 1)]
        [DebuggerNonUserCode]
        public IUnit Item2 {
          [DebuggerNonUserCode]
          get {
            return this._obj.item2;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 4, 2)]
        [DebuggerNonUserCode]
        public IUnit Item3 {
          [DebuggerNonUserCode]
          get {
            return this._obj.item3;
          }
        }
      }
      
      [SpecialName]
      internal class DamageDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Damage _obj;
        [DebuggerNonUserCode]
        public DamageDebugView(Damage obj) {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
        [DebuggerNonUserCode]
        public IUnit Item1 {
          [DebuggerNonUserCode]
          get {
            return this._obj.item1;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 5, 1)]
        [DebuggerNonUserCode]
        public int Item2 {
          [DebuggerNonUserCode]
          get {
            return this._obj.item2;
          }
        }
      }
      
      [SpecialName]
      internal class ProduceDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Produce _obj;
        [DebuggerNonUserCode]
        public ProduceDebugView(Produce obj) {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
        [DebuggerNonUserCode]
        public Producer Item1 {
          [DebuggerNonUserCode]
          get {
            return this._obj.item1;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 6, 1)]
        [DebuggerNonUserCode]
        public BuildQueueTask Item2 {
          [DebuggerNonUserCode]
          get {
            return this._obj.item2;
          }
        }
      }
      
      [SpecialName]
      internal class CancelProductionDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal CancelProduction _obj;
        [DebuggerNonUserCode]
        public CancelProductionDebugView(CancelProduction obj) {
          this._obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 7, 0)]
        [DebuggerNonUserCode]
        public Producer Item {
          [DebuggerNonUserCode]
          get {
            return this._obj.item;
          }
        }
      }
    }

    /// <summary>
    /// Contract handed to IUnit.Update, Command and OnDeath. It provides two Yield overloads, a
    /// random source and a double Dt.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface IContext {
      /// <summary>
      /// Read-only flag exposed to whatever holds the context.
      /// </summary>
      bool LoggingEnabled { get; }
      /// <summary>
      /// One of two overloads. C# chooses between Effect and Particle.Any by the argument's static
      /// type at compile time.
      /// </summary>
      void Yield(Effect p0);
      void Yield(Presentation.DomainTypes.Particle.Any p0);
      /// <summary>
      /// Supplies the IRandom for the callers that hold this context.
      /// </summary>
      Common.DomainTypes.IRandom Random { get; }
      /// <summary>
      /// A read-only double offered on every context.
      /// </summary>
      double Dt { get; }
    }

    /// <summary>
    /// Abstract base every unit implements. It is an F# abstract class rather than an interface,
    /// and all members are abstract. Pos is the only writable member; the rest are read-only
    /// properties or methods. Effects, Selection and the IWorld queries refer to units through this
    /// type.
    /// </summary>
    [Serializable]
    [AbstractClass]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public abstract class IUnit {
      /// <summary>
      /// The only member with a setter, so a unit's position can be changed by code holding the
      /// unit.
      /// </summary>
      public abstract Geometry.DomainTypes.Vec Pos { get; set; }
      public abstract double Radius { get; }
      public abstract bool Dead { get; }
      /// <summary>
      /// An F# set of Tag cases, ordered by Tag.CompareTo.
      /// </summary>
      public abstract FSharpSet<Tag> Tags { get; }
      /// <summary>
      /// Returns an F# function from unit to unit instead of returning nothing. The caller decides
      /// when to run it by calling Invoke with the unit value.
      /// </summary>
      public abstract FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> Update(IContext p0);
      /// <summary>
      /// The CompilationArgumentCounts attribute makes F# see Render as three curried arguments.
      /// From C# it is an ordinary three-parameter method.
      /// </summary>
      [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
      public abstract void Render(Presentation.Renderer p0, Common.DomainTypes.Settings p1, Selection p2);
      /// <summary>
      /// Takes the context and a Command as two curried arguments from F#'s view.
      /// </summary>
      [CompilationArgumentCounts(new int[] { 1, 1 })]
      public abstract void Command(IContext p0, Command p1);
      public abstract Team Team { get; }
      public abstract void Damage(int p0);
      /// <summary>
      /// Receives a context, so it can call Yield like Update and Command.
      /// </summary>
      public abstract void OnDeath(IContext p0);
      /// <summary>
      /// Returns the record that the interface draws from.
      /// </summary>
      public abstract UnitUIInfo UIInfo { get; }
    }

    /// <summary>
    /// World contract that units query. It offers lookup by point and number, lookup by a pair of
    /// points, a lock test per unit, the map, the resource manager and the currently selected
    /// units.
    /// </summary>
    [Interface]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface IWorld {
      /// <summary>
      /// F# sees Find as taking the Vec and the double as two curried arguments; C# calls it with
      /// both at once.
      /// </summary>
      [CompilationArgumentCounts(new int[] { 1, 1 })]
      IEnumerable<IUnit> Find(Geometry.DomainTypes.Vec p0, double p1);
      Presentation.DomainTypes.IResourceManager ResourceManager { get; }
      WorldMap Map { get; }
      /// <summary>
      /// Answers for a single unit; what makes a unit locked is decided by the implementation.
      /// </summary>
      bool IsLocked(IUnit p0);
      /// <summary>
      /// Takes the two corner points as one tuple argument, not two parameters.
      /// </summary>
      IEnumerable<IUnit> FindInRect(Tuple<Geometry.DomainTypes.Vec, Geometry.DomainTypes.Vec> p0);
      /// <summary>
      /// An F# list; with nothing selected it is the empty list, not null.
      /// </summary>
      FSharpList<IUnit> SelectedUnits { get; }
    }

    /// <summary>
    /// Contract for something that builds BuildQueueTask items. Effect.Produce and
    /// Effect.CancelProduction carry a Producer.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface Producer {
      /// <summary>
      /// Read-only flag exposed by each Producer.
      /// </summary>
      bool Available { get; }
      /// <summary>
      /// Takes one of the four shared BuildQueueTask cases.
      /// </summary>
      void Build(BuildQueueTask p0);
      /// <summary>
      /// Returns an int; its meaning is set by each implementation.
      /// </summary>
      int Cancel();
    }
  }
}
