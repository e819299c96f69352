/*
 * Checks the behaviour modules one pure step at a time: flying and ground movement, the build
 * queue, cooldowns and the state-machine workflow. Each test passes a value through a module's
 * update and keeps what it returns, so every step sees the state the previous one produced. The
 * movement tests run on fixed 1/60-second frames in an empty 50 by 50 world and need no graphics
 * device.
 */
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Telnobex.Behavior;
using Xunit;
using static Telnobex.DomainTypes;
using static Telnobex.Geometry.DomainTypes;
using B = Telnobex.Behavior.DomainTypes;
using Task = Telnobex.DomainTypes.BuildQueueTask;
using Q = Telnobex.Behavior.BuildQueueTask;
using S = Telnobex.Behavior.StateMachine;
using M = Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Telnobex.Behavior.StateMachine.Detail.Step<Microsoft.FSharp.Core.Unit, BehaviorTests.Ctx, string>>;

public class BehaviorTests
{
    /// <summary>
    /// A minimal unit to move: radius 10, friendly, no tags, an Update that returns null and empty
    /// command, damage and render members, so only the movement code under test acts on it.
    /// </summary>
    class Body : IUnit
    {
        public override Vec Pos { get; set; }
        public override double Radius => 10;
        public override bool Dead => false;
        public override FSharpSet<Tag> Tags => SetModule.Empty<Tag>();
        public override FSharpFunc<Unit, Unit> Update(IContext c) => null;
        public override void Render(Telnobex.Presentation.Renderer r, Telnobex.Common.DomainTypes.Settings s, Selection x) { }
        public override void Command(IContext c, Command x) { }
        public override Team Team => Team.Friendly;
        public override void Damage(int d) { }
        public override void OnDeath(IContext c) { }
        public override UnitUIInfo UIInfo => null;
    }

    /// <summary>
    /// An empty 50 by 50 map in a World given null for its first argument; the ground test adds a
    /// unit to it through the concrete World type.
    /// </summary>
    static IWorld NewWorld() => new Telnobex.World(null, Telnobex.Environment.WorldMap.emptyFromSize(new Telnobex.Common.DomainTypes.VecI(50, 50), new Telnobex.Common.Random(), false));

    static readonly Telnobex.Common.DomainTypes.UpdateInfo Frame = new(1 / 60.0, new Telnobex.Common.Random());

    [Fact]
    public void FlyingBodyAcceleratesToTargetArrivesAndStaysInMap()
    {
        var world = NewWorld();
        var body = FlyingBody.goTo(vec(600, 200), FlyingBody.create(new Body(), vec(200, 200), 0));
        int frames = 0;
        // Steps until the destination reports Stop, capped at 600 frames (ten seconds) so a body
        // that never arrives fails the range check below instead of looping.
        for (; !body.Dest.IsStop && frames < 600; frames++)
        {
            body = FlyingBody.update(Frame, world, body);
            Assert.InRange(body.Speed, 0, body.MaxSpeed);
        }
        // 400 units of travel must take between 4 and 8 seconds of frames and end within
        // targetDelta of the target.
        Assert.InRange(frames, 4 * 60, 8 * 60);
        Assert.InRange(Telnobex.Geometry.Vec.distance(body.Pos, vec(600, 200)), 0, FlyingBody.targetDelta);
        // A second flyer starts at x = 20 and is sent to x = -300; after two seconds of frames its
        // x must be exactly 0.
        var flyer = FlyingBody.goTo(vec(-300, 200), new B.FlyingBody(new Body(), vec(20, 200), B.Detail.Dest.Stop, System.Math.PI, null, 100, 100, 300, 0, 8, 15, Vec.Zero, true));
        for (int i = 0; i < 120; i++) flyer = FlyingBody.update(Frame, world, flyer);
        Assert.Equal(0, flyer.Pos.x);
    }

    [Fact]
    public void GroundBodyWalksAtItsSpeedAndArrives()
    {
        var world = NewWorld();
        var body = GroundBody.goTo(vec(310, 110), GroundBody.create(new Body(), vec(110, 110), 0));
        body = GroundBody.update(Frame, world, false, body);
        // One frame moves the walker 80/60 along x toward its target, which pins its speed at 80
        // units per second.
        Assert.Equal(vec(110 + 80 / 60.0, 110), body.Pos);
        for (int i = 0; i < 200 && body.Dest != null; i++) body = GroundBody.update(Frame, world, false, body);
        Assert.Null(body.Dest);
        Assert.InRange(body.Pos.x, 310 - GroundBody.targetDelta, 310);
        // a unit standing on another is pushed away from it
        ((Telnobex.World)world).Add(new Body { Pos = vec(115, 110) });
        // A body at x = 110 with a neighbour at 115 must end the frame between 109 and 109.9, away
        // from the neighbour, when the third argument is true.
        Assert.InRange(GroundBody.update(Frame, world, true, GroundBody.create(new Body { Pos = vec(110, 110) }, vec(110, 110), 0)).Pos.x, 109, 109.9);
    }

