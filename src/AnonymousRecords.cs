// F# anonymous records of Telnobex.DomainTypes (UnitUIInfo): they compile to classes in the global namespace,
// generic over each field's type, with the fields (and constructor parameters) in alphabetical order.
using System;
using System.Collections;
using Microsoft.FSharp.Core;
using H = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;

/// <summary>
/// Anonymous record holding a current and a maximum value. Each field's type is its own type
/// parameter, so Gauge&lt;int, int&gt; and Gauge&lt;int, long&gt; are distinct types that never
/// compare equal.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class Gauge<TCur, TMax> : IEquatable<Gauge<TCur, TMax>>, IStructuralEquatable {
  /// <summary>
  /// Backing fields are readonly and set only in the constructor, so an instance never changes
  /// after creation.
  /// </summary>
  internal readonly TCur _Cur;
  internal readonly TMax _Max;
  /// <summary>
  /// Parameters follow the alphabetical field order, so Cur comes first and Max second.
  /// </summary>
  public Gauge(TCur Cur, TMax Max) { this._Cur = Cur; this._Max = Max; }
  [CompilationMapping(SourceConstructFlags.Field, 0)] public TCur Cur => _Cur;
  [CompilationMapping(SourceConstructFlags.Field, 1)] public TMax Max => _Max;
  /// <summary>
  /// %+A prints the structured F# layout including field names, for example { Cur = 3; Max = 10 }.
  /// </summary>
  public override string ToString() => ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Gauge<TCur, TMax>, string>, Unit, string, string, Gauge<TCur, TMax>>("%+A")).Invoke(this);
  /// <summary>
  /// The type test fails for null and for any other instantiation, which gives false. Otherwise
  /// each field is compared with the supplied comparer, in field order, stopping at the first
  /// mismatch.
  /// </summary>
  public bool Equals(object obj, IEqualityComparer comp) => obj is Gauge<TCur, TMax> o && H.GenericEqualityWithComparerIntrinsic(comp, _Cur, o._Cur) && H.GenericEqualityWithComparerIntrinsic(comp, _Max, o._Max);
  /// <summary>
  /// The typed and object overloads both use the ER comparer; under it, a NaN field equals a NaN
  /// field.
  /// </summary>
  public bool Equals(Gauge<TCur, TMax> obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
  public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
  /// <summary>
  /// System.HashCode seeds its mixing per process, so the same record hashes differently across
  /// runs, and hash values should not be stored.
  /// </summary>
  public int GetHashCode(IEqualityComparer comp) => HashCode.Combine(H.GenericHashWithComparerIntrinsic(comp, _Cur), H.GenericHashWithComparerIntrinsic(comp, _Max));
  /// <summary>
  /// The parameterless hash uses GenericEqualityComparer, while the parameterless Equals uses the
  /// ER comparer.
  /// </summary>
  public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
}

/// <summary>
/// Anonymous record for a build queue display: current progress, maximum and the queue contents,
/// each field generic on its own type.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class BuildQueueGauge<TCur, TMax, TQueue> : IEquatable<BuildQueueGauge<TCur, TMax, TQueue>>, IStructuralEquatable {
  internal readonly TCur _Cur;
  internal readonly TMax _Max;
  internal readonly TQueue _Queue;
  /// <summary>
  /// Arguments go in alphabetical order: Cur, Max, Queue.
  /// </summary>
  public BuildQueueGauge(TCur Cur, TMax Max, TQueue Queue) { this._Cur = Cur; this._Max = Max; this._Queue = Queue; }
  [CompilationMapping(SourceConstructFlags.Field, 0)] public TCur Cur => _Cur;
  [CompilationMapping(SourceConstructFlags.Field, 1)] public TMax Max => _Max;
  [CompilationMapping(SourceConstructFlags.Field, 2)] public TQueue Queue => _Queue;
  public override string ToString() => ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<BuildQueueGauge<TCur, TMax, TQueue>, string>, Unit, string, string, BuildQueueGauge<TCur, TMax, TQueue>>("%+A")).Invoke(this);
  /// <summary>
  /// Equal only when the other object is the same closed generic type and all three fields match
  /// under comp, checked Cur, then Max, then Queue.
  /// </summary>
  public bool Equals(object obj, IEqualityComparer comp) => obj is BuildQueueGauge<TCur, TMax, TQueue> o && H.GenericEqualityWithComparerIntrinsic(comp, _Cur, o._Cur) && H.GenericEqualityWithComparerIntrinsic(comp, _Max, o._Max) && H.GenericEqualityWithComparerIntrinsic(comp, _Queue, o._Queue);
  public bool Equals(BuildQueueGauge<TCur, TMax, TQueue> obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
  public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
  /// <summary>
  /// All three field hashes are combined in field order, so swapping Cur and Max values changes the
  /// hash.
  /// </summary>
  public int GetHashCode(IEqualityComparer comp) => HashCode.Combine(H.GenericHashWithComparerIntrinsic(comp, _Cur), H.GenericHashWithComparerIntrinsic(comp, _Max), H.GenericHashWithComparerIntrinsic(comp, _Queue));
  public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
}

