using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.Xna.Framework.Input;
using Telnobex;
using Telnobex.Unit;
using Xunit;
using static Telnobex.DomainTypes;
using static Telnobex.Geometry.DomainTypes;
using Event = Telnobex.UI.DomainTypes.Event;
using VecI = Telnobex.Common.DomainTypes.VecI;
using Tag = Telnobex.DomainTypes.Tag;
using Selection = Telnobex.DomainTypes.Selection;
using Particle = Telnobex.Presentation.DomainTypes.Particle;

// Units in the running world: every step goes through World.Update, as the game calls it each frame.
[Collection("Game")]
public class UnitTests
{
    readonly GameFixture fixture;
    readonly Seeded random = new Seeded();
    public UnitTests(GameFixture fixture) => this.fixture = fixture;

    /// <summary>
    /// A fixed seed of 7, so spawns and rolls repeat from run to run.
    /// </summary>
    sealed class Seeded : Telnobex.Common.DomainTypes.IRandom
    {
        readonly System.Random r = new System.Random(7);
        public double Float() => r.NextDouble();
        public int Int(int a, int b) => r.Next(a, b);
    }

    /// <summary>
    /// One frame at 30 per second.
    /// </summary>
    const double Dt = 1 / 30.0;

    /// A 1000x1000 open map, the way line-of-fire makes its map.
    World NewWorld() => new World(fixture.Game.resourceManager, Telnobex.Environment.WorldMap.emptyFromSize(new VecI(50, 50), random, true));

    static T Add<T>(World world, T unit) where T : IUnit { world.Add(unit); return unit; }

    static FSharpList<Event> Key(Keys key) => ListModule.OfArray(new[] {
        Event.NewButtonDown(Telnobex.UI.DomainTypes.ButtonPress.NewKey(key), SetModule.Empty<Telnobex.UI.DomainTypes.ButtonModifier>(), new VecI(400, 300)) });

    /// Steps the world for up to `seconds` (the events go with the first frame) and stops at the first world effect or when `until` holds.
    FSharpList<WorldEffect> Run(World world, double seconds, FSharpList<Event> events = null, System.Func<bool> until = null)
    {
        // The loop adds Dt until it reaches seconds, so Run(world, Dt) is exactly one frame.
        for (var t = 0.0; t < seconds; t += Dt)
        {
            var effects = world.Update(Dt, random, new VecI(800, 600), events ?? FSharpList<Event>.Empty);
            // Events go with the first frame only.
            events = null;
            if (!effects.IsEmpty || until?.Invoke() == true) return effects;
        }
        return FSharpList<WorldEffect>.Empty;
    }

    static int Health(IUnit unit) => unit.UIInfo.Health.Value.Cur;

    /// <summary>
    /// Sets the selection directly, without the UI.
    /// </summary>
    static void Select(World world, IUnit unit, Tag tag) => world.HumanPlayer.Selection = new Selection(FSharpList<IUnit>.Cons(unit, FSharpList<IUnit>.Empty), tag);

    [Fact]
    public void TestCornerMarinesShootTheDummyDeadWithHomingShotsAndThatIsVictory()
    {
        var world = Internal.worldFactories["test-corner"].Invoke(fixture.Game.resourceManager).Invoke(random);
        Run(world, 1, until: () => world.Units.OfType<BoundProjectile>().Any());
        var dummy = world.Units.OfType<Dummy>().Single();
        var shot = world.Units.OfType<BoundProjectile>().First();
        // A shot already exists, yet the dummy is still at full health.
        Assert.Equal(600, dummy.health);
        // the shot flies to its target; the damage comes when it arrives
        Run(world, 2, until: () => shot.Dead);
        // Damage comes in steps of 10, so 560 to 590 means one to four hits by arrival.
        Assert.InRange(dummy.health, 560, 590);
        Assert.Equal(0, dummy.health % 10);
        var end = Run(world, 20);
        // Victory is the only effect of the last frame.
        Assert.Equal(new[] { WorldEffect.Victory }, end);
        Assert.DoesNotContain(dummy, world.Units);
    }

