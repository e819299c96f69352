/*
 * Applies the effects gathered in a context to the world: minerals, production, the unit list, the
 * lock table, mineral transfers and damage. It also builds a quadtree over units. Apply and
 * ApplyContext are iterator methods, so no effect takes place until the caller enumerates the
 * result. ApplyContext runs each effect through Apply in order, passing on any world effects Apply
 * yields, and then reports Defeat.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using EpPathFinding.cs;
using Adapters;
using static Telnobex.DomainTypes;
using static Telnobex.Geometry.DomainTypes;
using static Telnobex.World;
using static Telnobex.Functions;

namespace Telnobex
{
    public static partial class Functions
    {
        /// <summary>
        /// Flattens the list of unit lists into one array and indexes each unit by its bounding
        /// rectangle.
        /// </summary>
        public static QuadTree<IUnit> makeUnitsQuadTree(Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Collections.FSharpList<IUnit>> units) {
            return Telnobex.Geometry.QuadTree.init<IUnit>(new WorldClosures.UnitBoundsMapper(), ListModule.Concat<IUnit>(units).ToArray());
        }
    }
    
    public partial class World 
    {
        public IEnumerable<WorldEffect> ApplyContext(Unit.Context ctx) {
            foreach (var effect in ctx.effects)
            {
                foreach (var worldEffect in this.Apply(effect))
                {
                    yield return worldEffect;
                }
            }
            // Checked after all effects are applied, so units spawned in this context count as
            // friendly survivors.
            if (!Microsoft.FSharp.Collections.ListModule.Exists<IUnit>(new WorldClosures.UnitTeamTest(new WorldClosures.TeamEqualityTest(DomainTypes.Team.Friendly)), units))
            {
                yield return WorldEffect.Defeat;
            }
        }

        public IEnumerable<WorldEffect> Apply(DomainTypes.Effect effect) {
            if (effect.IsYieldMinerals)
            {
                var item = ((Effect.YieldMinerals) effect).item;
                humanPlayer.Minerals = humanPlayer.self.Minerals + item;
            }
            else if (effect.IsProduce)
            {
                var task = ((Effect.Produce) effect).item2;
                var producer = ((Effect.Produce) effect).item1;
                var cost = Behavior.BuildQueueTask.cost(task);
                // Production goes ahead only if the producer is available and the player can pay;
                // with cost 50 and 40 minerals, nothing changes. The cost is taken before Build
                // runs.
                if (producer.Available && cost <= humanPlayer.self.Minerals )
                {
                    humanPlayer.Minerals = humanPlayer.self.Minerals - cost;
                    producer.Build(task);
                }
            }
            else if (effect.IsCancelProduction)
            {
                var producer = ((Effect.CancelProduction) effect).item;
                // The value that Cancel returns is added back to the player's minerals.
                humanPlayer.Minerals = humanPlayer.self.Minerals + producer.Cancel();
            }
            else if (effect.IsSpawn)
            {
                var unit = ((Effect.Spawn) effect).item;
                units = FSharpList<IUnit>.Cons(unit, units);
            }
            else if (effect.IsTryLock)
            {
                var unit = ((Effect.TryLock) effect).item1;
                var other = ((Effect.TryLock) effect).item2;
                // The lock table holds each pair in both directions, and a lock is only made if
                // neither unit is already locked, so each unit has at most one partner.
                if (!(this.locked.ContainsKey(unit) || this.locked.ContainsKey(other)))
                {
                    locked.Add(unit, other);
                    locked.Add(other, unit); 
                }
            }
            else if (effect.IsUnlock)
            {
                var unit = ((Effect.Unlock) effect).item;
                if (locked.ContainsKey(unit))
                {
                    // The partner's entry is removed first, since locked[unit] must be read before
                    // the unit's own entry is gone.
                    locked.Remove(locked[unit]);
                    locked.Remove(unit);
                }
            }
            else if (effect.IsTransferMinerals)
            {
                var unit1 = ((Effect.TransferMinerals) effect).item2;
                var amount = ((Effect.TransferMinerals) effect).item1;
                var unit2 = ((Effect.TransferMinerals) effect).item3;
                // The casts require the second item to be a MineralField and the third a Worker.
                // The worker stores what Mine returns.
                var minerals = ((Unit.MineralField) unit1).Mine(amount);
                ((Unit.Worker) unit2).Store(minerals);
            }
            else if (effect.IsDamage)
            {
                var unit = ((Effect.Damage) effect).item1;
                var amount = ((Effect.Damage) effect).item2;
                unit.Damage(amount);
            }
            else 
            {
                {
                    // Every effect case not handled above yields Victory.
                    yield return WorldEffect.Victory;
                }
            }
        }
    }
}
