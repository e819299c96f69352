/*
 * Invoke bodies and constructors for the closure classes of a state-machine workflow builder,
 * whose fields are declared in other partial halves. A workflow is a function from a config value
 * to a Detail.Step, which carries a value together with a list of emitted effects. The closures
 * here route sequencing, delay, while and for loops over an enumerator, yield and return through
 * Detail.bind, delay and whileLoop.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

// The Invoke bodies of the StateMachine closures declared in StateMachine.cs, and Detail.combine/whileLoop.
namespace Telnobex.Behavior {
  using Unit = Microsoft.FSharp.Core.Unit;

  public static partial class StateMachine {
    internal sealed partial class StateWrapper<State, Result, Effect> {
      /// <summary>
      /// Lifts a plain state function into a step that finishes at once with its result and emits
      /// no effects.
      /// </summary>
      public override Detail.Step<Result, State, Effect> Invoke(State state) => Detail.Step<Result, State, Effect>.NewValue(func.Invoke(state), FSharpList<Effect>.Empty);
    }

    internal sealed partial class DtBind<a, b, c> {
      internal DtBind(FSharpFunc<double, FSharpFunc<a, Detail.Step<Unit, b, c>>> func, FSharpFunc<a, Detail.Step<double, b, c>> @this) { this.func = func; this.@this = @this; }
    }

    internal sealed partial class WaitBind<a, b, c> {
      internal WaitBind(FSharpFunc<double, FSharpFunc<a, Detail.Step<Unit, b, c>>> func, FSharpFunc<a, Detail.Step<double, b, c>> @this) { this.func = func; this.@this = @this; }
    }

    internal sealed partial class UntilBind<T, a, b> {
      internal UntilBind(FSharpFunc<bool, FSharpFunc<a, Detail.Step<Unit, T, b>>> func, FSharpFunc<a, Detail.Step<bool, T, b>> @this) { this.func = func; this.@this = @this; }
    }

    internal sealed partial class SomeBind<State, Return, a, b> {
      internal SomeBind(FSharpFunc<FSharpOption<Return>, FSharpFunc<a, Detail.Step<Return, State, b>>> func, FSharpFunc<a, Detail.Step<FSharpOption<Return>, State, b>> @this) { this.func = func; this.@this = @this; }
    }

    internal sealed partial class StepFunction<a, b, c> {
      /// <summary>
      /// Delegates to Detail.step, returning the machine's next step and the effects emitted during
      /// this step.
      /// </summary>
      public override Tuple<Detail.Step<b, a, c>, FSharpList<c>> Invoke(a state, Detail.Step<b, a, c> machine) => Detail.step(state, machine);
    }

    public static partial class Detail {
      /// Runs expr1, then expr2 (a sequence point in the workflow).
      public static FSharpFunc<C, Step<T, S, E>> combine<C, S, E, T>(FSharpFunc<C, Step<Unit, S, E>> expr1, FSharpFunc<C, Step<T, S, E>> expr2) =>
        new SequenceStep<C, S, E, T>(expr1, new SequenceSecond<C, S, E, T>(expr2));

      /// Runs body again and again while pred holds (checked before every round).
      public static Step<Unit, S, E> whileLoop<C, T, S, E>(FSharpFunc<Unit, bool> pred, FSharpFunc<C, Step<T, S, E>> body, C config) =>
        pred.Invoke(null) ? bind<T, C, Unit, S, E>(new WhileLoop<C, T, S, E>(pred, body), body, config) : Step<Unit, S, E>.NewValue(null, FSharpList<E>.Empty);

      internal sealed partial class DelayHolder<T, S, E, C> {
        /// <summary>
        /// The workflow is built only when this runs, by calling func with unit, and is then
        /// applied to config. Construction is thereby delayed until execution.
        /// </summary>
        public override Step<T, S, E> Invoke(Unit unitVar) => func.Invoke(null).Invoke(config);
      }

      internal sealed partial class WhileLoop<C, T, S, E> {
        /// <summary>
        /// Continuation after each loop round: it ignores the body's result and calls whileLoop
        /// again, which rechecks pred before another round.
        /// </summary>
        public override Step<Unit, S, E> Invoke(T _arg1, C config) => whileLoop(pred, body, config);
      }

      internal sealed partial class SequenceSecond<a, b, c, d> {
        /// <summary>
        /// Returns the stored second workflow unchanged. It is wrapped in a closure so that bind
        /// can reach it only after expr1 completes.
        /// </summary>
        public override FSharpFunc<a, Step<d, b, c>> Invoke(Unit unitVar) => expr2;
      }

      internal sealed partial class SequenceStep<a, b, c, d> {
        /// <summary>
        /// Binds expr1 first, and only its completion leads to func, which yields expr2. This fixes
        /// the order of a combine.
        /// </summary>
        public override Step<d, b, c> Invoke(a config) => bind<Unit, a, d, b, c>(func, expr1, config);
      }

      internal sealed partial class EnumeratorPredicate<a> {
        /// <summary>
        /// Each call advances the enumerator. This works as a while predicate only because
        /// whileLoop checks pred exactly once per round.
        /// </summary>
        public override bool Invoke(Unit unitVar) => enumerator.MoveNext();
      }

      internal sealed partial class EnumeratorFor<b, c, d, e, a> {
        /// <summary>
        /// Reads Current, which is valid only after the MoveNext done by the predicate in the same
        /// round, and builds that element's body workflow.
        /// </summary>
        public override FSharpFunc<b, Step<c, d, e>> Invoke(Unit unitVar) => func.Invoke(enumerator.Current);
      }

      internal sealed partial class ForLoopStep<b, c, d, e> {
        /// <summary>
        /// Defers building the loop body to delay, so it is created per run against the given
        /// config.
        /// </summary>
        public override Step<c, d, e> Invoke(b config) => delay(func, config);
      }

      internal sealed partial class WhileBody<b, d, e, c> {
        /// <summary>
        /// Starts the while loop for this config; pred is checked before the first round.
        /// </summary>
        public override Step<Unit, d, e> Invoke(b config) => whileLoop(pred, body, config);
      }

      internal sealed partial class BuilderBind<a12, a14, a15, a16, a13> {
        /// <summary>
        /// Runs x, then passes its result into f under the same config.
        /// </summary>
        public override Step<a16, a14, a15> Invoke(a12 config) => bind<a13, a12, a16, a14, a15>(f, x, config);
      }

      internal sealed partial class BuilderWhile<a8, a10, a11, a9> {
        /// <summary>
        /// Starts a while loop on cond and body x for this config.
        /// </summary>
        public override Step<Unit, a10, a11> Invoke(a8 config) => whileLoop(cond, x, config);
      }

      internal sealed partial class BuilderDelay<s, t, a1, a2> {
        public override Step<t, a1, a2> Invoke(s config) => delay(func, config);
      }

      internal sealed partial class BuilderZero<p, q, r> {
        /// <summary>
        /// The empty workflow: unit value, no effects.
        /// </summary>
        public override Step<Unit, q, r> Invoke(p config) => Step<Unit, q, r>.NewValue(null, FSharpList<r>.Empty);
      }

      internal sealed partial class BuilderYield<m, n, o> {
        /// <summary>
        /// Emits item as the only effect and returns unit.
        /// </summary>
        public override Step<Unit, o, m> Invoke(n config) => Step<Unit, o, m>.NewValue(null, FSharpList<m>.Cons(item, FSharpList<m>.Empty));
      }

      internal sealed partial class ForEachStep<j, k, l> {
        /// <summary>
        /// Like yield, but the item arrives as an argument, so one closure instance can emit each
        /// element of a for-each.
        /// </summary>
        public override Step<Unit, l, k> Invoke(k item, j config) => Step<Unit, l, k>.NewValue(null, FSharpList<k>.Cons(item, FSharpList<k>.Empty));
      }

      internal sealed partial class ReturnFromStep<j, k, l> {
        /// <summary>
        /// Runs the workflow item and passes its result on to func under the same config.
        /// </summary>
        public override Step<Unit, l, k> Invoke(j config) => bind<k, j, Unit, l, k>(func, item, config);
      }

      internal sealed partial class BuilderReturn<b, c, d, e> {
        /// <summary>
        /// Finishes immediately with value and no effects.
        /// </summary>
        public override Step<b, d, e> Invoke(c config) => Step<b, d, e>.NewValue(value, FSharpList<e>.Empty);
      }
    }
  }
}