    [Fact]
    public void MarinesWalkIntoRangeOfAnEnemyInSightShootItDeadAndLeaveTheFarOneBe()
    {
        var world = NewWorld();
        var ours = new[] { Add(world, new Marine.Shell(world, vec(300, 300), Team.Friendly)), Add(world, new Marine.Shell(world, vec(300, 340), Team.Friendly)) };
        var near = Add(world, new Marine.Shell(world, vec(500, 320), Team.Enemy));
        var far = Add(world, new Marine.Shell(world, vec(900, 900), Team.Enemy));
        Run(world, 5, until: () => world.Units.OfType<BoundProjectile>().Any());
        // Every shot is within 170 of the near enemy: range 150 plus 20.
        Assert.All(world.Units.OfType<BoundProjectile>(), p => Assert.InRange(Telnobex.Geometry.Vec.distance(p.Pos, near.Pos), 0, 150 + 20));
        Run(world, 10, until: () => near.Dead);
        // The death particle appears one frame after Dead, when the unit is removed.
        Assert.DoesNotContain(world.particles.particles, p => p is Particle.Any.Death);
        Run(world, Dt);
        Assert.DoesNotContain(near, world.Units);
        Assert.Contains(world.particles.particles, p => p is Particle.Any.Death);
        // The far enemy stays at full health, 100.
        Assert.Equal(100, Health(far));
        Assert.All(ours, m => Assert.False(m.Dead));
        // Both marines live, but their total under 200 shows at least one was hit.
        Assert.True(ours.Sum(Health) < 200);
    }

    [Fact]
    public void SpawnerSendsWavesToTheBoardCentreItsDeathIsVictoryAndLosingAllIsDefeat()
    {
        var world = NewWorld();
        var ours = Add(world, new Marine.Shell(world, vec(100, 100), Team.Friendly));
        var spawner = Add(world, new Spawner(world, vec(900, 500)));
        // The first frame spawns a wave of 4.
        Run(world, Dt);
        var wave = world.Units.OfType<Marine.Shell>().Where(m => m.Team.Equals(Team.Enemy)).ToList();
        Assert.Equal(4, wave.Count);
        var centre = Telnobex.Environment.WorldMap.boardCenter(world.Map);
        var before = wave.Select(m => Telnobex.Geometry.Vec.distance(m.Pos, centre)).ToList();
        Run(world, 3);
        // Each wave marine must close over 100 on the board centre in 3 seconds.
        Assert.All(wave.Select((m, i) => Telnobex.Geometry.Vec.distance(m.Pos, centre) < before[i] - 100), Assert.True);
        // the next wave only when its cooldown is over, or at once when its health falls under 400 (8 then, and one more for the hit)
        Assert.Empty(Run(world, 1));
        Assert.Equal(4, world.Units.Count(u => u.Team.Equals(Team.Enemy) && u is Marine.Shell));
        Assert.Empty(world.Apply(Effect.NewDamage(spawner, 250)));
        Run(world, Dt);
        Assert.Equal(4 + 8 + 1, world.Units.Count(u => u.Team.Equals(Team.Enemy) && u is Marine.Shell));

        // A further 400 kills the spawner, and the next frame reports Victory.
        Assert.Empty(world.Apply(Effect.NewDamage(spawner, 400)));
        Assert.Equal(new[] { WorldEffect.Victory }, Run(world, Dt));
        // With the only friendly marine dead, the next frame reports Defeat.
        Assert.Empty(world.Apply(Effect.NewDamage(ours, 100)));
        Assert.Equal(new[] { WorldEffect.Defeat }, Run(world, Dt));
    }

