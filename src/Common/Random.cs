using static Telnobex.Common.DomainTypes;

namespace Telnobex.Common
{
    // IRandom over System.Random: Float in [0, 1), Int(a, b) in [a, b).
    public class Random : IRandom
    {
        readonly System.Random random = new System.Random();

        public double Float() => random.NextDouble();

        /// <summary>
        /// b is exclusive: Int(0, 6) yields 0 to 5, Int(a, a) yields a, and Next throws when a &gt;
        /// b.
        /// </summary>
        public int Int(int a, int b) => random.Next(a, b);
    }
}
