/*
 * Helpers on a rectangle given as a pair of VecI values: the first is its position and the second
 * its size.
 */
namespace Telnobex.Common
{
    public static class RectangleI
    {
        public static global::System.Int32 area(global::Telnobex.Common.DomainTypes.VecI rect_0,
            global::Telnobex.Common.DomainTypes.VecI rect_1)
        {
            // Area uses only the size; for example, size (3, 4) gives 12 wherever the rectangle
            // sits.
            return rect_1.x * rect_1.y;
        }

        // (position, size), grown by one cell on every side.
        public static global::System.Tuple<global::Telnobex.Common.DomainTypes.VecI, global::Telnobex.Common.DomainTypes.VecI> enlarge(
            global::Telnobex.Common.DomainTypes.VecI rect_0, global::Telnobex.Common.DomainTypes.VecI rect_1)
        {
            var one = new global::Telnobex.Common.DomainTypes.VecI(1, 1);
            // Example: position (2, 2) and size (3, 4) become (1, 1) and (5, 6). Size grows by 2
            // on each axis, one cell for each side.
            return new global::System.Tuple<global::Telnobex.Common.DomainTypes.VecI, global::Telnobex.Common.DomainTypes.VecI>(
                rect_0 - one, rect_1 + one + one);
        }
    }
}