    [Fact]
    public void WorkerMinesLockedThenCarriesTheMineralsToTheMothership()
    {
        var world = NewWorld();
        var mothership = Add(world, new Mothership(world, vec(500, 650)));
        var field = Add(world, new MineralField(world, vec(500, 400), 1000));
        var worker = Add(world, new Worker(world, vec(450, 450)));
        // Moving onto a field starts mining it.
        worker.Command(new Context(0, random, false), Command.NewPerform(Action.NewMove(field.Pos)));
        var minerals = world.HumanPlayer.Minerals;
        // While locked, both the field and the worker carry InUse.
        Run(world, 5, until: () => field.Tags.Contains(Tag.InUse));
        Assert.True(worker.Tags.Contains(Tag.InUse));
        Run(world, 10, until: () => field.minerals < 1000);
        // One trip mines 10. The lock ends, but the minerals are credited only on delivery.
        Assert.Equal(990, field.minerals);
        Assert.False(field.Tags.Contains(Tag.InUse));
        Assert.Equal(minerals, world.HumanPlayer.Minerals);
        Run(world, 10, until: () => world.HumanPlayer.Minerals != minerals);
        Assert.Equal(minerals + 10, world.HumanPlayer.Minerals);
        // Delivery happens within 150 of the mothership.
        Assert.InRange(Telnobex.Geometry.Vec.distance(worker.Pos, mothership.Pos), 0, 150);
        // and back to the field for more
        Run(world, 15, until: () => field.minerals < 990);
        Assert.Equal(980, field.minerals);
    }

    [Fact]
    public void MothershipBuildsWithQWERForMineralsAndEscCancelsWithRefund()
    {
        var world = NewWorld();
        var mothership = Add(world, new Mothership(world, vec(500, 500)));
        ((IUnit)mothership).Command(new Context(0, random, false), Command.NewPerform(Action.NewRallyPoint(vec(500, 800))));
        Select(world, mothership, Tag.Storage);
        world.HumanPlayer.Minerals = 300;
        // Q costs 50, W 50, E 100 and R 75. The second Q at 25 is refused and changes nothing.
        foreach (var (key, left) in new[] { (Keys.Q, 250), (Keys.W, 200), (Keys.E, 100), (Keys.R, 25), (Keys.Q, 25) })
        {
            Run(world, Dt, Key(key));
            Assert.Equal(left, world.HumanPlayer.Minerals);
        }
        // The queue keeps key order and lacks the refused Q.
        Assert.Equal(new[] { BuildQueueTask.Marine, BuildQueueTask.Worker, BuildQueueTask.Tank, BuildQueueTask.Wraith }, mothership.core.buildingQueue.TaskList);
        // Escape cancels the first task, the marine, and refunds 50, so 25 becomes 75.
        Run(world, Dt, Key(Keys.Escape));
        Assert.Equal(75, world.HumanPlayer.Minerals);
        Assert.Equal(new[] { BuildQueueTask.Worker, BuildQueueTask.Tank, BuildQueueTask.Wraith }, mothership.core.buildingQueue.TaskList);

        // After 3.1 s the worker is out but not the tank. After 10.1 s more, everything is built.
        Run(world, 3.1);
        Assert.Single(world.Units.OfType<Worker>());
        Assert.Empty(world.Units.OfType<Tank.Shell>());
        Run(world, 10.1);
        Assert.Empty(mothership.core.buildingQueue.TaskList);
        var tank = world.Units.OfType<Tank.Shell>().Single();
        Assert.Single(world.Units.OfType<Wraith.Shell>());
        Assert.Equal(Team.Friendly, tank.Team);
        Run(world, 5);
        // The new tank goes to the rally point at (500, 800).
        Assert.InRange(Telnobex.Geometry.Vec.distance(tank.Pos, vec(500, 800)), 0, 60);
        Assert.Equal(75, world.HumanPlayer.Minerals);
    }

