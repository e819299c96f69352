/*
 * Converts between world and screen coordinates for a camera that has an offset and a scale, and
 * advances that camera each frame from mouse-edge scrolling and wheel zoom. The `update` method
 * reads an `UpdateInfo` snapshot (settings, frame time, mouse position, wheel delta, resolution,
 * map bounds) and returns a new camera rather than changing the old one. The camera's target and
 * starting scale are carried from one call to the next, so callers must feed each result back into
 * the following `update`. `UpdateInfo` has structural equality, ordering and hashing that compare
 * its fields in declaration order. Small extension modules turn vectors into framework vectors and
 * give a texture's size.
 */
using System;
using Microsoft.FSharp.Core;

namespace Telnobex.Presentation
{
  using Unit = Microsoft.FSharp.Core.Unit;
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class Camera
  {
    /// <summary>
    /// Projects a world point onto the screen. The offset is centred on screen, distances are
    /// multiplied by the scale, and the result is shifted so the offset lands at the middle of the
    /// resolution.
    /// </summary>
    public static Common.DomainTypes.VecI worldToScreen(Geometry.DomainTypes.Vec pos, Common.DomainTypes.VecI resolution, DomainTypes.Camera camera)
    {
      var screenSize = Geometry.DomainTypes.ToVec(resolution);
      // Example: resolution 800x600, offset (10,20), scale 2, pos (15,20) gives (5,0)*2 +
      // (400,300) = (410,300).
      var screen = (pos - camera.Offset) * camera.Scale + screenSize * 0.5;
      // The int casts truncate toward zero, so fractional pixels are dropped and negative values
      // round up (-0.7 becomes 0).
      return new Common.DomainTypes.VecI((int)screen.xComponent, (int)screen.yComponent);
    }

    /// <summary>
    /// Exact inverse of worldToScreen, before its truncation: (410,300) at resolution 800x600,
    /// scale 2, offset (10,20) gives (10,0)*0.5 + (10,20) = (15,20). A scale of zero would make 1.0
    /// / camera.Scale infinite.
    /// </summary>
    public static Geometry.DomainTypes.Vec screenToWorld(Common.DomainTypes.VecI pos, Common.DomainTypes.VecI resolution, DomainTypes.Camera camera) =>
      (Geometry.DomainTypes.ToVec(pos) - Geometry.DomainTypes.ToVec(resolution) * 0.5) * (1.0 / camera.Scale) + camera.Offset;

    /// <summary>
    /// Maps a screen rectangle, given by its corner and size, to the world positions of that corner
    /// and of the opposite corner pos + size.
    /// </summary>
    public static Tuple<Geometry.DomainTypes.Vec, Geometry.DomainTypes.Vec> screenToWorldRect(Common.DomainTypes.VecI pos, Common.DomainTypes.VecI size, Common.DomainTypes.VecI resolution, DomainTypes.Camera camera) =>
      new Tuple<Geometry.DomainTypes.Vec, Geometry.DomainTypes.Vec>(screenToWorld(pos, resolution, camera), screenToWorld(pos + size, resolution, camera));

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Detail
    {
      /// <summary>
      /// Returns -1 when value is inside the low edge band, +1 inside the high band and 0
      /// otherwise. With edge 10 and res 800: 5 gives -1, 795 gives 1, and 790 gives 0 because the
      /// test is a strict greater-than.
      /// </summary>
      public static double scrollDirection(int edge, int value, int res) => value < edge ? -1.0 : (value > res - edge ? 1.0 : 0.0);
    }

    /// <summary>
    /// Tail of the default ordering. It compares the scroll delta, then the resolution, then the
    /// first and the second map-bound corner, stopping at the first difference.
    /// </summary>
    internal static int CompareScrollResolutionBounds(UpdateInfo @this, UpdateInfo obj, Unit unitVar)
    {
      System.Collections.IComparer genericComparer = LanguagePrimitives.GenericComparer;
      int result = @this.scrollDelta < obj.scrollDelta ? -1 : (@this.scrollDelta > obj.scrollDelta ? 1 : 0);
      if (result != 0)
      {
        return result;
      }
      result = @this.resolutionValue.CompareTo(obj.resolutionValue, genericComparer);
      if (result != 0)
      {
        return result;
      }
      var bounds = @this.mapBoundsValue;
      var otherBounds = obj.mapBoundsValue;
      // Bounds are ordered by their first corner and fall back to the second corner only when the
      // first corners tie.
      result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Geometry.DomainTypes.Vec>(genericComparer, bounds.Item1, otherBounds.Item1);
      if (result != 0)
      {
        return result;
      }
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Geometry.DomainTypes.Vec>(genericComparer, bounds.Item2, otherBounds.Item2);
    }

    /// <summary>
    /// Default ordering for UpdateInfo: settings, then dt, then mouse position, then the remaining
    /// fields through CompareScrollResolutionBounds.
    /// </summary>
    internal static int CompareFullState(UpdateInfo @this, UpdateInfo obj, Unit unitVar)
    {
      System.Collections.IComparer genericComparer = LanguagePrimitives.GenericComparer;
      int result = @this.settingsValue.CompareTo(obj.settingsValue, genericComparer);
      if (result != 0)
      {
        return result;
      }
      double deltaTime = @this.deltaTime;
      double otherDeltaTime = obj.deltaTime;
      // The <, > and == tests all fail only when a value is NaN, and in that case the generic
      // comparer decides the order.
      result = deltaTime < otherDeltaTime ? -1 : (deltaTime > otherDeltaTime ? 1 : (deltaTime == otherDeltaTime ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(genericComparer, deltaTime, otherDeltaTime)));
      if (result != 0)
      {
        return result;
      }
      result = @this.mousePosition.CompareTo(obj.mousePosition, genericComparer);
      if (result != 0)
      {
        return result;
      }
      return CompareScrollResolutionBounds(@this, obj, null);
    }

    /// <summary>
    /// Comparer-driven version of CompareScrollResolutionBounds. A positive n is an earlier result
    /// that has already decided the order, so it is returned unchanged. Zero means the earlier
    /// fields tied and the comparison goes on.
    /// </summary>
    internal static int CompareScrollResolutionBoundsBy(System.Collections.IComparer comp, UpdateInfo @this, UpdateInfo objTemp, int n, Unit unitVar)
    {
      if (n > 0)
      {
        return n;
      }
      int result = @this.scrollDelta < objTemp.scrollDelta ? -1 : (@this.scrollDelta > objTemp.scrollDelta ? 1 : 0);
      if (result != 0)
      {
        return result;
      }
      result = @this.resolutionValue.CompareTo(objTemp.resolutionValue, comp);
      if (result != 0)
      {
        return result;
      }
      var bounds = @this.mapBoundsValue;
      var otherBounds = objTemp.mapBoundsValue;
      result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Geometry.DomainTypes.Vec>(comp, bounds.Item1, otherBounds.Item1);
      if (result != 0)
      {
        return result;
      }
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Geometry.DomainTypes.Vec>(comp, bounds.Item2, otherBounds.Item2);
    }

    /// <summary>
    /// Comparer-driven full ordering in the same field order as CompareFullState. When obj is null
    /// the result is 1, so null sorts before any instance.
    /// </summary>
    internal static int CompareFullStateBy(System.Collections.IComparer comp, UpdateInfo @this, object obj, UpdateInfo objTemp, Unit unitVar)
    {
      if ((UpdateInfo)obj != null)
      {
        int result = @this.settingsValue.CompareTo(objTemp.settingsValue, comp);
        if (result != 0)
        {
          return result;
        }
        double deltaTime = @this.deltaTime;
        double otherDeltaTime = objTemp.deltaTime;
        result = deltaTime < otherDeltaTime ? -1 : (deltaTime > otherDeltaTime ? 1 : (deltaTime == otherDeltaTime ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, deltaTime, otherDeltaTime)));
        if (result != 0)
        {
          return result;
        }
        result = @this.mousePosition.CompareTo(objTemp.mousePosition, comp);
        // A negative mouse result is returned here. A positive or zero result is handed on as n,
        // where a positive value is returned as is and zero continues to the scroll comparison.
        if (result < 0)
        {
          return result;
        }
        return CompareScrollResolutionBoundsBy(comp, @this, objTemp, result, null);
      }
      return 1;
    }

