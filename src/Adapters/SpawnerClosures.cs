/*
 * Function objects for the spawner unit live here. Two of them return their unit argument
 * unchanged. SpawnShellsAction creates enemy shells around the spawner, orders each one to
 * attack-move to the board center, and yields a spawn effect for it through the context.
 * SpawnerCooldownTick uses the context's Dt to advance the spawner's cooldown and rotation, and it
 * clears the hit flag.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using Command = Telnobex.DomainTypes.Command;
using Effect = Telnobex.DomainTypes.Effect;
using Geometry = Telnobex.Geometry.DomainTypes;
using IContext = Telnobex.DomainTypes.IContext;
using IUnit = Telnobex.DomainTypes.IUnit;
using Team = Telnobex.DomainTypes.Team;


namespace Adapters
{
  static class SpawnerClosures
  {
    [Serializable]
    internal sealed class UnitIdentity : FSharpFunc<Unit, Unit>
    {
      [DebuggerNonUserCode]
      internal UnitIdentity() { }
      /// <summary>
      /// Returns its argument as is.
      /// </summary>
      public override Unit Invoke(Unit x) { return x; }
    }

    [Serializable]
    internal sealed class SpawnShellsAction : FSharpFunc<Unit, Unit>
    {
      public Telnobex.Unit.Spawner @this;
      public IContext ctx;
      [DebuggerNonUserCode]
      internal SpawnShellsAction(Telnobex.Unit.Spawner @this, IContext ctx) { this.@this = @this; this.ctx = ctx; }
      public override Unit Invoke(Unit unitVar0)
      {
        FSharpList<IUnit> list;
        // A spawner with more than 400 health creates 4 shells, 50 units away along the axes; at
        // 400 or below it creates 8 shells, adding the four diagonals at (±50, ±50). For example,
        // a spawner at (100,100) with 500 health places shells at (50,100), (150,100), (100,150)
        // and (100,50).
        if (@this.health > 400)
          list = FSharpList<IUnit>.Cons(new Telnobex.Unit.Marine.Shell(@this.world, ((IUnit)@this).Pos + Geometry.vec(-50.0, 0.0), Team.Enemy), FSharpList<IUnit>.Cons(new Telnobex.Unit.Marine.Shell(@this.world, ((IUnit)@this).Pos + Geometry.vec(50.0, 0.0), Team.Enemy), FSharpList<IUnit>.Cons(new Telnobex.Unit.Marine.Shell(@this.world, ((IUnit)@this).Pos + Geometry.vec(0.0, 50.0), Team.Enemy), FSharpList<IUnit>.Cons(new Telnobex.Unit.Marine.Shell(@this.world, ((IUnit)@this).Pos + Geometry.vec(0.0, -50.0), Team.Enemy), FSharpList<IUnit>.Empty))));
        else
          list = FSharpList<IUnit>.Cons(new Telnobex.Unit.Marine.Shell(@this.world, ((IUnit)@this).Pos + Geometry.vec(-50.0, 0.0), Team.Enemy), FSharpList<IUnit>.Cons(new Telnobex.Unit.Marine.Shell(@this.world, ((IUnit)@this).Pos + Geometry.vec(50.0, 0.0), Team.Enemy), FSharpList<IUnit>.Cons(new Telnobex.Unit.Marine.Shell(@this.world, ((IUnit)@this).Pos + Geometry.vec(0.0, 50.0), Team.Enemy), FSharpList<IUnit>.Cons(new Telnobex.Unit.Marine.Shell(@this.world, ((IUnit)@this).Pos + Geometry.vec(0.0, -50.0), Team.Enemy), FSharpList<IUnit>.Cons(new Telnobex.Unit.Marine.Shell(@this.world, ((IUnit)@this).Pos + Geometry.vec(-50.0, -50.0), Team.Enemy), FSharpList<IUnit>.Cons(new Telnobex.Unit.Marine.Shell(@this.world, ((IUnit)@this).Pos + Geometry.vec(50.0, -50.0), Team.Enemy), FSharpList<IUnit>.Cons(new Telnobex.Unit.Marine.Shell(@this.world, ((IUnit)@this).Pos + Geometry.vec(-50.0, 50.0), Team.Enemy), FSharpList<IUnit>.Cons(new Telnobex.Unit.Marine.Shell(@this.world, ((IUnit)@this).Pos + Geometry.vec(50.0, 50.0), Team.Enemy), FSharpList<IUnit>.Empty))))))));
        // The loop stops when TailOrNull is null, which marks the empty end node, so every shell
        // in the list is handled once.
        FSharpList<IUnit> node = list;
        var newT = node.TailOrNull;
        while (newT is not null)
        {
          var newH = node.HeadOrDefault;
          // Each shell gets its attack-move command before its spawn effect is yielded; the target
          // is the board center of the spawner's world map.
          newH.Command(ctx, Command.NewPerform(Telnobex.DomainTypes.Action.NewAttackMove(Telnobex.Environment.WorldMap.boardCenter(@this.world.Map))));
          ctx.Yield(Effect.NewSpawn(newH));
          node = newT;
          newT = node.TailOrNull;
        }
        return null;
      }
    }

    [Serializable]
    internal sealed class UnitPassThrough : FSharpFunc<Unit, Unit>
    {
      [DebuggerNonUserCode]
      internal UnitPassThrough() { }
      /// <summary>
      /// Returns its argument as is, just like UnitIdentity.
      /// </summary>
      public override Unit Invoke(Unit x) { return x; }
    }

    [Serializable]
    internal sealed class SpawnerCooldownTick : FSharpFunc<Unit, Unit>
    {
      public Telnobex.Unit.Spawner @this;
      public IContext ctx;
      [DebuggerNonUserCode]
      internal SpawnerCooldownTick(Telnobex.Unit.Spawner @this, IContext ctx) { this.@this = @this; this.ctx = ctx; }
      public override Unit Invoke(Unit unitVar0)
      {
        var cooldown = @this.cooldown;
        var dt = ctx.Dt;
        // Advances the cooldown core by the frame's dt through CooldownCoreModule.update.
        cooldown.cooldown = Telnobex.Behavior.CooldownCoreModule.update(dt, cooldown.cooldown);
        // Rotation increases by 0.5 per unit of Dt; for example, Dt 0.016 adds 0.008.
        @this.rotation = @this.rotation + 0.5 * ctx.Dt;
        // This runs on every tick, so wasHit reads true only if something sets it again after this
        // update.
        @this.wasHit = false;
        return null;
      }
    }
  }
}
