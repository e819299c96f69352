/*
 * A friendly unit that stores resources, produces units through a build queue, and moves as a
 * flying body. All of its changing state lives in one MothershipCore value, and every change
 * builds a new core and assigns it to the field instead of editing it in place. This applies to
 * setting the position, commands, damage, queuing and cancelling. Update computes a new core but
 * does not assign it here; it wraps the core in a closure that the caller invokes later. Rendering
 * and the command-card info read textures loaded once in the constructor.
 */
using Adapters;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Telnobex.Unit
{
    [Serializable]
    public class Mothership : DomainTypes.IUnit, DomainTypes.Producer
    {
         /// <summary>
         /// Kept for its ResourceManager and passed to the core module's command and update
         /// functions.
         /// </summary>
         internal  DomainTypes.IWorld world;
        
         /// <summary>
         /// The unit's only mutable game state: state machine, hit points, body, build queue, both
         /// rally options, spinning actor and action queue. It is replaced as a whole on every
         /// change.
         /// </summary>
         internal  MothershipCore core;
        
         /// <summary>
         /// This texture and the ones below are fetched by name once at construction and reused by
         /// UIInfo's command buttons and the rally-point renderers.
         /// </summary>
         internal  Texture2D marineTexture;
        
         internal  Texture2D workerTexture;
        
         internal  Texture2D tankTexture;
        
         internal  Texture2D wraithTexture;
        
         internal  Texture2D rallyPointTexture;
        
         internal  Texture2D workerRallyPointTexture;
        
         internal  Texture2D attackIcon;
        
         internal  Texture2D stopIcon;
        
         internal  Texture2D holdIcon;
        
         internal  Texture2D abortIcon;
        
         internal  Texture2D buttonBackground;

        public Mothership(DomainTypes.IWorld world, Telnobex.Geometry.DomainTypes.Vec pos)
        {
            this.world = world;
            Telnobex.Presentation.DomainTypes.IResourceManager rm = world.ResourceManager;
            marineTexture = rm.Texture("Triangle");
            workerTexture = rm.Texture("Worker");
            tankTexture = rm.Texture("Tank");
            wraithTexture = rm.Texture("X-Wing");
            rallyPointTexture = rm.Texture("Rally-Point");
            workerRallyPointTexture = rm.Texture("Worker-Rally-Point");
            attackIcon = rm.Texture("UI/Attack");
            stopIcon = rm.Texture("UI/Stop");
            holdIcon = rm.Texture("UI/Hold");
            abortIcon = rm.Texture("UI/Abort");
            buttonBackground = rm.Texture("UI/Border");
            // The body starts at the given position in the Dest.Stop state with a zero vector. Its
            // other numeric settings are fixed constants.
            Telnobex.Behavior.DomainTypes.FlyingBody body = new Telnobex.Behavior.DomainTypes.FlyingBody(this, pos, Telnobex.Behavior.DomainTypes.Detail.Dest.Stop, 0.0, null, 50.0, 0.0, 100.0, 0.0, 2.0 * Math.PI, 48.0, Telnobex.Geometry.DomainTypes.Vec.Zero, true);
            // The core starts idle with 500 hit points, matching the gauge maximum in UIInfo, and
            // an empty task list. Both rally positions are null, which is how F# represents None,
            // so nothing rally-related is drawn until one is set.
            core = new MothershipCore(MothershipAI.idle, 500, body, new Telnobex.Behavior.DomainTypes.BuildQueue(0.0, FSharpList<DomainTypes.BuildQueueTask>.Empty, 5), null, null, new Telnobex.Presentation.DomainTypes.SpinningActor(1.0, 0.0, rm.Texture("Mothership")), FSharpList<DomainTypes.Action>.Empty);
        }

         public override bool Dead
        {
            get
            {
                // Uses <= rather than == because Damage does not clamp. For example, 500 hit
                // points minus 600 damage leaves -100, which still counts as dead.
                return (core.hitPoints <= 0);
            }
        }

         public override Telnobex.Geometry.DomainTypes.Vec Pos
        {
            get
            {
                return core.flyingBody.PositionValue;
            }
            set
            {
                // Position lives inside the immutable body, so setting it means mapping a
                // PosSetter over the body and storing the rebuilt core.
                core = MothershipCoreModule.mapBody(new MothershipClosures.PosSetter(value), core);
            }
        }

         public override double Radius
        {
            get
            {
                return core.flyingBody.RadiusValue;
            }
        }

         public override FSharpSet<DomainTypes.Tag> Tags
        {
            get
            {
                // Builds a new one-element set containing only Storage on every read.
                return new FSharpSet<DomainTypes.Tag>(FSharpList<DomainTypes.Tag>.Cons(DomainTypes.Tag.Storage, FSharpList<DomainTypes.Tag>.Empty));
            }
        }

         public override void Command(DomainTypes.IContext ctx, DomainTypes.Command command)
        {
            // The core module returns the next core for this command, and it replaces the current
            // one straight away.
            core = MothershipCoreModule.command(ctx, world, this, command, core);
        }

         public override FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> Update(DomainTypes.IContext ctx)
        {
            // Unlike Command, the new core is not stored here. It goes into the returned closure,
            // so the swap happens only when the caller runs it.
            return new MothershipClosures.CoreSwapAction(this, MothershipCoreModule.update(ctx, world, this, core));
        }

         public override void Render(Telnobex.Presentation.Renderer renderer, Telnobex.Common.DomainTypes.Settings settings, DomainTypes.Selection selection)
        {
            // The sprite is drawn at the body's position, sized to the diameter (Radius * 2) on
            // both axes, at depth 0.5f. It uses the spinning actor's current rotation and texture.
            renderer.sprites.Add(new Telnobex.Presentation.DomainTypes.Sprite(Telnobex.Presentation.DomainTypes.SpriteTarget.NewWorld(new System.ValueTuple<Telnobex.Geometry.DomainTypes.Vec, Telnobex.Geometry.DomainTypes.Vec>(core.flyingBody.PositionValue, Telnobex.Geometry.Vec.xy(Radius * 2d))), core.spinningActor.rotation, Unit.color(selection, this), 0.5f, Telnobex.Presentation.DomainTypes.SpriteImage.NewTexture(core.spinningActor.texture)));
            // The minimap marker is Radius / 16 truncated to an int, so a radius of 48 gives a 3
            // by 3 marker and any radius below 16 gives 0.
            int minimapSize = (int)(Radius / 16d);
            renderer.DrawMinimap(Telnobex.Environment.WorldMap.Detail.worldToMap(Pos), new Telnobex.Common.DomainTypes.VecI(minimapSize, minimapSize), 0.75f, Unit.color(selection, this));
            Detail.renderBuildIndicator(renderer, core.buildingQueue, Pos);
            // The body's own debug drawing appears only when logging is enabled in settings.
            if (settings.logging)
            {
                Telnobex.Behavior.FlyingBody.render(renderer, core.flyingBody);
            }

            // OptionModule.Iterate calls the renderer only when the rally position is Some; a None
            // position draws nothing.
            OptionModule.Iterate<Telnobex.Geometry.DomainTypes.Vec>(new MothershipClosures.RallyPointRenderer(renderer, Pos), core.rallyPosition);
            OptionModule.Iterate<Telnobex.Geometry.DomainTypes.Vec>(new MothershipClosures.WorkerRallyPointRenderer(renderer, Pos), core.workerRallyPosition);
        }

         public override DomainTypes.Team Team
        {
            get
            {
                return DomainTypes.Team.Friendly;
            }
        }

         public  override void Damage(int amount)
        {
            // Only hitPoints changes; every other core field is copied across. There is no clamp
            // or sign check, so a negative amount raises hit points.
            core = new MothershipCore(core.stateMachine, core.hitPoints - amount, core.flyingBody, core.buildingQueue, core.rallyPosition, core.workerRallyPosition, core.spinningActor, core.actionQueue);
        }

         public override void OnDeath(DomainTypes.IContext ctx)
        {
            // Asks Particle.death for particles at the current position and radius in this unit's
            // team colour, then hands each particle to the context through YieldParticleFunc.
            SeqModule.Iterate<Telnobex.Presentation.DomainTypes.Particle.Any>(new MothershipClosures.YieldParticleFunc(ctx), Telnobex.Presentation.Particle.death(world.ResourceManager, ctx.Random, Pos, Radius, Unit.teamColor(this)));
        }

         public Telnobex.Behavior.DomainTypes.Detail.Dest Dest
        {
            get
            {
                return core.flyingBody.DestState;
            }
        }

         public double Rotation
        {
            get
            {
                return core.flyingBody.RotationAngle;
            }
        }
        
         public override DomainTypes.UnitUIInfo UIInfo
        {
            get
            {
                // Lifts unit into an option through FSharpPlus Return. The resulting Some(()) is
                // only a starting value for the Bind below.
                FSharpOption<Microsoft.FSharp.Core.Unit> start = FSharpFunc<Tuple<FSharpPlus.Control.Return, FSharpOption<Microsoft.FSharp.Core.Unit>>, Microsoft.FSharp.Core.Unit>.InvokeFast<FSharpOption<Microsoft.FSharp.Core.Unit>>(new MothershipClosures.ReturnUnitOption(), new Tuple<FSharpPlus.Control.Return, FSharpOption<Microsoft.FSharp.Core.Unit>>(null, null), null);
                // Bind runs FirstBuildTaskStep against this unit. If that step yields None, the UI
                // info carries no production gauge.
                FSharpOption<BuildQueueGauge<double, double, FSharpList<DomainTypes.BuildQueueTask>>> producer = OptionModule.Bind<Microsoft.FSharp.Core.Unit, BuildQueueGauge<double, double, FSharpList<DomainTypes.BuildQueueTask>>>(new MothershipClosures.FirstBuildTaskStep(this), start);
                // The hit point gauge uses a maximum of 500, the same as the starting value. The
                // ten buttons are ordered by grid cell (column, row). The four build actions and
                // Cancel are Merrygoround, the rally points and attack move are Aimable, and Stop
                // and Hold are Universal. Each button carries its background, tint, hotkey, icon,
                // short label, cell and tooltip.
                return new DomainTypes.UnitUIInfo("Mothership", FSharpOption<Gauge<int, int>>.Some(new Gauge<int, int>(core.hitPoints, 500)), producer, core.spinningActor.texture, 1.5, core.spinningActor.rotation, FSharpList<CommandButtonInfo<DomainTypes.ActionInfo, Texture2D, Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>>.Cons(new CommandButtonInfo<DomainTypes.ActionInfo, Texture2D, Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>(DomainTypes.ActionInfo.NewMerrygoround(DomainTypes.Action.Ability1), buttonBackground, Color.Cyan, "Q", marineTexture, "MRN", new Telnobex.Common.DomainTypes.VecI(0, 0), "[Q] Build Marine"), FSharpList<CommandButtonInfo<DomainTypes.ActionInfo, Texture2D, Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>>.Cons(new CommandButtonInfo<DomainTypes.ActionInfo, Texture2D, Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>(DomainTypes.ActionInfo.NewMerrygoround(DomainTypes.Action.Ability2), buttonBackground, Color.Cyan, "W", workerTexture, "WRK", new Telnobex.Common.DomainTypes.VecI(1, 0), "[W] Build Worker"), FSharpList<CommandButtonInfo<DomainTypes.ActionInfo, Texture2D, Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>>.Cons(new CommandButtonInfo<DomainTypes.ActionInfo, Texture2D, Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>(DomainTypes.ActionInfo.NewMerrygoround(DomainTypes.Action.Ability3), buttonBackground, Color.Cyan, "E", tankTexture, "TNK", new Telnobex.Common.DomainTypes.VecI(2, 0), "[E] Build Tank"), FSharpList<CommandButtonInfo<DomainTypes.ActionInfo, Texture2D, Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>>.Cons(new CommandButtonInfo<DomainTypes.ActionInfo, Texture2D, Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>(DomainTypes.ActionInfo.NewMerrygoround(DomainTypes.Action.Ability4), buttonBackground, Color.Cyan, "R", wraithTexture, "WTH", new Telnobex.Common.DomainTypes.VecI(3, 0), "[R] Build Wraith"), FSharpList<CommandButtonInfo<DomainTypes.ActionInfo, Texture2D, Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>>.Cons(new CommandButtonInfo<DomainTypes.ActionInfo, Texture2D, Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>(DomainTypes.ActionInfo.NewAimable(new MothershipClosures.RallyPointAction()), buttonBackground, Color.Yellow, "Y", rallyPointTexture, "RP", new Telnobex.Common.DomainTypes.VecI(4, 0), "[Y] Rally Point"), FSharpList<CommandButtonInfo<DomainTypes.ActionInfo, Texture2D, Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>>.Cons(new CommandButtonInfo<DomainTypes.ActionInfo, Texture2D, Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>(DomainTypes.ActionInfo.NewAimable(new MothershipClosures.WorkerRallyPointAction()), buttonBackground, Color.Yellow, "U", workerRallyPointTexture, "WRP", new Telnobex.Common.DomainTypes.VecI(4, 1), "[U] Worker Rally Point"), FSharpList<CommandButtonInfo<DomainTypes.ActionInfo, Texture2D, Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>>.Cons(new CommandButtonInfo<DomainTypes.ActionInfo, Texture2D, Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>(DomainTypes.ActionInfo.NewAimable(new MothershipClosures.AttackMoveAction()), buttonBackground, Color.GreenYellow, "A", attackIcon, "ATK", new Telnobex.Common.DomainTypes.VecI(0, 1), "[A] Attack Move\nMove to a specified location and attack enemy units\nalong the way."), FSharpList<CommandButtonInfo<DomainTypes.ActionInfo, Texture2D, Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>>.Cons(new CommandButtonInfo<DomainTypes.ActionInfo, Texture2D, Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>(DomainTypes.ActionInfo.NewUniversal(DomainTypes.Action.Stop), buttonBackground, Color.GreenYellow, "S", stopIcon, "STP", new Telnobex.Common.DomainTypes.VecI(1, 1), "[S] Stop"), FSharpList<CommandButtonInfo<DomainTypes.ActionInfo, Texture2D, Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>>.Cons(new CommandButtonInfo<DomainTypes.ActionInfo, Texture2D, Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>(DomainTypes.ActionInfo.NewUniversal(DomainTypes.Action.Stop), buttonBackground, Color.GreenYellow, "H", holdIcon, "HLD", new Telnobex.Common.DomainTypes.VecI(2, 1), "[H] Hold Position"), FSharpList<CommandButtonInfo<DomainTypes.ActionInfo, Texture2D, Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>>.Cons(new CommandButtonInfo<DomainTypes.ActionInfo, Texture2D, Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>(DomainTypes.ActionInfo.NewMerrygoround(DomainTypes.Action.Cancel), buttonBackground, Color.Red, "ESC", abortIcon, "ABT", new Telnobex.Common.DomainTypes.VecI(4, 2), "[ESC] Abort\nCancel production of the current unit"), FSharpList<CommandButtonInfo<DomainTypes.ActionInfo, Texture2D, Color, string, Texture2D, string, Telnobex.Common.DomainTypes.VecI, string>>.Empty)))))))))));
            }
        }
        
        bool DomainTypes.Producer.Available
        {
            get
            {
                Telnobex.Behavior.DomainTypes.BuildQueue build = core.buildingQueue;
                // The comparison is strict, so a queue whose task count equals MaxValue reports
                // itself unavailable.
                return build.TaskList.Length < build.MaxValue;
            }
        }

        void DomainTypes.Producer.Build(DomainTypes.BuildQueueTask task)
        {
            // Appends the task through BuildQueue.append and rebuilds the core around the new
            // queue. Build does not itself check Available.
            core = new MothershipCore(core.stateMachine, core.hitPoints, core.flyingBody, Telnobex.Behavior.BuildQueue.append(task, core.buildingQueue), core.rallyPosition, core.workerRallyPosition, core.spinningActor, core.actionQueue);
        }

        int DomainTypes.Producer.Cancel()
        {
            // BuildQueue.cancel returns the shortened queue together with the removed task, if
            // there was one.
            Tuple<Telnobex.Behavior.DomainTypes.BuildQueue, FSharpOption<DomainTypes.BuildQueueTask>> tupledArg = Telnobex.Behavior.BuildQueue.cancel(core.buildingQueue);
            Telnobex.Behavior.DomainTypes.BuildQueue production = tupledArg.Item1;
            FSharpOption<DomainTypes.BuildQueueTask> a = tupledArg.Item2;
            // The core takes the returned queue even when no task was removed.
            core = new MothershipCore(core.stateMachine, core.hitPoints, core.flyingBody, production, core.rallyPosition, core.workerRallyPosition, core.spinningActor, core.actionQueue);
            // A null option is None, meaning there was nothing to cancel, so the result is 0.
            if (a == null)
            {
                return 0;
            }
            else
            {
                DomainTypes.BuildQueueTask _arg2 = a.Value;
                // Otherwise the result is the cancelled task's cost as given by
                // BuildQueueTask.cost.
                return Telnobex.Behavior.BuildQueueTask.cost(_arg2);
            }
        }
    }
}
