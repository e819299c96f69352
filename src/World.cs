/*
 * Holds one level's state (map, unit list, human player, unit locks and particles) and advances
 * and draws it frame by frame. Update applies the player's input and orders, has every unit decide
 * and then act, removes the dead, records friendly vision on the map, and returns the frame's
 * WorldEffect list. Render draws what the camera sees of the map, the units, particles, fog and
 * minimap. The units' quadtree is cached in unitsTree and dropped by Add and at several steps of
 * Update, so Find, FindInRect and findVision rebuild it on their next use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Adapters;
using static Telnobex.DomainTypes;
using Vec = Telnobex.Geometry.DomainTypes.Vec;
using VecI = Telnobex.Common.DomainTypes.VecI;
using IRandom = Telnobex.Common.DomainTypes.IRandom;
using Settings = Telnobex.Common.DomainTypes.Settings;
using IResourceManager = Telnobex.Presentation.DomainTypes.IResourceManager;
using Event = Telnobex.UI.DomainTypes.Event;
using Renderer = Telnobex.Presentation.Renderer;
using PD = Telnobex.Presentation.DomainTypes;
using MapModule = Telnobex.Environment.WorldMap;

namespace Telnobex
{
    /// How a frame of the world can end the level.
    public enum WorldEffect
    {
        Victory,
        Defeat
    }

    /// The running level: its map, its units, the human player and the locks between units.
    public partial class World : IWorld
    {
        internal readonly IResourceManager resourceManager;
        internal readonly WorldMap map;
        internal FSharpList<IUnit> units = FSharpList<IUnit>.Empty;
        /// <summary>
        /// Keys are compared by reference, not by IUnit equality. IsLocked checks only whether a
        /// unit is a key, so the value stored with it is not consulted there.
        /// </summary>
        internal readonly Dictionary<IUnit, IUnit> locked = new Dictionary<IUnit, IUnit>(HashIdentity.Reference<IUnit>());
        internal readonly HumanPlayer humanPlayer;
        internal readonly Presentation.ParticleSystem particles = new Presentation.ParticleSystem { particles = FSharpList<PD.Particle.Any>.Empty };
        /// the units' quadtree; rebuilt when asked after the units changed
        internal Telnobex.Geometry.DomainTypes.QuadTree<IUnit> unitsTree;

        public World(IResourceManager resourceManager, WorldMap map)
        {
            this.resourceManager = resourceManager;
            this.map = map;
            humanPlayer = new HumanPlayer(map);
            Settings = Settings.Default;
        }

        public Settings Settings { get; set; }

        public HumanPlayer HumanPlayer => humanPlayer;

        public FSharpList<IUnit> Units => units;

        public void Add(IUnit unit)
        {
            units = FSharpList<IUnit>.Cons(unit, units);
            // The new unit must show up in queries, so the cached tree is dropped and UnitsTree
            // rebuilds it on next use.
            unitsTree = null;
        }

        /// <summary>
        /// Builds the tree on first use after it was dropped and reuses it until the next drop.
        /// makeUnitsQuadTree takes a list of unit lists, here just one.
        /// </summary>
        internal Telnobex.Geometry.DomainTypes.QuadTree<IUnit> UnitsTree =>
            unitsTree ?? (unitsTree = Functions.makeUnitsQuadTree(FSharpList<FSharpList<IUnit>>.Cons(units, FSharpList<FSharpList<IUnit>>.Empty)));

        /// <summary>
        /// The quadtree's circle search is filtered again by WorldClosures.UnitInProximity with the
        /// same pos and radius.
        /// </summary>
        public IEnumerable<IUnit> Find(Vec pos, double radius) =>
            SeqModule.Filter(new WorldClosures.UnitInProximity(pos, radius), Telnobex.Geometry.QuadTree.findInCircle(pos, radius, UnitsTree));

        /// <summary>
        /// The rectangle's corners are Item1 and Item2; dead units still in the list are skipped.
        /// </summary>
        public IEnumerable<IUnit> FindInRect(Tuple<Vec, Vec> rect) =>
            Telnobex.Geometry.QuadTree.find(rect.Item1, rect.Item2, UnitsTree).Where(unit => !unit.Dead);

        public IResourceManager ResourceManager => resourceManager;

        public WorldMap Map => map;

        public bool IsLocked(IUnit unit) => locked.ContainsKey(unit);

        public FSharpList<IUnit> SelectedUnits => humanPlayer.self.selection.units;

        /// the friendly eyes near pos: (position, radius)
        public IEnumerable<Tuple<Vec, double>> findVision(Vec pos) =>
            SeqModule.Map(new WorldClosures.UnitPositionRadius(),
                SeqModule.Filter(new WorldClosures.UnitTeamCheck(new WorldClosures.TeamEqualityCheck(Team.Friendly)), Find(pos, 600.0)));

        /// One frame: the player's input and orders, the units' thinking then acting, the dead removed,
        /// the shroud lifted around friendly units, and the units' effects applied.
        public FSharpList<WorldEffect> Update(double dt, IRandom random, VecI resolution, FSharpList<Event> events)
        {
            // One context serves the whole frame: it is shared by orders, unit updates and
            // ApplyContext, and its particles are collected at the end.
            var ctx = new Telnobex.Unit.Context(dt, random, Settings.Logging);
            // Units may have moved since the tree was built, so the first query of this frame
            // rebuilds it from current positions.
            unitsTree = null;
            humanPlayer.Update(this, Settings, dt, resolution, events);
            foreach (var order in humanPlayer.Orders(this, resolution, events))
                order.Item1.Command(ctx, order.Item2);
            // ToList runs every unit's Update before any action is invoked, so all units decide on
            // the same state. Invoking each action inside a lazy Select would let earlier actions
            // change what later units see.
            var actions = units.Select(unit => unit.Update(ctx)).ToList();
            foreach (var action in actions)
                action.Invoke(null);
            units = removeDead(ctx, units);
            // The dead were just removed, so the tree is dropped again before vision and effects
            // query it.
            unitsTree = null;
            // Only friendly units lift the shroud, each over its own radius.
            foreach (var unit in units.Where(unit => unit.Team.Equals(Team.Friendly)))
                MapModule.recordVision(unit.Pos, unit.Radius, map);
            // ToList enumerates the lazy sequence here, so the effects are applied before the tree
            // is dropped once more.
            var effects = SeqModule.ToList(ApplyContext(ctx));
            unitsTree = null;
            // Particles created this frame are put ahead of the existing ones, then all are
            // advanced by dt.
            particles.particles = ListModule.Append(SeqModule.ToList(ctx.particles), particles.particles);
            particles.Update(new Telnobex.Common.DomainTypes.UpdateInfo(dt, random));
            return effects;
        }

        /// The map's models and doodads, the units, particles, fog and shroud, and the minimap.
        public void Render(Renderer renderer, VecI resolution)
        {
            var camera = humanPlayer.self.camera;
            renderer.Begin(camera);
            // Item1 is the world point under screen (0,0) and Item2 the one under the screen point
            // resolution; pos and size below come from these.
            var corners = Presentation.Camera.screenToWorldRect(new VecI(0, 0), resolution, resolution, camera);
            Vec pos = corners.Item1, size = corners.Item2 - corners.Item1;
            var vision = new WorldClosures.VisionQuery { world = this };

            foreach (var model in Telnobex.Geometry.QuadTree.find(corners.Item1, corners.Item2, map.model))
                renderer.Draw(0.1f, model.Item1, model.Item2, model.Item3, Presentation.Color.floor);
            foreach (var doodad in Telnobex.Geometry.QuadTree.find(corners.Item1, corners.Item2, map.doodads))
                renderer.Draw(new PD.Sprite(PD.SpriteTarget.NewWorld(new ValueTuple<Vec, Vec>(doodad.Item1, new Vec(doodad.Item2, doodad.Item2))), doodad.Item3, Presentation.Color.wall, 0.2f, PD.SpriteImage.WhiteSquare));
            foreach (var edge in Telnobex.Geometry.QuadTree.find(corners.Item1, corners.Item2, map.edges))
                renderer.Draw(new PD.Path(Presentation.Color.wall, edge, 0.21f));
            // Debug grid: adding one tile to the mapped size in each direction covers tiles cut by
            // the screen edge. Each tile is green when tile.Item2 is true and red when false, at
            // 15% opacity.
            if (Settings.RenderGrid)
                foreach (var tile in Telnobex.Extensions.Array2D.cullByRecti(MapModule.Detail.worldToMap(pos), MapModule.Detail.worldToMap(size) + new VecI(1, 1), map.tiles))
                    renderer.Draw(new PD.Sprite(PD.SpriteTarget.NewWorld(new ValueTuple<Vec, Vec>(MapModule.Detail.mapToWorld(tile.Item1), new Vec(18.0, 18.0))), 0.0,
                        Presentation.Color.withOpacity(0.15, tile.Item2 ? Presentation.Color.Solarized.Green : Presentation.Color.Solarized.Red), 0.3f, PD.SpriteImage.WhiteSquare));

            // With fog of war on, only units for which isUnitVisible holds are drawn.
            foreach (var unit in units)
                if (!Settings.FogOfWar || Telnobex.Environment.World.isUnitVisible(unit, this))
                    unit.Render(renderer, Settings, humanPlayer.self.selection);
            particles.Render(renderer);

            if (Settings.FogOfWar)
            {
                MapModule.Detail.renderShadows(renderer, pos, size, vision, map);
                MapModule.Detail.renderShroud(renderer, pos, size, map);
                renderer.SetMinimap(map.tiles, map.shroud, MapModule.Detail.fogArray(vision, map));
            }
            else
            {
                // Without fog, the minimap gets a zeroed array the size of the shroud, used for
                // both shroud and fog.
                var clear = new double[map.shroud.GetLength(0), map.shroud.GetLength(1)];
                renderer.SetMinimap(map.tiles, clear, clear);
            }
            // The minimap itself is drawn with or without fog.
            MapModule.Detail.renderMinimap(renderer, pos, size, vision, map);
        }
    }
}
