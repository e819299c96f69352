using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.Xna.Framework.Graphics;
using static Telnobex.Presentation.DomainTypes;
using Vec = Telnobex.Geometry.DomainTypes.Vec;
using VecI = Telnobex.Common.DomainTypes.VecI;
using XnaColor = Microsoft.Xna.Framework.Color;

namespace Telnobex.Presentation
{
  /// <summary>Companion module of the particle records: creation, ageing and drawing.</summary>
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class Particle
  {
    /// <summary>A unit's death: an explosion, its breaking shield in the unit colour, and some debris.</summary>
    public static IEnumerable<DomainTypes.Particle.Any> death(IResourceManager rm, Telnobex.Common.DomainTypes.IRandom random, Vec pos, double radius, XnaColor color)
    {
      var explosion = rm.SpriteSheet("Explosion");
      // The number of explosion rows in the sheet. For example, a texture 256 high with 64-pixel
      // frames gives 4 rows. It is kept at least 1 so a short texture still has one row to pick.
      var rows = Math.Max(1, explosion.Texture.Height / explosion.FrameSize.y);
      // Size is twice the radius because it is a full width. The random row becomes the death's
      // Flavor, and render plays that row. Lifespan and Remaining both start at 1.0 of frame time.
      yield return DomainTypes.Particle.Any.NewDeath(new DomainTypes.Particle.Death(pos, radius * 2.0, color, 1.0, 1.0, random.Int(0, rows), explosion, rm.Texture("Shield")));
      for (var i = 0; i < 8; i++)
      {
        // If random.Float() is in [0, 1), each debris piece lives between 0.5 and 1.0.
        var life = 0.5 + 0.5 * random.Float();
        // Speed is between one and two radii in a random direction.
        var velocity = Geometry.Vec.rotate(random.Float() * 2.0 * Math.PI, Geometry.DomainTypes.vec(radius * (1.0 + random.Float()), 0.0));
        // Layer 0.49 puts debris under the shield (0.57) and the explosion (0.58). Lifespan equals
        // Remaining, so the piece starts at full size 4.0.
        yield return DomainTypes.Particle.Any.NewSimple(new DomainTypes.Particle.Simple(pos, color, 0.49f, velocity, SpriteImage.WhiteSquare, 4.0, life, life, random.Float() * Math.PI, 5.0));
      }
    }

    /// <summary>Moves, turns and ages a particle by the frame time.</summary>
    public static DomainTypes.Particle.Any update(Telnobex.Common.DomainTypes.UpdateInfo ctx, DomainTypes.Particle.Any particle)
    {
      var dt = ctx.DeltaTime;
      // Velocity and angular velocity stay constant. Only position, rotation and Remaining
      // advance.
      if (particle is DomainTypes.Particle.Any.Simple simple)
      {
        var p = simple.Item;
        return DomainTypes.Particle.Any.NewSimple(new DomainTypes.Particle.Simple(p.Pos + p.Velocity * dt, p.Color, p.Layer, p.Velocity, p.Image, p.Size, p.Lifespan, p.Remaining - dt, p.Rotation + p.AngularVelocity * dt, p.AngularVelocity));
      }
      // Every case other than Simple is cast to Death, so a new particle case would throw
      // InvalidCastException here, in isAlive and in render.
      var d = ((DomainTypes.Particle.Any.Death)particle).Item;
      return DomainTypes.Particle.Any.NewDeath(new DomainTypes.Particle.Death(d.Pos, d.Size, d.Color, d.Lifespan, d.Remaining - dt, d.Flavor, d.Explosion, d.Shield));
    }

    /// <summary>True while the particle has time left.</summary>
    public static bool isAlive(DomainTypes.Particle.Any particle) =>
      (particle is DomainTypes.Particle.Any.Simple simple ? simple.Item.Remaining : ((DomainTypes.Particle.Any.Death)particle).Item.Remaining) > 0.0;

    /// <summary>A simple particle shrinks as it ages; a death plays the explosion row chosen by its flavour and fades the shield.</summary>
    public static void render(Renderer renderer, DomainTypes.Particle.Any particle)
    {
      if (particle is DomainTypes.Particle.Any.Simple simple)
      {
        var p = simple.Item;
        // The size shrinks linearly to zero. For example, Size 4, Lifespan 1 and Remaining 0.25
        // give 1.0. Max keeps a negative Remaining from giving a negative size.
        var size = p.Size * Math.Max(0.0, p.Remaining / p.Lifespan);
        renderer.sprites.Add(new Sprite(SpriteTarget.NewWorld((p.Pos, Geometry.DomainTypes.vec(size, size))), p.Rotation, p.Color, p.Layer, p.Image));
        return;
      }
      var d = ((DomainTypes.Particle.Any.Death)particle).Item;
      var progress = Math.Clamp(1.0 - d.Remaining / d.Lifespan, 0.0, 1.0);
      var columns = Math.Max(1, d.Explosion.Texture.Width / d.Explosion.FrameSize.x);
      // The column follows progress. With 8 columns, progress 0.5 gives column 4, and progress 1.0
      // would give 8, which is capped to 7.
      var frame = new VecI(Math.Min(columns - 1, (int)(progress * columns)), d.Flavor);
      var target = SpriteTarget.NewWorld((d.Pos, Geometry.DomainTypes.vec(d.Size, d.Size)));
      // The shield fades out as the explosion advances and sits just below it (0.57 under 0.58).
      renderer.sprites.Add(new Sprite(target, 0.0, Color.withOpacity(1.0 - progress, d.Color), 0.57f, SpriteImage.NewTexture(d.Shield)));
      renderer.sprites.Add(new Sprite(target, 0.0, XnaColor.White, 0.58f, SpriteImage.NewFrame(d.Explosion, frame)));
    }
  }