    /// <summary>
    /// Folds the fields in reverse declaration order: bounds (both corners mixed together),
    /// resolution, scroll, mouse position, dt and settings. Each step adds the field hash to
    /// shifted copies of the running hash.
    /// </summary>
    internal static int ComputeHash(System.Collections.IEqualityComparer comp, UpdateInfo @this, Unit unitVar)
    {
      int hash = 0;
      var bounds = @this.mapBoundsValue;
      int firstBoundHash = LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Geometry.DomainTypes.Vec>(comp, bounds.Item1);
      // The corners are combined as (h1 * 33) XOR h2, so swapping the two corners usually changes
      // the hash.
      hash = -1640531527 + ((((firstBoundHash << 5) + firstBoundHash) ^ LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Geometry.DomainTypes.Vec>(comp, bounds.Item2)) + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + (@this.resolutionValue.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + (@this.scrollDelta + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + (@this.mousePosition.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.deltaTime) + ((hash << 6) + (hash >> 2)));
      return -1640531527 + (@this.settingsValue.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
    }

    /// <summary>
    /// Field-by-field equality through the given comparer. dt is tested with ==, so a NaN dt makes
    /// two records unequal here, unlike in Equals(UpdateInfo).
    /// </summary>
    internal static bool EqualsWithComparer(UpdateInfo @this, UpdateInfo that, System.Collections.IEqualityComparer comp, Unit unitVar)
    {
      if (@this.settingsValue.Equals(that.settingsValue, comp)
          && @this.deltaTime == that.deltaTime
          && @this.mousePosition.Equals(that.mousePosition, comp)
          && @this.scrollDelta == that.scrollDelta
          && @this.resolutionValue.Equals(that.resolutionValue, comp))
      {
        var bounds = @this.mapBoundsValue;
        var otherBounds = that.mapBoundsValue;
        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Geometry.DomainTypes.Vec>(comp, bounds.Item1, otherBounds.Item1))
        {
          return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Geometry.DomainTypes.Vec>(comp, bounds.Item2, otherBounds.Item2);
        }
        return false;
      }
      return false;
    }

    /// <summary>
    /// Advances the camera one frame. The offset pans toward whichever screen edge the mouse is
    /// near, and the scale eases toward a zoom target set by the wheel. The result holds the new
    /// offset and scale, followed by zoomTarget and zoomStart, which the next call reads back.
    /// </summary>
    [CompilationArgumentCounts(new int[]
    {1, 1})]
    public static DomainTypes.Camera update(UpdateInfo info, DomainTypes.Camera camera) {
      int mouseX = info.mousePos.x;
      int mouseY = info.mousePos.y;
      int resolutionX = info.resolution.x;
      int resolutionY = info.resolution.y;
      int edge = info.settings.scrollEdge;
      // Binds the configured edge width so the X and Y axes can share one helper.
      Func<int, int, double> scrollDirection = (value, res) => Camera.Detail.scrollDirection(edge, value, res);
      double cameraSpeed = info.settings.cameraSpeed;
      // Normalising keeps the diagonal pan as fast as the straight one: corner input (1,1) becomes
      // a unit vector rather than length √2.
      Geometry.DomainTypes.Vec direction = Geometry.Vec.normalize(Geometry.DomainTypes.vec(scrollDirection(mouseX, resolutionX), scrollDirection(mouseY, resolutionY)));
      // Zoom speed comes from the whole gap between the start and target scale, so a larger zoom
      // finishes in about the same time as a smaller one. When the start and target are equal, the
      // speed is 0.
      double zoomSpeed = Math.Abs(camera.OldScale - camera.TargetScale) * 5.0;
      // Each 120 wheel units multiply the target by 1.1. A delta of -240 scales it by 1.1^-2 ≈
      // 0.826, and intermediate deltas give fractional powers.
      double zoomTarget = camera.TargetScale * Math.Pow(1.1, info.scroll / 120.0);
      double zoomStep = Math.Sign(zoomTarget - camera.Scale) * zoomSpeed * info.dt;
      // Snaps to the target when the step would overshoot it. Example: scale 1.05, target 1.1 and
      // step 0.05 is not greater than the remaining 0.05, so zoom = 1.1.
      double zoom = (Math.Abs(zoomStep) > Math.Abs(zoomTarget - camera.Scale)) ? zoomTarget : (camera.Scale + zoomStep);
      // A new wheel input restarts the zoom from the current scale; otherwise the old start is
      // kept. Trace with scale 1, target 1, start 1, scroll 120 and dt 0.1: the target becomes
      // 1.1, the speed is 0 so the scale stays 1, and the start becomes 1. On the next frame the
      // speed is 0.5, so the scale becomes 1.05.
      double zoomStart = (zoomTarget != camera.TargetScale) ? zoom : camera.OldScale;
      var bounds = info.MapBounds;
      Geometry.DomainTypes.Vec minBound = bounds.Item1;
      Geometry.DomainTypes.Vec maxBound = bounds.Item2;
      // Dividing by the scale keeps the on-screen pan speed constant: at scale 2, the world offset
      // moves half as far per frame.
      Geometry.DomainTypes.Vec movement = direction * cameraSpeed * info.dt * (1.0 / camera.Scale);
      // The offset is clamped between the map-bound corners after moving, so the camera cannot pan
      // past the map edges.
      return new DomainTypes.Camera(Geometry.Vec.clamp(minBound, maxBound, camera.Offset + movement), zoom, zoomTarget, zoomStart);
    }

    /// <summary>
    /// Immutable per-frame input to update. Equality, ordering and hashing follow the field order
    /// settings, dt, mousePos, scroll, resolution, MapBounds.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class UpdateInfo : System.IEquatable<UpdateInfo>, System.Collections.IStructuralEquatable, System.IComparable<UpdateInfo>, System.IComparable,
    System.Collections.IStructuralComparable {
        internal Common.DomainTypes.Settings settingsValue;

        internal double deltaTime;

        internal Common.DomainTypes.VecI mousePosition;

        internal int scrollDelta;

        internal Common.DomainTypes.VecI resolutionValue;

        /// <summary>
        /// Minimum and maximum corners that update clamps the camera offset between.
        /// </summary>
        internal System.Tuple<Geometry.DomainTypes.Vec, Geometry.DomainTypes.Vec> mapBoundsValue;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public Common.DomainTypes.Settings settings {
            get {
                return this.settingsValue;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public double dt {
            get {
                return this.deltaTime;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public Common.DomainTypes.VecI mousePos {
            get {
                return this.mousePosition;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public int scroll {
            get {
                return this.scrollDelta;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public Common.DomainTypes.VecI resolution {
            get {
                return this.resolutionValue;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public System.Tuple<Geometry.DomainTypes.Vec, Geometry.DomainTypes.Vec> MapBounds {
            get {
                return this.mapBoundsValue;
            }
        }

        public UpdateInfo(Common.DomainTypes.Settings settings, double dt,
            Common.DomainTypes.VecI mousePos, int scroll, Common.DomainTypes.VecI resolution,
            System.Tuple<Geometry.DomainTypes.Vec, Geometry.DomainTypes.Vec> mapBounds) {
            this.settingsValue = settings;
            this.deltaTime = dt;
            this.mousePosition = mousePos;
            this.scrollDelta = scroll;
            this.resolutionValue = resolution;
            this.mapBoundsValue = mapBounds;
        }

        /// <summary>
        /// Formats the record with F#'s structured %+A printer, which shows every field by name.
        /// </summary>
        public override string ToString() {
            var format = new PrintfFormat<FSharpFunc<UpdateInfo, string>, Unit, string, string, UpdateInfo>("%+A");
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<UpdateInfo, string>>(format).Invoke(this);
        }

        /// <summary>
        /// Default ordering. A null argument makes this instance the greater, and the comparison
        /// itself is done field by field in CompareFullState.
        /// </summary>
        public int CompareTo(UpdateInfo obj) {
            if (this != null) {
                if (obj != null) {
                    return Camera.CompareFullState(this, obj, null);
                }
                return 1;
            }
            if (obj != null) {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException when obj is not an UpdateInfo, and a null
        /// obj passes through as null.
        /// </summary>
        public int CompareTo(object obj) {
            return this.CompareTo((UpdateInfo)obj);
        }

        /// <summary>
        /// Uses the supplied comparer for nested fields. The cast throws for objects of the wrong
        /// type, as in the single-argument overload.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp) {
            UpdateInfo objTemp = (UpdateInfo)obj;
            if (this != null) {
                return Camera.CompareFullStateBy(comp, this, obj, objTemp, null);
            }
            if ((UpdateInfo)obj != null) {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Comparer-driven hash that matches Equals(object, IEqualityComparer). The null branch
        /// yields 0.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp) {
            if (this != null) {
                return Camera.ComputeHash(comp, this, null);
            }
            return 0;
        }

        /// <summary>
        /// Uses F#'s generic equality comparer, so hashing agrees with Equals(UpdateInfo).
        /// </summary>
        public override int GetHashCode() {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Objects that are not an UpdateInfo compare unequal, and matching records are checked
        /// field by field in EqualsWithComparer.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
            if (this != null) {
                UpdateInfo updateInfo;
                return !((updateInfo = (obj as UpdateInfo)) is null) && Camera.EqualsWithComparer(this, updateInfo, comp, null);
            }
            return null == obj;
        }

        public bool Equals(UpdateInfo obj) {
            if (this != null) {
                if (obj != null) {
                    // A NaN dt counts as equal to another NaN here, so records holding NaN still
                    // equal themselves and stay consistent with GetHashCode.
                    if (this.settingsValue.Equals(obj.settingsValue) && (this.deltaTime == obj.deltaTime || (double.IsNaN(this.deltaTime) && double.IsNaN(obj.deltaTime))) && this.mousePosition.Equals(obj.mousePosition) && this.scrollDelta == obj.scrollDelta && this.resolutionValue.Equals(obj.resolutionValue)) {
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<System.Tuple<Geometry.DomainTypes.Vec, Geometry.DomainTypes.Vec>>(this.mapBoundsValue, obj.mapBoundsValue);
                    }
                    return false;
                }
                return false;
            }
            return obj is null;
        }

        /// <summary>
        /// Returns false for null or non-UpdateInfo objects and otherwise defers to the typed
        /// Equals.
        /// </summary>
        public override bool Equals(object obj) {
            UpdateInfo updateInfo;
            return ((updateInfo = (obj as UpdateInfo)) is not null && this.Equals(updateInfo));
        }
    }
  }

  [AutoOpen]
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class Extensions {
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Vec {

      /// <summary>
      /// Narrows each double component to float, so values beyond float precision are rounded.
      /// </summary>
      public static Microsoft.Xna.Framework.Vector2 toXNA(Geometry.DomainTypes.Vec v) => new Microsoft.Xna.Framework.Vector2((float)v.xComponent, (float)v.yComponent);
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Texture2D {
      /// <summary>
      /// Gives the texture's pixel width and height as a double vector.
      /// </summary>
      public static Geometry.DomainTypes.Vec size(Microsoft.Xna.Framework.Graphics.Texture2D t) => Geometry.DomainTypes.vec(t.Width, t.Height);
    }

  }
}
