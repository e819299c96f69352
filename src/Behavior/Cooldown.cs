/*
 * A cooldown timer. CooldownCore is an immutable record of total duration and time left, with
 * structural comparison and equality. CooldownCoreModule returns new records, and Cooldown keeps
 * one record in a mutable field. A new cooldown starts ready with time 0. trigger runs the
 * producer only when ready and then resets time to the full duration.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Telnobex.Behavior {
  using Unit = Microsoft.FSharp.Core.Unit;

  // Record {Duration; Time}: Time is the time left until the cooldown is ready (0 = ready).
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class CooldownCore : IEquatable<CooldownCore>, IStructuralEquatable, IComparable<CooldownCore>, IComparable, IStructuralComparable {
    internal double duration;
    internal double time;
    public CooldownCore(double duration, double time) { this.duration = duration; this.time = time; }
    [CompilationMapping(SourceConstructFlags.Field, 0)] public double Duration => duration;
    [CompilationMapping(SourceConstructFlags.Field, 1)] public double Time => time;
    public override string ToString() => ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<CooldownCore, string>, Unit, string, string, CooldownCore>("%+A")).Invoke(this);
    /// <summary>
    /// The cast throws for a non-CooldownCore argument, and a null argument sorts this instance
    /// after it. Ordering is by duration first, then by time left.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) {
      var o = (CooldownCore)obj;
      if (o == null) return 1;
      int c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, duration, o.duration);
      return c != 0 ? c : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, time, o.time);
    }
    public int CompareTo(CooldownCore obj) => CompareTo((object)obj, LanguagePrimitives.GenericComparer);
    public int CompareTo(object obj) => CompareTo((CooldownCore)obj);
    public int GetHashCode(IEqualityComparer comp) {
      // Time's hash is mixed first, then duration's is folded in with shift-and-add. Swapping the
      // two values therefore usually changes the hash.
      int h = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, time);
      return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, duration) + ((h << 6) + (h >> 2)));
    }
    public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    /// <summary>
    /// This overload ignores comp and uses ==, so a NaN field never matches here.
    /// Equals(CooldownCore) uses double.Equals, which treats NaN as equal to NaN.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) => obj is CooldownCore o && duration == o.duration && time == o.time;
    public bool Equals(CooldownCore obj) => obj != null && duration.Equals(obj.duration) && time.Equals(obj.time);
    public override bool Equals(object obj) => obj is CooldownCore o && Equals(o);
  }

  public static class CooldownCoreModule {
    /// <summary>
    /// Time 0 means a new cooldown can trigger immediately.
    /// </summary>
    public static CooldownCore create(double duration) => new CooldownCore(duration, 0.0);

    /// <summary>
    /// Time is clamped at 0. Example: duration 2, time 0.3 and dt 0.5 gives max(0, -0.2) = 0, which
    /// is ready.
    /// </summary>
    public static CooldownCore update(double dt, CooldownCore @this) => new CooldownCore(@this.Duration, Math.Max(0.0, @this.Time - dt));

    // Fires the producer when ready and restarts the cooldown.
    public static Tuple<CooldownCore, FSharpOption<T>> trigger<T>(FSharpFunc<Unit, T> producer, CooldownCore @this) =>
      @this.Time <= 0.0
        ? Tuple.Create(new CooldownCore(@this.Duration, @this.Duration), FSharpOption<T>.Some(producer.Invoke(null)))
        : Tuple.Create<CooldownCore, FSharpOption<T>>(@this, null);
  }

  // Mutable holder of a CooldownCore (the Spawner's wave timer).
  [Serializable]
  public sealed class Cooldown {
    /// <summary>
    /// The only state is this field, replaced wholesale by Trigger and Set.
    /// </summary>
    internal CooldownCore cooldown;
    public Cooldown(double duration) { cooldown = CooldownCoreModule.create(duration); }
    /// <summary>
    /// The new core is stored before the producer's result is returned. A failed trigger leaves the
    /// core unchanged and returns None.
    /// </summary>
    public FSharpOption<T> Trigger<T>(FSharpFunc<Unit, T> producer) {
      var result = CooldownCoreModule.trigger(producer, cooldown);
      cooldown = result.Item1;
      return result.Item2;
    }
    /// <summary>
    /// Duration is kept and time left is overwritten; for example, Set(0) makes the next Trigger
    /// fire.
    /// </summary>
    public void Set(double time) { cooldown = new CooldownCore(cooldown.Duration, time); }
  }
}
