/*
 * Defines a mothership unit's behaviour as state-machine steps over AI.IContext that emit
 * MothershipAI.Action values, along with the Action union itself. move(destination) goes through
 * delay to a MoveToSequence closure, which emits one GoTo(destination) and then a chain that waits
 * on ArrivedAt and continues with idleImpl. A separate consume chain runs whileLoop under an
 * always-true predicate; each pass emits Consume, then waitOnce, then an empty emission. Each
 * helper class is a closure that stores what it captured and only hands it to a
 * Behavior.StateMachine.Detail combinator when invoked, so each piece of the chain is built on
 * invocation rather than up front.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.OptimizedClosures;


namespace Telnobex.Unit
{
using FUnit = Microsoft.FSharp.Core.Unit;

/// <summary>
/// Module holding the public entry points move, idle and idleImpl; idle and idleImpl return values
/// held by Adapters.MothershipClosures on each access instead of building steps in this class.
/// </summary>
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static class MothershipAI
{
/// <summary>
/// Factory form of the idle state, a function from unit to a step; IdleStep returns this as the
/// continuation after the arrival wait in a move.
/// </summary>
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
public static FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>> idleImpl
{
  get
  {
    return Adapters.MothershipClosures.IdleStateFactory;
  }
}

/// <summary>
/// Passes MoveToSequence to delay with a null config, so the GoTo emission and arrival wait are
/// assembled from destination only when delay invokes that closure.
/// </summary>
public static Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action> move(Telnobex.Geometry.DomainTypes.Vec destination)
{
  return Behavior.StateMachine.Detail.delay<FUnit, FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>(new MothershipAI.MoveToSequence(destination), null);
}

/// <summary>
/// Ready-made idle step, as opposed to idleImpl, which is the function that produces a step.
/// </summary>
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
public static Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action> idle
{
  get
  {
    return Adapters.MothershipClosures.IdleState;
  }
}

/// <summary>
/// Closed set of commands the mothership emits: GoTo carries a destination Vec and has Tag 0, and
/// Consume carries no data and has Tag 1. Equality, hashing and ordering look at Tag first and only
/// then at the GoTo destination.
/// </summary>
[System.Serializable]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
public abstract class Action : IEquatable<MothershipAI.Action>, IStructuralEquatable, IComparable<MothershipAI.Action>, IComparable, IStructuralComparable
{
  /// <summary>
  /// Single Consume instance; the Consume property returns this same object on every access.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal static readonly MothershipAI.Action _unique_Consume = new MothershipAI.Action._Consume();

  /// <summary>
  /// Internal constructor keeps the cases to the nested subclasses and to this assembly.
  /// </summary>
  [DebuggerNonUserCode]
  internal Action() {}

  /// <summary>
  /// Allocates a new GoTo on each call, so equal destinations give Equals-equal but distinct
  /// objects.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
  public static MothershipAI.Action NewGoTo(Telnobex.Geometry.DomainTypes.Vec item)
  {
    return new MothershipAI.Action.GoTo(item);
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsGoTo
  {
    [DebuggerNonUserCode]
    get
    {
      return this is MothershipAI.Action.GoTo;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static MothershipAI.Action Consume
  {
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
    get
    {
      return _unique_Consume;
    }
  }

  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public bool IsConsume
  {
    [DebuggerNonUserCode]
    get
    {
      return this is MothershipAI.Action._Consume;
    }
  }

  /// <summary>
  /// Derived from the runtime type: a _Consume is 1 and any other instance is 0. CompareTo, Equals
  /// and GetHashCode all depend on this value.
  /// </summary>
  [DebuggerNonUserCode]
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public int Tag
  {
    [DebuggerNonUserCode]
    get
    {
      return this is MothershipAI.Action._Consume ? 1 : 0;
    }
  }

  /// <summary>
  /// Debugger text built with F# structured formatting using the %+0.8A format.
  /// </summary>
  [DebuggerNonUserCode]
  internal object __DebugDisplay()
  {
    return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<MothershipAI.Action, string>>(new PrintfFormat<FSharpFunc<MothershipAI.Action, string>, FUnit, string, string, string>("%+0.8A")).Invoke(this);
  }

  /// <summary>
  /// Uses %+A structured formatting, so a GoTo prints with its destination.
  /// </summary>
  public override string ToString()
  {
    return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<MothershipAI.Action, string>>(new PrintfFormat<FSharpFunc<MothershipAI.Action, string>, FUnit, string, string, MothershipAI.Action>("%+A")).Invoke(this);
  }

  /// <summary>
  /// Orders with F#'s generic comparer; a null argument passes the cast below and reaches the null
  /// check, returning 1.
  /// </summary>
  public int CompareTo(MothershipAI.Action obj)
  {
    return CompareTo(obj, LanguagePrimitives.GenericComparer);
  }

  /// <summary>
  /// Casts directly, so an argument that is not an Action throws InvalidCastException instead of
  /// returning a value.
  /// </summary>
  public int CompareTo(object obj)
  {
    return CompareTo((MothershipAI.Action)obj);
  }

  public int CompareTo(object obj, IComparer comp)
  {
    MothershipAI.Action other = (MothershipAI.Action)obj;
    // Any non-null Action sorts after null.
    if (other == null)
    {
      return 1;
    }
    int thisTag = Tag;
    int otherTag = other.Tag;
    // Cases order by tag: GoTo (0) against Consume (1) gives 0 - 1 = -1, so every GoTo sorts
    // before every Consume.
    if (thisTag != otherTag)
    {
      return thisTag - otherTag;
    }
    // Tags match at this point, so casting other to GoTo cannot fail; destinations are compared
    // with the supplied comparer.
    if (this is MothershipAI.Action.GoTo goTo)
    {
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(comp, goTo.item, ((MothershipAI.Action.GoTo)other).item);
    }
    // Two Consume values compare as equal.
    return 0;
  }

  public int GetHashCode(IEqualityComparer comp)
  {
    // GoTo hashes its destination with comp and adds a fixed constant to the result.
    if (this is MothershipAI.Action.GoTo goTo)
    {
      return -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(comp, goTo.item);
    }
    // Consume hashes to its tag, 1.
    return Tag;
  }

  /// <summary>
  /// Uses F#'s generic equality comparer so the hash stays consistent with Equals.
  /// </summary>
  public sealed override int GetHashCode()
  {
    return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
  }

  /// <summary>
  /// Uses as, so null or a non-Action yields false instead of throwing; a tag mismatch also returns
  /// false before any cast.
  /// </summary>
  public bool Equals(object obj, IEqualityComparer comp)
  {
    MothershipAI.Action other = obj as MothershipAI.Action;
    if (other == null || Tag != other.Tag)
    {
      return false;
    }
    if (this is MothershipAI.Action.GoTo goTo)
    {
      return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(comp, goTo.item, ((MothershipAI.Action.GoTo)other).item);
    }
    return true;
  }

  /// <summary>
  /// Typed equality: destinations are compared with F#'s equivalence-relation equality, not a
  /// caller-supplied comparer as in the overload above.
  /// </summary>
  public bool Equals(MothershipAI.Action obj)
  {
    if (obj == null || Tag != obj.Tag)
    {
      return false;
    }
    if (this is MothershipAI.Action.GoTo goTo)
    {
      return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Telnobex.Geometry.DomainTypes.Vec>(goTo.item, ((MothershipAI.Action.GoTo)obj).item);
    }
    return true;
  }

  /// <summary>
  /// Routes any Action to the typed overload; anything else is unequal.
  /// </summary>
  public sealed override bool Equals(object obj)
  {
    MothershipAI.Action other = obj as MothershipAI.Action;
    if (other != null)
    {
      return Equals(other);
    }
    return false;
  }

  /// <summary>
  /// Case carrying a destination; item is readonly, set once by the internal constructor and
  /// exposed through Item.
  /// </summary>
  [System.Serializable]
  [DebuggerTypeProxy(typeof(MothershipAI.Action.GoToDebugView))]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  public class GoTo : MothershipAI.Action
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly Telnobex.Geometry.DomainTypes.Vec item;

    [DebuggerNonUserCode]
    internal GoTo(Telnobex.Geometry.DomainTypes.Vec item)
    {
      this.item = item;
    }

    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
    [DebuggerNonUserCode]
    public Telnobex.Geometry.DomainTypes.Vec Item
    {
      [DebuggerNonUserCode]
      get
      {
        return item;
      }
    }
  }

  /// <summary>
  /// Data-free case; in this class it is only constructed for _unique_Consume.
  /// </summary>
  [System.Serializable]
  [DebuggerTypeProxy(typeof(MothershipAI.Action.ConsumeDebugView))]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  internal class _Consume : MothershipAI.Action
  {
    [DebuggerNonUserCode]
    internal _Consume() {}
  }

  /// <summary>
  /// Debugger proxy that shows only the destination of a GoTo.
  /// </summary>
  internal class GoToDebugView
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal MothershipAI.Action.GoTo _obj;

    [DebuggerNonUserCode]
    public GoToDebugView(MothershipAI.Action.GoTo obj)
    {
      _obj = obj;
    }

    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
    [DebuggerNonUserCode]
    public Telnobex.Geometry.DomainTypes.Vec Item
    {
      [DebuggerNonUserCode]
      get
      {
        return _obj.item;
      }
    }
  }

  /// <summary>
  /// Proxy for Consume; it exposes no members because the case holds no data.
  /// </summary>
  internal class ConsumeDebugView
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal MothershipAI.Action._Consume _obj;

    [DebuggerNonUserCode]
    public ConsumeDebugView(MothershipAI.Action._Consume obj)
    {
      _obj = obj;
    }
  }
}

/// <summary>
/// Loop predicate that returns true on every call, so the whileLoop built in ConsumeLoop has no
/// exit condition of its own.
/// </summary>
[System.Serializable]
internal sealed class AlwaysTrue : FSharpFunc<FUnit, bool>
{
  [DebuggerNonUserCode]
  internal AlwaysTrue() {}

  public override bool Invoke(FUnit unitVar)
  {
    return true;
  }
}

/// <summary>
/// Step that emits exactly one action: it returns a Value step whose list holds only item, and
/// ignores its config argument.
/// </summary>
[System.Serializable]
internal sealed class YieldAction : FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public Telnobex.Unit.MothershipAI.Action item;

  [DebuggerNonUserCode]
  internal YieldAction(Telnobex.Unit.MothershipAI.Action item)
  {
    this.item = item;
  }

  public override Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action> Invoke(FUnit _config)
  {
    // Cons onto Empty builds the one-element list containing item.
    return Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>.NewValue(null, FSharpList<Telnobex.Unit.MothershipAI.Action>.Cons(this.item, FSharpList<Telnobex.Unit.MothershipAI.Action>.Empty));
  }
}

/// <summary>
/// Continuation taking the previous result and the config and returning a Value step with an empty
/// action list, so it ends the chain in WaitOnceStep without emitting anything.
/// </summary>
[System.Serializable]
internal sealed class YieldNothing : FSharpFunc<FUnit, FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>
{
  [DebuggerNonUserCode]
  internal YieldNothing() {}

  public override Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action> Invoke(FUnit _arg1, FUnit config)
  {
    return Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>.NewValue(null, FSharpList<Telnobex.Unit.MothershipAI.Action>.Empty);
  }
}

[System.Serializable]
internal sealed partial class BindThen : FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>> func;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>> @this;

  [DebuggerNonUserCode]
  internal BindThen(FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>> func, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>> @this)
  {
    this.func = func;
    this.@this = @this;
  }

  /// <summary>
  /// The bound step is only built here, when the closure is invoked with a config.
  /// </summary>
  public override Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action> Invoke(FUnit config)
  {
    return Behavior.StateMachine.Detail.bind<FUnit, FUnit, FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>(this.func, this.@this, config);
  }
}

/// <summary>
/// Builds waitOnce followed by YieldNothing; a new YieldNothing, waitOnce step and BindThen are
/// created on every Invoke.
/// </summary>
[System.Serializable]
internal sealed class WaitOnceStep : FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>>
{
  [DebuggerNonUserCode]
  internal WaitOnceStep() {}

  public override FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>> Invoke(FUnit unitVar)
  {
    FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>> loop = new MothershipAI.YieldNothing();
    // waitOnce takes no argument, unlike waitUntil in WaitUntilArrived, which needs a predicate.
    FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>> waitTillClose = Behavior.StateMachine.waitOnce<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>();
    return new MothershipAI.BindThen(loop, waitTillClose);
  }
}

/// <summary>
/// Defers func through delay with the config received at Invoke; DelayedBuilder, DelayedStep and
/// DelayedChain have the same shape with other captured factories.
/// </summary>
[System.Serializable]
internal sealed class DelayedFactory : FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>> func;

  [DebuggerNonUserCode]
  internal DelayedFactory(FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>> func)
  {
    this.func = func;
  }

  public override Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action> Invoke(FUnit config)
  {
    return Behavior.StateMachine.Detail.delay<FUnit, FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>(this.func, config);
  }
}

/// <summary>
/// Body of the consume loop: each invocation combines one Consume emission with a delayed
/// WaitOnceStep.
/// </summary>
[System.Serializable]
internal sealed class ConsumeAndWait : FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>>
{
  [DebuggerNonUserCode]
  internal ConsumeAndWait() {}

  public override FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>> Invoke(FUnit unitVar)
  {
    Telnobex.Unit.MothershipAI.Action consume = Telnobex.Unit.MothershipAI.Action.Consume;
    MothershipAI.YieldAction yieldConsume = new MothershipAI.YieldAction(consume);
    FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>> waitOnce = new MothershipAI.WaitOnceStep();
    // yieldConsume is the first argument to combine and the wait part the second, wrapped in
    // DelayedFactory so WaitOnceStep is only invoked through delay.
    return Behavior.StateMachine.Detail.combine<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action, FUnit>(yieldConsume, new MothershipAI.DelayedFactory(waitOnce));
  }
}

[System.Serializable]
internal sealed class DelayedBuilder : FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>> func;

  [DebuggerNonUserCode]
  internal DelayedBuilder(FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>> func)
  {
    this.func = func;
  }

  public override Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action> Invoke(FUnit config)
  {
    return Behavior.StateMachine.Detail.delay<FUnit, FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>(this.func, config);
  }
}

/// <summary>
/// Stores the predicate and body at construction and passes both, with the config received at
/// Invoke, to whileLoop.
/// </summary>
[System.Serializable]
internal sealed class WhileLoopStep : FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpFunc<FUnit, bool> pred;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>> body;

  [DebuggerNonUserCode]
  internal WhileLoopStep(FSharpFunc<FUnit, bool> pred, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>> body)
  {
    this.pred = pred;
    this.body = body;
  }

  public override Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action> Invoke(FUnit config)
  {
    return Behavior.StateMachine.Detail.whileLoop<FUnit, FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>(this.pred, this.body, config);
  }
}

/// <summary>
/// Builds the repeating consume behaviour: whileLoop with AlwaysTrue as predicate and a delayed
/// ConsumeAndWait as body.
/// </summary>
[System.Serializable]
internal sealed class ConsumeLoop : FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>>
{
  [DebuggerNonUserCode]
  internal ConsumeLoop() {}

  public override FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>> Invoke(FUnit unitVar)
  {
    FSharpFunc<FUnit, bool> always = new MothershipAI.AlwaysTrue();
    FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>> body;
    FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>> consumeAndWait = new MothershipAI.ConsumeAndWait();
    // Wrapping in DelayedBuilder means ConsumeAndWait is reached only through delay and is not
    // invoked while this loop is being built.
    body = new MothershipAI.DelayedBuilder(consumeAndWait);
    return new MothershipAI.WhileLoopStep(always, body);
  }
}

/// <summary>
/// Delay wrapper of the same shape as DelayedFactory.
/// </summary>
[System.Serializable]
internal sealed class DelayedStep : FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>> func;

  [DebuggerNonUserCode]
  internal DelayedStep(FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>> func)
  {
    this.func = func;
  }

  public override Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action> Invoke(FUnit config)
  {
    return Behavior.StateMachine.Detail.delay<FUnit, FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>(this.func, config);
  }
}

/// <summary>
/// Same one-action emission as YieldAction; MoveToSequence uses it to emit the GoTo.
/// </summary>
[System.Serializable]
internal sealed class YieldItem : FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public Telnobex.Unit.MothershipAI.Action item;

  [DebuggerNonUserCode]
  internal YieldItem(Telnobex.Unit.MothershipAI.Action item)
  {
    this.item = item;
  }

  public override Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action> Invoke(FUnit _config)
  {
    return Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>.NewValue(null, FSharpList<Telnobex.Unit.MothershipAI.Action>.Cons(this.item, FSharpList<Telnobex.Unit.MothershipAI.Action>.Empty));
  }
}

/// <summary>
/// Continuation after the arrival wait; it ignores its argument and returns idleImpl, so the move
/// chain ends in the idle behaviour.
/// </summary>
[System.Serializable]
internal sealed class IdleStep : FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>>
{
  [DebuggerNonUserCode]
  internal IdleStep() {}

  public override FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>> Invoke(FUnit _arg1)
  {
    return MothershipAI.idleImpl;
  }
}

[System.Serializable]
internal sealed partial class ArrivedAt : FSharpFunc<AI.IContext, bool>
{
  /// <summary>
  /// Target position tested on each call; copied from WaitUntilArrived.
  /// </summary>
  public Telnobex.Geometry.DomainTypes.Vec destination;

  [DebuggerNonUserCode]
  internal ArrivedAt(Telnobex.Geometry.DomainTypes.Vec destination)
  {
    this.destination = destination;
  }

  /// <summary>
  /// Reads the unit's current position from ctx.This.Pos on each call and asks Vec.inProximity
  /// whether it is near destination, passing 50.0 as the distance argument.
  /// </summary>
  public override bool Invoke(AI.IContext ctx)
  {
    return Telnobex.Geometry.Vec.inProximity(this.destination, 50.0, ctx.This.Pos);
  }
}

[System.Serializable]
internal sealed partial class BindStep : FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>> func;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>> @this;

  [DebuggerNonUserCode]
  internal BindStep(FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>> func, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>> @this)
  {
    this.func = func;
    this.@this = @this;
  }

  public override Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action> Invoke(FUnit config)
  {
    return Behavior.StateMachine.Detail.bind<FUnit, FUnit, FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>(this.func, this.@this, config);
  }
}

/// <summary>
/// Builds the phase after the GoTo: waitUntil on ArrivedAt(destination), bound so that IdleStep
/// supplies the continuation.
/// </summary>
[System.Serializable]
internal sealed class WaitUntilArrived : FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>>
{
  public Telnobex.Geometry.DomainTypes.Vec destination;

  [DebuggerNonUserCode]
  internal WaitUntilArrived(Telnobex.Geometry.DomainTypes.Vec destination)
  {
    this.destination = destination;
  }

  public override FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>> Invoke(FUnit unitVar)
  {
    FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>> loop = new MothershipAI.IdleStep();
    // A new ArrivedAt is created per Invoke, carrying the destination that move passed in.
    FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>> waitTillClose = Behavior.StateMachine.waitUntil<AI.IContext, FUnit, Telnobex.Unit.MothershipAI.Action>(new MothershipAI.ArrivedAt(this.destination));
    return new MothershipAI.BindStep(loop, waitTillClose);
  }
}

/// <summary>
/// Delay wrapper that MoveToSequence uses for WaitUntilArrived.
/// </summary>
[System.Serializable]
internal sealed class DelayedChain : FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>> func;

  [DebuggerNonUserCode]
  internal DelayedChain(FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>> func)
  {
    this.func = func;
  }

  public override Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action> Invoke(FUnit config)
  {
    return Behavior.StateMachine.Detail.delay<FUnit, FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>(this.func, config);
  }
}

/// <summary>
/// Body of move: destination is stored once and used for both the GoTo action and the arrival
/// predicate, so the unit is sent to and tested against the same point.
/// </summary>
[System.Serializable]
internal sealed class MoveToSequence : FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>>
{
  public Telnobex.Geometry.DomainTypes.Vec destination;

  [DebuggerNonUserCode]
  internal MoveToSequence(Telnobex.Geometry.DomainTypes.Vec destination)
  {
    this.destination = destination;
  }

  public override FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>> Invoke(FUnit unitVar)
  {
    Telnobex.Unit.MothershipAI.Action goTo = Telnobex.Unit.MothershipAI.Action.NewGoTo(this.destination);
    MothershipAI.YieldItem goToStep = new MothershipAI.YieldItem(goTo);
    FSharpFunc<FUnit, FSharpFunc<FUnit, Behavior.StateMachine.Detail.Step<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action>>> waitUntilArrived = new MothershipAI.WaitUntilArrived(this.destination);
    // combine takes the single GoTo emission first and the delayed wait second, which fixes the
    // order of GoTo, then the arrival wait, then idle.
    return Behavior.StateMachine.Detail.combine<FUnit, AI.IContext, Telnobex.Unit.MothershipAI.Action, FUnit>(goToStep, new MothershipAI.DelayedChain(waitUntilArrived));
  }
}
}

}
