/*
 * Creates friendly units from build queue tasks and draws rally lines and build progress for their
 * producer. spawn picks the unit type from the task tag and places it at a random point 60 away
 * from center. If a matching rally point exists, RallyMoveHandler commands the unit to move there,
 * and pullOutOfWall then moves it off any wall it overlaps. The render helpers add a two-point
 * path or a progress bar to the renderer.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Telnobex.Presentation;
using Telnobex.Environment;
namespace Telnobex.Unit
{
    using Color = Microsoft.Xna.Framework.Color;
    using static Telnobex.Geometry.DomainTypes;

    public static class Detail
    {
        public static void pullOutOfWall(Telnobex.Common.DomainTypes.IRandom random, DomainTypes.WorldMap map, Vec center, DomainTypes.IUnit unit)
        {
            // Allows at most five random re-placements; if the fifth still collides, the check
            // below puts the unit on center itself.
            var i = 5;

            while (i > 0 && WorldMap.collidesWith(unit.Pos, unit.Radius, map))
            {
                // Rotating the vector (1, 0) by a random angle and scaling by 60 gives a point on
                // a circle of radius 60 around center.
                unit.Pos = Geometry.Vec.rotate(random.Float() * global::Common.Pi * 2, vec(1, 0)) * 60 + center;
                i = i - 1;
            }
            if (i == 0 && WorldMap.collidesWith(unit.Pos, unit.Radius, map))
            {
                unit.Pos = center;
            }
        }

        public static DomainTypes.IUnit spawn(DomainTypes.IWorld world, DomainTypes.IContext ctx, Vec center, FSharpOption<Vec> rallyPoint, FSharpOption<Vec> workerRallyPoint, DomainTypes.BuildQueueTask task)
        {
            var pos = Geometry.Vec.rotate(ctx.Random.Float() * global::Common.Pi * 2, vec(1, 0)) * 60 + center;
            DomainTypes.IUnit unit;
            switch (task.Tag)
            {
                case DomainTypes.BuildQueueTask.Tags.Worker:
                    unit = new Worker(world, pos); break;
                case DomainTypes.BuildQueueTask.Tags.Tank:
                    unit = new Tank.Shell(world, pos, DomainTypes.Team.Friendly); break;
                case DomainTypes.BuildQueueTask.Tags.Wraith:
                    unit = new Wraith.Shell(world, pos, DomainTypes.Team.Friendly); break;
                case DomainTypes.BuildQueueTask.Tags.Marine:
                // Any tag not matched above produces a Marine.
                default:
                    unit = new Marine.Shell(world, pos, DomainTypes.Team.Friendly); break;
            }
            var handler = new RallyMoveHandler(ctx, unit);
            // Units tagged Miner use the worker rally point; all others use the general one.
            var target = unit.Tags.Contains(DomainTypes.Tag.Miner) ? workerRallyPoint : rallyPoint;
            // Iterate invokes the handler only for Some, so with None the unit gets no move
            // command.
            OptionModule.Iterate(handler, target);
            pullOutOfWall(ctx.Random, world.Map, center, unit);
            return unit;
        }

        public static void renderRallyPoint(Renderer renderer, Color color, Vec thisPos, Vec pos)
        {
            renderer.paths.Add(new Presentation.DomainTypes.Path(color, ListModule.OfArray(new Vec[]
                        {
                                    thisPos,
                                    pos
                        }), 0.5f));
        }

        public static void renderBuildIndicator(Renderer renderer, Behavior.DomainTypes.BuildQueue queue, Vec pos)
        {
            if (!queue.Tasks.IsEmpty)
            {
                // The fill fraction is progress over the head task's time, e.g. 30 of 60 gives
                // 0.5. The IsEmpty guard keeps Head from failing on an empty queue.
                Telnobex.Presentation.SolidBar.render(renderer, new Presentation.DomainTypes.SolidBar(queue.Progress / Behavior.BuildQueueTask.time(queue.Tasks.Head), pos - vec(0, 75), 100));
            }
        }

        /// <summary>
        /// An F# function object, so OptionModule.Iterate can call it with the rally position.
        /// </summary>
        [Serializable]
        internal sealed class RallyMoveHandler : FSharpFunc<Vec, Microsoft.FSharp.Core.Unit>
        {
            public DomainTypes.IContext ctx;
            public DomainTypes.IUnit unit;

            internal RallyMoveHandler(DomainTypes.IContext ctx, DomainTypes.IUnit unit)
            {
                this.ctx = ctx;
                this.unit = unit;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(Vec pos)
            {
                unit.Command(ctx, DomainTypes.Command.NewPerform(DomainTypes.Action.NewMove(pos)));
                // C# code returns null as the F# unit value.
                return null;
            }
        }
    }
}