/// <summary>
/// Anonymous record with eight independently typed fields describing a command button. The fields
/// are alphabetical, so Action comes first and Tooltip last.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class CommandButtonInfo<TAction, TBackground, TColor, THotkey, TIcon, TLabel, TPos, TTooltip> : IEquatable<CommandButtonInfo<TAction, TBackground, TColor, THotkey, TIcon, TLabel, TPos, TTooltip>>, IStructuralEquatable {
  internal readonly TAction _Action;
  internal readonly TBackground _Background;
  internal readonly TColor _Color;
  internal readonly THotkey _Hotkey;
  internal readonly TIcon _Icon;
  internal readonly TLabel _Label;
  internal readonly TPos _Pos;
  internal readonly TTooltip _Tooltip;
  /// <summary>
  /// Constructor parameters follow the alphabetical field order, not any visual order. Callers
  /// passing arguments by position must match Action, Background, Color, Hotkey, Icon, Label, Pos,
  /// Tooltip.
  /// </summary>
  public CommandButtonInfo(TAction Action, TBackground Background, TColor Color, THotkey Hotkey, TIcon Icon, TLabel Label, TPos Pos, TTooltip Tooltip) {
    this._Action = Action; this._Background = Background; this._Color = Color; this._Hotkey = Hotkey; this._Icon = Icon; this._Label = Label; this._Pos = Pos; this._Tooltip = Tooltip;
  }
  /// <summary>
  /// The CompilationMapping index gives each property's position in that alphabetical order, from 0
  /// for Action to 7 for Tooltip.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Field, 0)] public TAction Action => _Action;
  [CompilationMapping(SourceConstructFlags.Field, 1)] public TBackground Background => _Background;
  [CompilationMapping(SourceConstructFlags.Field, 2)] public TColor Color => _Color;
  [CompilationMapping(SourceConstructFlags.Field, 3)] public THotkey Hotkey => _Hotkey;
  [CompilationMapping(SourceConstructFlags.Field, 4)] public TIcon Icon => _Icon;
  [CompilationMapping(SourceConstructFlags.Field, 5)] public TLabel Label => _Label;
  [CompilationMapping(SourceConstructFlags.Field, 6)] public TPos Pos => _Pos;
  [CompilationMapping(SourceConstructFlags.Field, 7)] public TTooltip Tooltip => _Tooltip;
  public override string ToString() => ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<CommandButtonInfo<TAction, TBackground, TColor, THotkey, TIcon, TLabel, TPos, TTooltip>, string>, Unit, string, string, CommandButtonInfo<TAction, TBackground, TColor, THotkey, TIcon, TLabel, TPos, TTooltip>>("%+A")).Invoke(this);
  /// <summary>
  /// Fields are compared one by one with &amp;&amp;, so evaluation stops at the first unequal
  /// field.
  /// </summary>
  public bool Equals(object obj, IEqualityComparer comp) => obj is CommandButtonInfo<TAction, TBackground, TColor, THotkey, TIcon, TLabel, TPos, TTooltip> o
    && H.GenericEqualityWithComparerIntrinsic(comp, _Action, o._Action) && H.GenericEqualityWithComparerIntrinsic(comp, _Background, o._Background) && H.GenericEqualityWithComparerIntrinsic(comp, _Color, o._Color) && H.GenericEqualityWithComparerIntrinsic(comp, _Hotkey, o._Hotkey)
    && H.GenericEqualityWithComparerIntrinsic(comp, _Icon, o._Icon) && H.GenericEqualityWithComparerIntrinsic(comp, _Label, o._Label) && H.GenericEqualityWithComparerIntrinsic(comp, _Pos, o._Pos) && H.GenericEqualityWithComparerIntrinsic(comp, _Tooltip, o._Tooltip);
  public bool Equals(CommandButtonInfo<TAction, TBackground, TColor, THotkey, TIcon, TLabel, TPos, TTooltip> obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
  public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
  /// <summary>
  /// HashCode.Combine accepts at most eight values, which exactly covers the eight fields here.
  /// </summary>
  public int GetHashCode(IEqualityComparer comp) => HashCode.Combine(H.GenericHashWithComparerIntrinsic(comp, _Action), H.GenericHashWithComparerIntrinsic(comp, _Background), H.GenericHashWithComparerIntrinsic(comp, _Color), H.GenericHashWithComparerIntrinsic(comp, _Hotkey), H.GenericHashWithComparerIntrinsic(comp, _Icon), H.GenericHashWithComparerIntrinsic(comp, _Label), H.GenericHashWithComparerIntrinsic(comp, _Pos), H.GenericHashWithComparerIntrinsic(comp, _Tooltip));
  public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
}
