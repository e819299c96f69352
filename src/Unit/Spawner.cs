/*
 * Runs a stationary enemy spawner that periodically releases shells, spawns more shells whenever
 * it is hit, and ends the level when it dies. Update fires the cooldown-gated spawn through a
 * closure and returns another closure that ticks the cooldown. Damage lowers health and can reset
 * that cooldown, and it sets the hit flag that Update reads. Health starts at 600, and the unit
 * counts as dead once health reaches zero or below.
 */
using System;

namespace Telnobex.Unit
{
    using Behavior;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using Microsoft.Xna.Framework.Graphics;
    using Presentation;
    using static DomainTypes;
    using static Geometry.DomainTypes;
    using static Marine;
    using static Presentation.DomainTypes;
    using IUnit = DomainTypes.IUnit;
    using FUnit = Microsoft.FSharp.Core.Unit;
    using Common = Telnobex.Common;
    using Effect = Telnobex.DomainTypes.Effect;

    [Serializable]
    public class Spawner : IUnit
    {
        internal IWorld world;
        internal Texture2D texture;
        internal double rotation;
        internal int health;
        internal Cooldown cooldown;
        internal bool wasHit;
        internal Vec position;
        public Spawner(IWorld world, Vec pos)
        {
            this.world = world;
            position = pos;
            // Looks up the texture once at construction; Render and UIInfo reuse this same
            // instance.
            texture = world.ResourceManager.Texture("Spawner");
            health = 600;
            // Starts the shared cooldown at 20.0; Damage sets it to 0.0 when health crosses a
            // threshold.
            cooldown = new Cooldown(20.0);
            rotation = 0.0;
        }
        public override bool Dead
        {
            get
            {
                return health <= 0;
            }
        }
        public override FSharpSet<Telnobex.DomainTypes.Tag> Tags
        {
            get
            {
                // Builds a new empty tag set on every read.
                return new FSharpSet<Telnobex.DomainTypes.Tag>(FSharpList<Telnobex.DomainTypes.Tag>.Empty);
            }
        }
        public override Vec Pos
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }
        [CompilationArgumentCounts(
new int[] { 1, 1 })]
        public override void Command(IContext _context, Command _action)
        {
        }

        public override FSharpFunc<FUnit, FUnit> Update(IContext ctx)
        {
            // Trigger returns an option, and the spawn closure runs only when that option holds a
            // value, that is, when the cooldown has fired on this update.
            OptionModule.Iterate<FUnit>(new Adapters.SpawnerClosures.SpawnShellsAction(this, ctx), cooldown.Trigger<FUnit>(new Adapters.SpawnerClosures.UnitPassThrough()));
            // When wasHit is set, spawns one enemy Shell at Pos plus (-50, 0) rotated by a random
            // angle, where the random float is scaled by 2π. This puts the shell 50 units away
            // from the centre in a random direction.
            if (wasHit)
                ctx.Yield(Effect.NewSpawn(new Shell(world,
 Pos + Geometry.Vec.rotate(ctx.Random.Float() * 2.0 * global::Common.Pi, Geometry.DomainTypes.vec(-50.0, 0.0)),
 Team.Enemy)));
            // The returned closure is what ticks the cooldown, so the cooldown only advances when
            // the caller invokes this result.
            return new Adapters.SpawnerClosures.SpawnerCooldownTick(this, ctx);
        }
        public override double Radius
        {
            get
            {
                return 64.0;
            }
        }
        [CompilationArgumentCounts(
new int[] { 1, 1, 1 })]
        public override void Render(Renderer renderer, Common.DomainTypes.Settings _settings, Telnobex.DomainTypes.Selection selection)
        {
            // Draws the texture as a square of side Radius * 2 (128 units) centred on Pos, at
            // layer depth 0.49 and in the enemy color.
            renderer.sprites.Add(new Presentation.DomainTypes.Sprite(SpriteTarget.NewWorld((Pos, Geometry.Vec.xy(Radius * 2.0))), rotation, Color.enemy, 0.49f, SpriteImage.NewTexture(texture)));
        }
        public override Team Team
        {
            get
            {
                return Team.Enemy;
            }
        }
        public override void Damage(int amount)
        {
            // Keeps the old health so the code can detect a threshold being crossed, not just
            // being below it.
            int health1 = health;
            health = health - amount;
            // Each threshold fires only on the hit that crosses it. For example, health 450 with
            // amount 100 goes to 350 and resets the cooldown. A single hit of 300 from 450 goes to
            // 150, crosses both 400 and 200, and sets the cooldown to 0.0 twice.
            if (health < 400 && health1 >= 400) cooldown.Set(0.0);
            if (health < 200 && health1 >= 200) cooldown.Set(0.0);
            wasHit = true;
        }
        public override void OnDeath(IContext context)
        {
            // Emits the level-complete effect, so killing this unit finishes the level.
            context.Yield(Effect.CompleteLevel);
        }
        public override UnitUIInfo UIInfo
        {
            get
            {
                return new UnitUIInfo("Dummy", null, null, texture, 1.0, global::Common.Pi, FSharpList<CommandButtonInfo<ActionInfo, Texture2D, Microsoft.Xna.Framework.Color, string, Texture2D, string, Common.DomainTypes.VecI, string>>.Empty);
            }
        }
    }
}
