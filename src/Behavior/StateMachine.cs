/*
 * Builds pausable state machines out of closures over the Step union. A machine has one of three
 * forms: finished with a Value, holding a Lazy thunk to run later, or Checked, waiting for a state
 * of type S. Detail.step drives a machine. It forces Lazy thunks until it reaches a Value or a
 * Checked, passes the given state to at most one Checked function, and returns the next machine
 * with the effects it gathered, earlier ones first. Detail.bind chains a machine to a continuation
 * and rebuilds Lazy and Checked wrappers, so the continuation runs only once the first machine has
 * a value. The wait helpers are each such a chain behind Detail.delay: read one state, test it,
 * then either finish or rebuild themselves for the next step, with waitFor counting down by each
 * state's Dt.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
namespace Telnobex.Behavior{
using Unit = Microsoft.FSharp.Core.Unit;

/// Experimentation with state machines, using continuations.  To execute the state machine, you use `step`, providing a `state`.
/// A state is anything that implements the `IWithDt` interface, which provides a delta-time for every invocation of step.

[CompilationMapping(SourceConstructFlags.Module)]
public static partial class StateMachine
{
    /// <summary>
    /// Exposes a Builder for composing machines; the instance is read from the static StartupCode
    /// holder rather than created here.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static Detail.Builder Workflow => global::StartupCode.Behavior.StateMachine.Builder;

    /// <summary>
    /// Lifts a plain read function into a machine that must wait for a state. The result is a
    /// Checked step, so nothing happens until Detail.step gives it a state, and Detail.step then
    /// calls the StateWrapper with that state. The config argument is accepted only to fit the
    /// curried config-then-machine shape and is not used.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1 })]
    public static Detail.Step<Result, State, Effect> state<State, Result, Config, Effect>(FSharpFunc<State, Result> func, Config _config)
        {
            // The effect list starts empty, so this step adds no effects of its own before it
            // suspends.
            return Detail.Step<Result, State, Effect>.NewChecked(
              new StateWrapper<State, Result, Effect>(func), FSharpList<Effect>.Empty );
        }

/// A utility function used to get the delta-time from a state.

    public static double ReadDt<a>(a state) where a : IWithDt
        {
         // The IWithDt constraint is the only source of Dt; any state type passed to the wait
         // helpers must supply it.
         return state.Dt;
        }

/// A utility function, which waits until the next step, and then gives the state machine "back" to M.
/// Used to do things like write an infinite action.

    public static FSharpFunc<a, Detail.Step<Unit, b, c>> waitOnce<a, b, c>() where b : IWithDt
        {
            // The factory is only stored here. DelayedWaitOnce passes it, with each config it
            // receives, to Detail.delay, which wraps it in a Lazy instead of calling it.
            var func = new WaitOnceFactory<a, b, c>();
            return new DelayedWaitOnce<a, b, c>(func);
        }

/// Causes the state machine to wait, until "expected seconds" happens, where the state machine will not resume until when step is
/// called, meaning "step time - init time" >= expected.

    public static FSharpFunc<a, Detail.Step<Unit, b, c>> waitFor<a, b, c>(double expected) where b : IWithDt
        {
            // Example: waitFor(1.0) stepped with Dt 0.4 each time leaves 0.6 after the first step,
            // then 0.2, and finishes on the third because 0.4 is not below 0.2. An expected value
            // of zero or less still takes one step, since the comparison runs only after a state
            // has been read.
            var func = new WaitForFactory<a, b, c>(expected);
            return new WaitForDelayed<a, b, c>(func);
        }

/// Causes the state machine to wait, until the callback is true.  The callback is given the state from Step.

    public static FSharpFunc<a, Detail.Step<Unit, T, b>> waitUntil<T, a, b>(FSharpFunc<T, bool> callback)
        {
            // The callback is checked once per round, and each round reads one state; a false
            // result rebuilds the same wait for the next state.
            var func = new UntilFactory<T, a, b>(callback);
            return new UntilDelayed<T, a, b>(func);
        }

/// A version of waitUntil, which waits until the proc gives Some value, and then gives the user that value.

    public static FSharpFunc<a, Detail.Step<Return, State, b>> waitUntilSome<State, Return, a, b>(FSharpFunc<State, FSharpOption<Return>> proc)
        {

            // Like waitUntil, but the test and the result come from one option. None keeps waiting
            // and Some ends the wait with the carried value.
            var func = new SomeFactory<State, Return, a, b>( proc);
            return new SomeDelayed<State, Return, a, b>(func);
        }

/// A generator for step, taking the state and the state machine.

    public static FSharpFunc<a, FSharpFunc<Detail.Step<b, a, c>, Tuple<Detail.Step<b, a, c>, FSharpList<c>>>> step<a,b,c>() =>
    new StepFunction<a,b,c>();

/// Gives the user either the Value in the State Machine, or none, indicating it has not yet completed.

    public static FSharpOption<a> tryValue<a,b,c>(Detail.Step<a,b,c> _arg1){
        // A Lazy or Checked machine fails the cast and gives null, which is how F# represents
        // None. A finished machine's value is wrapped in Some even when that value is itself null.
        var fromLeft = _arg1 as Detail.Step<a,b,c>.Value;
    return fromLeft is null
    ?null : FSharpOption<a>.Some(fromLeft.item1);
    }

/// Gives the user the Value in the State Machine, or fails, indicating it has not yet completed.

    public static a value<a,b,c>(Detail.Step<a,b,c> _arg1){
        // Lazy and Checked both count as unfinished. A machine whose Lazy would produce a Value as
        // soon as it is forced still throws here, so step it with Detail.step first.
        var fromLeft = _arg1 as Detail.Step<a,b,c>.Value;
        if(fromLeft is null)
        throw new Exception("State machine not finished");
        return fromLeft.item1;
    }

    [Serializable]
    internal sealed partial class StateWrapper<State, Result, Effect> : FSharpFunc<State, Detail.Step<Result, State, Effect>>
    {
        /// <summary>
        /// The read function given to state. This wrapper is the function held by the Checked case,
        /// so Detail.step calls it with the state it was given.
        /// </summary>
        public FSharpFunc<State, Result> func;

        [DebuggerNonUserCode]
        internal StateWrapper(FSharpFunc<State, Result> func)
        {
            this.func = func;
        }
    }

    /// <summary>
    /// Continuation at the end of waitOnce. It receives the Dt read from the state plus the config,
    /// ignores both, and finishes with unit (null in .NET) and no effects. The two-argument
    /// OptimizedClosures base lets FSharpFunc.InvokeFast in Detail.bind pass the value and config
    /// in one call.
    /// </summary>
    [Serializable]
    internal sealed class WaitTickDone<a, b, c> : OptimizedClosures.FSharpFunc<double, a, Detail.Step<Unit, b, c>> where b : IWithDt
    {
        [DebuggerNonUserCode]
        internal WaitTickDone()
        {
        }

        public override Detail.Step<Unit, b, c> Invoke(double _arg1, a d)
        {
            return Detail.Step<Unit, b, c>.NewValue(null, FSharpList<c>.Empty);
        }
    }

    /// <summary>
    /// Read function for waitOnce: it returns the Dt of whichever state Detail.step supplies.
    /// </summary>
    [Serializable]
    internal sealed class DtReader<b> : FSharpFunc<b, double> where b : IWithDt
    {
        [DebuggerNonUserCode]
        internal DtReader()
        {
        }

        public override double Invoke(b state)
        {
            return state.Dt;
        }
    }

    /// <summary>
    /// First half of the waitOnce chain. For any config it builds a fresh Checked step through
    /// state, so the machine waits for a state before the Dt can be read.
    /// </summary>
    [Serializable]
    internal sealed class DtStep<a, b, c> : FSharpFunc<a, Detail.Step<double, b, c>> where b : IWithDt
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<b, double> func;

        [DebuggerNonUserCode]
        internal DtStep(FSharpFunc<b, double> func)
        {
            this.func = func;
        }

        public override Detail.Step<double, b, c> Invoke(a _config)
        {
            return StateMachine.state<b, double, a, c>(func, _config);
        }
    }

    [Serializable]
    internal sealed partial class DtBind<a, b, c> : FSharpFunc<a, Detail.Step<Unit, b, c>> where b : IWithDt
    {
        /// <summary>
        /// Continuation that receives the Dt; in waitOnce this is a WaitTickDone.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<double, FSharpFunc<a, Detail.Step<Unit, b, c>>> func;

        /// <summary>
        /// Machine that produces the Dt; in waitOnce this is a DtStep.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<a, Detail.Step<double, b, c>> @this;

        public override Detail.Step<Unit, b, c> Invoke(a config)
        {
            // Because @this always returns a Checked, Detail.bind returns a Checked ConditionBind
            // here. The continuation can only run after a later step supplies a state.
            return Detail.bind<double, a, Unit, b, c>(func, this.@this, config);
        }
    }

    /// <summary>
    /// Builds one read-then-finish round for waitOnce: DtStep waits for a state and reads its Dt,
    /// and DtBind joins that to WaitTickDone through Detail.bind.
    /// </summary>
    [Serializable]
    internal sealed class WaitOnceFactory<a, b, c> : FSharpFunc<Unit, FSharpFunc<a, Detail.Step<Unit, b, c>>> where b : IWithDt
    {
        [DebuggerNonUserCode]
        internal WaitOnceFactory()
        {
        }

        public override FSharpFunc<a, Detail.Step<Unit, b, c>> Invoke(Unit unitVar)
        {
            FSharpFunc<double, FSharpFunc<a, Detail.Step<Unit, b, c>>> done = new WaitTickDone<a, b, c>();
            FSharpFunc<b, double> reader = new DtReader<b>();
            FSharpFunc<a, Detail.Step<double, b, c>> dtStep = new DtStep<a, b, c>(reader);
            return new DtBind<a, b, c>(done, dtStep);
        }
    }

    /// <summary>
    /// The function waitOnce returns. Each config it is given yields a Lazy from Detail.delay, and
    /// Detail.step forces that Lazy before it goes on with the state it was called with.
    /// </summary>
    [Serializable]
    internal sealed class DelayedWaitOnce<a, b, c> : FSharpFunc<a, Detail.Step<Unit, b, c>> where b : IWithDt
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Unit, FSharpFunc<a, Detail.Step<Unit, b, c>>> func;

        [DebuggerNonUserCode]
        internal DelayedWaitOnce(FSharpFunc<Unit, FSharpFunc<a, Detail.Step<Unit, b, c>>> func)
        {
            this.func = func;
        }

        public override Detail.Step<Unit, b, c> Invoke(a config)
        {
            return Detail.delay<a, Unit, b, c>(func, config);
        }
    }

    /// <summary>
    /// Ends a waitFor with unit and no effects once the remaining time is used up; the config is
    /// ignored.
    /// </summary>
    [Serializable]
    internal sealed class DoneStep<a, b, c> : FSharpFunc<a, Detail.Step<Unit, b, c>> where b : IWithDt
    {
        [DebuggerNonUserCode]
        internal DoneStep()
        {
        }

        public override Detail.Step<Unit, b, c> Invoke(a d)
        {
            return Detail.Step<Unit, b, c>.NewValue(null, FSharpList<c>.Empty);
        }
    }

    /// <summary>
    /// Decision step of waitFor, run with the Dt of one state. It either finishes or starts a new
    /// waitFor for the time still left.
    /// </summary>
    [Serializable]
    internal sealed class WaitForCheck<a, b, c> : FSharpFunc<double, FSharpFunc<a, Detail.Step<Unit, b, c>>> where b : IWithDt
    {
        /// <summary>
        /// Time still to wait before this round's Dt is subtracted; it uses the same units as Dt.
        /// </summary>
        public double expected;

        [DebuggerNonUserCode]
        internal WaitForCheck(double expected)
        {
            this.expected = expected;
        }

        public override FSharpFunc<a, Detail.Step<Unit, b, c>> Invoke(double _arg1)
        {
            // Strictly below, so a Dt equal to the remaining time finishes. Example: expected 0.5
            // with Dt 0.5 gives DoneStep, while Dt 0.3 gives waitFor(0.2). A NaN Dt fails the
            // comparison and finishes at once. A negative Dt raises the remaining time.
            if (_arg1 < expected)
            {
                // The new wait reaches Detail.bind as a Lazy from Detail.delay. Detail.step does
                // not step past it in the call that already used the state, so the countdown goes
                // on with the next step call.
                return StateMachine.waitFor<a, b, c>(expected - _arg1);
            }
            return new DoneStep<a, b, c>();
        }
    }

    /// <summary>
    /// Same read as DtReader, kept as a separate type for the waitFor chain.
    /// </summary>
    [Serializable]
    internal sealed class WaitDtReader<b> : FSharpFunc<b, double> where b : IWithDt
    {
        [DebuggerNonUserCode]
        internal WaitDtReader()
        {
        }

        public override double Invoke(b state)
        {
            return state.Dt;
        }
    }

    /// <summary>
    /// Same as DtStep but for waitFor: it wraps WaitDtReader in a Checked step that waits for a
    /// state.
    /// </summary>
    [Serializable]
    internal sealed class WaitDtStep<a, b, c> : FSharpFunc<a, Detail.Step<double, b, c>> where b : IWithDt
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<b, double> func;

        [DebuggerNonUserCode]
        internal WaitDtStep(FSharpFunc<b, double> func)
        {
            this.func = func;
        }

        public override Detail.Step<double, b, c> Invoke(a _config)
        {
            return StateMachine.state<b, double, a, c>(func, _config);
        }
    }

    [Serializable]
    internal sealed partial class WaitBind<a, b, c> : FSharpFunc<a, Detail.Step<Unit, b, c>> where b : IWithDt
    {
        /// <summary>
        /// The WaitForCheck that receives the Dt and decides whether to finish.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<double, FSharpFunc<a, Detail.Step<Unit, b, c>>> func;

        /// <summary>
        /// The WaitDtStep that supplies the Dt once a state arrives.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<a, Detail.Step<double, b, c>> @this;

        public override Detail.Step<Unit, b, c> Invoke(a config)
        {
            // Runs the read first; since it is Checked, the check is deferred through
            // ConditionBind until a step provides a state.
            return Detail.bind<double, a, Unit, b, c>(func, this.@this, config);
        }
    }

    /// <summary>
    /// Builds one round of waitFor from WaitDtStep, WaitForCheck and WaitBind. Each later round
    /// gets a new factory holding the reduced expected value, so rounds share no counter.
    /// </summary>
    [Serializable]
    internal sealed class WaitForFactory<a, b, c> : FSharpFunc<Unit, FSharpFunc<a, Detail.Step<Unit, b, c>>> where b : IWithDt
    {
        /// <summary>
        /// Time this round waits for, copied into the WaitForCheck it builds.
        /// </summary>
        public double expected;

        [DebuggerNonUserCode]
        internal WaitForFactory(double expected)
        {
            this.expected = expected;
        }

        public override FSharpFunc<a, Detail.Step<Unit, b, c>> Invoke(Unit unitVar)
        {
            FSharpFunc<double, FSharpFunc<a, Detail.Step<Unit, b, c>>> check = new WaitForCheck<a, b, c>(expected);
            FSharpFunc<b, double> reader = new WaitDtReader<b>();
            FSharpFunc<a, Detail.Step<double, b, c>> dtStep = new WaitDtStep<a, b, c>(reader);
            return new WaitBind<a, b, c>(check, dtStep);
        }
    }

    /// <summary>
    /// The function waitFor returns; like DelayedWaitOnce, it defers the round's construction
    /// through Detail.delay for each config.
    /// </summary>
    [Serializable]
    internal sealed class WaitForDelayed<a, b, c> : FSharpFunc<a, Detail.Step<Unit, b, c>> where b : IWithDt
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Unit, FSharpFunc<a, Detail.Step<Unit, b, c>>> func;

        [DebuggerNonUserCode]
        internal WaitForDelayed(FSharpFunc<Unit, FSharpFunc<a, Detail.Step<Unit, b, c>>> func)
        {
            this.func = func;
        }

        public override Detail.Step<Unit, b, c> Invoke(a config)
        {
            return Detail.delay<a, Unit, b, c>(func, config);
        }
    }

    /// <summary>
    /// Ends a waitUntil with unit and no effects; the config is ignored.
    /// </summary>
    [Serializable]
    internal sealed class UntilDone<T, a, b> : FSharpFunc<a, Detail.Step<Unit, T, b>>
    {
        [DebuggerNonUserCode]
        internal UntilDone()
        {
        }

        public override Detail.Step<Unit, T, b> Invoke(a c)
        {
            return Detail.Step<Unit, T, b>.NewValue(null, FSharpList<b>.Empty);
        }
    }

    /// <summary>
    /// Continuation of waitUntil, run with the bool the callback gave for one state.
    /// </summary>
    [Serializable]
    internal sealed class UntilCheck<T, a, b> : FSharpFunc<bool, FSharpFunc<a, Detail.Step<Unit, T, b>>>
    {
        /// <summary>
        /// Kept so a false result can rebuild the same wait with the same callback.
        /// </summary>
        public FSharpFunc<T, bool> callback;

        [DebuggerNonUserCode]
        internal UntilCheck(FSharpFunc<T, bool> callback)
        {
            this.callback = callback;
        }

        public override FSharpFunc<a, Detail.Step<Unit, T, b>> Invoke(bool _arg1)
        {
            // True ends the wait. False returns a new waitUntil, which reaches Detail.bind as a
            // Lazy and so resumes with the next step call and its state.
            if (_arg1)
            {
                return new UntilDone<T, a, b>();
            }
            return StateMachine.waitUntil<T, a, b>(callback);
        }
    }

    /// <summary>
    /// Makes the callback the read function of a Checked step, so it sees the state supplied by
    /// Detail.step.
    /// </summary>
    [Serializable]
    internal sealed class UntilState<T, a, b> : FSharpFunc<a, Detail.Step<bool, T, b>>
    {
        public FSharpFunc<T, bool> callback;

        [DebuggerNonUserCode]
        internal UntilState(FSharpFunc<T, bool> callback)
        {
            this.callback = callback;
        }

        public override Detail.Step<bool, T, b> Invoke(a _config)
        {
            return StateMachine.state<T, bool, a, b>(callback, _config);
        }
    }

    [Serializable]
    internal sealed partial class UntilBind<T, a, b> : FSharpFunc<a, Detail.Step<Unit, T, b>>
    {
        /// <summary>
        /// The UntilCheck that receives the callback's bool.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<bool, FSharpFunc<a, Detail.Step<Unit, T, b>>> func;

        /// <summary>
        /// The UntilState that waits for a state and produces the bool.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<a, Detail.Step<bool, T, b>> @this;

        public override Detail.Step<Unit, T, b> Invoke(a config)
        {
            return Detail.bind<bool, a, Unit, T, b>(func, this.@this, config);
        }
    }

    /// <summary>
    /// Builds one round of waitUntil: UntilState reads a state through the callback, UntilCheck
    /// acts on the result, and UntilBind joins them. The same callback instance is used by both
    /// halves and by every later round.
    /// </summary>
    [Serializable]
    internal sealed class UntilFactory<T, a, b> : FSharpFunc<Unit, FSharpFunc<a, Detail.Step<Unit, T, b>>>
    {
        public FSharpFunc<T, bool> callback;

        [DebuggerNonUserCode]
        internal UntilFactory(FSharpFunc<T, bool> callback)
        {
            this.callback = callback;
        }

        public override FSharpFunc<a, Detail.Step<Unit, T, b>> Invoke(Unit unitVar)
        {
            FSharpFunc<bool, FSharpFunc<a, Detail.Step<Unit, T, b>>> check = new UntilCheck<T, a, b>(callback);
            FSharpFunc<a, Detail.Step<bool, T, b>> untilState = new UntilState<T, a, b>(callback);
            return new UntilBind<T, a, b>(check, untilState);
        }
    }

    /// <summary>
    /// The function waitUntil returns; each config yields a Lazy from Detail.delay holding the
    /// UntilFactory.
    /// </summary>
    [Serializable]
    internal sealed class UntilDelayed<T, a, b> : FSharpFunc<a, Detail.Step<Unit, T, b>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Unit, FSharpFunc<a, Detail.Step<Unit, T, b>>> func;

        [DebuggerNonUserCode]
        internal UntilDelayed(FSharpFunc<Unit, FSharpFunc<a, Detail.Step<Unit, T, b>>> func)
        {
            this.func = func;
        }

        public override Detail.Step<Unit, T, b> Invoke(a config)
        {
            return Detail.delay<a, Unit, T, b>(func, config);
        }
    }

    /// <summary>
    /// Ends a waitUntilSome with the value taken from the Some, with no effects and the config
    /// ignored.
    /// </summary>
    [Serializable]
    internal sealed class SomeValue<State, Return, a, b> : FSharpFunc<a, Detail.Step<Return, State, b>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Return value;

        [DebuggerNonUserCode]
        internal SomeValue(Return value)
        {
            this.value = value;
        }

        public override Detail.Step<Return, State, b> Invoke(a c)
        {
            return Detail.Step<Return, State, b>.NewValue(value, FSharpList<b>.Empty);
        }
    }

    /// <summary>
    /// Continuation of waitUntilSome, run with the option that proc gave for one state.
    /// </summary>
    [Serializable]
    internal sealed class SomeOrWait<State, Return, a, b> : FSharpFunc<FSharpOption<Return>, FSharpFunc<a, Detail.Step<Return, State, b>>>
    {
        public FSharpFunc<State, FSharpOption<Return>> proc;

        [DebuggerNonUserCode]
        internal SomeOrWait(FSharpFunc<State, FSharpOption<Return>> proc)
        {
            this.proc = proc;
        }

        public override FSharpFunc<a, Detail.Step<Return, State, b>> Invoke(FSharpOption<Return> _arg1)
        {
            // F# represents None as null, so a null option means proc had nothing yet and the wait
            // is rebuilt for the next state. A Some carries its value out even when that value is
            // null.
            if (_arg1 is null)
            {
                return StateMachine.waitUntilSome<State, Return, a, b>(proc);
            }
            return new SomeValue<State, Return, a, b>(_arg1.Value);
        }
    }

    /// <summary>
    /// Makes proc the read function of a Checked step, so its option comes from the state that
    /// Detail.step supplies.
    /// </summary>
    [Serializable]
    internal sealed class SomeState<State, Return, a, b> : FSharpFunc<a, Detail.Step<FSharpOption<Return>, State, b>>
    {
        public FSharpFunc<State, FSharpOption<Return>> proc;

        [DebuggerNonUserCode]
        internal SomeState(FSharpFunc<State, FSharpOption<Return>> proc)
        {
            this.proc = proc;
        }

        public override Detail.Step<FSharpOption<Return>, State, b> Invoke(a _config)
        {
            return StateMachine.state<State, FSharpOption<Return>, a, b>(proc, _config);
        }
    }

    [Serializable]
    internal sealed partial class SomeBind<State, Return, a, b> : FSharpFunc<a, Detail.Step<Return, State, b>>
    {
        /// <summary>
        /// The SomeOrWait that receives proc's option.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<FSharpOption<Return>, FSharpFunc<a, Detail.Step<Return, State, b>>> func;

        /// <summary>
        /// The SomeState that waits for a state and produces the option.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<a, Detail.Step<FSharpOption<Return>, State, b>> @this;

        public override Detail.Step<Return, State, b> Invoke(a config)
        {
            return Detail.bind<FSharpOption<Return>, a, Return, State, b>(func, this.@this, config);
        }
    }

    /// <summary>
    /// Builds one round of waitUntilSome from SomeState, SomeOrWait and SomeBind, sharing one proc
    /// between both halves and every later round.
    /// </summary>
    [Serializable]
    internal sealed class SomeFactory<State, Return, a, b> : FSharpFunc<Unit, FSharpFunc<a, Detail.Step<Return, State, b>>>
    {
        public FSharpFunc<State, FSharpOption<Return>> proc;

        [DebuggerNonUserCode]
        internal SomeFactory(FSharpFunc<State, FSharpOption<Return>> proc)
        {
            this.proc = proc;
        }

        public override FSharpFunc<a, Detail.Step<Return, State, b>> Invoke(Unit unitVar)
        {
            FSharpFunc<FSharpOption<Return>, FSharpFunc<a, Detail.Step<Return, State, b>>> someOrWait = new SomeOrWait<State, Return, a, b>(proc);
            FSharpFunc<a, Detail.Step<FSharpOption<Return>, State, b>> someState = new SomeState<State, Return, a, b>(proc);
            return new SomeBind<State, Return, a, b>(someOrWait, someState);
        }
    }

    /// <summary>
    /// The function waitUntilSome returns; each config yields a Lazy from Detail.delay holding the
    /// SomeFactory.
    /// </summary>
    [Serializable]
    internal sealed class SomeDelayed<State, Return, a, b> : FSharpFunc<a, Detail.Step<Return, State, b>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Unit, FSharpFunc<a, Detail.Step<Return, State, b>>> func;

        [DebuggerNonUserCode]
        internal SomeDelayed(FSharpFunc<Unit, FSharpFunc<a, Detail.Step<Return, State, b>>> func)
        {
            this.func = func;
        }

        public override Detail.Step<Return, State, b> Invoke(a config)
        {
            return Detail.delay<a, Return, State, b>(func, config);
        }
    }

    [Serializable]
    internal sealed partial class StepFunction<a, b, c> : OptimizedClosures.FSharpFunc<a, Detail.Step<b, a, c>, Tuple<Detail.Step<b, a, c>, FSharpList<c>>>
    {
        /// <summary>
        /// Two-argument closure returned by step(). By its type it takes the state first, then the
        /// machine, and gives the next machine with its effects.
        /// </summary>
        [DebuggerNonUserCode]
        internal StepFunction()
        {
        }
    }

/// Meat and Potatoes...
/// Do not use the StateMachine.Detail module, as it is not necessary in normal usage.

    [RequireQualifiedAccess]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Detail
    {

/// Binds the value of the previous state machine to the next one.

    [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    public static Step<T,S,E> bind<T1, C, T, S, E>(FSharpFunc<T1, FSharpFunc<C, Step<T,S,E>>> func, FSharpFunc<C, Step<T1,S,E>> @this, C config){
            // The first machine runs with config immediately. Its result decides whether the
            // continuation runs now (Value) or is wrapped to run later (Lazy or Checked).
            var match = @this.Invoke(config);
            var match1 = match;
            // Effects already on the Lazy stay at this outer level now. LazyBind re-enters bind
            // when the thunk is forced, so nested binds unwind one Lazy at a time.
            if (match1 is Step<T1,S,E>.Lazy)
            {
                var fromLeft = match as Step<T1,S,E>.Lazy;
                var t1 = fromLeft.item1;
                return Step<T,S,E>.NewLazy(new LazyBind<T, S, E, T1, C>(func, config, t1), fromLeft.item2);
            }
            // The first machine is done, so its effects go ahead of the continuation's. Example:
            // Value(3, [a]) with a continuation giving Value(4, [b]) returns Value(4, [a; b]).
            if (match1 is Step<T1,S,E>.Value)
            {
                var fromLeft = match as Step<T1,S,E>.Value;
                T1 value = fromLeft.item1;
                FSharpList<E> output = fromLeft.item2;
                // InvokeFast calls a two-argument OptimizedClosures continuation in one call;
                // otherwise it applies the value, then the config.
                var match2 = FSharpFunc<T1, C>.InvokeFast<Step<T,S,E>>(func, value, config);
                var match3 = match2;
                if (match3 is Step<T,S,E>.Lazy)
                {
                    var fromLeft1 = match2 as Step<T,S,E>.Lazy;
                    var f = fromLeft1.item1;
                    var output1 = fromLeft1.item2;
                    return Step<T,S,E>.NewLazy(f, ListModule.Append<E>(output, output1));
                }
                if (match3 is Step<T,S,E>.Value)
                {
                    var fromLeft1 = match2 as Step<T,S,E>.Value;
                    var x = fromLeft1.item1;
                    var output1 = fromLeft1.item2;
                    return Step<T,S,E>.NewValue(x, ListModule.Append<E>(output, output1));
                }
                // A continuation that stops at a Checked keeps waiting, with the earlier effects
                // placed ahead of its own.
                var fromLeft2 = match2 as Step<T,S,E>.Checked;
                var output2 = fromLeft2.item2;
                return Step<T,S,E>.NewChecked(fromLeft2.item1, ListModule.Append<E>(output, output2));
            }
            // The first machine needs a state. ConditionBind defers the whole bind until
            // Detail.step supplies one, then replays it through ConditionStep with the same config
            // and continuation.
            var fromLeft3 = match as Step<T1,S,E>.Checked;
            var _output = fromLeft3.item2;
            return Step<T,S,E>.NewChecked(new ConditionBind<T, S, E, T1, C>(func, config, fromLeft3.item1), _output);
        }

/// This extracts the Thunk (if any) of the state.

    public static Tuple<Step<a,b,c>,FSharpList<c>> extract<a,b,c>(Step<a,b,c> _arg1){
            // Separates a machine from its pending effects: it returns the same case with an empty
            // list, plus the list that was attached. Detail.step relies on this so that effects
            // are reported once and not again on the next call.
            var fromLeft = _arg1;
            if (fromLeft is Step<a,b,c>.Lazy)
            {
                var x = fromLeft as Step<a,b,c>.Lazy;
                return new Tuple<Step<a,b,c>,FSharpList<c>>(Step<a,b,c>.NewLazy(x.item1,
                    FSharpList<c>.Empty), x.item2);
            }

             if (fromLeft is Step<a,b,c>.Value)
                {
                    var x = fromLeft as Step<a,b,c>.Value;
                    return new Tuple<Step<a,b,c>,FSharpList<c>>(Step<a,b,c>.NewValue(x.item1,
                        FSharpList<c>.Empty), x.item2);
                }

            var fromLeft1 = _arg1 as Step<a,b,c>.Checked;
            return new Tuple<Step<a,b,c>,FSharpList<c>>(Step<a,b,c>.NewChecked(fromLeft1.item1,
                    FSharpList<c>.Empty), fromLeft1.item2);
        }

/// Gets the next state machine, either by extracting the next state machine thunk (if any) or iterating until the thunk is exhausted.
/// Returns the state machine, as well as any actions that have been specified.

    [CompilationArgumentCounts(new int[] { 1, 1 })]
    public static Tuple<Step<T,S,E>,FSharpList<E>> step<S,T,E>(S state, Step<T,S,E> @this){
        // The state reaches at most one Checked per call. A Lazy is forced and stepped again; a
        // Checked runs once, and whatever it returns, even another Lazy or Checked, is handed back
        // without further stepping.
        var fromLeft = @this;
        if (fromLeft is Step<T,S,E>.Lazy)
        {
            var fromLeft1 = @this as Step<T,S,E>.Lazy;
            var t = fromLeft1.item1;
            var output = fromLeft1.item2;
            // F# unit is null in .NET, so the thunk is forced with null. The same state goes into
            // the recursion, because forcing a thunk reads no state.
            var item = step<S,T,E>(state, t.Invoke(null));
            var item1 = item.Item1;
            var output1 = item.Item2;
            // Effects stored on the Lazy come before those gathered after forcing it.
            return new Tuple<Step<T,S,E>,FSharpList<E>>(item1, ListModule.Append<E>(output, output1));
        }
        if (fromLeft is Step<T,S,E>.Value)
        {
            // A finished machine gives back its value with the effects cleared. Further calls
            // return the same value and no new effects.
            var fromLeft1 = @this as Step<T,S,E>.Value;
            return new Tuple<Step<T,S,E>,FSharpList<E>>(Step<T,S,E>.NewValue(fromLeft1.item1,
               FSharpList<E>.Empty), fromLeft1.item2);
        }
        var fromLeft2 = @this as Step<T,S,E>.Checked;
        var output2 = fromLeft2.item2;
        var func = fromLeft2.item1;
        // The result is not stepped further. A Lazy or Checked it returns waits for the next step
        // call and the state that comes with it.
        var item2 = extract(func.Invoke(state));
        var item3 = item2.Item1;
        var output3 = item2.Item2;
        // Effects already on the Checked come before those its function produced.
        return new Tuple<Step<T,S,E>,FSharpList<E>>(item3, ListModule.Append<E>(output2, output3));
    }

/// Delay is a partial sequence point. It allows a value to be initialized at the point of
/// definition but not triggered until use in an extraction.

    [CompilationArgumentCounts(new int[] { 1, 1 })]
    public static Step<T, S, E> delay<C, T, S, E>(FSharpFunc<Unit, FSharpFunc<C, Step<T, S, E>>> func, C config) =>
        Step<T, S, E>.NewLazy(new DelayHolder<T, S, E, C>(func, config), FSharpList<E>.Empty);

/// A State Machine can either be:
/// Value:  This is the result of a finished state machine.
/// Lazy:  Has a thunk, which can execute some code, which may eventually lead to a value.
/// Checked:  This is a machine that takes in a 'S and returns a new state machine--paired with the effect

    [Serializable]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class Step<T0, S, E>
    {
        /// <summary>
        /// The internal constructor means only code in this assembly, namely the three nested
        /// cases, can derive from Step.
        /// </summary>
        [DebuggerNonUserCode]
        internal Step()
        {
        }

        /// <summary>
        /// Case 0: a machine waiting for a state, with the effects produced before it suspended.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static Step<T0,S,E> NewChecked(FSharpFunc<S, Step<T0,S,E>> item1, FSharpList<E> item2)
        {
            return new Step<T0,S,E>.Checked(item1, item2);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsChecked => this is Step<T0,S,E>.Checked;

        /// <summary>
        /// Case 1: a machine whose next form is produced by calling the thunk with unit.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static Step<T0,S,E> NewLazy(FSharpFunc<Unit, Step<T0,S,E>> item1, FSharpList<E> item2)
        {
            return new Step<T0,S,E>.Lazy(item1, item2);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsLazy => this is Step<T0,S,E>.Lazy;

        /// <summary>
        /// Case 2: a finished machine with its result and any effects not yet reported.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static Step<T0,S,E> NewValue(T0 item1, FSharpList<E> item2)
        {
            return new Step<T0,S,E>.Value(item1, item2);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsValue => this is Step<T0,S,E>.Value;

        /// <summary>
        /// Numbers the cases in declaration order: Checked 0, Lazy 1, Value 2. Any other subclass
        /// would also report 0.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag
        {
            get
            {
                int result;
                if( this is Step<T0,S,E>.Value)
                    result = 2;
                else if( this is Step<T0,S,E>.Lazy)
                    result = 1;
                else
                    result = 0;
                return result;
            }
        }

        [CompilerGenerated]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            // Formats the case with F# structured printing for the DebuggerDisplay attributes on
            // Step and its cases.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Step<T0,S,E>, string>>(new PrintfFormat<FSharpFunc<Step<T0,S,E>, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            // Uses the same F# structured printing, without the width options of the debugger
            // view.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Step<T0,S,E>, string>>(new PrintfFormat<FSharpFunc<Step<T0,S,E>, string>, Unit, string, string, Step<T0,S,E>>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Waiting case: item1 maps the next state to the machine that follows, and item2 holds
        /// effects produced before suspending.
        /// </summary>
        [CompilerGenerated]
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(Step<,,>.CheckedProxy))]
        public class Checked : Step<T0,S,E>
        {
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public FSharpFunc<S, Step<T0,S,E>> Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            [DebuggerNonUserCode]
            public FSharpList<E> Item2
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item2;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<S, Step<T0,S,E>> item1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<E> item2;

            [DebuggerNonUserCode]
            internal Checked(FSharpFunc<S, Step<T0,S,E>> item1, FSharpList<E> item2)
            {
                this.item1 = item1;
                this.item2 = item2;
            }
        }

        /// <summary>
        /// Deferred case: item1 is a thunk forced by Detail.step or by LazyBind, and item2 holds
        /// effects produced before deferring.
        /// </summary>
        [CompilerGenerated]
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(Step<,,>.LazyProxy))]
        public class Lazy : Step<T0,S,E>
        {
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public FSharpFunc<Unit, Step<T0,S,E>> Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
            [DebuggerNonUserCode]
            public FSharpList<E> Item2
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item2;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<Unit, Step<T0,S,E>> item1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<E> item2;

            [DebuggerNonUserCode]
            internal Lazy(FSharpFunc<Unit, Step<T0,S,E>> item1, FSharpList<E> item2)
            {
                this.item1 = item1;
                this.item2 = item2;
            }
        }

        /// <summary>
        /// Finished case: item1 is the result and item2 the effects still to be reported by
        /// Detail.step.
        /// </summary>
        [CompilerGenerated]
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(Step<,,>.ValueProxy))]
        public class Value : Step<T0,S,E>
        {
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [DebuggerNonUserCode]
            public T0 Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
            [DebuggerNonUserCode]
            public FSharpList<E> Item2
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item2;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly T0 item1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<E> item2;

            [DebuggerNonUserCode]
            internal Value(T0 item1, FSharpList<E> item2)
            {
                this.item1 = item1;
                this.item2 = item2;
            }
        }

        /// <summary>
        /// Debugger view for Checked; it exposes the same two fields through the stored case
        /// object.
        /// </summary>
        [CompilerGenerated]
        internal class CheckedProxy
        {
            [DebuggerNonUserCode]
            public CheckedProxy(Step<T0,S,E>.Checked obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public FSharpFunc<S, Step<T0,S,E>> Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return _obj.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            [DebuggerNonUserCode]
            public FSharpList<E> Item2
            {
                [DebuggerNonUserCode]
                get
                {
                    return _obj.item2;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Step<T0,S,E>.Checked _obj;
        }

        /// <summary>
        /// Debugger view for Lazy, reading the thunk and the effects from the stored case.
        /// </summary>
        [CompilerGenerated]
        internal class LazyProxy
        {
            [DebuggerNonUserCode]
            public LazyProxy(Step<T0,S,E>.Lazy obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public FSharpFunc<Unit, Step<T0,S,E>> Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return _obj.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
            [DebuggerNonUserCode]
            public FSharpList<E> Item2
            {
                [DebuggerNonUserCode]
                get
                {
                    return _obj.item2;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Step<T0,S,E>.Lazy _obj;
        }

        /// <summary>
        /// Debugger view for Value, reading the result and the effects from the stored case.
        /// </summary>
        [CompilerGenerated]
        internal class ValueProxy
        {
            [DebuggerNonUserCode]
            public ValueProxy(Step<T0,S,E>.Value obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [DebuggerNonUserCode]
            public T0 Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return _obj.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
            [DebuggerNonUserCode]
            public FSharpList<E> Item2
            {
                [DebuggerNonUserCode]
                get
                {
                    return _obj.item2;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Step<T0,S,E>.Value _obj;
        }
    }

        /// <summary>
        /// Replays a stored state. Whatever config it is given, it applies conditional to the state
        /// captured when the ConditionBind was stepped. This lets bind use its usual path for a
        /// Checked machine that has since received its state.
        /// </summary>
        [Serializable]
        internal sealed class ConditionStep<T1,C,S,E> : FSharpFunc<C,Step<T1,S,E>>
        {
            /// <summary>
            /// The Checked function that was waiting when bind first ran.
            /// </summary>
            public FSharpFunc<S, Step<T1,S,E>> conditional;

            /// <summary>
            /// The state Detail.step passed to the ConditionBind.
            /// </summary>
            public S condition;

            [DebuggerNonUserCode]
            internal ConditionStep(FSharpFunc<S, Step<T1,S,E>> conditional, S condition)
            {
                this.conditional = conditional;
                this.condition = condition;
            }

            public override Step<T1,S,E> Invoke(C _arg1)
            {
                return conditional.Invoke(condition);
            }
        }

        /// <summary>
        /// Checked function built by bind when the first machine was waiting. Given a state, it
        /// runs bind again with the same continuation and config, this time with a first machine
        /// that answers from that state.
        /// </summary>
        [Serializable]
        internal sealed class ConditionBind<T,S,E,T1,C> : FSharpFunc<S,Step<T,S,E>>
        {
            public FSharpFunc<T1, FSharpFunc<C, Step<T,S,E>>> func;

            /// <summary>
            /// Config captured at bind time, reused for the continuation after the state arrives.
            /// </summary>
            public C config;

            public FSharpFunc<S, Step<T1,S,E>> conditional;

            [DebuggerNonUserCode]
            internal ConditionBind(FSharpFunc<T1, FSharpFunc<C, Step<T,S,E>>> func, C config, FSharpFunc<S, Step<T1,S,E>> conditional)
            {
                this.func = func;
                this.config = config;
                this.conditional = conditional;
            }

            public override Step<T,S,E> Invoke(S condition)
            {
                return bind<T1,C,T,S,E>(func, new ConditionStep<T1, C, S, E>(conditional, condition), config);
            }
        }

        /// <summary>
        /// Forces a stored Lazy thunk and ignores the config, so LazyBind can pass the thunk's
        /// result back through bind as if it were a new first machine.
        /// </summary>
        [Serializable]
        internal sealed class ValueInvoker<T1,C,S,E> : FSharpFunc<C,Step<T1,S,E>>
        {
            public FSharpFunc<Unit, Step<T1,S,E>> value;

            [DebuggerNonUserCode]
            internal ValueInvoker(FSharpFunc<Unit, Step<T1,S,E>> value)
            {
                this.value = value;
            }

            public override Step<T1,S,E> Invoke(C _arg2)
            {
                return value.Invoke(null);
            }
        }

        /// <summary>
        /// Thunk built by bind when the first machine was Lazy. Forcing it forces the inner thunk
        /// through ValueInvoker and binds the result to the same continuation and config.
        /// </summary>
        [Serializable]
        internal sealed class LazyBind<T,S,E,T1,C> : FSharpFunc<Unit,Step<T,S,E>>
        {
            public FSharpFunc<T1, FSharpFunc<C, Step<T,S,E>>> func;

            public C config;

            public FSharpFunc<Unit, Step<T1,S,E>> value;

            [DebuggerNonUserCode]
            internal LazyBind(FSharpFunc<T1, FSharpFunc<C, Step<T,S,E>>> func, C config, FSharpFunc<Unit, Step<T1,S,E>> value)
            {
                this.func= func;
                this.config = config;
                this.value = value;
            }

            public override Step<T,S,E> Invoke(Unit unitVar0)
            {
                return bind<T1,C,T,S,E>(func, new ValueInvoker<T1, C, S, E>(value), config);
            }
        }

        [Serializable]
        internal sealed partial class DelayHolder<T,S,E,C> : FSharpFunc<Unit,Step<T,S,E>>
        {
            /// <summary>
            /// Factory stored by Detail.delay; it is not called when delay runs.
            /// </summary>
            public FSharpFunc<Unit, FSharpFunc<C, Step<T, S, E>>> func;

            /// <summary>
            /// Config stored with the factory so the machine it builds receives the config delay
            /// was given.
            /// </summary>
            public C config;

            [DebuggerNonUserCode]
            internal DelayHolder(FSharpFunc<Unit, FSharpFunc<C, Step<T, S, E>>> func, C config)
            {
                this.func = func;
                this.config = config;
            }
        }

        [Serializable]
        internal sealed partial class WhileLoop<C,T,S,E> : OptimizedClosures.FSharpFunc<T,C,Step<Unit,S,E>>
        {
            /// <summary>
            /// Loop condition as a unit-to-bool function.
            /// </summary>
            public FSharpFunc<Unit, bool> pred;

            /// <summary>
            /// Loop body, a machine built per config.
            /// </summary>
            public FSharpFunc<C, Step<T,S,E>> body;

            [DebuggerNonUserCode]
            internal WhileLoop(FSharpFunc<Unit, bool> pred, FSharpFunc<C, Step<T,S,E>> body)
            {
                this.pred = pred;
                this.body = body;
            }
        }

        [Serializable]
        internal sealed partial class SequenceSecond<a,b,c,d> : FSharpFunc<Unit,FSharpFunc<a,Step<d,b,c>>>
        {
            /// <summary>
            /// Second machine of a sequence, kept behind a unit-taking factory.
            /// </summary>
            public FSharpFunc<a, Step<d,b,c>> expr2;

            [DebuggerNonUserCode]
            internal SequenceSecond(FSharpFunc<a, Step<d,b,c>> expr2)
            {
                this.expr2 = expr2;
            }
        }

        [Serializable]
        internal sealed partial class SequenceStep<a,b,c,d> : FSharpFunc<a,Step<d,b,c>>
        {
            /// <summary>
            /// First machine of a sequence; its result type is unit.
            /// </summary>
            public FSharpFunc<a, Step<Unit,b,c>> expr1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpFunc<a, Step<d,b,c>>> func;

            [DebuggerNonUserCode]
            internal SequenceStep(FSharpFunc<a, Step<Unit,b,c>> expr1, FSharpFunc<Unit, FSharpFunc<a, Step<d,b,c>>> func)
            {
                this.expr1 = expr1;
                this.func = func;
            }
        }

        [Serializable]
        internal sealed partial class EnumeratorPredicate<a> : FSharpFunc<Unit,bool>
        {
            /// <summary>
            /// An IEnumerator keeps its own position, so every closure holding this instance shares
            /// that position.
            /// </summary>
            public IEnumerator<a> enumerator;

            [DebuggerNonUserCode]
            internal EnumeratorPredicate(IEnumerator<a> enumerator)
            {
                this.enumerator = enumerator;
            }
        }

        [Serializable]
        internal sealed partial class EnumeratorFor<b,c,d,e,a> : FSharpFunc<Unit,FSharpFunc<b,Step<c,d,e>>>
        {
            /// <summary>
            /// Body builder: it takes an element, then the config.
            /// </summary>
            public FSharpFunc<a, FSharpFunc<b, Step<c,d,e>>> func;

            /// <summary>
            /// The same enumerator as the matching EnumeratorPredicate, if one is built from it, so
            /// both see one position.
            /// </summary>
            public IEnumerator<a> enumerator;

            [DebuggerNonUserCode]
            internal EnumeratorFor(FSharpFunc<a, FSharpFunc<b, Step<c,d,e>>> func, IEnumerator<a> enumerator)
            {
                this.func = func;
                this.enumerator = enumerator;
            }
        }

        [Serializable]
        internal sealed partial class ForLoopStep<b,c,d,e> : FSharpFunc<b,Step<c,d,e>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpFunc<b, Step<c,d,e>>> func;

            [DebuggerNonUserCode]
            internal ForLoopStep(FSharpFunc<Unit, FSharpFunc<b, Step<c,d,e>>> func)
            {
                this.func = func;
            }
        }

        [Serializable]
        internal sealed partial class WhileBody<b,d,e,c> : FSharpFunc<b,Step<Unit,d,e>>
        {
            /// <summary>
            /// Loop condition, kept beside the body for the while form.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit,bool> pred;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<b, Step<c,d,e>> body;

            [DebuggerNonUserCode]
            internal WhileBody(FSharpFunc<Unit,bool> pred, FSharpFunc<b, Step<c,d,e>> body)
            {
                this.pred = pred;
                this.body = body;
            }
        }

    /// The workflow builder.

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class Builder{

        /// <summary>
        /// Bind for the workflow. The continuation takes the first machine's result and then the
        /// config, the same curried shape that Detail.bind expects.
        /// </summary>
        public FSharpFunc<a12, Step<a16,a14,a15>> Bind<a12, a13, a14, a15, a16>
            (FSharpFunc<a12, Step<a13,a14,a15>> x,
             FSharpFunc<a13, FSharpFunc<a12, Step<a16,a14,a15>>> f)
        {
            return new BuilderBind<a12, a14, a15, a16, a13>(x, f);
        }

        /// <summary>
        /// While for the workflow; the condition takes unit, so it can only read captured values,
        /// not the state or config.
        /// </summary>
        public FSharpFunc<a8, Step<Unit,a10,a11>> While<a8, a9, a10, a11>(FSharpFunc<Unit, bool> cond,
            FSharpFunc<a8, Step<a9,a10,a11>> x)
        {
            return new BuilderWhile<a8, a10, a11, a9>(cond, x);
        }


        /// <summary>
        /// Delay for the workflow. The factory is stored in a BuilderDelay and is not called here.
        /// </summary>
        public FSharpFunc<s, Step<t,a1,a2>> Delay<s, t, a1, a2>(FSharpFunc<Unit, FSharpFunc<s, Step<t,a1,a2>>> func)
        {
            return new BuilderDelay<s, t, a1, a2>(func);
        }


        /// <summary>
        /// Zero for the workflow: a machine whose result is unit, used where a branch produces
        /// nothing.
        /// </summary>
        public FSharpFunc<p, Step<Unit,q,r>> Zero<p, q, r>()
        {
            return new BuilderZero<p, q, r>();
        }
        /// <summary>
        /// Yield for the workflow. The item's type is the effect type of the resulting machine, not
        /// its result type, which is unit.
        /// </summary>
        public FSharpFunc<n, Step<Unit,o,m>> Yield<m, n, o>(m item)
        {
            return new BuilderYield<m, n, o>(item);
        }


        /// <summary>
        /// Return for the workflow. The value's type becomes the machine's result type, while
        /// config, state and effect types stay open.
        /// </summary>
        public FSharpFunc<c, Step<b,d,e>> Return<b, c, d, e>(b value)
        {
            return new BuilderReturn<b, c, d, e>(value);
        }
    }
        [Serializable]
        internal sealed partial class BuilderBind<a12, a14, a15, a16, a13>
            : FSharpFunc<a12, Step<a16,a14,a15>>
        {
            /// <summary>
            /// First machine of the bind, built per config.
            /// </summary>
            public FSharpFunc<a12, Step<a13,a14,a15>> @x;
            /// <summary>
            /// Continuation taking the first machine's result, then the config.
            /// </summary>
            public FSharpFunc<a13, FSharpFunc<a12, Step<a16,a14,a15>>> @f;

            [DebuggerNonUserCode]
            internal BuilderBind(FSharpFunc<a12, Step<a13,a14,a15>> x, FSharpFunc<a13, FSharpFunc<a12, Step<a16,a14,a15>>> f)
            {
                this.x = x;
                this.f = f;
            }
        }
        [Serializable]
        internal sealed partial class BuilderWhile<a8,a10,a11,a9>
            : FSharpFunc<a8,Step<Unit,a10,a11>>
        {
            /// <summary>
            /// Loop condition as a unit-to-bool function.
            /// </summary>
            public FSharpFunc<Unit,bool> cond;

            /// <summary>
            /// Loop body machine, built per config.
            /// </summary>
            public FSharpFunc<a8, Step<a9,a10,a11>> @x;

            [DebuggerNonUserCode]
            internal BuilderWhile(FSharpFunc<Unit,bool> cond, FSharpFunc<a8, Step<a9,a10,a11>> x)
            {
                this.cond = cond;
                this.x = x;
            }
        }

        [Serializable]
        internal sealed partial class BuilderDelay<s,t,a1,a2> : FSharpFunc<s,Step<t,a1,a2>>
        {
            /// <summary>
            /// Factory stored by Builder.Delay.
            /// </summary>
            public FSharpFunc<Unit, FSharpFunc<s, Step<t,a1,a2>>> func;

            [DebuggerNonUserCode]
            internal BuilderDelay(FSharpFunc<Unit, FSharpFunc<s, Step<t,a1,a2>>> func)
            {
                this.func =func;
            }
        }

        [Serializable]
        internal sealed partial class BuilderZero<p,q,r> : FSharpFunc<p,Step<Unit,q,r>>
        {
            [DebuggerNonUserCode]
            internal BuilderZero()
            {
            }
        }

        [Serializable]
        internal sealed partial class BuilderYield<m,n,o> : FSharpFunc<n,Step<Unit,o,m>>
        {
            /// <summary>
            /// Item passed to Yield, typed as an effect of the machine.
            /// </summary>
            public m item;

            [DebuggerNonUserCode]
            internal BuilderYield(m item)
            {
                this.item = item;
            }
        }

        [Serializable]
        internal sealed partial class ForEachStep<j,k,l> : OptimizedClosures.FSharpFunc<k,j,Step<Unit,l,k>>
        {
            /// <summary>
            /// Two-argument closure whose first argument has the effect type and whose result
            /// machine finishes with unit.
            /// </summary>
            [DebuggerNonUserCode]
            internal ForEachStep()
            {
            }
        }

        [Serializable]
        internal sealed partial class ReturnFromStep<j,k,l> : FSharpFunc<j,Step<Unit,l,k>>
        {
            /// <summary>
            /// Machine whose result type equals its effect type.
            /// </summary>
            public FSharpFunc<j, Step<k,l,k>> item;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<k, FSharpFunc<j, Step<Unit,l,k>>> func;

            [DebuggerNonUserCode]
            internal ReturnFromStep(FSharpFunc<j, Step<k,l,k>> item, FSharpFunc<k, FSharpFunc<j, Step<Unit,l,k>>> func)
            {
                this.item = item;
                this.func = func;
            }
        }

        [Serializable]
        internal sealed partial class BuilderReturn<b,c,d,e> : FSharpFunc<c,Step<b,d,e>>
        {
            /// <summary>
            /// Result passed to Return.
            /// </summary>
            public b value;

            [DebuggerNonUserCode]
            internal BuilderReturn(b value)
            {
                this.value = value;
            }
        }
    }

    /// <summary>
    /// Contract for states used by the Dt-based helpers (ReadDt, waitOnce, waitFor).
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface IWithDt
    {
        /// <summary>
        /// Time this step covers. waitFor subtracts it from the remaining wait, so it must use the
        /// same units as waitFor's expected argument.
        /// </summary>
        double Dt { get; }
    }
}
}
