namespace Telnobex.Unit
{
    /// <summary>
    /// Test-corner's target: the Spawner's body (whose UI still bears the name "Dummy") standing still, sending no waves.
    /// </summary>
    [System.Serializable]
    public class Dummy : Spawner
    {
        public Dummy(Telnobex.DomainTypes.IWorld world, Telnobex.Geometry.DomainTypes.Vec pos) : base(world, pos) { }

        /// <summary>
        /// Returns a no-op, so Spawner's own update never runs and no waves are sent.
        /// </summary>
        public override Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> Update(Telnobex.DomainTypes.IContext ctx) =>
            new Adapters.SpawnerClosures.UnitIdentity();
    }
}
