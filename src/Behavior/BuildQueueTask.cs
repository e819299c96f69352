/*
 * Maps each build-queue task case to a build time, a display name and a cost by matching its case
 * flags; any case none of the four flags match gets the marine values.
 */
using Microsoft.FSharp.Core;
using static Telnobex.DomainTypes;

namespace Telnobex.Behavior {
  public static class BuildQueueTask {
    /// <summary>
    /// Workers take 3.0; every other case takes 5.0.
    /// </summary>
    public static double time(Telnobex.DomainTypes.BuildQueueTask task) => task switch {
      { IsMarine: true } => 5.0,
      { IsWorker: true } => 3.0,
      { IsTank: true } => 5.0,
      { IsWraith: true } => 5.0,
      _ => 5.0
    };

    public static string name(Telnobex.DomainTypes.BuildQueueTask task) => task switch {
      { IsMarine: true } => "Minion",
      { IsWorker: true } => "Worker",
      { IsTank: true } => "Tank",
      { IsWraith: true } => "Wraith",
      _ => "Minion"
    };

    public static int cost(Telnobex.DomainTypes.BuildQueueTask task) => task switch {
      { IsMarine: true } => 50,
      { IsWorker: true } => 50,
      { IsTank: true } => 100,
      { IsWraith: true } => 75,
      _ => 50
    };
  }
}