    [Fact]
    public void TankSiegesWithQToShootGroundUnitsFarOffAndUnsiegesWithW()
    {
        var world = NewWorld();
        var tank = Add(world, new Tank.Shell(world, vec(300, 500), Team.Friendly));
        var marine = Add(world, new Marine.Shell(world, vec(700, 500), Team.Enemy));
        var wraith = Add(world, new Wraith.Shell(world, vec(640, 560), Team.Enemy));
        Run(world, 2);
        // Unsieged, the tank does not shoot the marine 400 away.
        Assert.Empty(world.Units.OfType<BoundProjectile>());
        Select(world, tank, Tag.Offensive);
        Run(world, Dt, Key(Keys.Q));
        // Q starts Sieging, and 1 s later the tank is Sieged.
        Assert.True(tank.core.Mode.IsSieging);
        Run(world, 1);
        Assert.True(tank.core.Mode.IsSieged);
        // sieged: orders other than W are ignored, it stays put, and shoots the nearest ground enemy, not the flyer, every 2 s
        ((IUnit)tank).Command(new Context(0, random, false), Command.NewPerform(Action.NewMove(vec(100, 100))));
        Run(world, 1.5, until: () => Health(marine) < 100);
        Assert.True(tank.core.Mode.IsSieged);
        Assert.Equal(vec(300, 500), tank.Pos);
        // One siege shot deals 50.
        Assert.Equal(50, Health(marine));
        Run(world, 1.5);
        // No second shot within the next 1.5 s.
        Assert.Equal(50, Health(marine));
        Run(world, 1, until: () => marine.Dead);
        Assert.True(marine.Dead);
        Assert.Equal(100, Health(wraith));
        Run(world, Dt, Key(Keys.W));
        Assert.True(tank.core.Mode.IsUnsieging);
        // Unsieging finishes within 1.1 s, and then moves work again.
        Run(world, 1.1);
        Assert.True(tank.core.Mode.IsUnsieged);
        ((IUnit)tank).Command(new Context(0, random, false), Command.NewPerform(Action.NewMove(vec(300, 200))));
        Run(world, 1);
        Assert.True(tank.Pos.y < 490);
    }

    [Fact]
    public void WorldLocksPairsExclusivelyAndProducesOnlyWhatIsPaidForAndFits()
    {
        var world = NewWorld();
        var mothership = Add(world, new Mothership(world, vec(500, 500)));
        var a = Add(world, new Worker(world, vec(100, 100)));
        var b = Add(world, new MineralField(world, vec(200, 100), 10));
        var c = Add(world, new Worker(world, vec(300, 100)));
        Assert.Empty(world.Apply(Effect.NewTryLock(a, b)));
        // b is already locked with a, so c's request is refused.
        Assert.Empty(world.Apply(Effect.NewTryLock(c, b)));
        Assert.True(world.IsLocked(a) && world.IsLocked(b));
        Assert.False(world.IsLocked(c));
        // Unlocking b frees a as well.
        Assert.Empty(world.Apply(Effect.NewUnlock(b)));
        Assert.False(world.IsLocked(a) || world.IsLocked(b));

        world.HumanPlayer.Minerals = 1000;
        // Tanks cost 100. Five fit the queue; the sixth is refused though 500 remain, and costs
        // nothing.
        for (var i = 0; i < 6; i++) Assert.Empty(world.Apply(Effect.NewProduce(mothership, BuildQueueTask.Tank)));
        Assert.Equal(5, mothership.core.buildingQueue.TaskList.Length);
        Assert.Equal(500, world.HumanPlayer.Minerals);
        Assert.Empty(world.Apply(Effect.NewCancelProduction(mothership)));
        world.HumanPlayer.Minerals = 40;
        // 40 cannot pay for a marine, so nothing is charged or queued.
        Assert.Empty(world.Apply(Effect.NewProduce(mothership, BuildQueueTask.Marine)));
        Assert.Equal(40, world.HumanPlayer.Minerals);
        Assert.Equal(4, mothership.core.buildingQueue.TaskList.Length);
    }
}
