/*
 * Keeps a list of live particles: each Update advances every particle and drops those that are no
 * longer alive, and Render draws the survivors in list order.
 */
using System;
using System.Linq;
using static Telnobex.Common.DomainTypes;
using Microsoft.FSharp.Collections;

namespace Telnobex.Presentation
{
  [Serializable]
  public class ParticleSystem
  {
    internal FSharpList<DomainTypes.Particle.Any> particles;

    public void Update(UpdateInfo ctx)
    {
      // The whole list is rebuilt each update, so a particle removed here is gone before the next
      // Render.
      particles =
          SeqModule.ToList(
            particles
              .Select(p => Particle.update(ctx, p))
              .Where(p => Particle.isAlive(p)));
    }

    public void Render(Renderer renderer)
    {
      var list = particles;

      while (!list.IsEmpty)
      {
        var head = list.Head;

        Particle.render(renderer, head);

        list = list.Tail;
      }
    }
  }
}
