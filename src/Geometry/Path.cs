/*
 * Function objects that turn a Vec into one of its coordinates, each usable wherever an
 * FSharpFunc<Vec, double> is expected; the selector and mapper of each axis return the same
 * component.
 */
using System;
using Microsoft.FSharp.Core;

using Operators = Microsoft.FSharp.Core.Operators;
using PrintfModule = Microsoft.FSharp.Core.PrintfModule;
namespace Telnobex.Geometry
{
  using static DomainTypes;
  using System;
  using System.Diagnostics;
  using Microsoft.FSharp.Core;

  [CompilationMapping(SourceConstructFlags.Module)]
  public static class Path
  {
    /// <summary>
    /// Calling Invoke returns the horizontal component unchanged, so a sequence of Vecs mapped
    /// through it gives their x values in the same order.
    /// </summary>
    [Serializable]
    internal sealed class VecXSelector : FSharpFunc<DomainTypes.Vec, double>
    {
      [DebuggerNonUserCode]
      internal VecXSelector()
      {
      }

      public override double Invoke(DomainTypes.Vec @this)
      {
        return @this.xComponent;
      }
    }

    /// <summary>
    /// Calling Invoke returns the vertical component unchanged, so a Vec at (3, 7) gives 7.
    /// </summary>
    [Serializable]
    internal sealed class VecYSelector : FSharpFunc<DomainTypes.Vec, double>
    {
      [DebuggerNonUserCode]
      internal VecYSelector()
      {
      }

      public override double Invoke(DomainTypes.Vec @this)
      {
        return @this.yComponent;
      }
    }

    /// <summary>
    /// Gives the same result as VecXSelector for any Vec, e.g. (3, 7) gives 3.
    /// </summary>
    [Serializable]
    internal sealed class VecXMapper : FSharpFunc<DomainTypes.Vec, double>
    {
      [DebuggerNonUserCode]
      internal VecXMapper()
      {
      }

      public override double Invoke(DomainTypes.Vec @this)
      {
        return @this.xComponent;
      }
    }

    /// <summary>
    /// Gives the same result as VecYSelector for any Vec.
    /// </summary>
    [Serializable]
    internal sealed class VecYMapper : FSharpFunc<DomainTypes.Vec, double>
    {
      [DebuggerNonUserCode]
      internal VecYMapper()
      {
      }

      public override double Invoke(DomainTypes.Vec @this)
      {
        return @this.yComponent;
      }
    }
  }
}
