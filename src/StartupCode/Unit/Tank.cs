/*
 * Holds shared tank AI values that are created once when the class is first touched: an AI config,
 * a passive-seek step factory and a default config. It also holds an attack-move state-machine
 * step built from the shared config.
 */
using Microsoft.FSharp.Core;

namespace StartupCode.Unit
{
    static class Tank
    {
        internal static readonly Telnobex.Unit.Tank.AI.Config AiConfig = new Telnobex.Unit.Tank.AI.Config();

        internal static readonly FSharpFunc<Telnobex.Unit.AI.IAttackMoveConfig<Telnobex.Unit.Tank.DomainTypes.Action>, Telnobex.Behavior.StateMachine.Detail.Step<Microsoft.FSharp.Core.Unit, Telnobex.Unit.AI.IContext, Telnobex.Unit.Tank.DomainTypes.Action>> SeekPassivelyFactory = Telnobex.Unit.AI.seekPassively<Telnobex.Unit.Tank.DomainTypes.Action, Microsoft.FSharp.Core.Unit, Telnobex.Unit.AI.IContext>();

        internal static readonly Telnobex.Unit.Tank.AI.Config DefaultConfig = Telnobex.Unit.Tank.AI.config;

        /// <summary>
        /// This step is built by invoking the behavior factory with SharedConfig, not with AiConfig
        /// or DefaultConfig declared above.
        /// </summary>
        internal static readonly Telnobex.Behavior.StateMachine.Detail.Step<Microsoft.FSharp.Core.Unit, Telnobex.Unit.AI.IContext, Telnobex.Unit.Tank.DomainTypes.Action> AttackMoveBehavior = Telnobex.Unit.Tank.AI.AttackMoveBehavior.Invoke(Telnobex.Unit.Tank.AI.SharedConfig);

        internal static int init;
    }
}