    [Fact]
    public void BuildQueueBuildsHeadInItsTimeAndCancelRefundsIt()
    {
        var q = BuildQueue.append(Task.Tank, BuildQueue.append(Task.Worker, new B.BuildQueue(0, FSharpList<Task>.Empty, 5)));
        // Worker then Tank go into an empty queue; 2.5 of time completes nothing and is kept as
        // progress.
        var r = BuildQueue.update(2.5, q);
        Assert.Null(r.Item1);
        Assert.Equal(2.5, r.Item2.ProgressValue);
        // 0.5 more finishes the Worker, returns it in Item1, leaves Tank at the head and resets
        // progress to 0.
        r = BuildQueue.update(0.5, r.Item2);
        Assert.Equal(Task.Worker, r.Item1.Value);
        Assert.Equal(new[] { Task.Tank }, r.Item2.TaskList);
        Assert.Equal(0, r.Item2.ProgressValue);
        // Cancelling after 1 unit of time on the Tank returns its full cost of 100 and an empty
        // queue; cancelling again returns no task, and updating an empty queue builds nothing.
        var c = BuildQueue.cancel(BuildQueue.update(1, r.Item2).Item2);
        Assert.Equal(100, Q.cost(c.Item2.Value));
        Assert.Empty(c.Item1.TaskList);
        Assert.Null(BuildQueue.cancel(c.Item1).Item2);
        Assert.Null(BuildQueue.update(10, c.Item1).Item1);
        Assert.Equal(new[] { 50, 50, 100, 75 }, new[] { Task.Marine, Task.Worker, Task.Tank, Task.Wraith }.Select(Q.cost));
    }

    [Fact]
    public void CooldownFiresWhenReadyThenWaitsItsDuration()
    {
        int fired = 0;
        var make = FuncConvert.FromFunc<Unit, int>(_ => ++fired);
        // make counts its own calls, so fired shows whether a trigger ran it; a fresh 2-second
        // cooldown fires at once and returns make's result, 1.
        var c = CooldownCoreModule.trigger(make, CooldownCoreModule.create(2));
        Assert.Equal(1, c.Item2.Value);
        // 1.5 of the 2 seconds is not enough: trigger returns no value and does not call make.
        Assert.Null(CooldownCoreModule.trigger(make, CooldownCoreModule.update(1.5, c.Item1)).Item2);
        // One more second brings the total to 2.5, past the duration, so make runs and returns 2.
        Assert.Equal(2, CooldownCoreModule.trigger(make, CooldownCoreModule.update(1, CooldownCoreModule.update(1.5, c.Item1))).Item2.Value);
        var spawner = new Cooldown(5);
        spawner.Set(1);
        // After Set(1) the new spawner does not fire, so fired stays at 2.
        Assert.Null(spawner.Trigger(make));
        Assert.Equal(2, fired);
    }

    /// <summary>
    /// Each step advances time by Dt, 0.4; Go is what the waitUntil in the script checks.
    /// </summary>
    public class Ctx : S.IWithDt
    {
        public double Dt => 0.4;
        public bool Go;
    }

    [Fact]
    public void StateMachineScriptStepsThroughItsStates()
    {
        var w = S.Workflow;
        // Say yields one event, Then runs two scripts in order, and After runs a wait and then a
        // script.
        M Say(string e) => w.Yield<string, Unit, Ctx>(e);
        M Then(M a, M b) => S.Detail.combine(a, b);
        M After<T>(FSharpFunc<Unit, S.Detail.Step<Unit, Ctx, string>> wait, M next) => w.Bind(wait, FuncConvert.FromFunc<Unit, M>(_ => next));
        var script = Then(Say("start"), After<Unit>(S.waitFor<Unit, Ctx, string>(1.0),
            Then(Say("waited"), After<Unit>(S.waitUntil<Ctx, Unit, string>(FuncConvert.FromFunc<Ctx, bool>(c => c.Go)), Say("done")))));
        var ctx = new Ctx();
        // Invoking the script gives the first machine; Step runs one step, keeps the next machine
        // and joins the events that step yielded.
        var machine = script.Invoke(null);
        string Step()
        {
            var r = S.step<Ctx, Unit, string>().Invoke(ctx).Invoke(machine);
            machine = r.Item1;
            return string.Join(",", r.Item2);
        }
        // The first step yields start, the second only waits and the third yields waited; then the
        // machine waits on Go and yields nothing, and tryValue stays null while it is unfinished.
        Assert.Equal(new[] { "start", "", "waited", "", "" }, Enumerable.Range(0, 5).Select(_ => Step()));
        Assert.Null(S.tryValue(machine));
        // Setting Go lets the next step yield done, after which tryValue holds a value.
        ctx.Go = true;
        Assert.Equal("done", Step());
        Assert.NotNull(S.tryValue(machine));
    }
}
