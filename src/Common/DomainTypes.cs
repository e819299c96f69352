/*
 * Defines shared value types: an immutable settings record with ordering, equality and hashing
 * over all five fields, a per-update record pairing an elapsed time with a random source, and an
 * integer vector struct with arithmetic operators. It also defines the random-source interface
 * that the update record holds. Each record keeps its data in internal fields, set once by the
 * constructor and exposed through read-only properties. The CompilationMapping attributes let F#
 * code see these types as records and modules. A separate static class exposes the Windows calls
 * for finding the console window and showing or hiding it.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Telnobex.Common
{
    [AutoOpen]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class DomainTypes
    {
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class Settings : IEquatable<Settings>, IStructuralEquatable, IComparable<Settings>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// These fields are assigned only in the constructor. CompareFields, the hashes and the
            /// Equals overloads read them directly rather than through the properties.
            /// </summary>
            internal int scrollEdge;
            internal double cameraSpeed;
            internal bool fogOfWar;
            internal bool renderGrid;
            internal bool logging;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int ScrollEdge => scrollEdge;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public double CameraSpeed => cameraSpeed;

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public bool FogOfWar => fogOfWar;

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public bool RenderGrid => renderGrid;

            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public bool Logging => logging;

            /// <summary>
            /// Builds a new instance on every access. The arguments follow constructor order:
            /// scroll edge 50, camera speed 400.0, fog of war on, grid and logging off.
            /// </summary>
            public static Settings Default => new Settings(50, 400.0, true, false, false);

            public Settings(int scrollEdge, double cameraSpeed, bool fogOfWar, bool renderGrid, bool logging)
            {
                this.scrollEdge = scrollEdge;
                this.cameraSpeed = cameraSpeed;
                this.fogOfWar = fogOfWar;
                this.renderGrid = renderGrid;
                this.logging = logging;
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Settings, string>>(
                    new PrintfFormat<FSharpFunc<Settings, string>, Microsoft.FSharp.Core.Unit, string, string, Settings>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Compares field by field in declaration order and returns at the first difference, so
            /// ScrollEdge dominates: Settings(10, 900.0, ...) sorts before Settings(50, 1.0, ...)
            /// whatever the later fields hold. Booleans order false before true.
            /// </summary>
            private int CompareFields(Settings obj)
            {
                int result = scrollEdge.CompareTo(obj.scrollEdge);
                if (result != 0)
                    return result;

                result = cameraSpeed.CompareTo(obj.cameraSpeed);
                if (result != 0)
                    return result;

                result = fogOfWar.CompareTo(obj.fogOfWar);
                if (result != 0)
                    return result;

                result = renderGrid.CompareTo(obj.renderGrid);
                if (result != 0)
                    return result;

                return logging.CompareTo(obj.logging);
            }

            public int CompareTo(Settings obj)
            {
                // A null argument sorts below this instance, so a non-null record always compares
                // greater than null.
                if (obj == null)
                    return 1;

                return CompareFields(obj);
            }

            public int CompareTo(object obj)
            {
                // The cast throws InvalidCastException for an object of another type. A null
                // object casts to a null Settings and so returns 1.
                return CompareTo((Settings) obj);
            }

            /// <summary>
            /// The comparer argument is not used, so ordering is the same field-by-field order as
            /// CompareTo(Settings).
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                Settings other = (Settings) obj;
                if (other == null)
                    return 1;

                return CompareFields(other);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                // Folds the fields from last to first, each step computing -1640531527 + (field +
                // (hash << 6) + (hash >> 2)); with logging true the first step gives -1640531526.
                // Only the double goes through the comparer, while the int and the bools are mixed
                // in directly.
                int hash = 0;
                hash = -1640531527 + ((logging ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + ((renderGrid ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + ((fogOfWar ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, cameraSpeed) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (scrollEdge + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            public override int GetHashCode()
            {
                // Passes the F# generic equality comparer, so this hash matches
                // GetHashCode(IEqualityComparer) called with that comparer.
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                // Returns false for null or for a non-Settings object. The comparer argument is
                // never consulted for any field.
                Settings other = obj as Settings;
                if (other == null)
                    return false;

                return scrollEdge == other.scrollEdge &&
                       cameraSpeed == other.cameraSpeed &&
                       fogOfWar == other.fogOfWar &&
                       renderGrid == other.renderGrid &&
                       logging == other.logging;
            }

            public bool Equals(Settings obj)
            {
                // A null argument gives false. Otherwise all five fields must match for true.
                if (obj == null)
                    return false;

                return scrollEdge == obj.scrollEdge &&
                       cameraSpeed.Equals(obj.cameraSpeed) &&
                       fogOfWar == obj.fogOfWar &&
                       renderGrid == obj.renderGrid &&
                       logging == obj.logging;
            }

            public override bool Equals(object obj)
            {
                Settings other = obj as Settings;
                if (other == null)
                    return false;

                // Delegates to the typed Equals after an as-cast, so any non-Settings object is
                // unequal.
                return Equals(other);
            }
        }

        /// <summary>
        /// Carries one update step's elapsed time and random source. It implements equality and
        /// hashing but, unlike Settings, no ordering interfaces.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class UpdateInfo : IEquatable<UpdateInfo>, IStructuralEquatable
        {
            /// <summary>
            /// Backs the DeltaTime property and is set from the constructor's dt parameter.
            /// </summary>
            internal double deltaSeconds;
            /// <summary>
            /// Held by reference. Equality and hashing hand it to F# generic equality and hashing,
            /// so their outcome for this field depends on the implementation's own Equals and
            /// GetHashCode.
            /// </summary>
            internal IRandom random;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public double DeltaTime => deltaSeconds;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public IRandom Random => random;

            public UpdateInfo(double dt, IRandom random)
            {
                this.deltaSeconds = dt;
                this.random = random;
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<UpdateInfo, string>>(
                    new PrintfFormat<FSharpFunc<UpdateInfo, string>, Microsoft.FSharp.Core.Unit, string, string, UpdateInfo>("%+A")).Invoke(this);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                // Hashes random first, then deltaSeconds, with the same mixing step as Settings.
                // Both values go through the supplied comparer.
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<IRandom>(comp, random) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, deltaSeconds) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                UpdateInfo other = obj as UpdateInfo;
                if (other == null)
                    return false;

                return deltaSeconds == other.deltaSeconds &&
                       LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<IRandom>(comp, random, other.random);
            }

            public bool Equals(UpdateInfo obj)
            {
                if (obj == null)
                    return false;

                return deltaSeconds.Equals(obj.deltaSeconds) &&
                       LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IRandom>(random, obj.random);
            }

            public override bool Equals(object obj)
            {
                UpdateInfo other = obj as UpdateInfo;
                if (other == null)
                    return false;

                return Equals(other);
            }
        }

        /// <summary>
        /// An immutable integer pair. Being a struct it cannot be null, so its comparison and
        /// equality have no null branch.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public struct VecI : IEquatable<VecI>, IStructuralEquatable, IComparable<VecI>, IComparable, IStructuralComparable
        {
            internal int x;
            internal int y;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int X => x;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public int Y => y;

            public VecI(int x, int y)
            {
                this.x = x;
                this.y = y;
            }

            /// <summary>
            /// Orders by X, then by Y: (1, 9) sorts before (2, 0), and (2, 0) sorts before (2, 1).
            /// </summary>
            public int CompareTo(VecI obj)
            {
                int result = x.CompareTo(obj.x);
                if (result != 0)
                    return result;

                return y.CompareTo(obj.y);
            }

            public int CompareTo(object obj)
            {
                // Unboxing throws InvalidCastException for another type and NullReferenceException
                // for null.
                return CompareTo((VecI) obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                // The comparer is ignored, so this gives the same order as CompareTo(VecI).
                return CompareTo((VecI) obj);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                // Mixes Y then X with the same step as Settings and ignores the comparer. Vectors
                // with equal X and Y therefore always hash alike, which keeps the hash consistent
                // with Equals.
                int hash = 0;
                hash = -1640531527 + (y + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (x + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (!(obj is VecI))
                    return false;

                return Equals((VecI) obj);
            }
            
            /// <summary>
            /// Applies fn to X and then to Y, and builds a new vector: with fn doubling its input,
            /// (3, -4) maps to (6, -8). The argument-count attribute lets F# call it curried, fn
            /// first.
            /// </summary>
            [CompilationArgumentCounts(new[] {1, 1})]
            public static VecI Map(FSharpFunc<int, int> fn, VecI @this)
            {
                return new VecI(fn.Invoke(@this.X), fn.Invoke(@this.Y));
            }

            public static VecI operator +(VecI a, VecI b)
            {
                return new VecI(a.X + b.X, a.Y + b.Y);
            }

            public static VecI operator -(VecI a, VecI b)
            {
                return new VecI(a.X - b.X, a.Y - b.Y);
            }

            /// <summary>
            /// Scalar multiplication is defined with the scalar on either side, and both forms give
            /// the same result.
            /// </summary>
            public static VecI operator *(VecI v, int a)
            {
                return new VecI(a * v.X, a * v.Y);
            }

            public static VecI operator *(int a, VecI v)
            {
                return new VecI(a * v.X, a * v.Y);
            }

            /// <summary>
            /// Integer division truncates toward zero in each component, so (7, -7) / 2 gives (3,
            /// -3). A zero divisor throws DivideByZeroException.
            /// </summary>
            public static VecI operator /(VecI v, int a)
            {
                return new VecI(v.X / a, v.Y / a);
            }

            /// <summary>
            /// Returns a new (0, 0), which equals default(VecI).
            /// </summary>
            public static VecI Zero => new VecI(0, 0);

            /// <summary>
            /// Compares both components exactly through the properties.
            /// </summary>
            public bool Equals(VecI obj)
            {
                return X == obj.X && 
                       Y == obj.Y;
            }

            public override bool Equals(object obj)
            {
                if (!(obj is VecI))
                    return false;

                return Equals((VecI) obj);
            }
        }

        /// <summary>
        /// Source of random values, carried by UpdateInfo and Context. The shown code states no
        /// range for Float or for Int's two arguments. The attribute lets F# callers pass Int's
        /// arguments curried.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public interface IRandom
        {
            double Float();

            [CompilationArgumentCounts(new[] {1, 1})]
            int Int(int p0, int p1);
        }
    }

    /// <summary>
    /// GetConsoleWindow returns the handle of the process's console window, or IntPtr.Zero when the
    /// process has none. ShowWindow takes that handle with SW_HIDE or SW_SHOW as nCmdShow.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Interop
    {
        // https://stackoverflow.com/questions/549689/how-can-i-hide-a-console-window-in-c-sharp

        [DllImport("kernel32.dll")]
        public static extern IntPtr GetConsoleWindow();

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        public const int SW_HIDE = 0;

        public const int SW_SHOW = 5;
    }
}
