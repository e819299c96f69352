/*
 * Stores the 800 by 600 base resolution that UI layout coordinates assume.
 */
using static Telnobex.Common.DomainTypes;

namespace StartupCode.UI
{
    static class Element
    {
        internal static readonly VecI BaseResolution = new VecI(800, 600);
        internal static int init;
    }
}
