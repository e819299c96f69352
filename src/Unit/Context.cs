/*
 * Holds what one step needs: a time step, a random source and a logging flag, all fixed at
 * construction. It also has two lists that the Yield overloads append effects and particles to, in
 * call order.
 */
using Telnobex.Common;
using System;

namespace Telnobex.Unit
{
    [Serializable]
    public class Context : DomainTypes.IContext
    {
        internal Telnobex.Common.DomainTypes.IRandom random;
        internal bool loggingEnabled;
        internal double dt;
        /// <summary>
        /// Each instance starts with empty lists. The lists are internal, and nothing here reads or
        /// clears them.
        /// </summary>
        internal System.Collections.Generic.List<Telnobex.DomainTypes.Effect> effects = new System.Collections.Generic.List<Telnobex.DomainTypes.Effect>();
        internal System.Collections.Generic.List<Telnobex.Presentation.DomainTypes.Particle.Any> particles = new System.Collections.Generic.List<Telnobex.Presentation.DomainTypes.Particle.Any>();

        public Context(double dt, Telnobex.Common.DomainTypes.IRandom random, bool loggingEnabled)
        {
            this.dt = dt;
            this.random = random;
            this.loggingEnabled = loggingEnabled;
        }

        public bool LoggingEnabled => loggingEnabled;
        public Telnobex.Common.DomainTypes.IRandom Random => random;
        public double Dt => dt;
        public void Yield(Telnobex.DomainTypes.Effect effect) => effects.Add(effect);
        public void Yield(Telnobex.Presentation.DomainTypes.Particle.Any particle) => particles.Add(particle);
    }
}