  [CompilationMapping(SourceConstructFlags.Module)]
  public static class SpinningActor
  {
    /// <summary>Turns the actor by its speed while it is busy (not idle).</summary>
    public static DomainTypes.SpinningActor update(double dt, bool idle, DomainTypes.SpinningActor actor) =>
      idle ? actor : new DomainTypes.SpinningActor(actor.Speed, actor.Rotation + actor.Speed * dt, actor.Texture);
  }

  [CompilationMapping(SourceConstructFlags.Module)]
  public static class SolidBar
  {
    /// <summary>A bar centred on Pos: background over the full width, foreground over Width * Ratio from the left.</summary>
    public static void render(Renderer renderer, DomainTypes.SolidBar bar)
    {
      var left = bar.Pos.xComponent - bar.Width * 0.5;
      // The ratio is clamped, so values outside 0..1 give an empty or full bar.
      var filled = bar.Width * Math.Clamp(bar.Ratio, 0.0, 1.0);
      renderer.sprites.Add(new Sprite(SpriteTarget.NewWorld((bar.Pos, Geometry.DomainTypes.vec(bar.Width, 4.0))), 0.0, Color.barBackground, 0.57f, SpriteImage.WhiteSquare));
      // The foreground is centred at left + filled/2 so it grows from the left edge. For example,
      // Width 40 and Ratio 0.25 give filled 10, centred at left + 5. The height is fixed at 4.
      renderer.sprites.Add(new Sprite(SpriteTarget.NewWorld((Geometry.DomainTypes.vec(left + filled * 0.5, bar.Pos.yComponent), Geometry.DomainTypes.vec(filled, 4.0))), 0.0, Color.barForeground, 0.58f, SpriteImage.WhiteSquare));
    }
  }

  [CompilationMapping(SourceConstructFlags.Module)]
  public static class Detail
  {
    /// <summary>Screen centre and size of a sprite target: world targets go through the camera, screen targets are already in pixels.</summary>
    public static Tuple<Vec, Vec> posAndSize(DomainTypes.Camera camera, VecI resolution, SpriteTarget target)
    {
      if (target.IsWorld)
      {
        var (pos, size) = target.World;
        // The camera offset maps to the screen centre. For example, at 800×600 with offset
        // (100,0), scale 2 and pos (110,0), the result is (420,300).
        return new Tuple<Vec, Vec>((pos - camera.Offset) * camera.Scale + Geometry.DomainTypes.ToVec(resolution) * 0.5, size * camera.Scale);
      }
      var (screenPos, screenSize) = target.Screen;
      return new Tuple<Vec, Vec>(Geometry.DomainTypes.ToVec(screenPos), Geometry.DomainTypes.ToVec(screenSize));
    }

    /// <summary>Length (rounded) and angle of a segment.</summary>
    public static Tuple<int, double> segmentToComponents(Vec from, Vec to) =>
      new Tuple<int, double>((int)Math.Round(Geometry.Vec.length(to - from)), Geometry.Vec.atan(to - from));
  }
}
