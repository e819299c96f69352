/*
 * Wraps an immutable WorkerCore that every change replaces with a new copy. Store, Damage and
 * Command build the new core directly, and the Pos setter goes through WorkerCoreModule.mapBody.
 * Update computes the next core with WorkerCoreModule.update but only returns a SetCoreAction
 * holding it, so the field changes when the caller invokes that function. All textures are fetched
 * once in the constructor.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.Xna.Framework.Graphics;
using Vec = Telnobex.Geometry.DomainTypes.Vec;
using FUnit = Microsoft.FSharp.Core.Unit;
using ButtonInfo = CommandButtonInfo<Telnobex.DomainTypes.ActionInfo, Microsoft.Xna.Framework.Graphics.Texture2D, Microsoft.Xna.Framework.Color, string, Microsoft.Xna.Framework.Graphics.Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>;

namespace Telnobex.Unit
{
    /// A worker: mines minerals and carries them to the Mothership.
    [Serializable]
    public class Worker : DomainTypes.IUnit
    {
        internal DomainTypes.IWorld world;
        internal WorkerCore core;
        internal Texture2D texture;
        internal Texture2D attackIcon;
        internal Texture2D stopIcon;
        internal Texture2D buttonBackground;

        public Worker(DomainTypes.IWorld world, Vec pos)
        {
            this.world = world;
            texture = world.ResourceManager.Texture("Worker");
            attackIcon = world.ResourceManager.Texture("UI/Attack");
            stopIcon = world.ResourceManager.Texture("UI/Stop");
            buttonBackground = world.ResourceManager.Texture("UI/Border");
            // Starts with no minerals, 40 health (the gauge's maximum in UIInfo), Repulse on, the
            // idle state from WorkerAI and an empty action queue. The ground body is created at
            // pos.
            core = new WorkerCore(this, Telnobex.Behavior.GroundBody.create(this, pos, 0.0), 0, 40, true, WorkerAI.idleImpl.Invoke(WorkerAI.config), FSharpList<DomainTypes.Action>.Empty);
        }

        public void Store(int minerals)
        {
            // Replaces the carried count rather than adding to it; every other field is copied
            // over.
            core = new WorkerCore(core.Self, core.WorkerBody, minerals, core.Health, core.Repulse, core.WorkerState, core.ActionQueue);
        }

        public override Vec Pos
        {
            get => core.WorkerBody.PositionValue;
            set => core = WorkerCoreModule.mapBody(new Adapters.WorkerClosures.PosSetter(value), core);
        }

        public override double Radius => core.WorkerBody.RadiusValue;

        public override bool Dead => core.Health <= 0;

        /// <summary>
        /// Always tagged Miner; InUse is added while the world reports this worker as locked.
        /// </summary>
        public override FSharpSet<DomainTypes.Tag> Tags =>
            new FSharpSet<DomainTypes.Tag>(world.IsLocked(this)
                ? ListModule.OfArray(new[] { DomainTypes.Tag.Miner, DomainTypes.Tag.InUse })
                : FSharpList<DomainTypes.Tag>.Cons(DomainTypes.Tag.Miner, FSharpList<DomainTypes.Tag>.Empty));

        public override DomainTypes.Team Team => DomainTypes.Team.Friendly;

        public override FSharpFunc<FUnit, FUnit> Update(DomainTypes.IContext ctx) =>
            new Adapters.WorkerClosures.SetCoreAction(this, WorkerCoreModule.update(ctx, world, core));

        public override void Command(DomainTypes.IContext ctx, DomainTypes.Command command)
        {
            core = WorkerCoreModule.command(command, core);
        }

        public override void Render(Telnobex.Presentation.Renderer renderer, Telnobex.Common.DomainTypes.Settings settings, DomainTypes.Selection selection)
        {
            renderer.sprites.Add(new Telnobex.Presentation.DomainTypes.Sprite(Telnobex.Presentation.DomainTypes.SpriteTarget.NewWorld((Pos, Telnobex.Geometry.Vec.xy(Radius * 2.0))), core.WorkerBody.RotationAngle, Unit.color(selection, this), 0.5f, Telnobex.Presentation.DomainTypes.SpriteImage.NewTexture(texture)));
            // Minimap square side in cells is Radius / 16, truncated, with a minimum of 1: radius
            // 10 gives 1 and radius 40 gives 2.
            int minimapSize = Math.Max(1, (int)(Radius / 16.0));
            renderer.DrawMinimap(Telnobex.Environment.WorldMap.Detail.worldToMap(Pos), new Telnobex.Common.DomainTypes.VecI(minimapSize, minimapSize), 0.75f, Unit.color(selection, this));
            // With logging on, the ground body's own debug drawing is added on top of the sprite.
            if (settings.logging)
            {
                Telnobex.Behavior.GroundBody.render(renderer, core.WorkerBody);
            }
        }

        public override void Damage(int amount)
        {
            // Health has no lower bound: 30 damage on 20 health leaves -10, which Dead counts as
            // dead.
            core = new WorkerCore(core.Self, core.WorkerBody, core.Minerals, core.Health - amount, core.Repulse, core.WorkerState, core.ActionQueue);
        }

        public override void OnDeath(DomainTypes.IContext ctx)
        {
            // Yields each particle from Particle.death, coloured with the team colour, through the
            // context.
            SeqModule.Iterate(new Adapters.WorkerClosures.YieldParticle(ctx), Telnobex.Presentation.Particle.death(world.ResourceManager, ctx.Random, Pos, Radius, Unit.teamColor(this)));
        }

        /// <summary>
        /// Two command buttons. Attack Move is aimed at a point and turned into
        /// Action.NewAttackMove, with key A at position (0,1). Stop applies without a target, with
        /// key S at position (1,1).
        /// </summary>
        public override DomainTypes.UnitUIInfo UIInfo =>
            new DomainTypes.UnitUIInfo("Worker", FSharpOption<Gauge<int, int>>.Some(new Gauge<int, int>(core.Health, 40)), null, texture, 1.0, 0.0,
                ListModule.OfArray(new[] {
                    new ButtonInfo(DomainTypes.ActionInfo.NewAimable(FuncConvert.FromFunc<Vec, DomainTypes.Action>(DomainTypes.Action.NewAttackMove)), buttonBackground, Microsoft.Xna.Framework.Color.GreenYellow, "A", attackIcon, "ATK", new Telnobex.Common.DomainTypes.VecI(0, 1), "[A] Attack Move"),
                    new ButtonInfo(DomainTypes.ActionInfo.NewUniversal(DomainTypes.Action.Stop), buttonBackground, Microsoft.Xna.Framework.Color.GreenYellow, "S", stopIcon, "STP", new Telnobex.Common.DomainTypes.VecI(1, 1), "[S] Stop") }));
    }
}
