/*
 * Defines the data the presentation layer hands around for drawing. Records cover sprite sheets, a
 * camera, paths, text, bars, a spinning actor and two kinds of particle. Union types choose a
 * sprite's target space (World or Screen) and its image source (a texture, a frame of a sheet, or
 * one shared white square). Each record and union implements structural equality and hashing over
 * its fields through FSharp.Core's generic primitives, and Camera, SpriteTarget, DiscreteBar and
 * SolidBar also define an ordering. Types nest, so equality and hashing recurse: Sprite and Text
 * hold a SpriteTarget, Sprite and particles hold a SpriteImage, and a Frame or a Death particle
 * holds a SpriteSheet. Static helpers near the end do NaN-aware double comparison and the
 * field-by-field tails of Camera, DiscreteBar, SolidBar and Particle.Simple, and IResourceManager
 * declares string-keyed lookups for textures, fonts, models and sheets.
 */
using Microsoft.FSharp.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telnobex.Presentation
{
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    [Microsoft.FSharp.Core.AutoOpenAttribute]
    public static partial class DomainTypes
    {
      /// <summary>
      /// Record pairing a Texture2D with two integer vectors, FrameSize and Size. It has value
      /// equality and hashing but no ordering. Two sheets built from the same texture and sizes are
      /// equal even when they are distinct objects.
      /// </summary>
      [Serializable]
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
      public sealed class SpriteSheet : System.IEquatable<SpriteSheet>, System.Collections.IStructuralEquatable
      {
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
        public Texture2D Texture => this.texture;

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
        public Telnobex.Common.DomainTypes.VecI FrameSize => this.frameSize;

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
        public Telnobex.Common.DomainTypes.VecI Size => this.size;

        /// <summary>
        /// The backing fields are internal and not readonly, so code in this assembly can reassign
        /// them after construction. Hashing reads them, so changing one while the sheet is a key in
        /// a hash-based collection leaves it filed under its old hash.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Texture2D texture;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Telnobex.Common.DomainTypes.VecI frameSize;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Telnobex.Common.DomainTypes.VecI size;

        /// <summary>
        /// Stores the three arguments as given, with no checks; a null texture is accepted here and
        /// is only met later by the equality and hashing calls.
        /// </summary>
        public SpriteSheet(Texture2D texture, Telnobex.Common.DomainTypes.VecI frameSize, Telnobex.Common.DomainTypes.VecI size){
          this.texture = texture;
          this.frameSize = frameSize;
          this.size = size;
        }  

        /// <summary>
        /// Renders the record with F# structured formatting (%+A), which prints each field name
        /// beside its value, so the output changes whenever a field is added or renamed.
        /// </summary>
        public override string ToString() => Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<SpriteSheet, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String, SpriteSheet>("%+A")).Invoke(this);

        /// <summary>
        /// Folds the fields in from last to first. num starts at 0, so after Size it is -1640531527
        /// plus Size's hash. Each later step adds the next field's hash and (num &lt;&lt; 6) + (num
        /// &gt;&gt; 2) to the same constant. Sums wrap on overflow under C#'s default unchecked
        /// arithmetic.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
          if (this!=null){
            var num = 0;
            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Size) + ((num<<6) + (num>>2)));
            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.FrameSize) + ((num<<6) + (num>>2)));
            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Texture) + ((num<<6) + (num>>2)));
            return num;
          }
          return 0;
        }

        /// <summary>
        /// Uses FSharp.Core's generic equality comparer, so a dictionary keyed by sheets hashes
        /// with the same field mix as the comparer overload above.
        /// </summary>
        public sealed override int GetHashCode() => this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Checks the runtime type first, then Texture, FrameSize and Size in that order through
        /// the supplied comparer, stopping at the first difference; a non-SpriteSheet argument,
        /// including null, gives false.
        /// </summary>
        public bool Equals(System.Object obj, System.Collections.IEqualityComparer comp)
        {
          if (this!=null) return (!(obj is SpriteSheet))?false:Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, this.Texture, ((SpriteSheet) obj).Texture)?Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, this.FrameSize, ((SpriteSheet) obj).FrameSize)?Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, this.Size, ((SpriteSheet) obj).Size):false:false;
          return !(obj!=null);
        }

        /// <summary>
        /// Typed equality: a null argument gives false, Texture goes through GenericEqualityER, and
        /// both vectors use their own Equals; all three must match.
        /// </summary>
        public bool Equals(SpriteSheet obj) => this!=null?(!object.ReferenceEquals(obj, (System.Object) null))?Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityER(this.Texture, obj.Texture)?this.FrameSize.Equals(obj.FrameSize)?this.Size.Equals(obj.Size):false:false:false:object.ReferenceEquals(obj, (System.Object) null);

        /// <summary>
        /// Goes through the typed overload after an as-cast, so any argument that is not a
        /// SpriteSheet, or is null, compares unequal.
        /// </summary>
        public sealed override bool Equals(System.Object obj)
        {
          var spriteSheet = obj as SpriteSheet;
          return spriteSheet!=null?this.Equals(spriteSheet):false;
        }
      }

    /// <summary>
    /// Record of a Vec offset and three doubles: Scale, TargetScale and OldScale. Unlike
    /// SpriteSheet it is also ordered. Offset is compared first, then the three scales in
    /// declaration order through CompareCameraScales, so cameras at the same offset sort by Scale.
    /// </summary>
    [Serializable]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class Camera : System.IEquatable<Camera>, System.Collections.IStructuralEquatable, System.IComparable<Camera>, System.IComparable, System.Collections.IStructuralComparable
        {
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public Telnobex.Geometry.DomainTypes.Vec Offset => this.offset;

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public double Scale => this.scale;

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public double TargetScale => this.targetScale;

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            public double OldScale => this.oldScale;

            /// <summary>
            /// CompareTo and the shared helpers further down read these internal fields directly
            /// rather than going through the properties.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Telnobex.Geometry.DomainTypes.Vec offset;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal double scale;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal double targetScale;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal double oldScale;

            /// <summary>
            /// Copies the four values in without range checks; no rule here makes Scale,
            /// TargetScale or OldScale positive or finite.
            /// </summary>
            public Camera(Telnobex.Geometry.DomainTypes.Vec offset, double scale, double targetScale, double oldScale)
            {
                this.offset = offset;
                this.scale = scale;
                this.targetScale = targetScale;
                this.oldScale = oldScale;
            }

            /// <summary>
            /// Prints field names and values with %+A; the text plays no part in equality or
            /// ordering.
            /// </summary>
            public override string ToString() => Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Camera, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String, Camera>("%+A")).Invoke(this);

            /// <summary>
            /// Orders null before any camera: a non-null camera compared with null returns 1.
            /// Otherwise Offset decides through FSharp.Core's generic comparer, and only an exact
            /// tie (0) passes on to the scale comparison.
            /// </summary>
            public int CompareTo(Camera obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        var num = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparisonWithComparer(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, this.offset, obj.offset);
                        if (num != 0) return num;
                        return DomainTypes.CompareCameraScales(this, obj, null);
                    }
                    return 1;
                }
                return obj != null ? -1 : 0;
            }

            /// <summary>
            /// Uses a direct cast, so an argument of another type throws InvalidCastException,
            /// while null becomes a null Camera and yields 1.
            /// </summary>
            public int CompareTo(System.Object obj) => this.CompareTo((Camera) obj);

            /// <summary>
            /// Same ordering as the typed overload, but the caller's comparer is used for Offset
            /// and is passed on to the scale comparison as well.
            /// </summary>
            public int CompareTo(System.Object obj, System.Collections.IComparer comp)
            {
                var camera = (Camera) obj;
                if (this != null)
                {
                    if (camera != null)
                    {
                        var num = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparisonWithComparer(comp, this.offset, camera.offset);
                        if (num != 0) return num;
                        return DomainTypes.CompareCameraScalesWithComparer(comp, this, camera, null);
                    }
                    return 1;
                }
                return camera != null ? -1 : 0;
            }

            /// <summary>
            /// Hashes OldScale, TargetScale, Scale and then Offset, the reverse of declaration
            /// order, with the shift-and-add mix shared by every record here; equal cameras hash
            /// equally because the same fields feed both.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.OldScale) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.TargetScale) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Scale) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Offset) + ((num << 6) + (num >> 2)));
                    return num;
                }
                return 0;
            }

            public sealed override int GetHashCode() => this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// Scales are compared with plain ==, so under this overload a camera with a NaN scale
            /// is never equal to another, even one with the same bits; the typed overload treats
            /// NaN as equal to NaN.
            /// </summary>
            public bool Equals(System.Object obj, System.Collections.IEqualityComparer comp)
            {
                if (this != null) return (!(obj is Camera)) ? false : Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, this.Offset, ((Camera) obj).Offset) ? this.Scale == ((Camera) obj).Scale ? this.TargetScale == ((Camera) obj).TargetScale ? this.OldScale == ((Camera) obj).OldScale : false : false : false;
                return !(obj != null);
            }

            /// <summary>
            /// Hands the field checks, including the null test on the argument, to
            /// CameraFieldsEqual.
            /// </summary>
            public bool Equals(Camera obj) => this != null ? DomainTypes.CameraFieldsEqual(this, obj, null) : obj == null;

            /// <summary>
            /// A non-Camera or null argument gives false without reaching the field comparison.
            /// </summary>
            public sealed override bool Equals(System.Object obj)
            {
                var camera = obj as Camera;
                return camera != null ? this.Equals(camera) : false;
            }
        }

    /// <summary>
    /// Two-case union held in one struct. Both tuples are always present, and _tag says which one
    /// is live: 0 for World, a pair of Vec, and 1 for Screen, a pair of VecI. Ordering, hashing and
    /// equality look only at the live tuple, so the unused one never affects a result.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 1, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    [Microsoft.FSharp.Core.StructAttribute]
    [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    public struct SpriteTarget : System.IEquatable<SpriteTarget>, System.Collections.IStructuralEquatable, System.IComparable<SpriteTarget>, System.IComparable, System.Collections.IStructuralComparable
    {
      /// <summary>
      /// Live only when _tag is 0; a Screen value leaves it at its default.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal System.ValueTuple<Telnobex.Geometry.DomainTypes.Vec, Telnobex.Geometry.DomainTypes.Vec> world;

      /// <summary>
      /// Live only when _tag is 1; a World value leaves it at its default.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal System.ValueTuple<Telnobex.Common.DomainTypes.VecI, Telnobex.Common.DomainTypes.VecI> screen;

      /// <summary>
      /// Case number. default(SpriteTarget) has _tag 0 and a default world tuple, so an
      /// uninitialised field of this type reads as a World case rather than failing.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal int _tag;

      /// <summary>
      /// Builds a World case; the trailing false selects the bool-typed constructor, which sets the
      /// world tuple and tag 0.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
      public static SpriteTarget NewWorld(System.ValueTuple<Telnobex.Geometry.DomainTypes.Vec, Telnobex.Geometry.DomainTypes.Vec> world) => new SpriteTarget(world, (byte) 0, false);

      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool IsWorld => this.Tag == 0;

      /// <summary>
      /// Builds a Screen case; the trailing byte selects the second constructor, and the byte 1
      /// widens to the int tag.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
      public static SpriteTarget NewScreen(System.ValueTuple<Telnobex.Common.DomainTypes.VecI, Telnobex.Common.DomainTypes.VecI> screen) => new SpriteTarget(screen, (byte) 1, (byte) 0);

      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool IsScreen => this.Tag == 1;

      /// <summary>
      /// Only the world field and the tag are written; this() first zeroes every field, so screen
      /// stays default.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SpriteTarget(System.ValueTuple<Telnobex.Geometry.DomainTypes.Vec, Telnobex.Geometry.DomainTypes.Vec> world, int _tag, bool _unique_world) : this()
      {
        this.world = world;
        this._tag = _tag;
      }

      /// <summary>
      /// Returns the world tuple whatever the tag, so on a Screen value it yields the default pair;
      /// check IsWorld or Tag before reading.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      public System.ValueTuple<Telnobex.Geometry.DomainTypes.Vec, Telnobex.Geometry.DomainTypes.Vec> World
      {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return this.world;
        }
      }

      /// <summary>
      /// Mirror of the World constructor: this() zeroes the struct, then only screen and the tag
      /// are set.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SpriteTarget(System.ValueTuple<Telnobex.Common.DomainTypes.VecI, Telnobex.Common.DomainTypes.VecI> screen, int _tag, byte __) : this()
      {
        this.screen = screen;
        this._tag = _tag;
      }

      /// <summary>
      /// Like World, returns the stored tuple without looking at the tag; on a World value it is
      /// the default pair.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      public System.ValueTuple<Telnobex.Common.DomainTypes.VecI, Telnobex.Common.DomainTypes.VecI> Screen
      {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return this.screen;
        }
      }

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public int Tag
      {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return this._tag;
        }
      }

      /// <summary>
      /// Supplies the text the debugger shows through the DebuggerDisplay attribute on the struct,
      /// using the %+0.8A format.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal object __DebugDisplay() => Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<SpriteTarget, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String, System.String>("%+0.8A")).Invoke(this);

      /// <summary>
      /// Prints the union case and its tuple with F# structured formatting.
      /// </summary>
      public override string ToString() => Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<SpriteTarget, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String, SpriteTarget>("%+A")).Invoke(this);

      /// <summary>
      /// Orders by tag first, so every World sorts before every Screen: a World (0) against a
      /// Screen (1) returns 0 - 1 = -1. The subtraction only sees 0 or 1, so it cannot overflow.
      /// With equal tags, only the live tuple is compared.
      /// </summary>
      public int CompareTo(SpriteTarget obj)
      {
        var num = this._tag;
        var num2 = obj._tag;
        if (num != num2)
        {
          return num - num2;
        }

        if (this.Tag != 0)
        {
          return Microsoft.FSharp.Core.LanguagePrimitives.GenericComparison(this.screen, obj.screen);
        }

        return Microsoft.FSharp.Core.LanguagePrimitives.GenericComparison(this.world, obj.world);
      }

      /// <summary>
      /// Unboxes the argument, so null throws NullReferenceException and a boxed value of another
      /// type throws InvalidCastException.
      /// </summary>
      public int CompareTo(System.Object obj) => this.CompareTo((SpriteTarget) obj);

      /// <summary>
      /// Twin of the typed CompareTo that takes a comparer: the same tag rule, with comp used for
      /// the tuple comparison.
      /// </summary>
      public int CompareTo(System.Object obj, System.Collections.IComparer comp)
      {
        var spriteTarget = (SpriteTarget) obj;
        var num = this._tag;
        var num2 = spriteTarget._tag;
        if (num != num2)
        {
          return num - num2;
        }

        if (this.Tag != 0)
        {
          return Microsoft.FSharp.Core.LanguagePrimitives.GenericComparisonWithComparer(comp, this.screen, spriteTarget.screen);
        }

        return Microsoft.FSharp.Core.LanguagePrimitives.GenericComparisonWithComparer(comp, this.world, spriteTarget.world);
      }

      /// <summary>
      /// The tag seeds the mix and keeps the two cases apart. For World num stays 0, giving
      /// -1640531527 plus the world hash. For Screen num is 1, so (1 &lt;&lt; 6) + (1 &gt;&gt; 2) =
      /// 64 and the result is -1640531527 plus the screen hash plus 64.
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp)
      {
        var num = 0;
        if (this.Tag == 0)
        {
          num = 0;
          num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.world) + ((num << 6) + (num >> 2)));
          return num;
        }

        num = 1;
        num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.screen) + ((num << 6) + (num >> 2)));
        return num;
      }

      public override int GetHashCode() => this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

      /// <summary>
      /// Rejects non-SpriteTarget arguments, then requires equal tags before comparing the live
      /// tuple with the supplied comparer.
      /// </summary>
      public bool Equals(System.Object obj, System.Collections.IEqualityComparer comp)
      {
        if (!(obj is SpriteTarget))
        {
          return false;
        }

        var spriteTarget = (SpriteTarget) obj;
        var num = this._tag;
        var num2 = spriteTarget._tag;
        return num == num2 && (this.Tag != 0 ? Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, this.screen, spriteTarget.screen) : Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, this.world, spriteTarget.world));
      }

      /// <summary>
      /// Typed equality with FSharp.Core's ER semantics on the live tuple; values of different
      /// cases are never equal, even when both tuples are default.
      /// </summary>
      public bool Equals(SpriteTarget obj)
      {
        var num = this._tag;
        var num2 = obj._tag;
        return num == num2 && (this.Tag != 0 ? Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityER(this.screen, obj.screen) : Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityER(this.world, obj.world));
      }

      /// <summary>
      /// Type-tests before unboxing, so null or any other type gives false instead of throwing.
      /// </summary>
      public override bool Equals(System.Object obj) => obj is SpriteTarget && this.Equals((SpriteTarget) obj);
    }

    /// <summary>
    /// Three-case union of image sources. Texture (tag 0) holds one Texture2D, Frame (tag 1) holds
    /// a SpriteSheet and a VecI, and WhiteSquare (tag 2) holds nothing and is one shared instance.
    /// The internal constructor keeps subclasses inside this assembly. Tag, hashing and equality
    /// all pick the case by type tests against the three case classes.
    /// </summary>
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    [Serializable]
    public abstract class SpriteImage : System.IEquatable<SpriteImage>, System.Collections.IStructuralEquatable
    {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SpriteImage()
      {
      }

      /// <summary>
      /// Texture case; its single payload is readable as Item.
      /// </summary>
      [Serializable]
      [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      [System.Runtime.CompilerServices.SpecialName]
      [System.Diagnostics.DebuggerTypeProxyAttribute(typeof (TextureDebugTypeProxy))]
      public class Texture : SpriteImage
      {
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Microsoft.Xna.Framework.Graphics.Texture2D Item
        {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            return this.item;
          }
        }

        /// <summary>
        /// Readonly, unlike the record fields above, so the payload cannot change once the case
        /// object exists.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly Microsoft.Xna.Framework.Graphics.Texture2D item;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal Texture(Microsoft.Xna.Framework.Graphics.Texture2D item)
        {
          this.item = item;
        }
      }

      /// <summary>
      /// Frame case carrying a sprite sheet (Item1) and an integer vector (Item2); equality and
      /// hashing on this case recurse into the sheet's own members.
      /// </summary>
      [Serializable]
      [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      [System.Runtime.CompilerServices.SpecialName]
      [System.Diagnostics.DebuggerTypeProxyAttribute(typeof (FrameDebugTypeProxy))]
      public class Frame : SpriteImage
      {
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public DomainTypes.SpriteSheet Item1
        {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            return this.item1;
          }
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly DomainTypes.SpriteSheet item1;

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Telnobex.Common.DomainTypes.VecI Item2
        {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            return this.item2;
          }
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly Telnobex.Common.DomainTypes.VecI item2;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal Frame(DomainTypes.SpriteSheet item1, Telnobex.Common.DomainTypes.VecI item2)
        {
          this.item1 = item1;
          this.item2 = item2;
        }
      }

      /// <summary>
      /// Field-less case; the WhiteSquare property hands out a single shared instance of it.
      /// </summary>
      [Serializable]
      [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      [System.Runtime.CompilerServices.SpecialName]
      [System.Diagnostics.DebuggerTypeProxyAttribute(typeof (WhiteSquareDebugTypeProxy))]
      internal class _WhiteSquare : SpriteImage
      {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal _WhiteSquare()
        {
        }
      }

      /// <summary>
      /// Debugger view for the Texture case; it exposes the payload as Item while the raw field
      /// stays hidden.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal class TextureDebugTypeProxy
      {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal SpriteImage.Texture _obj;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public TextureDebugTypeProxy(SpriteImage.Texture obj)
        {
          this._obj = obj;
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Microsoft.Xna.Framework.Graphics.Texture2D Item
        {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            return this._obj.item;
          }
        }
      }

      /// <summary>
      /// Debugger view for the Frame case, showing the sheet and the vector as Item1 and Item2.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal class FrameDebugTypeProxy
      {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal SpriteImage.Frame _obj;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public FrameDebugTypeProxy(SpriteImage.Frame obj)
        {
          this._obj = obj;
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public DomainTypes.SpriteSheet Item1
        {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            return this._obj.item1;
          }
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Telnobex.Common.DomainTypes.VecI Item2
        {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            return this._obj.item2;
          }
        }
      }

      /// <summary>
      /// Debugger view for the white-square case; it holds the object but has nothing to show.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal class WhiteSquareDebugTypeProxy
      {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal SpriteImage._WhiteSquare _obj;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public WhiteSquareDebugTypeProxy(SpriteImage._WhiteSquare obj)
        {
          this._obj = obj;
        }
      }

      /// <summary>
      /// Allocates a new case object on every call, so two separately wrapped copies of one texture
      /// are equal by Equals but not by reference.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
      public static DomainTypes.SpriteImage NewTexture(Microsoft.Xna.Framework.Graphics.Texture2D item) => new DomainTypes.SpriteImage.Texture(item);

      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool IsTexture => (object) this is DomainTypes.SpriteImage.Texture;

      /// <summary>
      /// Like NewTexture, always builds a fresh case object; the sheet is kept as a reference to
      /// the same SpriteSheet instance.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
      public static DomainTypes.SpriteImage NewFrame(DomainTypes.SpriteSheet item1, Telnobex.Common.DomainTypes.VecI item2) => new DomainTypes.SpriteImage.Frame(item1, item2);

      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool IsFrame => (object) this is DomainTypes.SpriteImage.Frame;

      /// <summary>
      /// Returns the same static instance on every call, so a reference comparison with WhiteSquare
      /// works for this case, unlike the other two.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static DomainTypes.SpriteImage WhiteSquare
      {
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
        get
        {
          return DomainTypes.SpriteImage._unique_WhiteSquare;
        }
      }

      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool IsWhiteSquare => (object) this is DomainTypes.SpriteImage._WhiteSquare;

      /// <summary>
      /// Computes the case number from the runtime type: _WhiteSquare gives 2, Frame gives 1, and
      /// anything else gives 0, so the Texture case falls through to 0.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public int Tag
      {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get
        {
          return (object) this is DomainTypes.SpriteImage._WhiteSquare ? 2 : (object) this is DomainTypes.SpriteImage.Frame ? 1 : 0;
        }
      }

      [System.Runtime.CompilerServices.SpecialName]
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal object __DebugDisplay() => Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<DomainTypes.SpriteImage, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String, System.String>("%+0.8A")).Invoke(this);

      /// <summary>
      /// The single instance behind WhiteSquare, created once when SpriteImage is initialised.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly DomainTypes.SpriteImage _unique_WhiteSquare = new DomainTypes.SpriteImage._WhiteSquare();

      public override string ToString() => Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<DomainTypes.SpriteImage, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String, DomainTypes.SpriteImage>("%+A")).Invoke(this);

      /// <summary>
      /// Picks the mix by case. A Texture seeds 0 and adds its texture's hash. A Frame seeds 1 and
      /// adds the vector's hash, then the sheet's. Seeding with the case number keeps a Texture and
      /// a Frame apart even when their payload hashes collide.
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp)
      {
        if (this != null)
        {
          var num = 0;
          DomainTypes.SpriteImage obj1 = this;
          SpriteImage spriteImage;

            if (!(obj1 is SpriteImage.Texture))
            {
                if (!(obj1 is SpriteImage.Frame))
                {
                    spriteImage = this;
                    // With Texture and Frame ruled out, the tag expression yields 2, and that
                    // number is the whole hash, so every white square hashes the same.
                    return spriteImage is SpriteImage._WhiteSquare ? 2 : spriteImage is SpriteImage.Frame ? 1 : 0;
                }
            
            }
            else
            {
                SpriteImage.Texture texture = (SpriteImage.Texture) (object) this;
                num = 0;
                num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, texture.item) + ((num << 6) + (num >> 2)));
                return num;
            }

            // Frame branch: with num at 1 the first shift term is 64, and the sheet's hash is
            // folded in after the vector's.
            SpriteImage.Frame frame = (SpriteImage.Frame) (object) this;
            num = 1;
            num = -1640531527 + (frame.item2.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (frame.item1.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            return num;
            
          }
        return 0;
      }

      public sealed override int GetHashCode() => this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

      /// <summary>
      /// Compares case numbers first, then the payloads with the supplied comparer. Two white
      /// squares are always equal because they have nothing to compare, and a null or
      /// non-SpriteImage argument gives false.
      /// </summary>
      public bool Equals(System.Object obj, System.Collections.IEqualityComparer comp)
      {
        if (this != null)
        {
            var spriteImage1 = obj as SpriteImage;
            if (spriteImage1 != null)
            {
                var thisTag = (object)this is SpriteImage._WhiteSquare ? 2 : (object)this is SpriteImage.Frame ? 1 : 0;
                var objTag = (object) spriteImage1 is SpriteImage._WhiteSquare ? 2 : (object) spriteImage1 is SpriteImage.Frame ? 1 : 0;
          if (thisTag == objTag)
          {
            DomainTypes.SpriteImage obj1 = this;
            Microsoft.Xna.Framework.Graphics.Texture2D item2;

                // The tags already matched, so the other side is cast to the same case class
                // without a second check.
                if (!(obj1 is SpriteImage.Texture))
                {
                    if (!(obj1 is SpriteImage.Frame))
                        return true;
                    SpriteImage.Frame frame1 = (SpriteImage.Frame) (object) this;
                    SpriteImage.Frame frame2 = (SpriteImage.Frame) (object) spriteImage1;
                    DomainTypes.SpriteSheet item1 = frame1.item1;
                    DomainTypes.SpriteSheet spriteSheet = frame2.item1;

                    // The sheet must match before the vector is looked at; both go through their
                    // own Equals that takes a comparer.
                    if (item1.Equals((object) spriteSheet, comp))
                    {
                        var vecI1 = frame1.item2;
                        var vecI2 = frame2.item2;
                        return vecI1.Equals((object) vecI2, comp);
                    }

                    return false;
                }

                // Texture branch: only the wrapped Texture2D values are compared, through
                // FSharp.Core generic equality with the comparer.
                SpriteImage.Texture texture1 = (SpriteImage.Texture) (object) this;
                SpriteImage.Texture texture2 = (SpriteImage.Texture) (object) spriteImage1;
                var texture1Item = texture1.item;
                item2 = texture2.item;
                return Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, texture1Item, item2);
          }
          return false;
        }
        return false;
        }
        return !(obj != null);
      }

      /// <summary>
      /// Typed equality. A null argument or differing case numbers give false. Matching cases
      /// compare payloads with the typed Equals of SpriteSheet and VecI, or with GenericEqualityER
      /// for textures.
      /// </summary>
      public bool Equals(DomainTypes.SpriteImage obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            var num1 = (object) this is SpriteImage._WhiteSquare ? 2 : (object) this is SpriteImage.Frame ? 1 : 0;
            var num2 = (object) obj is SpriteImage._WhiteSquare ? 2 : (object) obj is SpriteImage.Frame ? 1 : 0;
            if (num1 == num2)
            {
              DomainTypes.SpriteImage obj1 = this;
              Microsoft.Xna.Framework.Graphics.Texture2D texture2D;
              Microsoft.Xna.Framework.Graphics.Texture2D otherTexture2D;

                if (!(obj1 is SpriteImage.Texture))
                {
                    // Same case number, and neither Texture nor Frame, so both sides are white
                    // squares and are equal.
                    if (!(obj1 is SpriteImage.Frame))
                        return true;

                    SpriteImage.Frame frame1 = (SpriteImage.Frame) (object) this;
                    SpriteImage.Frame frame2 = (SpriteImage.Frame) (object) obj;
                    return frame1.item1.Equals(frame2.item1) && frame1.item2.Equals(frame2.item2);
                }

                SpriteImage.Texture texture1 = (SpriteImage.Texture) (object) this;
                SpriteImage.Texture texture2 = (SpriteImage.Texture) (object) obj;
                texture2D = texture1.item;
                otherTexture2D = texture2.item;  
                return Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityER(texture2D, otherTexture2D);

            }

            return false;
          }
          return false;
        }
        return !(obj != null);
      }

      /// <summary>
      /// Uses an as-cast and then the typed Equals; a non-SpriteImage or null argument gives false.
      /// </summary>
      public sealed override bool Equals(System.Object obj)
      {
        var spriteImage = obj as DomainTypes.SpriteImage;
        return spriteImage!=null?this.Equals(spriteImage):false;
      }
    }

    /// <summary>
    /// Struct holding where to draw (Target), Rotation, Color, Layer and which image to use
    /// (Image). It has value equality and hashing but no ordering. A default Sprite carries a null
    /// Image, and the hashing and comparer-based equality below call methods on Image, so it has to
    /// be set first.
    /// </summary>
    [System.Serializable]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public struct Sprite : System.IEquatable<Sprite>, System.Collections.IStructuralEquatable
    {
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
      public DomainTypes.SpriteTarget Target => this.target;

      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
      public double Rotation => this.rotation;

      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
      public Microsoft.Xna.Framework.Color Color => this.color;

      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
      public float Layer => this.layer;

      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
      public DomainTypes.SpriteImage Image => this.image;

      /// <summary>
      /// Fields are internal and writable inside the assembly; copying a Sprite copies these
      /// values, but the copy's Image still refers to the same SpriteImage object.
      /// </summary>
      internal DomainTypes.SpriteTarget target;

      internal double rotation;

      internal Microsoft.Xna.Framework.Color color;

      internal float layer;

      /// <summary>
      /// The only reference-typed field; it stays null in default(Sprite).
      /// </summary>
      internal DomainTypes.SpriteImage image;

      /// <summary>
      /// Mixes Image, Layer, Color, Rotation and Target, the reverse of declaration order; Image is
      /// hashed through its own GetHashCode(comp), so a null Image throws here.
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp)
      {
        var num = 0;
        num = -1640531527 + (this.image.GetHashCode(comp) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Layer) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Color) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Rotation) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Target) + ((num << 6) + (num >> 2)));
        return num;
      }

      public override int GetHashCode() => this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

      /// <summary>
      /// Type test, then Target, Rotation, Color, Layer and Image in order; Rotation and Layer use
      /// ==, so NaN in either makes the sprites unequal under this overload.
      /// </summary>
      public bool Equals(System.Object obj, System.Collections.IEqualityComparer comp)
      {
        if (!(obj is Sprite))
        {
          return false;
        }

        var sprite = (Sprite) obj;
        return Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, this.Target, sprite.Target) && this.Rotation == sprite.Rotation && Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, this.Color, sprite.Color) && this.Layer == sprite.Layer && this.image.Equals((object) sprite.image, comp);
      }

      /// <summary>
      /// Assigns all five fields as given; Rotation is not normalised and Layer is not clamped.
      /// </summary>
      public Sprite(DomainTypes.SpriteTarget target, double rotation, Microsoft.Xna.Framework.Color color, float layer, DomainTypes.SpriteImage image)
      {
        this.target = target;
        this.rotation = rotation;
        this.color = color;
        this.layer = layer;
        this.image = image;
      }

      /// <summary>
      /// Static factory identical in effect to the constructor.
      /// </summary>
      public static DomainTypes.Sprite create(DomainTypes.SpriteTarget target, double rotation, Microsoft.Xna.Framework.Color color, float layer, DomainTypes.SpriteImage image) => new Sprite(target, rotation, color, layer, image);

      /// <summary>
      /// Typed equality: Target by its own Equals, Color by GenericEqualityER, and Image by its
      /// typed Equals. Rotation and Layer count NaN as equal to NaN, since x != x holds only for
      /// NaN. So two sprites that differ only in having NaN rotations are equal here but not under
      /// the comparer overload.
      /// </summary>
      public bool Equals(DomainTypes.Sprite obj) => this.Target.Equals(obj.Target) && (this.Rotation == obj.Rotation || (this.Rotation != this.Rotation && obj.Rotation != obj.Rotation)) && Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityER(this.Color, obj.Color) && (this.Layer == obj.Layer || (this.Layer != this.Layer && obj.Layer != obj.Layer)) && this.Image.Equals(obj.Image);

      /// <summary>
      /// Type test before unboxing; null or another type gives false.
      /// </summary>
      public override bool Equals(System.Object obj) => obj is Sprite && this.Equals((Sprite) obj);
    }
    /// <summary>
    /// Record of a Color, an F# list of Vec points and a float Layer. Equality and hashing walk the
    /// point list structurally, so two paths with the same points in the same order are equal,
    /// while the same points in another order are not.
    /// </summary>
    [System.Serializable]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class Path : System.IEquatable<Path>, System.Collections.IStructuralEquatable
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal Microsoft.Xna.Framework.Color color;

      /// <summary>
      /// An FSharpList; the empty list is a real object, so an empty path still hashes and compares
      /// without a null check.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal Microsoft.FSharp.Collections.FSharpList<Telnobex.Geometry.DomainTypes.Vec> points;

      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal float layer;

      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
      public Microsoft.Xna.Framework.Color Color => this.color;

      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
      public Microsoft.FSharp.Collections.FSharpList<Telnobex.Geometry.DomainTypes.Vec> Points => this.points;

      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
      public float Layer => this.layer;

      /// <summary>
      /// Keeps the given list object as the points field.
      /// </summary>
      public Path(Microsoft.Xna.Framework.Color color, Microsoft.FSharp.Collections.FSharpList<Telnobex.Geometry.DomainTypes.Vec> points, float layer)
      {
        this.color = color;
        this.points = points;
        this.layer = layer;
      }

      public override string ToString() => Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<DomainTypes.Path, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String, DomainTypes.Path>("%+A")).Invoke((DomainTypes.Path) this);

      /// <summary>
      /// Mixes Layer, Points and Color in that order; the list contributes through its own
      /// structural GetHashCode(comp).
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp)
      {
        if (this!=null){
          var num = 0;
          num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Layer) + ((num<<6) + (num>>2)));
          num = -1640531527 + (this.Points.GetHashCode(comp) + ((num<<6) + (num>>2)));
          num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Color) + ((num<<6) + (num>>2)));
          return num;
        }
        return 0;
      }

      public sealed override int GetHashCode() => this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

      /// <summary>
      /// Compares Color through the comparer, then the list's structural Equals with the same
      /// comparer, then Layer with ==, so a NaN layer never matches under this overload.
      /// </summary>
      public bool Equals(System.Object obj, System.Collections.IEqualityComparer comp)
      {
        if (this != null) return (!(obj is Path)) ? false : Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, this.Color, ((Path) obj).Color) ? this.Points.Equals((object) ((Path) obj).Points, comp) ? this.Layer == ((Path) obj).Layer : false : false;
        return !(obj!=null);
      }

      /// <summary>
      /// Typed equality: a null argument gives false; Color and Points use GenericEqualityER, and
      /// Layer matches when both are the same number or both NaN.
      /// </summary>
      public bool Equals(Path obj) => this!=null?(!object.ReferenceEquals(obj, (System.Object) null))?Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityER(this.Color, obj.Color)?Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityER(this.Points, obj.Points)?(this.Layer == obj.Layer || (this.Layer != this.Layer && obj.Layer != obj.Layer)):false:false:false:object.ReferenceEquals(obj, (System.Object) null);

      public sealed override bool Equals(System.Object obj)
      {
        var path = obj as Path;
        return path!=null?this.Equals(path):false;
      }
    }

        /// <summary>
        /// Same shape as Path, but the points are VecI integer vectors; equality and hashing follow
        /// Path field for field.
        /// </summary>
        [System.Serializable]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class ScreenPath : System.IEquatable<ScreenPath>, System.Collections.IStructuralEquatable
        {
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public Microsoft.Xna.Framework.Color Color => this.color;

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public Microsoft.FSharp.Collections.FSharpList<Telnobex.Common.DomainTypes.VecI> Points => this.points;

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public float Layer => this.layer;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Microsoft.Xna.Framework.Color color;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Microsoft.FSharp.Collections.FSharpList<Telnobex.Common.DomainTypes.VecI> points;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal float layer;

            public ScreenPath(Microsoft.Xna.Framework.Color color, Microsoft.FSharp.Collections.FSharpList<Telnobex.Common.DomainTypes.VecI> points, float layer)
            {
                this.color = color;
                this.points = points;
                this.layer = layer;
            }

            public override string ToString() => Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<ScreenPath, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String, DomainTypes.ScreenPath>("%+A")).Invoke((DomainTypes.ScreenPath) this);

            /// <summary>
            /// Uses the same Layer, Points, Color order as Path. A Path and a ScreenPath can
            /// therefore share a hash code, but they are never equal, because each Equals
            /// type-tests first.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Layer) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (this.Points.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Color) + ((num << 6) + (num >> 2)));
                    return num;
                }
                return 0;
            }

            public sealed override int GetHashCode() => this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(System.Object obj, System.Collections.IEqualityComparer comp)
            {
                // Layer is compared with == here, so a NaN layer never matches.
                if (this != null) return (!(obj is ScreenPath)) ? false : Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, this.Color, ((ScreenPath)obj).Color) ? this.Points.Equals((object)((ScreenPath)obj).Points, comp) ? this.Layer == ((ScreenPath)obj).Layer : false : false;
                return !(obj != null);
            }

            /// <summary>
            /// NaN layers compare equal here, as in Path's typed overload.
            /// </summary>
            public bool Equals(ScreenPath obj) => this != null ? (!object.ReferenceEquals(obj, (System.Object)null)) ? Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityER(this.Color, obj.Color) ? Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityER(this.Points, obj.Points) ? (this.Layer == obj.Layer || (this.Layer != this.Layer && obj.Layer != obj.Layer)) : false : false : false : object.ReferenceEquals(obj, (System.Object)null);

            public sealed override bool Equals(System.Object obj)
            {
                var scrpath = obj as ScreenPath;
                return scrpath != null ? this.Equals(scrpath) : false;
            }
        }

        /// <summary>
        /// Record for a string to draw: Message, a SpriteTarget giving its World or Screen
        /// placement, a SpriteFont, Color, Layer and a float Scale. It has value equality and
        /// hashing but no ordering.
        /// </summary>
        [System.Serializable]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class Text : System.IEquatable<Text>, System.Collections.IStructuralEquatable
        {
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public string Message => this.message;

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public DomainTypes.SpriteTarget Target => this.target;

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public Microsoft.Xna.Framework.Graphics.SpriteFont Font => this.font;

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            public Microsoft.Xna.Framework.Color Color => this.color;

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
            public float Layer => this.layer;

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
            public float Scale => this.scale;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string message;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal DomainTypes.SpriteTarget target;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Microsoft.Xna.Framework.Graphics.SpriteFont font;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Microsoft.Xna.Framework.Color color;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal float layer;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal float scale;

            /// <summary>
            /// Message may be null: hashing maps it to 0, and string.Equals treats two nulls as
            /// equal.
            /// </summary>
            public Text(string message, DomainTypes.SpriteTarget target, Microsoft.Xna.Framework.Graphics.SpriteFont font, Microsoft.Xna.Framework.Color color, float layer, float scale)
            {
                this.message = message;
                this.target = target;
                this.font = font;
                this.color = color;
                this.layer = layer;
                this.scale = scale;
            }

            public override string ToString() => Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Text, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String, DomainTypes.Text>("%+A")).Invoke(this);

            /// <summary>
            /// Hashes Scale, Layer, Color, Font, Target and Message, last field first. Message uses
            /// string.GetHashCode directly and ignores comp, so a custom comparer never changes how
            /// the text contributes.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Scale) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Layer) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Color) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Font) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Target) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (((object)this.Message == null ? 0 : this.Message.GetHashCode()) + ((num << 6) + (num >> 2)));
                    return num;
                }
                return 0;
            }

            public sealed override int GetHashCode() => this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(System.Object obj, System.Collections.IEqualityComparer comp)
            {
                // Message first with ordinal string.Equals, then Target, Font and Color through
                // the comparer, then Layer and Scale with ==.
                if (this != null) return (!(obj is Text)) ? false : string.Equals(Message, ((Text)obj).Message) ? Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, this.Target, ((Text)obj).Target) ? Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, this.Font, ((Text)obj).Font) ? Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, this.Color, ((Text)obj).Color) ? this.Layer == ((Text)obj).Layer ? this.Scale == ((Text)obj).Scale : false : false : false : false : false;
                return !(obj != null);
            }

            /// <summary>
            /// Typed equality in the same order as the comparer overload, except that Layer and
            /// Scale treat NaN as equal to NaN and Target uses SpriteTarget's typed Equals.
            /// </summary>
            public bool Equals(Text obj) => this != null ? (!object.ReferenceEquals(obj, (System.Object)null)) ? string.Equals(this.Message, obj.Message) ? this.Target.Equals(obj.Target) ? Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityER(this.Font, obj.Font) ? Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityER(this.Color, obj.Color) ? ((this.Layer == obj.Layer || (this.Layer != this.Layer && obj.Layer != obj.Layer)) ? (this.Scale == obj.Scale || (this.Scale != this.Scale && obj.Scale != obj.Scale)) : false) : false : false : false : false : false : object.ReferenceEquals(obj, (System.Object)null);

            public sealed override bool Equals(System.Object obj)
            {
                var text = obj as Text;
                return text != null ? this.Equals(text) : false;
            }
        }

        /// <summary>
        /// Record of two ints, Count and Max, a Vec position and a double Width, with equality,
        /// hashing and ordering. Ordering compares Count, then Max, then Pos, then Width through
        /// the shared helpers; no range is enforced on Count or Max.
        /// </summary>
        [System.Serializable]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class DiscreteBar : System.IEquatable<DiscreteBar>, System.Collections.IStructuralEquatable, System.IComparable<DiscreteBar>, System.IComparable, System.Collections.IStructuralComparable
        {
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public int Count => this.count;

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public int Max => this.max;

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public Telnobex.Geometry.DomainTypes.Vec Pos => this.pos;

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            public double Width => this.width;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int count;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int max;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Telnobex.Geometry.DomainTypes.Vec pos;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal double width;

            /// <summary>
            /// Stores the values unchecked, so a negative Count, or a Count above Max, is accepted.
            /// </summary>
            public DiscreteBar(int count, int max, Telnobex.Geometry.DomainTypes.Vec pos, double width)
            {
                this.count = count;
                this.max = max;
                this.pos = pos;
                this.width = width;
            }

            public override string ToString() => Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<DiscreteBar, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String, DomainTypes.DiscreteBar>("%+A")).Invoke((DomainTypes.DiscreteBar) this);

            /// <summary>
            /// Null sorts first, as for Camera; two non-null bars go to CompareDiscreteBars with
            /// the default generic comparer.
            /// </summary>
            public int CompareTo(DiscreteBar obj) => this != null ? obj != null ? DomainTypes.CompareDiscreteBars(this, obj, null) : 1 : obj != null ? -1 : 0;

            public int CompareTo(System.Object obj) => this.CompareTo((DiscreteBar) obj);

            /// <summary>
            /// Comparer overload: casts obj to DiscreteBar, so a different type throws
            /// InvalidCastException, and passes comp on to the Pos and Width comparisons.
            /// </summary>
            public int CompareTo(System.Object obj, System.Collections.IComparer comp) => this != null ? (DiscreteBar) obj != null ? DomainTypes.CompareDiscreteBarsWithComparer(comp, this, (DiscreteBar) obj, null) : 1 : (DiscreteBar) obj != null ? -1 : 0;

            /// <summary>
            /// The two ints enter the mix as themselves rather than through GenericHash. For the
            /// final step with Count = 3, num becomes -1640531527 + 3 + (num &lt;&lt; 6) + (num
            /// &gt;&gt; 2), where num is the value left by Max.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Width) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Pos) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (this.Max + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (this.Count + ((num << 6) + (num >> 2)));
                    return num;
                }
                return 0;
            }

            public sealed override int GetHashCode() => this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(System.Object obj, System.Collections.IEqualityComparer comp)
            {
                // Count and Max by ==, Pos through the comparer, Width by ==, stopping at the
                // first mismatch; a NaN width never matches here.
                if (this != null) return (!(obj is DiscreteBar)) ? false : this.Count == ((DiscreteBar) obj).Count ? this.Max == ((DiscreteBar) obj).Max ? Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, this.Pos, ((DiscreteBar) obj).Pos) ? this.Width == ((DiscreteBar) obj).Width : false : false : false;
                return !(obj!=null);
            }

            /// <summary>
            /// Typed equality: the ints compare exactly, and Width counts NaN as equal to NaN.
            /// </summary>
            public bool Equals(DiscreteBar obj) => this!=null?(!object.ReferenceEquals(obj, (System.Object) null))?this.Count==obj.Count?this.Max==obj.Max?Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityER(this.Pos, obj.Pos)?(this.Width==obj.Width || (this.Width!=this.Width && obj.Width!=obj.Width)):false:false:false:false:object.ReferenceEquals(obj, (System.Object) null);

            public sealed override bool Equals(System.Object obj)
            {
                var discreteBar = obj as DiscreteBar;
                return discreteBar!=null?this.Equals(discreteBar):false;
            }
        }

        /// <summary>
        /// Record of a double Ratio, a Vec Pos and a double Width, with equality, hashing and
        /// ordering. Ordering compares Ratio first, so bars sort by ratio before position; no range
        /// is enforced on Ratio.
        /// </summary>
        [System.Serializable]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class SolidBar : System.IEquatable<SolidBar>, System.Collections.IStructuralEquatable, System.IComparable<SolidBar>, System.IComparable, System.Collections.IStructuralComparable
        {
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public double Ratio => this.ratio;

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public Telnobex.Geometry.DomainTypes.Vec Pos => this.pos;

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public double Width => this.width;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal double ratio;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Telnobex.Geometry.DomainTypes.Vec pos;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal double width;

            public SolidBar(double ratio, Telnobex.Geometry.DomainTypes.Vec pos, double width)
            {
                this.ratio = ratio;
                this.pos = pos;
                this.width = width;
            }

            public override string ToString() => Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<SolidBar, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String, DomainTypes.SolidBar>("%+A")).Invoke((DomainTypes.SolidBar) this);

            /// <summary>
            /// Null sorts first; two non-null bars go to CompareSolidBars.
            /// </summary>
            public int CompareTo(SolidBar obj) => this != null ? obj != null ? DomainTypes.CompareSolidBars(this, obj, null) : 1 : obj != null ? -1 : 0;

            public int CompareTo(System.Object obj) => this.CompareTo((SolidBar) obj);

            /// <summary>
            /// Comparer overload; a non-SolidBar argument throws on the cast.
            /// </summary>
            public int CompareTo(System.Object obj, System.Collections.IComparer comp) => this != null ? (SolidBar) obj != null ? DomainTypes.CompareSolidBarsWithComparer(comp, this, (SolidBar) obj, null) : 1 : (SolidBar) obj != null ? -1 : 0;

            /// <summary>
            /// Mixes Width, then Pos, then Ratio, the reverse of declaration order.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if (this!=null){
                  var num = 0;
                  num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Width) + ((num<<6) + (num>>2)));
                  num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Pos) + ((num<<6) + (num>>2)));
                  num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Ratio) + ((num<<6) + (num>>2)));
                  return num;
                }
                return 0;
            }

            public sealed override int GetHashCode() => this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(System.Object obj, System.Collections.IEqualityComparer comp)
            {
                // Ratio, then Pos, then Width; the doubles use ==, so NaN in either never matches.
                if (this != null) return (!(obj is SolidBar)) ? false : this.Ratio == ((SolidBar) obj).Ratio ? Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, this.Pos, ((SolidBar) obj).Pos) ? this.Width == ((SolidBar) obj).Width : false : false;
                return !(obj!=null);
            }

            /// <summary>
            /// Typed equality that counts NaN as equal to NaN for Ratio and Width.
            /// </summary>
            public bool Equals(SolidBar obj) => this!=null?(!object.ReferenceEquals(obj, (System.Object) null))?(this.Ratio==obj.Ratio || (this.Ratio!=this.Ratio && obj.Ratio!=obj.Ratio))?Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityER(this.Pos, obj.Pos)?(this.Width==obj.Width || (this.Width!=this.Width && obj.Width!=obj.Width)):false:false:false:object.ReferenceEquals(obj, (System.Object) null);

            public sealed override bool Equals(System.Object obj)
            {
                var solidBar = obj as SolidBar;
                return solidBar!=null?this.Equals(solidBar):false;
            }
        }

        /// <summary>
        /// Record of a double Speed, a double Rotation and a Texture2D, with value equality and
        /// hashing but no ordering. Equality checks Speed first, then Rotation, then Texture.
        /// </summary>
        [System.Serializable]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class SpinningActor : System.IEquatable<SpinningActor>, System.Collections.IStructuralEquatable
        {
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public double Speed => this.speed;

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public double Rotation => this.rotation;

            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public Microsoft.Xna.Framework.Graphics.Texture2D Texture => this.texture;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal double speed;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal double rotation;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Microsoft.Xna.Framework.Graphics.Texture2D texture;

            public SpinningActor(double speed, double rotation, Microsoft.Xna.Framework.Graphics.Texture2D texture)
            {
                this.speed = speed;
                this.rotation = rotation;
                this.texture = texture;
            }

            public override string ToString() => Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<DomainTypes.SpinningActor, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String, DomainTypes.SpinningActor>("%+A")).Invoke(this);

            /// <summary>
            /// Mixes Texture, then Rotation, then Speed.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Texture) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Rotation) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Speed) + ((num << 6) + (num >> 2)));
                    return num;
                }
                return 0;
            }

            public sealed override int GetHashCode() => this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(System.Object obj, System.Collections.IEqualityComparer comp)
            {
                // Speed and Rotation with ==, Texture through the comparer.
                if (this != null) return (!(obj is SpinningActor)) ? false : this.Speed == ((SpinningActor) obj).Speed ? this.Rotation == ((SpinningActor) obj).Rotation ? Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, this.Texture, ((SpinningActor) obj).Texture) : false : false;
                return !(obj!=null);
            }

            /// <summary>
            /// Typed equality: NaN speeds or NaN rotations on both sides count as equal.
            /// </summary>
            public bool Equals(SpinningActor obj) => this!=null?(!object.ReferenceEquals(obj, (System.Object) null))?(this.Speed==obj.Speed || (this.Speed!=this.Speed && obj.Speed!=obj.Speed))?(this.Rotation==obj.Rotation || (this.Rotation!=this.Rotation && obj.Rotation!=obj.Rotation))?Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityER(this.Texture, obj.Texture):false:false:false:object.ReferenceEquals(obj, (System.Object) null);

            public sealed override bool Equals(System.Object obj)
            {
                var spinningActor = obj as SpinningActor;
                return spinningActor!=null?this.Equals(spinningActor):false;
            }
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
        public static partial class Particle
        {
            /// <summary>
            /// Particle record of ten fields: Pos, Color, Layer, Velocity, Image, Size, Lifespan,
            /// Remaining, Rotation and AngularVelocity. Its typed equality checks the first six
            /// fields inline and hands the last four to SimpleTailEquals, so the two must be kept
            /// in step when fields change.
            /// </summary>
            [System.Serializable]
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
            public sealed class Simple : System.IEquatable<Simple>, System.Collections.IStructuralEquatable
            {
                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
                public Telnobex.Geometry.DomainTypes.Vec Pos => this.pos;

                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
                public Microsoft.Xna.Framework.Color Color => this.color;

                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
                public float Layer => this.layer;

                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
                public Telnobex.Geometry.DomainTypes.Vec Velocity => this.velocity;

                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
                public DomainTypes.SpriteImage Image => this.image;

                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
                public double Size => this.size;

                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
                public double Lifespan => this.lifespan;

                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
                public double Remaining => this.remaining;

                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 8)]
                public double Rotation => this.rotation;

                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 9)]
                public double AngularVelocity => this.angularVelocity;

                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal Telnobex.Geometry.DomainTypes.Vec pos;

                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal Microsoft.Xna.Framework.Color color;

                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal float layer;

                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal Telnobex.Geometry.DomainTypes.Vec velocity;

                /// <summary>
                /// Image is hashed and compared by calling its own methods, so it must be non-null
                /// for those calls to run.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal DomainTypes.SpriteImage image;

                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal double size;

                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal double lifespan;

                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal double remaining;

                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal double rotation;

                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal double angularVelocity;

                /// <summary>
                /// Stores the ten values as given; Remaining is not checked against Lifespan.
                /// </summary>
                public Simple(Telnobex.Geometry.DomainTypes.Vec pos, Microsoft.Xna.Framework.Color color, float layer, Telnobex.Geometry.DomainTypes.Vec velocity, DomainTypes.SpriteImage image, double size, double lifespan, double remaining, double rotation, double angularVelocity)
                {
                    this.pos = pos;
                    this.color = color;
                    this.layer = layer;
                    this.velocity = velocity;
                    this.image = image;
                    this.size = size;
                    this.lifespan = lifespan;
                    this.remaining = remaining;
                    this.rotation = rotation;
                    this.angularVelocity = angularVelocity;
                }

                public override string ToString() => Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<DomainTypes.Particle.Simple, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String, DomainTypes.Particle.Simple>("%+A")).Invoke((DomainTypes.Particle.Simple) this);

                /// <summary>
                /// Ten-step mix from AngularVelocity back to Pos; Image contributes through
                /// SpriteImage.GetHashCode(comp), which itself seeds with the image's case number.
                /// </summary>
                public int GetHashCode(System.Collections.IEqualityComparer comp)
                {
                    if (this!=null){
                      var num = 0;
                      num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.AngularVelocity) + ((num<<6) + (num>>2)));
                      num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Rotation) + ((num<<6) + (num>>2)));
                      num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Remaining) + ((num<<6) + (num>>2)));
                      num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Lifespan) + ((num<<6) + (num>>2)));
                      num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Size) + ((num<<6) + (num>>2)));
                      num = -1640531527 + (this.Image.GetHashCode(comp) + ((num<<6) + (num>>2)));
                      num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Velocity) + ((num<<6) + (num>>2)));
                      num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Layer) + ((num<<6) + (num>>2)));
                      num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Color) + ((num<<6) + (num>>2)));
                      num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Pos) + ((num<<6) + (num>>2)));
                      return num;
                    }
                    return 0;
                }

                public sealed override int GetHashCode() => this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

                public bool Equals(System.Object obj, System.Collections.IEqualityComparer comp)
                {
                    // Compares all ten fields in declaration order, stopping at the first
                    // mismatch; the doubles and Layer use ==, and Image uses its Equals that takes
                    // a comparer.
                    if (this != null) return (!(obj is Simple)) ? false : Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, this.Pos, ((Simple)obj).Pos) ? Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, this.Color, ((Simple)obj).Color) ? this.Layer == ((Simple)obj).Layer ? Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, this.Velocity, ((Simple)obj).Velocity) ? this.Image.Equals((object)((Simple)obj).Image, comp) ? this.Size == ((Simple)obj).Size ? this.Lifespan == ((Simple)obj).Lifespan ? this.Remaining == ((Simple)obj).Remaining ? this.Rotation == ((Simple)obj).Rotation ? this.AngularVelocity == ((Simple)obj).AngularVelocity : false : false : false : false : false : false : false : false : false;
                    return !(obj != null);
                }

                /// <summary>
                /// Typed equality: checks Pos, Color, Layer, Velocity, Image and Size here, with
                /// NaN treated as equal for Layer and Size. It then hands Lifespan, Remaining,
                /// Rotation and AngularVelocity to SimpleTailEquals. A null argument gives false.
                /// </summary>
                public bool Equals(DomainTypes.Particle.Simple obj) => this != null ? obj != null ? Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityER(this.Pos, obj.Pos) ? Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityER(this.Color, obj.Color) ? (this.Layer == obj.Layer || (this.Layer != this.Layer && obj.Layer != obj.Layer)) ? Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityER(this.Velocity, obj.Velocity) ? this.Image.Equals(obj.Image) ? (this.Size == obj.Size || (this.Size != this.Size && obj.Size != obj.Size)) ? DomainTypes.Particle.SimpleTailEquals(this, obj, null) : false : false : false : false : false : false : false : obj == null;

                public sealed override bool Equals(System.Object obj)
                {
                    var simple = obj as Simple;
                    return simple != null ? this.Equals(simple) : false;
                }
            }

            /// <summary>
            /// Particle record with Pos, Size, Color, Lifespan, Remaining, an int Flavor, an
            /// Explosion SpriteSheet and a Shield Texture2D. Explosion is hashed and compared
            /// through its own methods, so it must be non-null for those calls.
            /// </summary>
            [System.Serializable]
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
            public sealed class Death : System.IEquatable<Death>, System.Collections.IStructuralEquatable
            {
                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
                public Telnobex.Geometry.DomainTypes.Vec Pos => this.pos;

                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
                public double Size => this.size;

                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
                public Microsoft.Xna.Framework.Color Color => this.color;

                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
                public double Lifespan => this.lifespan;

                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
                public double Remaining => this.remaining;

                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
                public int Flavor => this.flavor;

                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
                public DomainTypes.SpriteSheet Explosion => this.explosion;

                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
                public Microsoft.Xna.Framework.Graphics.Texture2D Shield => this.shield;

                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal Telnobex.Geometry.DomainTypes.Vec pos;

                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal double size;

                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal Microsoft.Xna.Framework.Color color;

                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal double lifespan;

                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal double remaining;

                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal int flavor;

                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal DomainTypes.SpriteSheet explosion;

                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal Microsoft.Xna.Framework.Graphics.Texture2D shield;

                /// <summary>
                /// Assigns all eight fields without checks; Flavor accepts any int.
                /// </summary>
                public Death(Telnobex.Geometry.DomainTypes.Vec pos, double size, Microsoft.Xna.Framework.Color color, double lifespan, double remaining, int flavor, DomainTypes.SpriteSheet explosion, Microsoft.Xna.Framework.Graphics.Texture2D shield)
                {
                    this.pos = pos;
                    this.size = size;
                    this.color = color;
                    this.lifespan = lifespan;
                    this.remaining = remaining;
                    this.flavor = flavor;
                    this.explosion = explosion;
                    this.shield = shield;
                }

                public override string ToString() => Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<DomainTypes.Particle.Death, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String, DomainTypes.Particle.Death>("%+A")).Invoke((DomainTypes.Particle.Death) this);

                /// <summary>
                /// Eight-step mix from Shield back to Pos; Flavor goes through GenericHash like the
                /// doubles.
                /// </summary>
                public int GetHashCode(System.Collections.IEqualityComparer comp)
                {
                    if (this!=null){
                      var num = 0;
                      num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Shield) + ((num<<6) + (num>>2)));
                      num = -1640531527 + (this.Explosion.GetHashCode(comp) + ((num<<6) + (num>>2)));
                      num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Flavor) + ((num<<6) + (num>>2)));
                      num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Remaining) + ((num<<6) + (num>>2)));
                      num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Lifespan) + ((num<<6) + (num>>2)));
                      num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Color) + ((num<<6) + (num>>2)));
                      num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Size) + ((num<<6) + (num>>2)));
                      num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.GenericHashWithComparer(comp, this.Pos) + ((num<<6) + (num>>2)));
                      return num;
                    }
                    return 0;
                }

                public sealed override int GetHashCode() => this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

                public bool Equals(System.Object obj, System.Collections.IEqualityComparer comp)
                {
                    // All eight fields in order: Size, Lifespan, Remaining and Flavor use ==,
                    // Explosion uses its Equals that takes a comparer, and the rest use the
                    // comparer.
                    if (this != null) return (!(obj is Death)) ? false : Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, this.Pos, ((Death)obj).Pos) ? this.Size == ((Death)obj).Size ? Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, this.Color, ((Death)obj).Color) ? this.Lifespan == ((Death)obj).Lifespan ? this.Remaining == ((Death)obj).Remaining ? this.Flavor == ((Death)obj).Flavor ? this.Explosion.Equals((object)((Death)obj).Explosion, comp) ? Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityWithComparer(comp, this.Shield, ((Death)obj).Shield) : false : false : false : false : false : false : false;
                    return !(obj!=null);
                }

                /// <summary>
                /// Typed equality: the three doubles count NaN as equal to NaN, Flavor compares
                /// exactly, and Explosion goes through SpriteSheet's typed Equals.
                /// </summary>
                public bool Equals(DomainTypes.Particle.Death obj) => this!=null?obj!=null?Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityER(this.Pos, obj.Pos)?(this.Size==obj.Size || (this.Size!=this.Size && obj.Size!=obj.Size))?Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityER(this.Color, obj.Color)?(this.Lifespan==obj.Lifespan || (this.Lifespan!=this.Lifespan && obj.Lifespan!=obj.Lifespan))?(this.Remaining==obj.Remaining || (this.Remaining!=this.Remaining && obj.Remaining!=obj.Remaining))?this.Flavor==obj.Flavor?this.Explosion.Equals(obj.Explosion)?Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityER(this.Shield, obj.Shield):false:false:false:false:false:false:false:false:obj==null;

                public sealed override bool Equals(System.Object obj)
                {
                    var death = obj as Death;
                    return death!=null?this.Equals(death):false;
                }
            }

            /// <summary>
            /// Union over the two particle records: case Simple (tag 0) wraps a Particle.Simple,
            /// and case Death (tag 1) wraps a Particle.Death. Inside this class the names Simple
            /// and Death refer to the nested case classes, not to the records of the same name, so
            /// the records are written with their full DomainTypes.Particle prefix.
            /// </summary>
            [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
            [System.Serializable]
            [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
            [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
            public abstract class Any : System.IEquatable<Any>, System.Collections.IStructuralEquatable
            {
                [System.Diagnostics.DebuggerNonUserCodeAttribute]
                internal Any()
                {
                }

                /// <summary>
                /// Simple case wrapper; its Item is the record, and equality and hashing delegate
                /// to it.
                /// </summary>
                [Serializable]
                [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
                [System.Runtime.CompilerServices.SpecialName]
                [System.Diagnostics.DebuggerTypeProxyAttribute(typeof (SimpleDebugTypeProxy))]
                public class Simple : DomainTypes.Particle.Any
                {
                    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
                    [System.Diagnostics.DebuggerNonUserCodeAttribute]
                    public DomainTypes.Particle.Simple Item
                    {
                        [System.Diagnostics.DebuggerNonUserCodeAttribute]
                        get
                        {
                            return this.item;
                        }
                    }

                    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                    internal readonly DomainTypes.Particle.Simple item;

                    [System.Diagnostics.DebuggerNonUserCodeAttribute]
                    internal Simple(DomainTypes.Particle.Simple item)
                    {
                        this.item = item;
                    }
                }

                /// <summary>
                /// Death case wrapper, holding a Particle.Death record as Item.
                /// </summary>
                [Serializable]
                [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
                [System.Runtime.CompilerServices.SpecialName]
                [System.Diagnostics.DebuggerTypeProxyAttribute(typeof (DeathDebugTypeProxy))]
                public class Death : DomainTypes.Particle.Any
                {
                    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
                    [System.Diagnostics.DebuggerNonUserCodeAttribute]
                    public DomainTypes.Particle.Death Item
                    {
                        [System.Diagnostics.DebuggerNonUserCodeAttribute]
                        get
                        {
                            return this.item;
                        }
                    }

                    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                    internal readonly DomainTypes.Particle.Death item;

                    [System.Diagnostics.DebuggerNonUserCodeAttribute]
                    internal Death(DomainTypes.Particle.Death item)
                    {
                        this.item = item;
                    }
                }

                /// <summary>
                /// Debugger view for the Simple case, showing the wrapped record as Item.
                /// </summary>
                [System.Runtime.CompilerServices.SpecialName]
                internal class SimpleDebugTypeProxy
                {
                    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
                    [System.Diagnostics.DebuggerNonUserCodeAttribute]
                    public DomainTypes.Particle.Simple Item
                    {
                        [System.Diagnostics.DebuggerNonUserCodeAttribute]
                        get
                        {
                            return this._obj.item;
                        }
                    }

                    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                    internal DomainTypes.Particle.Any.Simple _obj;

                    [System.Diagnostics.DebuggerNonUserCodeAttribute]
                    public SimpleDebugTypeProxy(DomainTypes.Particle.Any.Simple obj)
                    {
                        this._obj = obj;
                    }
                }

                /// <summary>
                /// Debugger view for the Death case, showing the wrapped record as Item.
                /// </summary>
                [System.Runtime.CompilerServices.SpecialName]
                internal class DeathDebugTypeProxy
                {
                    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
                    [System.Diagnostics.DebuggerNonUserCodeAttribute]
                    public DomainTypes.Particle.Death Item
                    {
                        [System.Diagnostics.DebuggerNonUserCodeAttribute]
                        get
                        {
                            return this._obj.item;
                        }
                    }

                    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                    internal DomainTypes.Particle.Any.Death _obj;

                    [System.Diagnostics.DebuggerNonUserCodeAttribute]
                    public DeathDebugTypeProxy(DomainTypes.Particle.Any.Death obj)
                    {
                        this._obj = obj;
                    }
                }

                /// <summary>
                /// Wraps a record in a new case object; the record itself is held by reference,
                /// since it is a class.
                /// </summary>
                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
                public static DomainTypes.Particle.Any NewSimple(DomainTypes.Particle.Simple item) => new Any.Simple(item);

                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                [System.Diagnostics.DebuggerNonUserCodeAttribute]
                public bool IsSimple => (object) this is DomainTypes.Particle.Any.Simple;

                [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
                public static DomainTypes.Particle.Any NewDeath(DomainTypes.Particle.Death item) => new Any.Death(item);

                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                [System.Diagnostics.DebuggerNonUserCodeAttribute]
                public bool IsDeath => (object) this is DomainTypes.Particle.Any.Death;

                /// <summary>
                /// Anything that is not a Death case reads as 0, so Tag is 0 for every Simple case.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                [System.Diagnostics.DebuggerNonUserCodeAttribute]
                public int Tag
                {
                    [System.Diagnostics.DebuggerNonUserCodeAttribute]
                    get
                    {
                        return (object) this is DomainTypes.Particle.Any.Death ? 1 : 0;
                    }
                }

                [System.Runtime.CompilerServices.SpecialName]
                [System.Diagnostics.DebuggerNonUserCodeAttribute]
                internal object __DebugDisplay() => Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<DomainTypes.Particle.Any, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String, System.String>("%+0.8A")).Invoke(this);

                public override string ToString() => Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<DomainTypes.Particle.Any, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String, DomainTypes.Particle.Any>("%+A")).Invoke(this);

                /// <summary>
                /// Seeds with the case number, 0 for Simple or 1 for Death, then adds the wrapped
                /// record's own GetHashCode(comp); for Death the seed gives a shift term of 64.
                /// </summary>
                public int GetHashCode(System.Collections.IEqualityComparer comp)
                {
                    if (this != null)
                    {
                        int num = 0;
                        DomainTypes.Particle.Any obj = this;
                        // Here Simple names the nested case class, so this is a case test, not a
                        // test on the record type.
                        if (obj is Simple)
                        {
                            Any.Simple simple = (Any.Simple)(object)this;
                            num = 0;
                            num = -1640531527 + (simple.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                        // A value that is not the Simple case is cast to Death, the only other
                        // case class.
                        Any.Death death = (Any.Death)(object)this;
                        num = 1;
                        num = -1640531527 + (death.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    return 0;
                }

                public sealed override int GetHashCode() => this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

                public bool Equals(System.Object obj, System.Collections.IEqualityComparer comp)
                {
                    // Null or non-Any arguments give false; equal case numbers lead to the wrapped
                    // records' Equals that takes a comparer.
                    if (this != null)
                    {
                        DomainTypes.Particle.Any obj1 = obj as Any;
                        if (obj1 != null)
                        {
                            var num1 = (object) this is DomainTypes.Particle.Any.Death ? 1 : 0;
                            var num2 = (object) obj1 is DomainTypes.Particle.Any.Death ? 1 : 0;
                            if (num1 == num2)
                            {
                                DomainTypes.Particle.Any obj2 = this;
                                // The case numbers already matched, so obj1 is cast to the same
                                // case as this.
                                if (obj2 is Simple)
                                {
                                    Any.Simple simple1 = (Any.Simple)(object) this;
                                    Any.Simple simple2 = (Any.Simple)(object) obj1;
                                    return simple1.item.Equals((object) simple2.item, comp);
                                }
                                Any.Death death1 = (Any.Death)(object) this;
                                Any.Death death2 = (Any.Death)(object) obj1;
                                var particle1 = death1.item;
                                var particle2 = death2.item;
                                return particle1.Equals((object) particle2, comp);
                            }
                            return false;
                        }
                        return false;
                    }
                    return !(obj != null);
                }

                /// <summary>
                /// Typed equality: the case numbers must match, and then the wrapped records' typed
                /// Equals decides.
                /// </summary>
                public bool Equals(DomainTypes.Particle.Any obj)
                {
                    if (this != null)
                    {
                        if (obj != null)
                        {
                            var num1 = (object) this is DomainTypes.Particle.Any.Death ? 1 : 0;
                            var num2 = (object) obj is DomainTypes.Particle.Any.Death ? 1 : 0;
                            if (num1 == num2)
                            {
                                DomainTypes.Particle.Any obj1 = this;
                                if (obj1 is Simple)
                                {
                                    Any.Simple simple1 = (Any.Simple)(object) this;
                                    Any.Simple simple2 = (Any.Simple)(object) obj;
                                    return simple1.item.Equals(simple2.item);
                                }
                                Any.Death death1 = (Any.Death)(object) this;
                                Any.Death death2 = (Any.Death)(object) obj;
                                return death1.item.Equals(death2.item);
                            }
                            return false;
                        }
                        return false;
                    }
                    return !(obj != null);
                }

                /// <summary>
                /// Uses an as-cast and then the typed Equals; anything else compares unequal.
                /// </summary>
                public sealed override bool Equals(System.Object obj)
                {
                    var particle = obj as Any;
                    return particle!=null?this.Equals(particle):false;
                }
            }
        }

        /// <summary>
        /// Three-way compare of doubles with a fallback: 1.0 vs 2.0 gives -1, 2.0 vs 1.0 gives 1,
        /// and equal values give 0. Only when none of &lt;, &gt; or == holds, which happens when
        /// either side is NaN, does it pass both values to FSharp.Core's comparison with comp.
        /// </summary>
        internal static int CompareDoubles(System.Collections.IComparer comp, double num, double num2) => num < num2 ? -1 : (num > num2 ? 1 : (num == num2 ? 0 : Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, num, num2)));

        /// <summary>
        /// Equality that counts NaN as equal to NaN. For (NaN, NaN), == is false but each side
        /// differs from itself, so the result is true. For (0.0, -0.0), == is already true. For
        /// (1.0, NaN), both tests fail.
        /// </summary>
        internal static bool DoublesEqual(double num, double num2) => num == num2 || (num != num && num2 != num2);

        /// <summary>
        /// Scale comparison using FSharp.Core's default generic comparer.
        /// </summary>
        internal static int CompareCameraScales(Camera @this, Camera obj, Microsoft.FSharp.Core.Unit unitVar) => DomainTypes.CompareCameraScalesWithComparer(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, @this, obj, null);

        /// <summary>
        /// Compares Scale, then TargetScale, then OldScale, and returns the first non-zero result.
        /// For example, scales 1.0 and 1.0 tie, target scales 2.0 and 1.5 give 1, and OldScale is
        /// never read.
        /// </summary>
        internal static int CompareCameraScalesWithComparer(System.Collections.IComparer comp, Camera @this, Camera obj, Microsoft.FSharp.Core.Unit unitVar)
        {
            int num = DomainTypes.CompareDoubles(comp, @this.scale, obj.scale);
            if (num != 0) return num;
            num = DomainTypes.CompareDoubles(comp, @this.targetScale, obj.targetScale);
            if (num != 0) return num;
            return DomainTypes.CompareDoubles(comp, @this.oldScale, obj.oldScale);
        }

        /// <summary>
        /// A null argument gives false; otherwise Offset uses ER generic equality and the three
        /// scales use DoublesEqual, so NaN scales on both sides match.
        /// </summary>
        internal static bool CameraFieldsEqual(Camera @this, Camera obj, Microsoft.FSharp.Core.Unit unitVar) => obj != null && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this.offset, obj.offset) && DomainTypes.DoublesEqual(@this.scale, obj.scale) && DomainTypes.DoublesEqual(@this.targetScale, obj.targetScale) && DomainTypes.DoublesEqual(@this.oldScale, obj.oldScale);

        /// <summary>
        /// DiscreteBar ordering using the default generic comparer.
        /// </summary>
        internal static int CompareDiscreteBars(DiscreteBar @this, DiscreteBar obj, Microsoft.FSharp.Core.Unit unitVar) => DomainTypes.CompareDiscreteBarsWithComparer(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, @this, obj, null);

        /// <summary>
        /// Compares Count, then Max, then Pos, then Width, and the first difference wins. Bars with
        /// Count 2 and 5 return -1 at once; with Count 4 and Max 10 on both, Pos decides.
        /// </summary>
        internal static int CompareDiscreteBarsWithComparer(System.Collections.IComparer comp, DiscreteBar @this, DiscreteBar obj, Microsoft.FSharp.Core.Unit unitVar)
        {
            int num = @this.count < obj.count ? -1 : (@this.count > obj.count ? 1 : 0);
            if (num != 0) return num;
            num = @this.max < obj.max ? -1 : (@this.max > obj.max ? 1 : 0);
            if (num != 0) return num;
            num = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, @this.pos, obj.pos);
            if (num != 0) return num;
            return DomainTypes.CompareDoubles(comp, @this.width, obj.width);
        }

        /// <summary>
        /// SolidBar ordering using the default generic comparer.
        /// </summary>
        internal static int CompareSolidBars(SolidBar @this, SolidBar obj, Microsoft.FSharp.Core.Unit unitVar) => DomainTypes.CompareSolidBarsWithComparer(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, @this, obj, null);

        /// <summary>
        /// Ratio first, then Pos, then Width. Ratios 0.25 and 0.25 tie, so Pos decides; if Pos also
        /// ties, widths 3.0 and 2.0 give 1.
        /// </summary>
        internal static int CompareSolidBarsWithComparer(System.Collections.IComparer comp, SolidBar @this, SolidBar obj, Microsoft.FSharp.Core.Unit unitVar)
        {
            int num = DomainTypes.CompareDoubles(comp, @this.ratio, obj.ratio);
            if (num != 0) return num;
            num = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, @this.pos, obj.pos);
            if (num != 0) return num;
            return DomainTypes.CompareDoubles(comp, @this.width, obj.width);
        }

        public static partial class Particle
        {
            /// <summary>
            /// The last four fields of Particle.Simple's typed equality, each NaN-tolerant through
            /// DoublesEqual; it runs only after the first six fields have matched.
            /// </summary>
            internal static bool SimpleTailEquals(Simple @this, Simple obj, Microsoft.FSharp.Core.Unit unitVar) => DomainTypes.DoublesEqual(@this.lifespan, obj.lifespan) && DomainTypes.DoublesEqual(@this.remaining, obj.remaining) && DomainTypes.DoublesEqual(@this.rotation, obj.rotation) && DomainTypes.DoublesEqual(@this.angularVelocity, obj.angularVelocity);
        }

        /// <summary>
        /// Lookup interface: each method takes one string and returns a Texture2D, SpriteFont,
        /// Model or SpriteSheet. It declares no behaviour for unknown strings, so that is set by
        /// each implementation.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
        public interface IResourceManager
        {
            Texture2D Texture(string p0);   
            SpriteFont Font(string p0); 
            Model Model(string p0); 
            /// <summary>
            /// Returns the SpriteSheet record defined above, so a caller gets the texture and both
            /// sizes in one value.
            /// </summary>
            DomainTypes.SpriteSheet SpriteSheet(string p0); 
        }
    }
}
