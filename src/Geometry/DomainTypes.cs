/*
 * Provides the geometry value types: a double-precision 2D vector with arithmetic and
 * lexicographic ordering, a two-case line type, and a record that wraps a rectangle quadtree.
 * ToVec converts integer vectors to Vec through vec. The scaling and division operators on Vec
 * build small function objects and pass them to Vec.map, which applies one function to both
 * components. Line.CompareTo and Line.Equals first compare the case tags, and only when the tags
 * match do they hand off to the module-level helpers CompareLines, CompareLinesWithComparer and
 * LinesEqual, which cast both arguments to the same case. QuadTree and QuadTreeContainer let
 * arbitrary values sit in a QuadTreeRect, keyed by their RectangleF bounds.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using QuadTrees;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using Unit = Microsoft.FSharp.Core.Unit;
namespace Telnobex.Geometry;
using Unit = Microsoft.FSharp.Core.Unit;
using QTreeRect = QuadTrees.QTreeRect;

[AutoOpen]
[CompilationMapping(SourceConstructFlags.Module)]
public static partial class DomainTypes
{
    /// <summary>
    /// Widens an integer vector to a Vec component by component; every int is exactly representable
    /// as a double, so no precision is lost, e.g. (3, -2) becomes [3; -2].
    /// </summary>
    public static DomainTypes.Vec ToVec(Telnobex.Common.DomainTypes.VecI @this)
    {
        int num = @this.x;
        int num2 = @this.y;
        double num3 = (double)num;
        double num4 = (double)num2;
        return DomainTypes.vec(num3, num4);
    }

    public static DomainTypes.Vec vec(double x, double y) => new DomainTypes.Vec(x, y);

    internal static int CompareLines(DomainTypes.Line @this, DomainTypes.Line obj, Unit unitVar)
    {
        DomainTypes.Line.NonVertical nonVertical;
        DomainTypes.Line.NonVertical nonVertical2;
        int i;
        IComparer genericComparer;
        double num;
        double other;
        int j;
        if (!(@this is DomainTypes.Line.NonVertical))
        {
            DomainTypes.Line.Vertical vertical = (DomainTypes.Line.Vertical)@this;
            DomainTypes.Line.Vertical vertical2 = (DomainTypes.Line.Vertical)obj;
            genericComparer = LanguagePrimitives.GenericComparer;
            num = vertical.item;
            other = vertical2.item;
            // The <, > and == tests settle every ordered pair; the generic comparer fallback runs
            // only when none of them holds, that is when at least one value is NaN.
            if (!(num < other))
            {
                if (!(num > other))
                {
                    if (num == other)
                    {
                        return 0;
                    }
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(genericComparer, num, other);
                }
                return 1;
            }
            return -1;
        }
        // NonVertical lines are ordered lexicographically: item1 first, then item2 as the
        // tie-breaker.
        nonVertical = (DomainTypes.Line.NonVertical)@this;
        nonVertical2 = (DomainTypes.Line.NonVertical)obj;
        genericComparer = LanguagePrimitives.GenericComparer;
        num = nonVertical.item1;
        other = nonVertical2.item1;
        if (num < other)
        {
            j = -1;
        }
        else if (num > other)
        {
            j = 1;
        }
        else if (num == other)
        {
            j = 0;
        }
        else
        {
            j = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(genericComparer, num, other);
        }
        i = j;
        // The nested tests i >= 0 and 0 >= i together mean i == 0, a tie on item1, which is the
        // only case that goes on to compare item2. For example, NonVertical(1, 5) against
        // NonVertical(1, 3) ties on 1 and then returns 1 because 5 > 3.
        if (i >= 0)
        {
            if (0 >= i)
            {
                genericComparer = LanguagePrimitives.GenericComparer;
                num = nonVertical.item2;
                other = nonVertical2.item2;
                if (!(num < other))
                {
                    if (!(num > other))
                    {
                        if (num == other)
                        {
                            return 0;
                        }
                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(genericComparer, num, other);
                    }
                    return 1;
                }
                return -1;
            }
            return i;
        }
        return i;
    }

    /// <summary>
    /// Same ordering as CompareLines, but the NaN fallback uses the caller's comparer instead of
    /// the generic one; it serves IStructuralComparable.CompareTo and has the same same-case
    /// precondition.
    /// </summary>
    internal static int CompareLinesWithComparer(IComparer comp, DomainTypes.Line @this, DomainTypes.Line objTemp, Unit unitVar)
    {
        DomainTypes.Line.NonVertical nonVertical;
        DomainTypes.Line.NonVertical nonVertical2;
        int i;
        double num;
        double y;
        int j;
        if (!(@this is DomainTypes.Line.NonVertical))
        {
            DomainTypes.Line.Vertical vertical = (DomainTypes.Line.Vertical)@this;
            DomainTypes.Line.Vertical vertical2 = (DomainTypes.Line.Vertical)objTemp;
            num = vertical.item;
            y = vertical2.item;
            if (num < y)
            {
                return -1;
            }
            if (num > y)
            {
                return 1;
            }
            if (num == y)
            {
                return 0;
            }
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, num, y);
        }
        nonVertical = (DomainTypes.Line.NonVertical)@this;
        nonVertical2 = (DomainTypes.Line.NonVertical)objTemp;
        num = nonVertical.item1;
        y = nonVertical2.item1;
        if (num < y)
        {
            j = -1;
        }
        else if (num > y)
        {
            j = 1;
        }
        else if (num == y)
        {
            j = 0;
        }
        else
        {
            j = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, num, y);
        }
        i = j;
        if (i >= 0)
        {
            if (0 >= i)
            {
                num = nonVertical.item2;
                y = nonVertical2.item2;
                if (num < y)
                {
                    return -1;
                }
                if (num > y)
                {
                    return 1;
                }
                if (num == y)
                {
                    return 0;
                }
                return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, num, y);
            }
            return i;
        }
        return i;
    }

    /// <summary>
    /// Structural equality used by Equals(Line). Case tags are compared first, so a Vertical never
    /// equals a NonVertical, and the casts below are only made once both sides are known to share a
    /// case.
    /// </summary>
    internal static bool LinesEqual(DomainTypes.Line @this, DomainTypes.Line obj, Unit unitVar)
    {
        int num = @this is DomainTypes.Line.Vertical ? 1 : 0;
        int num2 = obj is DomainTypes.Line.Vertical ? 1 : 0;
        if (num == num2)
        {
            DomainTypes.Line.NonVertical nonVertical;
            DomainTypes.Line.NonVertical nonVertical2;
            double num3;
            double num4;
            if (@this is DomainTypes.Line.NonVertical nonVertical3)
            {
                nonVertical = nonVertical3;
                nonVertical2 = (DomainTypes.Line.NonVertical)obj;
                num3 = nonVertical.item1;
                num4 = nonVertical2.item1;
                // A component matches when the values are == or when both are NaN (NaN is the only
                // double unequal to itself). So NonVertical(NaN, 2) equals NonVertical(NaN, 2)
                // here.
                if (num3 == num4 || (num3 != num3 && num4 != num4))
                {
                    num3 = nonVertical.item2;
                    num4 = nonVertical2.item2;
                    if (num3 == num4 || (num3 != num3 && num4 != num4))
                    {
                        return true;
                    }
                }
                return false;
            }
            DomainTypes.Line.Vertical vertical = (DomainTypes.Line.Vertical)@this;
            DomainTypes.Line.Vertical vertical2 = (DomainTypes.Line.Vertical)obj;
            num3 = vertical.item;
            num4 = vertical2.item;
            if (num3 == num4 || (num3 != num3 && num4 != num4))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Immutable 2D vector of doubles. Equality, hashing and ordering are custom-written rather
    /// than field-by-field defaults.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [CustomComparison]
    [CustomEquality]
    public struct Vec : IComparable, IComparable<Vec>
    {
        /// <summary>
        /// Backing storage for x; the public x and y properties only read these fields.
        /// </summary>
        internal double xComponent;

        internal double yComponent;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public double x => xComponent;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public double y => yComponent;

        public Vec(double x, double y)
        {
            xComponent = x;
            yComponent = y;
        }

        /// <summary>
        /// Builds a fresh origin vector on each access.
        /// </summary>
        public static Vec Zero => new Vec(0.0, 0.0);

        /// <summary>
        /// Any non-Vec argument, including null, gives false. For a boxed Vec, each component is
        /// compared with Operators.op_EqualsTwiddle, x first, and y is checked only if x matches.
        /// </summary>
        public override bool Equals(object other)
        {
            if (LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Vec>(other))
            {
                Vec vec = (Vec)other;
                if (Operators.op_EqualsTwiddle(vec.xComponent, xComponent))
                {
                    return Operators.op_EqualsTwiddle(vec.yComponent, yComponent);
                }

                return false;
            }
            
            return false;
        }

        /// <summary>
        /// Renders both components with double.ToString under the current culture inside brackets,
        /// so (1.5, 2) prints as [1.5; 2] with a dot decimal separator.
        /// </summary>
        public override string ToString() => 
            PrintfModule.PrintFormatToStringThen<string>(
                new PrintfFormat<string, Unit, string, 
                    string, Tuple<string, string>>("[%P(); %P()]", 
                         new object[]
                         {
                             xComponent.ToString(),
                             yComponent.ToString()
                         }, null));

        /// <summary>
        /// Hashes the tuple of both components after each goes through Common.round2 with 4. Anyone
        /// changing Equals must keep vectors that compare equal producing the same hash.
        /// </summary>
        public override int GetHashCode() => Tuple.Create(global::Common.round2(4, xComponent), global::Common.round2(4, yComponent)).GetHashCode();

        /// <summary>
        /// Applies fn to x and to y separately and returns a new vector; the scaling and division
        /// operators below are built on it.
        /// </summary>
        [CompilationArgumentCounts(new int[]
        {
            1,
            1
        })]
        public static Vec map(FSharpFunc<double, double> fn, Vec v) => new Vec(fn.Invoke(v.xComponent), fn.Invoke(v.yComponent));

        public static Vec operator + (Vec a, Vec b) => new Vec(a.xComponent + b.xComponent, a.yComponent + b.yComponent);

        public static Vec operator - (Vec a, Vec b) => new Vec(a.xComponent - b.xComponent, a.yComponent - b.yComponent);

        /// <summary>
        /// Scales each component by a; for example (1, 2) * 3 gives (3, 6). The operand-swapped
        /// overload gives the same result.
        /// </summary>
        public static Vec operator * (Vec v, double a) => map(new ScaleFunction(a), v);

        public static Vec operator * (double a, Vec v) => map(new ScaleFromLeftFunction(a), v);

        /// <summary>
        /// Dot product rather than componentwise product: (1, 2) * (3, 4) = 1*3 + 2*4 = 11.
        /// </summary>
        public static double operator * (Vec v1, Vec v2) => (v1.xComponent * v2.xComponent) + (v1.yComponent * v2.yComponent);

        /// <summary>
        /// Division by exactly 0.0 returns null, which is how FSharpOption represents None; any
        /// other divisor gives Some. For example, (4, 6) / 2 gives Some (2, 3). A negative zero
        /// also compares == 0.0 and so yields None.
        /// </summary>
        public static FSharpOption<Vec> operator / (Vec v, double a)
        {
            if (a == 0.0)
            {
                return null;
            }

            return FSharpOption<Vec>.Some(map(new DivideFunction(a), v));
        }

        /// <summary>
        /// Multiplies by the reciprocal instead of dividing: value 4 scales by 0.25. For value 0
        /// the reciprocal is positive infinity, so nonzero components become infinite and zero
        /// components become NaN, and no None is returned.
        /// </summary>
        public static Vec DivideByInt(Vec @this, int value)
        {
            double num = 1.0 / value;
            return @this * num;
        }

        /// <summary>
        /// Lexicographic order: x decides first, and y is looked at only when x is tied, so (1, 9)
        /// sorts before (2, 0). The generic comparer is consulted only for NaN components.
        /// </summary>
        int IComparable<Vec>.CompareTo(Vec other)
        {
            double num = xComponent;
            double num2 = yComponent;
            double num3 = other.xComponent;
            double num4 = other.yComponent;
            int i;
            if (num < num3)
            {
                i = -1;
            }
            else if (num > num3)
            {
                i = 1;
            }
            else if (num == num3)
            {
                i = 0;
            }
            else
            {
                i = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(LanguagePrimitives.GenericComparer, num, num3);
            }
            int j = i;
            if (j != 0)
            {
                return j;
            }
            if (num2 < num4)
            {
                return -1;
            }
            if (num2 > num4)
            {
                return 1;
            }
            if (num2 == num4)
            {
                return 0;
            }
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(LanguagePrimitives.GenericComparer, num2, num4);
        }

        /// <summary>
        /// A null argument sorts before any Vec (returns 1), and a non-Vec argument throws
        /// ArgumentException.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            if (obj != null)
            {
                if (LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Vec>(obj))
                {
                    Vec other = (Vec)obj;
                    return ((IComparable<Vec>)this).CompareTo(other);
                }
                
                throw new ArgumentException("not a Category", "obj");
            }
            
            return 1;
        }
    }

    /// <summary>
    /// Function object passed to Vec.map by Vec * double; it multiplies each component by the
    /// captured factor.
    /// </summary>
    [Serializable]
    internal sealed class ScaleFunction : FSharpFunc<double, double>
    {
        public double factor;

        [DebuggerNonUserCode]
        internal ScaleFunction(double factor)
        {
            this.factor = factor;
        }

        public override double Invoke(double y) => factor * y;
    }

    /// <summary>
    /// Used by double * Vec; it computes the same product as ScaleFunction.
    /// </summary>
    [Serializable]
    internal sealed class ScaleFromLeftFunction : FSharpFunc<double, double>
    {
        public double factor;

        [DebuggerNonUserCode]
        internal ScaleFromLeftFunction(double factor)
        {
            this.factor = factor;
        }

        public override double Invoke(double y) => factor * y;
    }

    /// <summary>
    /// Used by Vec / double, which creates it only after rejecting a zero divisor, so Invoke never
    /// divides by 0.0 on that path.
    /// </summary>
    [Serializable]
    internal sealed class DivideFunction : FSharpFunc<double, double>
    {
        public double divisor;

        [DebuggerNonUserCode]
        internal DivideFunction(double divisor)
        {
            this.divisor = divisor;
        }

        public override double Invoke(double p) => p / divisor;
    }

    /// <summary>
    /// Two-case line union: NonVertical holds two doubles and Vertical holds one. The case is told
    /// apart by subtype, and Tag maps NonVertical to 0 and Vertical to 1.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class Line : IEquatable<Line>, IStructuralEquatable, IComparable<Line>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The internal constructor means the two nested case classes are the only subclasses that
        /// can exist outside this assembly.
        /// </summary>
        [DebuggerNonUserCode]
        internal Line()
        {
        }

        /// <summary>
        /// Factory for the NonVertical case; the arguments are stored unchanged as item1 and item2.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static Line NewNonVertical(double item1, double item2) => new NonVertical(item1, item2);

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNonVertical
        {
            [DebuggerNonUserCode]
            get => this is NonVertical;
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static Line NewVertical(double item) => new Vertical(item);

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsVertical
        {
            [DebuggerNonUserCode]
            get => this is Vertical;
        }

        /// <summary>
        /// 0 for NonVertical and 1 for Vertical. The comparison methods rely on the same numbering,
        /// so every NonVertical sorts before every Vertical.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            [DebuggerNonUserCode]
            get => this is Vertical ? 1 : 0;
        }

        /// <summary>
        /// The debugger shows this text in place of the object, as set by the DebuggerDisplay
        /// attribute.
        /// </summary>
        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return PrintFormatToString<FSharpFunc<Line, string>>(
                new PrintfFormat<FSharpFunc<Line, string>, Unit, string, 
                    string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return PrintFormatToString<FSharpFunc<Line, string>>(
                new PrintfFormat<FSharpFunc<Line, string>, Unit, 
                    string, string, Line>("%+A")).Invoke(this);
        }

        /// <summary>
        /// null sorts before any line, and two nulls compare equal. When the cases differ, the tag
        /// difference is the result: NonVertical against Vertical gives 0 - 1 = -1. Only when the
        /// cases match are the contents compared, through CompareLines.
        /// </summary>
        public int CompareTo(Line obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = this is Vertical ? 1 : 0;
                    int num2 = obj is Vertical ? 1 : 0;
                    if (num == num2)
                    {
                        return DomainTypes.CompareLines(this, obj, null);
                    }
                    
                    return num - num2;
                }
                
                return 1;
            }
            
            if (obj != null)
            {
                return -1;
            }
            
            return 0;
        }

        /// <summary>
        /// The cast throws InvalidCastException for a non-Line argument; a null argument goes
        /// through as a null Line.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((Line)obj);

        /// <summary>
        /// Follows the same rules as CompareTo(Line), except that same-case contents are compared
        /// through CompareLinesWithComparer using comp.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            Line line = (Line)obj;
            if (this != null)
            {
                if ((Line)obj != null)
                {
                    int num = this is Vertical ? 1 : 0;
                    int num2 = line is Vertical ? 1 : 0;
                    if (num == num2)
                    {
                        return DomainTypes.CompareLinesWithComparer(comp, this, line, null);
                    }
                    
                    return num - num2;
                }
                
                return 1;
            }
            
            if ((Line)obj != null)
            {
                return -1;
            }
            
            return 0;
        }

        /// <summary>
        /// Seeds the hash with the case tag (0 or 1) and then folds in each item with the same
        /// shift-and-add step. item2 is folded before item1, so swapping the two values changes the
        /// hash.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                if (this is NonVertical nonVertical)
                {
                    num = 0;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, 
                                             nonVertical.item2) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, 
                                             nonVertical.item1) + ((num << 6) + (num >> 2)));
                    return num;
                }
                
                Vertical vertical = (Vertical)this;
                num = 1;
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, 
                                         vertical.item) + ((num << 6) + (num >> 2)));
                return num;
            }
            
            return 0;
        }

        /// <summary>
        /// Uses the generic equality comparer, so hashing matches the default structural treatment
        /// of the double items.
        /// </summary>
        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// comp is not used. Items are compared with plain ==, so a NaN item makes two lines
        /// unequal here even though LinesEqual treats them as equal.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                if (obj is Line other)
                {
                    int num = this is Vertical ? 1 : 0;
                    int num2 = other is Vertical ? 1 : 0;
                    if (num == num2)
                    {
                        if (this is NonVertical nonVertical)
                        {
                            NonVertical nonVertical2 = (NonVertical)other;
                            if (nonVertical.item1 == nonVertical2.item1)
                            {
                                return nonVertical.item2 == nonVertical2.item2;
                            }

                            return false;
                        }
                        
                        Vertical vertical = (Vertical)this;
                        Vertical vertical2 = (Vertical)other;
                        return vertical.item == vertical2.item;
                    }
                    
                    return false;
                }
                
                return false;
            }
            
            return obj == null;
        }

        /// <summary>
        /// A non-null line never equals null, and two nulls are equal; anything else goes to
        /// LinesEqual, which counts matching NaN items as equal.
        /// </summary>
        public bool Equals(Line obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    return DomainTypes.LinesEqual(this, obj, null);
                }
                
                return false;
            }
            
            return obj == null;
        }

        /// <summary>
        /// Any object that is not a Line, including null, gives false; a Line goes to Equals(Line).
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            if (obj is Line other)
            {
                return Equals(other);
            }
            
            return false;
        }

        /// <summary>
        /// Case with two stored doubles, exposed read-only as Item1 and Item2. NonVerticalDebugView
        /// replaces it in the debugger's expanded view.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(NonVerticalDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class NonVertical : Line
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double item1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double item2;

            [DebuggerNonUserCode]
            internal NonVertical(double item1, double item2)
            {
                this.item1 = item1;
                this.item2 = item2;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public double Item1
            {
                [DebuggerNonUserCode]
                get => item1;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            [DebuggerNonUserCode]
            public double Item2
            {
                [DebuggerNonUserCode]
                get => item2;
            }
        }

        /// <summary>
        /// Case with one stored double, exposed as Item.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(VerticalDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Vertical : Line
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double item;

            [DebuggerNonUserCode]
            internal Vertical(double item)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public double Item
            {
                [DebuggerNonUserCode]
                get => item;
            }
        }

        /// <summary>
        /// Debugger proxy that shows the private items of a NonVertical as Item1 and Item2.
        /// </summary>
        [SpecialName]
        internal class NonVerticalDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal NonVertical _obj;

            [DebuggerNonUserCode]
            public NonVerticalDebugView(NonVertical obj)
            {
                _obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public double Item1
            {
                [DebuggerNonUserCode]
                get => _obj.item1;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            [DebuggerNonUserCode]
            public double Item2
            {
                [DebuggerNonUserCode]
                get => _obj.item2;
            }
        }

        /// <summary>
        /// Debugger proxy that shows the single item of a Vertical.
        /// </summary>
        [SpecialName]
        internal class VerticalDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Vertical _obj;

            [DebuggerNonUserCode]
            public VerticalDebugView(Vertical obj)
            {
                _obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public double Item
            {
                [DebuggerNonUserCode]
                get => _obj.item;
            }
        }
    }

    /// <summary>
    /// Single-field record around a QuadTreeRect of containers. Equality and hashing are both
    /// delegated to the wrapped tree through F#'s generic structural helpers.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class QuadTree<T> : IEquatable<QuadTree<T>>, IStructuralEquatable
    {
        /// <summary>
        /// The wrapped tree; Data returns this same reference, so changes made through Data are
        /// visible through every copy of the record that shares it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal QuadTreeRect<QuadTreeContainer<T>> storage;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public QuadTreeRect<QuadTreeContainer<T>> Data => storage;

        public QuadTree(QuadTreeRect<QuadTreeContainer<T>> data)
        {
            storage = data;
        }

        public override string ToString()
        {
            return PrintFormatToString<FSharpFunc<QuadTree<T>, string>>(
                new PrintfFormat<FSharpFunc<QuadTree<T>, string>, Unit, 
                    string, string, QuadTree<T>>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Mixes only the storage hash into one shift-and-add step; a null record hashes to 0.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<QuadTreeRect<QuadTreeContainer<T>>>(
                                         comp, storage) + ((num << 6) + (num >> 2)));
                return num;
            }
            
            return 0;
        }

        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Compares the storage with the supplied comparer. A non-QuadTree argument gives false,
        /// and null equals null only when this is also null.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                if (obj is QuadTree<T> quadTree)
                {
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<QuadTreeRect<QuadTreeContainer<T>>>(
                        comp, storage, quadTree.storage);
                }
                
                return false;
            }
            
            return obj == null;
        }

        /// <summary>
        /// Uses the ER flavour of generic equality on the storage, in which NaN values compare
        /// equal to each other, unlike with the comparer-taking overload.
        /// </summary>
        public bool Equals(QuadTree<T> obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<QuadTreeRect<QuadTreeContainer<T>>>(
                        storage, obj.storage);
                }
                
                return false;
            }
            
            return obj == null;
        }

        /// <summary>
        /// Anything that is not a QuadTree&lt;T&gt; gives false; otherwise
        /// Equals(QuadTree&lt;T&gt;) decides.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            if (obj is QuadTree<T> other)
            {
                return Equals(other);
            }
            
            return false;
        }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class QuadTreeContainer<T> : QTreeRect.IRectQuadStorable
    {
        /// <summary>
        /// The stored item itself; the quadtree places it only by bounds.
        /// </summary>
        internal T value;

        /// <summary>
        /// The rectangle that stands for value in the tree. It is captured at construction and
        /// returned unchanged by Rect.
        /// </summary>
        internal RectangleF bounds;

        public QuadTreeContainer(T value, RectangleF bounds)
        {
            this.value = value;
            this.bounds = bounds;
        }

        /// <summary>
        /// Implements QTreeRect.IRectQuadStorable by exposing the stored bounds.
        /// </summary>
        public RectangleF Rect => bounds;
    }
}
