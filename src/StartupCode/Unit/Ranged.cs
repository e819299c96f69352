/*
 * Builds the ranged unit's AI setup once, in the static constructor: a default config, a passive
 * seek function, the active config and an attack-move state machine step.
 */
namespace StartupCode.Unit {
  internal static class Ranged {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Telnobex.Unit.Ranged.AI.Config DefaultConfig;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Telnobex.Behavior.StateMachine.Detail.Step<Microsoft.FSharp.Core.Unit, Telnobex.Unit.AI.Context, Telnobex.Unit.Ranged.AI.Action> Machine;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Microsoft.FSharp.Core.FSharpFunc<Telnobex.Unit.AI.IAttackMoveConfig<Telnobex.Unit.Ranged.AI.Action>, Telnobex.Behavior.StateMachine.Detail.Step<Microsoft.FSharp.Core.Unit, Telnobex.Unit.AI.Context, Telnobex.Unit.Ranged.AI.Action>> SeekPassivelyFunc;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly Telnobex.Unit.Ranged.AI.Config ActiveConfig;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static int init;

    /// <summary>
    /// The fields are assigned in the order written. Machine is built from
    /// Telnobex.Unit.Ranged.AI.DefaultConfig, not from this class's own DefaultConfig field, so
    /// changing either one does not affect the other.
    /// </summary>
    static Ranged() {
      DefaultConfig = new Telnobex.Unit.Ranged.AI.Config();
      SeekPassivelyFunc =
        Telnobex.Unit.AI.seekPassively<Telnobex.Unit.Ranged.AI.Action, Microsoft.FSharp.Core.Unit, Telnobex.Unit.AI.Context>();
      ActiveConfig = Telnobex.Unit.Ranged.AI.config;
      Machine = Telnobex.Unit.Ranged.AI.AttackMoveFactory.Invoke(Telnobex.Unit.Ranged.AI.DefaultConfig);
    }
  }
}
