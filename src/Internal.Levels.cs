namespace Telnobex
{
    public static partial class Internal
    {
        /// an enemy tank dug in where it stands (sieged at once): the guns of an enemy formation
        public static DomainTypes.IUnit siegedEnemyTank(World world, Telnobex.Unit.Context ctx, Geometry.DomainTypes.Vec pos)
        {
            DomainTypes.IUnit tank = new Telnobex.Unit.Tank.Shell(world, pos, DomainTypes.Team.Enemy);
            // Perform rather than Queue, so Ability1 replaces any order the new tank already has.
            tank.Command(ctx, DomainTypes.Command.NewPerform(DomainTypes.Action.Ability1));
            return tank;
        }
    }
}
