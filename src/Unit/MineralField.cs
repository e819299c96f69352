/*
 * Keeps a mineral count that Mine lowers and that decides when the field dies. Beside it, capacity
 * holds the starting count, which UIInfo shows as the full mark of the gauge. The field's tags and
 * sprite tint depend on world and selection state read at call time.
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
    /// A neutral mineral deposit; workers lock it, mine it and carry the minerals away. Gone when empty.
    [Serializable]
    public class MineralField : DomainTypes.IUnit
    {
        internal DomainTypes.IWorld world;
        internal Vec position;
        internal int minerals;
        internal int capacity;
        internal Texture2D texture;

        public MineralField(DomainTypes.IWorld world, Vec pos, int minerals)
        {
            this.world = world;
            position = pos;
            this.minerals = minerals;
            capacity = minerals;
            texture = world.ResourceManager.Texture("Mineral");
        }

        /// Takes up to amount minerals out of the field; returns what was taken.
        public int Mine(int amount)
        {
            // Clamps to what is left: a field holding 30 that is asked for 50 gives 30, drops to
            // 0, and so reads as Dead.
            int taken = Math.Min(amount, minerals);
            minerals -= taken;
            return taken;
        }

        public override Vec Pos { get => position; set => position = value; }

        public override double Radius => 16.0;

        public override bool Dead => minerals <= 0;

        /// <summary>
        /// Always tagged Resource; InUse is added while the world reports the field as locked.
        /// </summary>
        public override FSharpSet<DomainTypes.Tag> Tags =>
            new FSharpSet<DomainTypes.Tag>(world.IsLocked(this)
                ? ListModule.OfArray(new[] { DomainTypes.Tag.Resource, DomainTypes.Tag.InUse })
                : FSharpList<DomainTypes.Tag>.Cons(DomainTypes.Tag.Resource, FSharpList<DomainTypes.Tag>.Empty));

        public override DomainTypes.Team Team => DomainTypes.Team.Neutral;

        /// <summary>
        /// Update returns a function that does nothing, so the count changes only through Mine.
        /// </summary>
        public override FSharpFunc<FUnit, FUnit> Update(DomainTypes.IContext ctx) => FuncConvert.FromFunc<FUnit, FUnit>(_ => null);

        public override void Command(DomainTypes.IContext ctx, DomainTypes.Command command) { }

        public override void Render(Telnobex.Presentation.Renderer renderer, Telnobex.Common.DomainTypes.Settings settings, DomainTypes.Selection selection)
        {
            // Draws a 32-unit square sprite with no rotation, plus one cyan cell on the minimap at
            // the field's mapped position.
            renderer.sprites.Add(new Telnobex.Presentation.DomainTypes.Sprite(Telnobex.Presentation.DomainTypes.SpriteTarget.NewWorld((position, Telnobex.Geometry.Vec.xy(Radius * 2.0))), 0.0, Unit.color(selection, this), 0.5f, Telnobex.Presentation.DomainTypes.SpriteImage.NewTexture(texture)));
            renderer.DrawMinimap(Telnobex.Environment.WorldMap.Detail.worldToMap(position), new Telnobex.Common.DomainTypes.VecI(1, 1), 0.75f, Microsoft.Xna.Framework.Color.Cyan);
        }

        /// <summary>
        /// Fields take no damage; only mining empties them.
        /// </summary>
        public override void Damage(int amount) { }

        public override void OnDeath(DomainTypes.IContext ctx) { }

        /// <summary>
        /// The gauge shows minerals left against capacity, for example 30 of 1500.
        /// </summary>
        public override DomainTypes.UnitUIInfo UIInfo =>
            new DomainTypes.UnitUIInfo("Minerals", FSharpOption<Gauge<int, int>>.Some(new Gauge<int, int>(minerals, capacity)), null, texture, 1.0, 0.0, FSharpList<ButtonInfo>.Empty);
    }
}
