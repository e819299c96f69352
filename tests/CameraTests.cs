/*
 * Checks the camera's mapping between world and screen, its edge scrolling and zoom, and particle
 * ageing, all as pure functions on plain values.
 */
using System;
using Telnobex.Presentation;
using Xunit;
using static Telnobex.Geometry.DomainTypes;
using P = Telnobex.Presentation.DomainTypes;
using VecI = Telnobex.Common.DomainTypes.VecI;

public class CameraTests
{
    static readonly VecI Res = new(800, 600);

    [Fact]
    public void ScreenAndWorldPositionsRoundTripThroughTheCamera()
    {
        var cam = new P.Camera(vec(300, 200), 2, 2, 2);
        // With offset (300, 200) and a factor of 2 on an 800 by 600 screen, the offset sits at the
        // screen centre: x = (350 − 300) × 2 + 400 = 500 and y = (260 − 200) × 2 + 300 = 420;
        // screenToWorld inverts it.
        Assert.Equal(new VecI(500, 420), Camera.worldToScreen(vec(350, 260), Res, cam));
        Assert.Equal(vec(350, 260), Camera.screenToWorld(new VecI(500, 420), Res, cam));
        // The whole screen maps to x from (0 − 400) / 2 + 300 = 100 to (800 − 400) / 2 + 300 =
        // 500, and y from 50 to 350.
        Assert.Equal(Tuple.Create(vec(100, 50), vec(500, 350)), Camera.screenToWorldRect(new VecI(0, 0), Res, Res, cam));
        // sprites are placed by the same rule
        Assert.Equal(Tuple.Create(vec(500, 420), vec(20, 10)), Detail.posAndSize(cam, Res, P.SpriteTarget.NewWorld((vec(350, 260), vec(10, 5)))));
        // A world sprite's size is scaled by 2 as well; a screen sprite passes through unchanged.
        Assert.Equal(Tuple.Create(vec(7, 8), vec(3, 4)), Detail.posAndSize(cam, Res, P.SpriteTarget.NewScreen((new VecI(7, 8), new VecI(3, 4)))));
    }

    [Fact]
    public void CameraScrollsAtScreenEdgesWithinMapAndZoomsToTarget()
    {
        var cam = new P.Camera(vec(300, 200), 2, 2, 2);
        var bounds = Tuple.Create(vec(250, 0), vec(1000, 1000));
        Camera.UpdateInfo Info(int x, int scroll) => new(new Telnobex.Common.DomainTypes.Settings(50, 400, true, false, false), 0.1, new VecI(x, 300), scroll, Res, bounds);
        // With dt 0.1 a mouse at x = 400 scrolls nothing, one at x = 10 scrolls left by 20 and one
        // at x = 790 scrolls back right by 20.
        Assert.Equal(vec(300, 200), Camera.update(Info(400, 0), cam).Offset);
        cam = Camera.update(Info(10, 0), cam);
        Assert.Equal(vec(280, 200), cam.Offset);
        Assert.Equal(vec(280, 200), Camera.update(Info(790, 0), Camera.update(Info(10, 0), cam)).Offset);
        // Two more steps left from 280 would reach 240, but the offset is held at 250, the left
        // edge of bounds.
        Assert.Equal(vec(250, 200), Camera.update(Info(10, 0), Camera.update(Info(10, 0), cam)).Offset);
        cam = Camera.update(Info(400, 120), cam);
        // A scroll of 120, then ten plain frames, bring the scale to 2.2.
        for (int i = 0; i < 10; i++) cam = Camera.update(Info(400, 0), cam);
        Assert.Equal(2.2, cam.Scale, 6);
    }

    [Fact]
    public void ParticlesMoveAgeAndDieAfterTheirLifespan()
    {
        var frame = new Telnobex.Common.DomainTypes.UpdateInfo(0.5, new Telnobex.Common.Random());
        var spark = P.Particle.Any.NewSimple(new P.Particle.Simple(vec(0, 0), default, 0.5f, vec(10, 0), P.SpriteImage.WhiteSquare, 4, 1, 1, 0, 2));
        // With dt 0.5 the spark's velocity (10, 0) moves it to (5, 0); a second update ends its
        // life.
        spark = Particle.update(frame, spark);
        var s = ((P.Particle.Any.Simple)spark).Item;
        Assert.Equal((vec(5, 0), 0.5, 1.0), (s.Pos, s.Remaining, s.Rotation));
        Assert.True(Particle.isAlive(spark));
        Assert.False(Particle.isAlive(Particle.update(frame, spark)));
        // The death particle lives through one update and not two.
        var death = P.Particle.Any.NewDeath(new P.Particle.Death(vec(0, 0), 10, default, 1, 1, 0, null, null));
        Assert.True(Particle.isAlive(Particle.update(frame, death)));
        Assert.False(Particle.isAlive(Particle.update(frame, Particle.update(frame, death))));
    }
}
