namespace Telnobex.Unit
{
    /// <summary>
    /// Test-corner's target. It is the Spawner under its earlier name (the Spawner's UI still calls itself "Dummy"),
    /// so it forwards to it.
    /// </summary>
    [System.Serializable]
    public class Dummy : Spawner
    {
        public Dummy(Telnobex.DomainTypes.IWorld world, Telnobex.Geometry.DomainTypes.Vec pos) : base(world, pos) { }
    }
}
