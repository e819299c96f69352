/*
 * Holds value records for a flying body, a ground body and a build queue, plus a three-case
 * destination union. Each record offers structural equality and hashing built on F# core library
 * helpers, and the queue and the union also offer ordering. Constructors store their arguments in
 * internal fields that read-only properties expose, and the static helpers at the bottom of the
 * class do most of the field-by-field work. Each type has two equality paths. The comparer-taking
 * overload compares doubles with ==, so NaN never matches, while the typed overload uses ER, so
 * NaN matches NaN. Hashes fold fields through CombineHash from the last field to the first, and
 * equality checks fields from first to last, stopping at the first mismatch.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Telnobex.Geometry;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Telnobex.Behavior
{
  using Unit = Microsoft.FSharp.Core.Unit;
  [AutoOpen]
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class DomainTypes
  {
    /// <summary>
    /// Record of thirteen values: a unit reference, a position, a Dest union state, a rotation, an
    /// optional path of Vec points, speed limits and rates, a radius, a DesinkVelocity vector and a
    /// Flying flag. Two instances are equal only when all thirteen fields match, and the Field
    /// index attributes (0 to 12) give the order in which equality visits them.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class FlyingBody : IEquatable<FlyingBody>, IStructuralEquatable
    {
      /// <summary>
      /// Stores every argument unchanged with no validation, so negative speeds, NaN values or a
      /// null unit reference are kept as given.
      /// </summary>
      public FlyingBody(Telnobex.DomainTypes.IUnit @this, Telnobex.Geometry.DomainTypes.Vec pos, DomainTypes.Detail.Dest dest, double rotation, FSharpOption<FSharpList<Telnobex.Geometry.DomainTypes.Vec>> path, double maxSpeed, double speed, double acceleration, double angularSpeed, double angularAcceleration, double radius, Telnobex.Geometry.DomainTypes.Vec desinkVelocity, bool flying)
      {
        UnitRef = @this; PositionValue = pos; DestState = dest; RotationAngle = rotation; PathPoints = path; MaxSpeedValue = maxSpeed; SpeedValue = speed;
        AccelerationValue = acceleration; AngularSpeedValue = angularSpeed; AngularAccelerationValue = angularAcceleration; RadiusValue = radius; DesinkVelocityValue = desinkVelocity; FlyingState = flying;
      }
      /// <summary>
      /// Formats the whole record with the F# "%+A" structured printer, listing each field by name;
      /// a new format object is built on every call.
      /// </summary>
      public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<DomainTypes.FlyingBody, string>>((PrintfFormat<FSharpFunc<DomainTypes.FlyingBody, string>, Unit, string, string>)(new PrintfFormat<FSharpFunc<DomainTypes.FlyingBody, string>, Unit, string, string, DomainTypes.FlyingBody>("%+A"))).Invoke(this);
      /// <summary>
      /// Delegates to FlyingBodyHash, which folds all thirteen fields and passes the comparer down
      /// so nested values such as the path list and vectors hash with the same comparer.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) => (this != null) ? FlyingBodyHash(comp, this, null) : 0;
      /// <summary>
      /// Uses the F# generic equality comparer, so plain dictionary lookups hash the same way as
      /// the structural overload.
      /// </summary>
      public sealed override int GetHashCode() => GetHashCode((Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer));
      /// <summary>
      /// Checks the type, then the unit, position, Dest and rotation here, and the remaining nine
      /// fields in FlyingBodyEqualsWithComparer, stopping at the first mismatch. Doubles are
      /// compared with ==, so a record holding NaN in any double field is unequal even to itself
      /// under this overload, while the typed Equals below treats it as equal.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) => (this != null) ? ((obj is DomainTypes.FlyingBody objTemp) && (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Telnobex.DomainTypes.IUnit>(comp, (this.UnitRef), (objTemp.UnitRef))) && (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(comp, (this.PositionValue), (objTemp.PositionValue))) && ((this.DestState).Equals((objTemp.DestState), comp)) && ((this.RotationAngle) == (objTemp.RotationAngle)) && FlyingBodyEqualsWithComparer(this, objTemp, comp, null)) : ((obj == null));
      /// <summary>
      /// Visits the fields in the same order but with ER semantics: doubles go through ER, so NaN
      /// equals NaN, and nested values use F# ER equality. Equals(object) and IEquatable both reach
      /// this overload.
      /// </summary>
      public bool Equals(DomainTypes.FlyingBody obj) => (this != null) ? (obj != null && (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Telnobex.DomainTypes.IUnit>((this.UnitRef), (obj.UnitRef))) && (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Telnobex.Geometry.DomainTypes.Vec>((this.PositionValue), (obj.PositionValue))) && ((this.DestState).Equals((obj.DestState))) && FlyingBodyEqualsER(this, obj, null)) : ((obj == null));
      /// <summary>
      /// Any argument that is not a FlyingBody, including null, gives false.
      /// </summary>
      public sealed override bool Equals(object obj) => obj is DomainTypes.FlyingBody objTemp ? Equals(objTemp) : false;
      /// <summary>
      /// Read-only views of the internal fields; the Field attribute numbers fix the order in which
      /// F# printing and F# reflection list them.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 0)]public Telnobex.DomainTypes.IUnit This => this.UnitRef;
      [CompilationMapping(SourceConstructFlags.Field, 1)]public Telnobex.Geometry.DomainTypes.Vec Pos => this.PositionValue;
      [CompilationMapping(SourceConstructFlags.Field, 2)]public DomainTypes.Detail.Dest Dest => this.DestState;
      [CompilationMapping(SourceConstructFlags.Field, 3)]public double Rotation => this.RotationAngle;
      /// <summary>
      /// Path is optional: None and Some of an empty list are different values for both equality
      /// and hashing.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 4)]public FSharpOption<FSharpList<Telnobex.Geometry.DomainTypes.Vec>> Path => this.PathPoints;
      [CompilationMapping(SourceConstructFlags.Field, 5)]public double MaxSpeed => this.MaxSpeedValue;
      [CompilationMapping(SourceConstructFlags.Field, 6)]public double Speed => this.SpeedValue;
      [CompilationMapping(SourceConstructFlags.Field, 7)]public double Acceleration => this.AccelerationValue;
      [CompilationMapping(SourceConstructFlags.Field, 8)]public double AngularSpeed => this.AngularSpeedValue;
      [CompilationMapping(SourceConstructFlags.Field, 9)]public double AngularAcceleration => this.AngularAccelerationValue;
      [CompilationMapping(SourceConstructFlags.Field, 10)]public double Radius => this.RadiusValue;
      [CompilationMapping(SourceConstructFlags.Field, 11)]public Telnobex.Geometry.DomainTypes.Vec DesinkVelocity => this.DesinkVelocityValue;
      [CompilationMapping(SourceConstructFlags.Field, 12)]public bool Flying => this.FlyingState;
      /// <summary>
      /// Backing fields are internal and not readonly, so code in the same assembly can write them;
      /// a write made after the record is stored as a hash key changes its hash.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal Telnobex.DomainTypes.IUnit UnitRef;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal Telnobex.Geometry.DomainTypes.Vec PositionValue;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal DomainTypes.Detail.Dest DestState;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal double RotationAngle;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal FSharpOption<FSharpList<Telnobex.Geometry.DomainTypes.Vec>> PathPoints;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal double MaxSpeedValue;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal double SpeedValue;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal double AccelerationValue;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal double AngularSpeedValue;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal double AngularAccelerationValue;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal double RadiusValue;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal Telnobex.Geometry.DomainTypes.Vec DesinkVelocityValue;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal bool FlyingState;
    }
    /// <summary>
    /// Eight-field counterpart of FlyingBody without the Flying flag, the speed limit or the rates.
    /// Its destination is an optional Vec rather than the Dest union, so it can hold only a point
    /// or no point.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class GroundBody : IEquatable<GroundBody>, IStructuralEquatable
    {
      /// <summary>
      /// Arguments are stored as given, with no checks on speed, radius or the path contents.
      /// </summary>
      public GroundBody(Telnobex.DomainTypes.IUnit @this, Telnobex.Geometry.DomainTypes.Vec pos, FSharpOption<Telnobex.Geometry.DomainTypes.Vec> dest, double rotation, FSharpOption<FSharpList<Telnobex.Geometry.DomainTypes.Vec>> path, double speed, double radius, Telnobex.Geometry.DomainTypes.Vec desinkVelocity)
      {
        UnitRef = @this; PositionValue = pos; DestValue = dest; RotationAngle = rotation; PathPoints = path; SpeedValue = speed; RadiusValue = radius; DesinkVelocityValue = desinkVelocity;
      }
      public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<DomainTypes.GroundBody, string>>((PrintfFormat<FSharpFunc<DomainTypes.GroundBody, string>, Unit, string, string>)(new PrintfFormat<FSharpFunc<DomainTypes.GroundBody, string>, Unit, string, string, DomainTypes.GroundBody>("%+A"))).Invoke(this);
      public int GetHashCode(IEqualityComparer comp) => (this != null) ? GroundBodyHash(comp, this, null) : 0;
      public sealed override int GetHashCode() => GetHashCode((Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer));
      /// <summary>
      /// Unlike FlyingBody, the whole comparison, type test included, lives in GroundBodyEquals;
      /// doubles there use ==, so NaN fields never match.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) => (this != null) ? GroundBodyEquals(this, obj, comp, null) : ((obj == null));
      /// <summary>
      /// Typed overload: the unit, position and optional destination are checked here, then
      /// rotation, path, speed, radius and DesinkVelocity in GroundBodyEqualsER, where NaN equals
      /// NaN.
      /// </summary>
      public bool Equals(DomainTypes.GroundBody obj) => (this != null) ? (obj != null && (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Telnobex.DomainTypes.IUnit>((this.UnitRef), (obj.UnitRef))) && (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Telnobex.Geometry.DomainTypes.Vec>((this.PositionValue), (obj.PositionValue))) && (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<Telnobex.Geometry.DomainTypes.Vec>>((this.DestValue), (obj.DestValue))) && GroundBodyEqualsER(this, obj, null)) : ((obj == null));
      public sealed override bool Equals(object obj) => obj is DomainTypes.GroundBody objTemp ? Equals(objTemp) : false;
      [CompilationMapping(SourceConstructFlags.Field, 0)]public Telnobex.DomainTypes.IUnit This => this.UnitRef;
      [CompilationMapping(SourceConstructFlags.Field, 1)]public Telnobex.Geometry.DomainTypes.Vec Pos => this.PositionValue;
      [CompilationMapping(SourceConstructFlags.Field, 2)]public FSharpOption<Telnobex.Geometry.DomainTypes.Vec> Dest => this.DestValue;
      [CompilationMapping(SourceConstructFlags.Field, 3)]public double Rotation => this.RotationAngle;
      [CompilationMapping(SourceConstructFlags.Field, 4)]public FSharpOption<FSharpList<Telnobex.Geometry.DomainTypes.Vec>> Path => this.PathPoints;
      [CompilationMapping(SourceConstructFlags.Field, 5)]public double Speed => this.SpeedValue;
      [CompilationMapping(SourceConstructFlags.Field, 6)]public double Radius => this.RadiusValue;
      [CompilationMapping(SourceConstructFlags.Field, 7)]public Telnobex.Geometry.DomainTypes.Vec DesinkVelocity => this.DesinkVelocityValue;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal Telnobex.DomainTypes.IUnit UnitRef;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal Telnobex.Geometry.DomainTypes.Vec PositionValue;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal FSharpOption<Telnobex.Geometry.DomainTypes.Vec> DestValue;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal double RotationAngle;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal FSharpOption<FSharpList<Telnobex.Geometry.DomainTypes.Vec>> PathPoints;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal double SpeedValue;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal double RadiusValue;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal Telnobex.Geometry.DomainTypes.Vec DesinkVelocityValue;
    }
    /// <summary>
    /// Record of build progress, the list of queued BuildQueueTask items and an int limit. It can
    /// also be ordered: first by progress, then by the task list, then by the limit.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class BuildQueue : IEquatable<BuildQueue>, IStructuralEquatable, IComparable<BuildQueue>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Nothing ties Max to the task count or bounds Progress, so a queue holding more tasks than
      /// Max, or one with negative progress, is stored as given.
      /// </summary>
      public BuildQueue(double progress, FSharpList<Telnobex.DomainTypes.BuildQueueTask> tasks, int max)
      {
        ProgressValue = progress;
        TaskList = tasks;
        MaxValue = max;
      }
      /// <summary>
      /// Routes through BuildQueueCompare, which runs the three-step comparison below with the F#
      /// generic comparer.
      /// </summary>
      public int CompareTo(DomainTypes.BuildQueue obj) => (this != null) ? BuildQueueCompare(this, obj, null) : ((obj != null) ? -1 : 0);
      /// <summary>
      /// The cast throws InvalidCastException for an object of another type; null casts without
      /// error and sorts before any queue.
      /// </summary>
      public int CompareTo(object obj) => CompareTo(((DomainTypes.BuildQueue)obj));
      public int CompareTo(object obj, IComparer comp)
      {
        // Same cast rule here: an argument that is not a queue throws.
        DomainTypes.BuildQueue objTemp = ((DomainTypes.BuildQueue)obj);
        if (this == null) return (objTemp != null) ? -1 : 0;
        // A present queue sorts after null.
        if (objTemp == null) return 1;
        double thisProgress = this.ProgressValue, objProgress = objTemp.ProgressValue;
        // Ordinary doubles are resolved by the first three tests; for example, 0.5 against 0.75
        // gives -1. All three tests fail only when a NaN is involved, and the result then comes
        // from the supplied comparer.
        int progressOrder = thisProgress < objProgress ? -1 : thisProgress > objProgress ? 1 : thisProgress == objProgress ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, thisProgress, objProgress);
        if (progressOrder != 0) return progressOrder;
        // A tie on progress falls to the F# list comparison, which compares element by element
        // with the same comparer; a list that is a prefix of a longer one sorts first.
        int tasksOrder = this.TaskList.CompareTo((object)objTemp.TaskList, comp);
        if (tasksOrder != 0) return tasksOrder;
        // Last tie-breaker, on Max. It uses comparisons rather than subtraction, so extreme values
        // such as int.MinValue against int.MaxValue cannot overflow the result.
        return this.MaxValue < objTemp.MaxValue ? -1 : (this.MaxValue > objTemp.MaxValue ? 1 : 0);
      }
      public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<DomainTypes.BuildQueue, string>>((PrintfFormat<FSharpFunc<DomainTypes.BuildQueue, string>, Unit, string, string>)(new PrintfFormat<FSharpFunc<DomainTypes.BuildQueue, string>, Unit, string, string, DomainTypes.BuildQueue>("%+A"))).Invoke(this);
      /// <summary>
      /// Folds Max, then the task list hash, then the progress hash through CombineHash. With Max 3
      /// the first step gives CombineHash(0, 3) = -1640531527 + 3 = -1640531524.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this == null) return 0;
        int hash = CombineHash(0, this.MaxValue);
        hash = CombineHash(hash, this.TaskList.GetHashCode(comp));
        return CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.ProgressValue));
      }
      public sealed override int GetHashCode() => GetHashCode((Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer));
      /// <summary>
      /// This comparer overload compares Progress with ==, so two queues whose progress is NaN are
      /// unequal here, while the typed Equals below treats them as equal.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) => (this != null) ? (obj is DomainTypes.BuildQueue objTemp && ((this.ProgressValue) == (objTemp.ProgressValue)) && ((this.TaskList).Equals((objTemp.TaskList), comp)) && ((this.MaxValue) == (objTemp.MaxValue))) : ((obj == null));
      /// <summary>
      /// Progress matches when the values are equal or both NaN; then the task lists are compared
      /// by F# ER equality, then Max.
      /// </summary>
      public bool Equals(DomainTypes.BuildQueue obj) => (this != null) ? (obj != null && ((this.ProgressValue) == (obj.ProgressValue) || (double.IsNaN(this.ProgressValue) && double.IsNaN(obj.ProgressValue))) && (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<Telnobex.DomainTypes.BuildQueueTask>>((this.TaskList), (obj.TaskList))) && ((this.MaxValue) == (obj.MaxValue))) : ((obj == null));
      public sealed override bool Equals(object obj) => obj is DomainTypes.BuildQueue objTemp ? Equals(objTemp) : false;
      [CompilationMapping(SourceConstructFlags.Field, 0)]public double Progress => this.ProgressValue;
      [CompilationMapping(SourceConstructFlags.Field, 1)]public FSharpList<Telnobex.DomainTypes.BuildQueueTask> Tasks => this.TaskList;
      [CompilationMapping(SourceConstructFlags.Field, 2)]public int Max => this.MaxValue;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal double ProgressValue;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal FSharpList<Telnobex.DomainTypes.BuildQueueTask> TaskList;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal int MaxValue;
    }
    /// <summary>
    /// Nested holder for the Dest union that FlyingBody uses as its destination state.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]public static class Detail
    {
      /// <summary>
      /// Three-case union: Pos carries a Vec, while Hold and Stop carry no payload. Hold and Stop
      /// each exist once as the static singletons below, but every NewPos call allocates a new Pos.
      /// Cases are told apart by runtime type, and Tag maps them to 0, 1 and 2 for ordering and
      /// hashing.
      /// </summary>
      [Serializable]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [CompilationMapping(SourceConstructFlags.SumType)]public abstract class Dest : IEquatable<Dest>, IStructuralEquatable, IComparable<Dest>, IComparable, IStructuralComparable
      {
        /// <summary>
        /// Shared singletons returned by the Hold and Stop properties; the case classes and their
        /// constructors are internal, so code outside the assembly gets these cases only through
        /// those properties.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal static readonly DomainTypes.Detail.Dest _unique_Hold = new DomainTypes.Detail.Dest._Hold();
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal static readonly DomainTypes.Detail.Dest _unique_Stop = new DomainTypes.Detail.Dest._Stop();
        /// <summary>
        /// The internal constructor keeps the cases limited to Pos, _Hold and _Stop for code
        /// outside this assembly.
        /// </summary>
        [DebuggerNonUserCode] internal Dest() { }
        /// <summary>
        /// Builds a Pos case; two calls with equal vectors give distinct objects that still compare
        /// equal structurally.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]public static DomainTypes.Detail.Dest NewPos(Telnobex.Geometry.DomainTypes.Vec item) => new DomainTypes.Detail.Dest.Pos(item);
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]public bool IsPos { [DebuggerNonUserCode] get => this is DomainTypes.Detail.Dest.Pos; }
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]public static DomainTypes.Detail.Dest Hold { [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get => _unique_Hold; }
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]public bool IsHold { [DebuggerNonUserCode] get => this is DomainTypes.Detail.Dest._Hold; }
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]public static DomainTypes.Detail.Dest Stop { [CompilationMapping(SourceConstructFlags.UnionCase, 2)] get => _unique_Stop; }
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]public bool IsStop { [DebuggerNonUserCode] get => this is DomainTypes.Detail.Dest._Stop; }
        /// <summary>
        /// Tag comes from the runtime type: Stop is 2, Hold is 1, and anything else, which is Pos,
        /// is 0.
        /// </summary>
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]public int Tag { [DebuggerNonUserCode] get => (this is DomainTypes.Detail.Dest._Stop) ? 2 : ((this is DomainTypes.Detail.Dest._Hold) ? 1 : 0); }
        /// <summary>
        /// Debugger text, produced with the "%+0.8A" format and shown through the DebuggerDisplay
        /// attributes on Dest and its cases.
        /// </summary>
        [SpecialName, DebuggerNonUserCode]internal object __DebugDisplay() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<DomainTypes.Detail.Dest, string>>((PrintfFormat<FSharpFunc<DomainTypes.Detail.Dest, string>, Unit, string, string>)(new PrintfFormat<FSharpFunc<DomainTypes.Detail.Dest, string>, Unit, string, string, string>("%+0.8A"))).Invoke(this);
        public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<DomainTypes.Detail.Dest, string>>((PrintfFormat<FSharpFunc<DomainTypes.Detail.Dest, string>, Unit, string, string>)(new PrintfFormat<FSharpFunc<DomainTypes.Detail.Dest, string>, Unit, string, string, DomainTypes.Detail.Dest>("%+A"))).Invoke(this);
        /// <summary>
        /// Orders by Tag first, so every Pos sorts before Hold and Hold sorts before Stop; only two
        /// Pos values go on to compare their vectors, using the F# generic comparer.
        /// </summary>
        public int CompareTo(DomainTypes.Detail.Dest obj)
        {
          if (this == null) return (obj != null) ? -1 : 0;
          if (obj == null) return 1;
          int thisTag = this.Tag, objTag = obj.Tag;
          // The result is the tag difference; for example, Pos against Stop gives 0 - 2 = -2, so
          // callers must test the sign, not the size.
          if (thisTag != objTag) return thisTag - objTag;
          // Equal tags with a this that is not a Pos means both are the same payload-free case,
          // giving 0; otherwise the cast of obj to Pos holds because the tags matched.
          return (this is DomainTypes.Detail.Dest.Pos objTempSA) ? LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, (objTempSA.item), (((DomainTypes.Detail.Dest.Pos)obj).item)) : 0;
        }
        public int CompareTo(object obj) => CompareTo(((DomainTypes.Detail.Dest)obj));
        /// <summary>
        /// Same ordering as above, but the vector comparison uses the supplied comparer; an
        /// argument that is not a Dest makes the cast throw.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
          DomainTypes.Detail.Dest objTemp = ((DomainTypes.Detail.Dest)obj);
          if (this == null) return (objTemp != null) ? -1 : 0;
          if (objTemp == null) return 1;
          int thisTag = this.Tag, objTag = objTemp.Tag;
          if (thisTag != objTag) return thisTag - objTag;
          return (this is DomainTypes.Detail.Dest.Pos objTempSA) ? LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(comp, (objTempSA.item), (((DomainTypes.Detail.Dest.Pos)objTemp).item)) : 0;
        }
        /// <summary>
        /// Pos hashes as CombineHash(0, vector hash); Hold and Stop hash to their tags, 1 and 2, so
        /// the two singletons always hash apart.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) => (this != null) ? ((this is DomainTypes.Detail.Dest.Pos objTempPos) ? CombineHash(0, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(comp, (objTempPos.item))) : this.Tag) : 0;
        public sealed override int GetHashCode() => GetHashCode((Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer));
        /// <summary>
        /// Matching tags are enough for Hold and Stop; two Pos values also need equal vectors under
        /// the supplied comparer.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) => (this != null) ? (obj is DomainTypes.Detail.Dest objTemp && this.Tag == objTemp.Tag && ((this is DomainTypes.Detail.Dest.Pos objTempTD) ? LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(comp, (objTempTD.item), (((DomainTypes.Detail.Dest.Pos)objTemp).item)) : true)) : ((obj == null));
        /// <summary>
        /// Same rule, with the vectors compared by F# ER equality instead of a supplied comparer.
        /// </summary>
        public bool Equals(DomainTypes.Detail.Dest obj) => (this != null) ? (obj != null && this.Tag == obj.Tag && ((this is DomainTypes.Detail.Dest.Pos objTempTD) ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Telnobex.Geometry.DomainTypes.Vec>((objTempTD.item), (((DomainTypes.Detail.Dest.Pos)obj).item)) : true)) : ((obj == null));
        public sealed override bool Equals(object obj) => obj is DomainTypes.Detail.Dest objTemp ? Equals(objTemp) : false;
        /// <summary>
        /// Case carrying the target vector; its readonly item field is set once by the internal
        /// constructor, so a Pos never changes after creation.
        /// </summary>
        [Serializable, SpecialName, DebuggerTypeProxy(typeof(DomainTypes.Detail.Dest.PosDebugView)), DebuggerDisplay("{__DebugDisplay(),nq}")]public class Pos : Dest
        {
          [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]public Telnobex.Geometry.DomainTypes.Vec Item { [DebuggerNonUserCode] get => this.item; }
          [DebuggerNonUserCode] internal Pos(Telnobex.Geometry.DomainTypes.Vec item)
          {
            this.item = item;
          }
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal readonly Telnobex.Geometry.DomainTypes.Vec item;
        }
        /// <summary>
        /// Payload-free case; code outside the assembly reaches its single shared instance through
        /// Dest.Hold.
        /// </summary>
        [Serializable, SpecialName, DebuggerTypeProxy(typeof(DomainTypes.Detail.Dest.HoldDebugView)), DebuggerDisplay("{__DebugDisplay(),nq}")]internal class _Hold : Dest
        {
          [DebuggerNonUserCode] internal _Hold() { }
        }
        /// <summary>
        /// Payload-free case; code outside the assembly reaches its single shared instance through
        /// Dest.Stop.
        /// </summary>
        [Serializable, SpecialName, DebuggerTypeProxy(typeof(DomainTypes.Detail.Dest.StopDebugView)), DebuggerDisplay("{__DebugDisplay(),nq}")]internal class _Stop : Dest
        {
          [DebuggerNonUserCode] internal _Stop() { }
        }
        /// <summary>
        /// Debugger proxy for Pos that exposes only its Item; the Hold and Stop proxies below show
        /// nothing, since those cases carry no data.
        /// </summary>
        [SpecialName]internal class PosDebugView
        {
          [DebuggerNonUserCode] public PosDebugView(Pos obj) => _obj = obj;
          [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]public Telnobex.Geometry.DomainTypes.Vec Item { [DebuggerNonUserCode] get => (this._obj.item); }
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal Pos _obj;
        }
        [SpecialName]internal class HoldDebugView
        {
          [DebuggerNonUserCode] public HoldDebugView(_Hold obj) => _obj = obj;
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal _Hold _obj;
        }
        [SpecialName]internal class StopDebugView
        {
          [DebuggerNonUserCode] public StopDebugView(_Stop obj) => _obj = obj;
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]internal _Stop _obj;
        }
      }
    }
    /// <summary>
    /// Double equality in which NaN matches NaN and other values use plain ==, so 0.0 and -0.0 also
    /// count as equal. For example, ER(NaN, NaN) is true while NaN == NaN is false.
    /// </summary>
    private static bool ER(double a, double b) => a == b || (double.IsNaN(a) && double.IsNaN(b));
    /// <summary>
    /// Finishes the comparer overload of FlyingBody.Equals for fields 4 to 12 after the caller has
    /// checked fields 0 to 3; every double here uses ==.
    /// </summary>
    internal static bool FlyingBodyEqualsWithComparer(DomainTypes.FlyingBody @this, DomainTypes.FlyingBody objTemp, IEqualityComparer comp, Unit unitVar) => (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<FSharpList<Telnobex.Geometry.DomainTypes.Vec>>>(comp, (@this.PathPoints), (objTemp.PathPoints))) && ((@this.MaxSpeedValue) == (objTemp.MaxSpeedValue)) && ((@this.SpeedValue) == (objTemp.SpeedValue)) && ((@this.AccelerationValue) == (objTemp.AccelerationValue)) && ((@this.AngularSpeedValue) == (objTemp.AngularSpeedValue)) && ((@this.AngularAccelerationValue) == (objTemp.AngularAccelerationValue)) && ((@this.RadiusValue) == (objTemp.RadiusValue)) && (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(comp, (@this.DesinkVelocityValue), (objTemp.DesinkVelocityValue))) && ((@this.FlyingState) == (objTemp.FlyingState));
    /// <summary>
    /// Finishes the typed FlyingBody.Equals from rotation onward, after the caller has checked the
    /// unit, position and Dest; each double goes through ER, and the path and DesinkVelocity use F#
    /// ER equality.
    /// </summary>
    internal static bool FlyingBodyEqualsER(DomainTypes.FlyingBody @this, DomainTypes.FlyingBody obj, Unit unitVar) => ER(@this.RotationAngle, obj.RotationAngle) && (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<FSharpList<Telnobex.Geometry.DomainTypes.Vec>>>((@this.PathPoints), (obj.PathPoints))) && ER(@this.MaxSpeedValue, obj.MaxSpeedValue) && ER(@this.SpeedValue, obj.SpeedValue) && ER(@this.AccelerationValue, obj.AccelerationValue) && ER(@this.AngularSpeedValue, obj.AngularSpeedValue) && ER(@this.AngularAccelerationValue, obj.AngularAccelerationValue) && ER(@this.RadiusValue, obj.RadiusValue) && (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Telnobex.Geometry.DomainTypes.Vec>((@this.DesinkVelocityValue), (obj.DesinkVelocityValue))) && ((@this.FlyingState) == (obj.FlyingState));
    /// <summary>
    /// Same role for GroundBody's typed Equals, covering rotation, path, speed, radius and
    /// DesinkVelocity, with doubles through ER.
    /// </summary>
    internal static bool GroundBodyEqualsER(DomainTypes.GroundBody @this, DomainTypes.GroundBody obj, Unit unitVar) => ER(@this.RotationAngle, obj.RotationAngle) && (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<FSharpList<Telnobex.Geometry.DomainTypes.Vec>>>((@this.PathPoints), (obj.PathPoints))) && ER(@this.SpeedValue, obj.SpeedValue) && ER(@this.RadiusValue, obj.RadiusValue) && (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Telnobex.Geometry.DomainTypes.Vec>((@this.DesinkVelocityValue), (obj.DesinkVelocityValue)));
    /// <summary>
    /// Shared entry for both the typed and the untyped CompareTo; the unit argument is ignored.
    /// </summary>
    internal static int BuildQueueCompare(DomainTypes.BuildQueue @this, DomainTypes.BuildQueue obj, Unit unitVar) => @this.CompareTo((object)obj, Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer);
    /// <summary>
    /// Mixes one value into a running hash by shifting the old hash both ways, adding the value and
    /// adding the fixed constant. Starting from 0 with value 1 gives 0 + 0 + 1 = 1, then
    /// -1640531527 + 1 = -1640531526. The order of folding matters, so folding the same fields in
    /// another order gives a different hash.
    /// </summary>
    private static int CombineHash(int hash, int value) => -1640531527 + (value + ((hash << 6) + (hash >> 2)));
    /// <summary>
    /// Folds all thirteen fields from last to first, starting with Flying and ending with the unit
    /// reference. A field added to FlyingBody has to be added here and to both equality paths, or
    /// equal records stop hashing alike.
    /// </summary>
    internal static int FlyingBodyHash(IEqualityComparer comp, DomainTypes.FlyingBody @this, Unit unitVar)
    {
      // Flying true gives CombineHash(0, 1) = -1640531526, and false gives -1640531527.
      int hash = CombineHash(0, (@this.FlyingState) ? 1 : 0);
      hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(comp, (@this.DesinkVelocityValue)));
      hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, (@this.RadiusValue)));
      hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, (@this.AngularAccelerationValue)));
      hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, (@this.AngularSpeedValue)));
      hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, (@this.AccelerationValue)));
      hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, (@this.SpeedValue)));
      hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, (@this.MaxSpeedValue)));
      hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<FSharpList<Telnobex.Geometry.DomainTypes.Vec>>>(comp, (@this.PathPoints)));
      hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, (@this.RotationAngle)));
      // Dest hashes through its own GetHashCode, so a Hold or Stop destination contributes 1 or 2
      // here.
      hash = CombineHash(hash, @this.DestState.GetHashCode(comp));
      hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(comp, (@this.PositionValue)));
      // The unit reference goes in last, hashed with the same comparer.
      return CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Telnobex.DomainTypes.IUnit>(comp, (@this.UnitRef)));
    }
    /// <summary>
    /// Same fold for the eight GroundBody fields, last to first, from DesinkVelocity down to the
    /// unit reference.
    /// </summary>
    internal static int GroundBodyHash(IEqualityComparer comp, DomainTypes.GroundBody @this, Unit unitVar)
    {
      int hash = CombineHash(0, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(comp, (@this.DesinkVelocityValue)));
      hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, (@this.RadiusValue)));
      hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, (@this.SpeedValue)));
      hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<FSharpList<Telnobex.Geometry.DomainTypes.Vec>>>(comp, (@this.PathPoints)));
      hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, (@this.RotationAngle)));
      // The optional destination hashes through the comparer, so a None value contributes the same
      // amount for every record.
      hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<Telnobex.Geometry.DomainTypes.Vec>>(comp, (@this.DestValue)));
      hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(comp, (@this.PositionValue)));
      return CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Telnobex.DomainTypes.IUnit>(comp, (@this.UnitRef)));
    }
    /// <summary>
    /// Performs the type test, then compares all eight fields in declaration order with the
    /// supplied comparer, stopping at the first mismatch; rotation, speed and radius use ==, so a
    /// NaN in any of them makes the records unequal.
    /// </summary>
    internal static bool GroundBodyEquals(DomainTypes.GroundBody @this, object obj, IEqualityComparer comp, Unit unitVar) => obj is DomainTypes.GroundBody objTemp && (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Telnobex.DomainTypes.IUnit>(comp, (@this.UnitRef), (objTemp.UnitRef))) && (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(comp, (@this.PositionValue), (objTemp.PositionValue))) && (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<Telnobex.Geometry.DomainTypes.Vec>>(comp, (@this.DestValue), (objTemp.DestValue))) && ((@this.RotationAngle) == (objTemp.RotationAngle)) && (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<FSharpList<Telnobex.Geometry.DomainTypes.Vec>>>(comp, (@this.PathPoints), (objTemp.PathPoints))) && ((@this.SpeedValue) == (objTemp.SpeedValue)) && ((@this.RadiusValue) == (objTemp.RadiusValue)) && (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(comp, (@this.DesinkVelocityValue), (objTemp.DesinkVelocityValue)));
  }
}
