/*
 * Holds the state of one mothership unit as eight values: its AI step, health, flying body, build
 * queue, two optional rally points, a spinning actor and a queue of actions. The constructor
 * stores each argument in an internal field, and each public property returns its field unchanged.
 * Nothing in this class changes a field after construction, so a new state means a new instance.
 */
using System;

namespace Telnobex.Unit
{
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using Telnobex.Behavior;
    using static Telnobex.Geometry.DomainTypes;
    using FlyingBody = Telnobex.Behavior.DomainTypes.FlyingBody;
    using BuildQueue = Telnobex.Behavior.DomainTypes.BuildQueue;
    using SpinningActor = Telnobex.Presentation.DomainTypes.SpinningActor;
    using FUnit = Microsoft.FSharp.Core.Unit;
    using DomainTypes = Telnobex.DomainTypes;

    [Serializable]
    public sealed class MothershipCore
    {

        /// <summary>
        /// Formats the whole instance with the F# "%+A" pattern, which prints every public field by
        /// name along with its nested values.
        /// </summary>
        public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<MothershipCore, string>>(new PrintfFormat<FSharpFunc<MothershipCore, string>, FUnit, string, string, MothershipCore>("%+A")).Invoke(this);
        /// <summary>
        /// Arguments are stored as given, with no null or range checks, so a negative health or a
        /// null body is accepted unchanged.
        /// </summary>
        public MothershipCore(StateMachine.Detail.Step<FUnit, AI.IContext, MothershipAI.Action> ai, int health, FlyingBody body, BuildQueue buildQueue, FSharpOption<Vec> rallyPoint, FSharpOption<Vec> workerRallyPoint, SpinningActor actor, FSharpList<DomainTypes.Action> queue)
        {
            this.stateMachine = ai;
            this.hitPoints = health;
            this.flyingBody = body;
            this.buildingQueue = buildQueue;
            this.rallyPosition = rallyPoint;
            this.workerRallyPosition = workerRallyPoint;
            this.spinningActor = actor;
            this.actionQueue = queue;
        }
        /// <summary>
        /// The fields are internal rather than readonly, so code in the same assembly can still
        /// overwrite them even though the public surface is read-only.
        /// </summary>
        internal StateMachine.Detail.Step<FUnit, AI.IContext, MothershipAI.Action> stateMachine;
        internal int hitPoints;
        internal FlyingBody flyingBody;
        internal BuildQueue buildingQueue;
        internal FSharpOption<Vec> rallyPosition;
        internal FSharpOption<Vec> workerRallyPosition;
        internal SpinningActor spinningActor;
        internal FSharpList<DomainTypes.Action> actionQueue;
        /// <summary>
        /// [Read-Only] Property
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public StateMachine.Detail.Step<FUnit, AI.IContext, MothershipAI.Action> Ai
        {
            get
            {
                return this.stateMachine;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int Health
        {
            get
            {
                return this.hitPoints;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FlyingBody Body
        {
            get
            {
                return this.flyingBody;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public BuildQueue BuildQueue
        {
            get
            {
                return this.buildingQueue;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public FSharpOption<Vec> RallyPoint
        {
            get
            {
                return this.rallyPosition;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public FSharpOption<Vec> WorkerRallyPoint
        {
            get
            {
                return this.workerRallyPosition;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public SpinningActor Actor
        {
            get
            {
                return this.spinningActor;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 7)]
        public FSharpList<DomainTypes.Action> Queue
        {
            get
            {
                return this.actionQueue;
            }
        }
    }
}
