/*
 * Holds one shared state-machine Builder, created once when this class is initialised, for the
 * state-machine code to use.
 */
using Microsoft.FSharp.Core;
using static Telnobex.DomainTypes;
using static Telnobex.Geometry.DomainTypes;
using static Telnobex.Presentation.DomainTypes;
using Telnobex.Behavior;

namespace StartupCode.Behavior {
  static class StateMachine {
    static internal readonly Telnobex.Behavior.StateMachine.Detail.Builder Builder = new Telnobex.Behavior.StateMachine.Detail.Builder();
    static internal int init = 0;
  }
}
