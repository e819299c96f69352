using Microsoft.FSharp.Core;
using Telnobex.DomainTypes;
using Telnobex.Geometry.DomainTypes;
using Telnobex.Presentation.DomainTypes;
using Telnobex.Behavior;

namespace h.ac.Behavior {
  static class StateMachine {
    static internal readonly Telnobex.Behavior.StateMachine.Detail.Builder Builder = new Telnobex.Behavior.StateMachine.Detail.Builder();
    static internal int StateCount = 0;
  }
}
