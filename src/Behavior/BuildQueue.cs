/*
 * Pure operations on a DomainTypes.BuildQueue made of accumulated progress, a task list and a
 * maximum. Every function returns a new queue and carries MaxValue through unchanged. Only the
 * head task earns progress. update moves it forward by dt and pops it once it reaches the task's
 * build time, append adds at the tail, and cancel removes the head.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Task = Telnobex.DomainTypes.BuildQueueTask;

namespace Telnobex.Behavior {
  public static class BuildQueue {
    // Advances the head task; returns the finished task (if any) and the new queue.
    public static Tuple<FSharpOption<Task>, DomainTypes.BuildQueue> update(double dt, DomainTypes.BuildQueue queue) {
      // An empty queue still comes back as a new value with progress reset to 0, so no leftover
      // progress carries over to the next task appended.
      if (queue.TaskList.IsEmpty)
        return Tuple.Create<FSharpOption<Task>, DomainTypes.BuildQueue>(null, new DomainTypes.BuildQueue(0.0, queue.TaskList, queue.MaxValue));
      double progress = queue.ProgressValue + dt;
      var head = queue.TaskList.Head;
      // Example: progress 1.5, dt 0.6 and a head needing 2.0 gives 2.1, which is at least 2.0. The
      // head is returned as finished and progress restarts at 0, discarding the extra 0.1.
      return progress >= BuildQueueTask.time(head)
        ? Tuple.Create(FSharpOption<Task>.Some(head), new DomainTypes.BuildQueue(0.0, queue.TaskList.Tail, queue.MaxValue))
        : Tuple.Create<FSharpOption<Task>, DomainTypes.BuildQueue>(null, new DomainTypes.BuildQueue(progress, queue.TaskList, queue.MaxValue));
    }

    /// <summary>
    /// Appending copies the list, and progress is kept, so the head task goes on building without
    /// interruption.
    /// </summary>
    public static DomainTypes.BuildQueue append(Task task, DomainTypes.BuildQueue queue) =>
      new DomainTypes.BuildQueue(queue.ProgressValue, ListModule.Append(queue.TaskList, FSharpList<Task>.Cons(task, FSharpList<Task>.Empty)), queue.MaxValue);

    // Cancels the task in production (the head); returns the new queue and the removed task.
    public static Tuple<DomainTypes.BuildQueue, FSharpOption<Task>> cancel(DomainTypes.BuildQueue queue) =>
      queue.TaskList.IsEmpty
        ? Tuple.Create<DomainTypes.BuildQueue, FSharpOption<Task>>(queue, null)
        : Tuple.Create(new DomainTypes.BuildQueue(0.0, queue.TaskList.Tail, queue.MaxValue), FSharpOption<Task>.Some(queue.TaskList.Head));
  }
}
