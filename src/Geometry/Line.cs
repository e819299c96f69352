/*
 * Decides whether two lines are equal using the approximate equality operator. A vertical line
 * matches only another vertical line whose stored x position is approximately equal. A vertical
 * line and a non-vertical line are never equal. Two non-vertical lines must match in both stored
 * values.
 */
namespace Telnobex.Geometry
{
    public static class Line
    {
        public static bool equal(DomainTypes.Line first, DomainTypes.Line second)
        {
            DomainTypes.Line.Vertical firstVertical = first as DomainTypes.Line.Vertical;
            if (firstVertical != null)
            {
                if (second is DomainTypes.Line.NonVertical)
                {
                    return false;
                }
                DomainTypes.Line.Vertical secondVertical = (DomainTypes.Line.Vertical)second;
                return Operators.op_EqualsTwiddle(firstVertical.item, secondVertical.item);
            }

            DomainTypes.Line.NonVertical firstLine = (DomainTypes.Line.NonVertical)first;
            if (second is DomainTypes.Line.Vertical)
            {
                return false;
            }
            DomainTypes.Line.NonVertical secondLine = (DomainTypes.Line.NonVertical)second;
            // Compares item1 with item1 and item2 with item2. Segment.toLine builds non-vertical
            // lines with the slope first and the intercept second.
            return Operators.op_EqualsTwiddle(firstLine.item1, secondLine.item1)
                && Operators.op_EqualsTwiddle(firstLine.item2, secondLine.item2);
        }
    }
}
