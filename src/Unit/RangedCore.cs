using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Telnobex.Unit
{
    /// <summary>
    /// Main ranged unit type.
    /// </summary>
    public static partial class Ranged
    {
        /// <summary>
        /// Core model of ranged unit behaviour.
        /// </summary>
        [Serializable]
        public sealed partial class Core
        {
            /// <summary>
            /// Every backing field is hidden from the debugger, so only the matching read-only
            /// property shows. The fields are internal, so code in this assembly may reassign them,
            /// but the public surface never can.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal DomainTypes.IUnit unitRef;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int healthPoints;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Behavior.DomainTypes.FlyingBody flightBody;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Behavior.CooldownCore attackCooldown;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Behavior.CooldownCore particleCooldownState;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Microsoft.Xna.Framework.Graphics.Texture2D particleTextureImage;
            /// <summary>
            /// The step is typed over F# unit, the shared AI context and the ranged action type. It
            /// can only be replaced by a step with the same three type arguments.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Behavior.StateMachine.Detail.Step<Microsoft.FSharp.Core.Unit, Telnobex.Unit.AI.Context, Ranged.AI.Action> aiStateMachine;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal DomainTypes.Team teamAffiliation;
            /// <summary>
            /// This is an immutable F# list. Changing the queue means assigning a new list here,
            /// not editing the old one.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal FSharpList<DomainTypes.Action> actionQueue;

            /// <summary>
            /// Create a core from all its fields.
            /// </summary>
            public Core(DomainTypes.IUnit @this, int health, Behavior.DomainTypes.FlyingBody body, Behavior.CooldownCore cooldown, Behavior.CooldownCore particleCooldown, Microsoft.Xna.Framework.Graphics.Texture2D particleTexture, Behavior.StateMachine.Detail.Step<Microsoft.FSharp.Core.Unit, Telnobex.Unit.AI.Context, Ranged.AI.Action> ai, DomainTypes.Team team, FSharpList<DomainTypes.Action> queue)
            {
                // Every argument is stored as given, with no checks. A null texture or body is
                // kept and only surfaces when the matching property is read.
                unitRef = @this;
                // Health is not clamped, so zero or negative values are accepted as they come.
                healthPoints = health;
                flightBody = body;
                attackCooldown = cooldown;
                // Particle timing has its own cooldown, separate from the attack cooldown passed
                // just before it, so effects are not tied to attacks.
                particleCooldownState = particleCooldown;
                particleTextureImage = particleTexture;
                aiStateMachine = ai;
                teamAffiliation = team;
                actionQueue = queue;
            }

            /// <summary>
            /// Back reference to the enclosing unit model.
            /// </summary>
            public DomainTypes.IUnit This => unitRef;

            /// <summary>
            /// Current health.
            /// </summary>
            public int Health => healthPoints;

            /// <summary>
            /// Physical model of the unit.
            /// </summary>
            public Behavior.DomainTypes.FlyingBody Body => flightBody;

            /// <summary>
            /// Cooldown for attacks.
            /// </summary>
            public Behavior.CooldownCore Cooldown => attackCooldown;
            
            /// <summary>
            /// Cooldown for generated particle effects.
            /// </summary>
            public Behavior.CooldownCore ParticleCooldown => particleCooldownState;
            
            /// <summary>
            /// Texture of particle effects.
            /// </summary>
            public Microsoft.Xna.Framework.Graphics.Texture2D ParticleTexture => particleTextureImage;

            /// <summary>
            /// Attack-move AI state.
            /// </summary>
            public Behavior.StateMachine.Detail.Step<Microsoft.FSharp.Core.Unit, Telnobex.Unit.AI.Context, Ranged.AI.Action> Ai => aiStateMachine;

            /// <summary>
            /// Team the unit belongs to.
            /// </summary>
            public Telnobex.DomainTypes.Team Team => teamAffiliation;
            
            /// <summary>
            /// Queued actions to perform after the current one completes.
            /// </summary>
            public FSharpList<DomainTypes.Action> Queue => actionQueue;

            /// <summary>
            /// Prough string representation.
            /// </summary>
            public override string ToString() =>
                ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Core, string>>(new PrintfFormat<FSharpFunc<Core, string>, Microsoft.FSharp.Core.Unit, string, string, Core>("%+A")).Invoke(this);
        }
    }
}
