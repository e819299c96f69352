/*
 * Subclasses of FSharpFunc let C# code hand predicates and mappers to F# list and geometry
 * functions. Team checks are built in two layers: a team-equality function is wrapped by a unit
 * test that reads the unit's Team and passes it on. IsDeadUnit and DeathProcessor are used
 * together with GroupBy: units are split by their Dead flag, and the dead group is fired and
 * dropped. Each closure keeps its captured values in public fields, so a field must be set before
 * Invoke runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Telnobex;
using static Telnobex.DomainTypes;

namespace Adapters
{
    internal static class WorldClosures
    {
        /// <summary>
        /// Compares teams with F#'s generic structural equality comparer, so union values match by
        /// structure rather than by reference.
        /// </summary>
        internal sealed class TeamEqualityTest : FSharpFunc<Team, bool>
        {
            public Team Expected;

            internal TeamEqualityTest(Team expected)
            {
                Expected = expected;
            }

            public override bool Invoke(Team team)
            {
                return Expected.Equals(team, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>
        /// Adapts a team predicate to units by passing in unit.Team; ApplyContext wraps
        /// TeamEqualityTest in this to look for any friendly unit.
        /// </summary>
        internal sealed class UnitTeamTest : FSharpFunc<IUnit, bool>
        {
            public FSharpFunc<Team, bool> TeamTest;

            internal UnitTeamTest(FSharpFunc<Team, bool> teamTest)
            {
                TeamTest = teamTest;
            }

            public override bool Invoke(IUnit unit)
            {
                return TeamTest.Invoke(unit.Team);
            }
        }

        /// <summary>
        /// Has no constructor that sets world, so world must be assigned before Invoke is called or
        /// the call to findVision fails on null.
        /// </summary>
        internal sealed class VisionQuery : FSharpFunc<Telnobex.Geometry.DomainTypes.Vec, IEnumerable<Tuple<Telnobex.Geometry.DomainTypes.Vec, double>>>
        {
            public World world;

            public override IEnumerable<Tuple<Telnobex.Geometry.DomainTypes.Vec, double>> Invoke(Telnobex.Geometry.DomainTypes.Vec pos)
            {
                return world.findVision(pos);
            }
        }

        internal sealed class UnitInProximity : FSharpFunc<IUnit, bool>
        {
            public Telnobex.Geometry.DomainTypes.Vec pos;
            public double radius;

            internal UnitInProximity(Telnobex.Geometry.DomainTypes.Vec pos, double radius)
            {
                this.pos = pos;
                this.radius = radius;
            }

            /// <summary>
            /// Dead units never match, however close they are.
            /// </summary>
            public override bool Invoke(IUnit unit)
            {
                if (unit.Dead)
                {
                    return false;
                }
                // The radius is widened by the unit's own radius, so the unit's edge counts as
                // well as its centre; with radius 5 and unit radius 2, the distance passed in is
                // 7.
                return Telnobex.Geometry.Vec.inProximity(pos, radius + unit.Radius, unit.Pos);
            }
        }

        /// <summary>
        /// Serves as the bounds function in makeUnitsQuadTree, storing each unit under the bounding
        /// rectangle of its circle.
        /// </summary>
        internal sealed class UnitBoundsMapper : FSharpFunc<IUnit, RectangleF>
        {
            internal UnitBoundsMapper()
            {
            }

            public override RectangleF Invoke(IUnit unit)
            {
                return Telnobex.Geometry.Circle.boundingRectangleF(unit.Pos, unit.Radius);
            }
        }

        internal sealed class UnitPositionRadius : FSharpFunc<IUnit, Tuple<Telnobex.Geometry.DomainTypes.Vec, double>>
        {
            internal UnitPositionRadius()
            {
            }

            public override Tuple<Telnobex.Geometry.DomainTypes.Vec, double> Invoke(IUnit unit)
            {
                return new Tuple<Telnobex.Geometry.DomainTypes.Vec, double>(unit.Pos, unit.Radius);
            }
        }

        /// <summary>
        /// Behaves the same as TeamEqualityTest.
        /// </summary>
        internal sealed class TeamEqualityCheck : FSharpFunc<Team, bool>
        {
            public Team Expected;

            internal TeamEqualityCheck(Team expected)
            {
                Expected = expected;
            }

            public override bool Invoke(Team team)
            {
                return Expected.Equals(team, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>
        /// Behaves the same as UnitTeamTest.
        /// </summary>
        internal sealed class UnitTeamCheck : FSharpFunc<IUnit, bool>
        {
            public FSharpFunc<Team, bool> TeamTest;

            internal UnitTeamCheck(FSharpFunc<Team, bool> teamTest)
            {
                TeamTest = teamTest;
            }

            public override bool Invoke(IUnit unit)
            {
                return TeamTest.Invoke(unit.Team);
            }
        }

        /// <summary>
        /// Works on one (isDead, units) group from a GroupBy on Dead; its output is fed to Collect.
        /// </summary>
        internal sealed class DeathProcessor : FSharpFunc<Tuple<bool, FSharpList<IUnit>>, FSharpList<IUnit>>
        {
            public IContext ctx;

            internal DeathProcessor(IContext ctx)
            {
                this.ctx = ctx;
            }

            public override FSharpList<IUnit> Invoke(Tuple<bool, FSharpList<IUnit>> group)
            {
                // For the dead group, each unit gets OnDeath with the stored context, and the
                // group becomes empty so Collect leaves it out of the result.
                if (group.Item1)
                {
                    foreach (var unit in group.Item2)
                    {
                        unit.OnDeath(ctx);
                    }
                    return FSharpList<IUnit>.Empty;
                }
                // The live group is passed through unchanged.
                return group.Item2;
            }
        }

        /// <summary>
        /// Serves both as the Exists predicate and as the GroupBy key in removeDead.
        /// </summary>
        internal sealed class IsDeadUnit : FSharpFunc<IUnit, bool>
        {
            internal IsDeadUnit()
            {
            }

            public override bool Invoke(IUnit unit)
            {
                return unit.Dead;
            }
        }
    }
}
