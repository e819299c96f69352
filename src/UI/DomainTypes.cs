/*
 * Defines the data a UI layer is built from: six kinds of element content, positioned elements, a
 * root that holds a font, an action value, a camera function and the element list, and the input
 * events with their button and modifier types. Each union-like class keeps an int tag set by its
 * constructor. Payload-free cases are shared singletons, cases with data are nested subclasses,
 * New* factories build them and Is* properties test the tag. ButtonPress, ButtonModifier and Event
 * give value equality, ordering and hashing, each keyed first on the tag and then on the payload,
 * with HashStep mixing the parts. ElementContent, Element and Root keep reference equality.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VecI = Telnobex.Common.DomainTypes.VecI;
using Vec = Telnobex.Geometry.DomainTypes.Vec;
using SpriteImage = Telnobex.Presentation.DomainTypes.SpriteImage;

namespace Telnobex.UI
{
    using Unit = Microsoft.FSharp.Core.Unit;
    /// <summary>
    /// From F# code, AutoOpen lets these nested types be used without qualifying them by
    /// DomainTypes.
    /// </summary>
    [AutoOpen]
    public static class DomainTypes
    {
        /// <summary>
        /// Mixes value into a running hash seed, as an unchecked int sum that wraps on overflow.
        /// Example: HashStep(3, 5) = -1640531527 + (5 + (192 + 0)) = -1640531330, since 3 &lt;&lt;
        /// 6 is 192 and 3 &gt;&gt; 2 is 0.
        /// </summary>
        private static int HashStep(int seed, int value) =>
            -1640531527 + (value + ((seed << 6) + (seed >> 2)));

        /// <summary>
        /// Union of six content kinds, tagged 0 to 5. Inside this generic type, Action is the type
        /// parameter, the value callbacks produce, and not System.Action. Equals and GetHashCode
        /// are not overridden, so two contents compare by reference.
        /// </summary>
        [Serializable]
        public class ElementContent<Action>
        {
            /// <summary>
            /// Fixed at construction. Each subclass passes its own constant to the base
            /// constructor, and Tag and every Is* property read this value.
            /// </summary>
            internal readonly int _tag;
            /// <summary>
            /// Minimap carries no payload, so one shared base instance with tag 5 is created once
            /// and returned by every read of the Minimap property.
            /// </summary>
            internal static readonly ElementContent<Action> minimapInstance = new ElementContent<Action>(5);

            /// <summary>
            /// Internal, so outside this assembly content can only be obtained through the New*
            /// factories and the Minimap property.
            /// </summary>
            internal ElementContent(int tag)
            {
                _tag = tag;
            }

            /// <summary>
            /// The factories return the base type, so callers tell the cases apart by Tag, by the
            /// Is* properties or by a type test on the nested class.
            /// </summary>
            public static ElementContent<Action> NewButton(string item1, Color item2, FSharpFunc<Unit, Action> item3) =>
                new Button(item1, item2, item3);

            public bool IsButton => Tag == 0;

            public static ElementContent<Action> NewCommandButton(ButtonSpec<Texture2D, Color, string, Texture2D, string, FSharpFunc<Unit, Action>, string> item) =>
                new CommandButton(item);

            public bool IsCommandButton => Tag == 1;

            public static ElementContent<Action> NewImage(SpriteImage item1, Color item2, double item3, bool item4) =>
                new Image(item1, item2, item3, item4);

            public bool IsImage => Tag == 2;

            public static ElementContent<Action> NewText(float item1, string item2) =>
                new Text(item1, item2);

            public bool IsText => Tag == 3;

            public static ElementContent<Action> NewKeyHook(Keys item1, FSharpFunc<Unit, Action> item2) =>
                new KeyHook(item1, item2);

            public bool IsKeyHook => Tag == 4;

            public static ElementContent<Action> Minimap => minimapInstance;

            public bool IsMinimap => Tag == 5;

            public int Tag => _tag;

            /// <summary>
            /// Every nested subclass overrides ToString, so this text is reached by the Minimap
            /// instance, which is a plain base instance.
            /// </summary>
            public override string ToString() => "Minimap";

            /// <summary>
            /// Tag 0. Item3 takes F#'s unit and returns an Action, so the Action is produced each
            /// time the function is invoked, not when the content is built.
            /// </summary>
            [Serializable]
            public class Button : ElementContent<Action>
            {
                internal readonly string item1;
                internal readonly Color item2;
                internal readonly FSharpFunc<Unit, Action> item3;

                /// <summary>
                /// Passes 0 so that IsButton, and no other Is* property, is true.
                /// </summary>
                internal Button(string item1, Color item2, FSharpFunc<Unit, Action> item3) : base(0)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                    this.item3 = item3;
                }

                public string Item1 => item1;
                public Color Item2 => item2;
                public FSharpFunc<Unit, Action> Item3 => item3;

                public override string ToString() => $"Button ({item1}, {item2}, {item3})";
            }

            /// <summary>
            /// Tag 1. Wraps one ButtonSpec whose seven type arguments fix its textures, colour,
            /// strings and unit-to-Action callback.
            /// </summary>
            [Serializable]
            public class CommandButton : ElementContent<Action>
            {
                internal readonly ButtonSpec<Texture2D, Color, string, Texture2D, string, FSharpFunc<Unit, Action>, string> item;

                /// <summary>
                /// The spec is stored as given. Its callback is invoked only by whoever reads Item.
                /// </summary>
                internal CommandButton(ButtonSpec<Texture2D, Color, string, Texture2D, string, FSharpFunc<Unit, Action>, string> item) : base(1)
                {
                    this.item = item;
                }

                public ButtonSpec<Texture2D, Color, string, Texture2D, string, FSharpFunc<Unit, Action>, string> Item => item;

                public override string ToString() => $"CommandButton {item}";
            }

            /// <summary>
            /// Tag 2. The sprite, colour, double and bool are stored without any check on their
            /// values.
            /// </summary>
            [Serializable]
            public class Image : ElementContent<Action>
            {
                internal readonly SpriteImage item1;
                internal readonly Color item2;
                internal readonly double item3;
                internal readonly bool item4;

                /// <summary>
                /// Passes 2 so that IsImage is the matching test.
                /// </summary>
                internal Image(SpriteImage item1, Color item2, double item3, bool item4) : base(2)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                    this.item3 = item3;
                    this.item4 = item4;
                }

                public SpriteImage Item1 => item1;
                public Color Item2 => item2;
                public double Item3 => item3;
                public bool Item4 => item4;

                public override string ToString() => $"Image ({item1}, {item2}, {item3}, {item4})";
            }

            /// <summary>
            /// Tag 3. Holds a float and a string, stored unchecked.
            /// </summary>
            [Serializable]
            public class Text : ElementContent<Action>
            {
                internal readonly float item1;
                internal readonly string item2;

                internal Text(float item1, string item2) : base(3)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }

                public float Item1 => item1;
                public string Item2 => item2;

                /// <summary>
                /// A null string interpolates as empty text here.
                /// </summary>
                public override string ToString() => $"Text ({item1}, {item2})";
            }

            /// <summary>
            /// Tag 4. Pairs a Keys value with a unit-to-Action callback, using the same deferred
            /// form as Button.
            /// </summary>
            [Serializable]
            public class KeyHook : ElementContent<Action>
            {
                internal readonly Keys item1;
                internal readonly FSharpFunc<Unit, Action> item2;

                /// <summary>
                /// Passes 4 so that IsKeyHook is the matching test.
                /// </summary>
                internal KeyHook(Keys item1, FSharpFunc<Unit, Action> item2) : base(4)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }

                public Keys Item1 => item1;
                public FSharpFunc<Unit, Action> Item2 => item2;

                public override string ToString() => $"KeyHook ({item1}, {item2})";
            }
        }

        /// <summary>
        /// A positioned piece of content. The fields are internal and not readonly, so code in this
        /// assembly can change them after construction, while other assemblies see only the
        /// getters. There is no custom equality, so two elements with equal fields are still
        /// different objects.
        /// </summary>
        [Serializable]
        public sealed class Element<Action>
        {
            internal VecI position;
            internal VecI size;
            internal float depth;
            internal ElementContent<Action> content;

            public VecI Pos => position;
            public VecI Size => size;
            public float Depth => depth;
            public ElementContent<Action> Content => content;

            /// <summary>
            /// Stores pos in the field named position. Size and depth are not checked for sign or
            /// range.
            /// </summary>
            public Element(VecI pos, VecI size, float depth, ElementContent<Action> content)
            {
                position = pos;
                this.size = size;
                this.depth = depth;
                this.content = content;
            }

            /// <summary>
            /// The doubled braces in the interpolated string produce literal braces around the
            /// record-like text.
            /// </summary>
            public override string ToString() =>
                $"{{ Pos = {position}; Size = {size}; Depth = {depth}; Content = {content} }}";
        }

        /// <summary>
        /// Union of five inputs: singleton Left, Right and Middle, plus Scroll with an int and Key
        /// with a Keys value. Value equality, ordering and hashing let it be compared by value and
        /// used inside F# sets and maps.
        /// </summary>
        [Serializable]
        public class ButtonPress : IEquatable<ButtonPress>, IStructuralEquatable, IComparable<ButtonPress>, IComparable, IStructuralComparable
        {
            internal readonly int _tag;
            internal static readonly ButtonPress leftInstance = new ButtonPress(0);
            internal static readonly ButtonPress rightInstance = new ButtonPress(1);
            internal static readonly ButtonPress middleInstance = new ButtonPress(2);

            internal ButtonPress(int tag)
            {
                _tag = tag;
            }

            public static ButtonPress Left => leftInstance;
            public bool IsLeft => Tag == 0;

            public static ButtonPress Right => rightInstance;
            public bool IsRight => Tag == 1;

            public static ButtonPress Middle => middleInstance;
            public bool IsMiddle => Tag == 2;

            public static ButtonPress NewScroll(int item) => new Scroll(item);
            public bool IsScroll => Tag == 3;

            public static ButtonPress NewKey(Keys item) => new Key(item);
            public bool IsKey => Tag == 4;
            /// <summary>
            /// True for tags 0 to 2. Scroll (tag 3) and Key (tag 4) both report false.
            /// </summary>
            public bool IsMouse => Tag <= 2;

            public int Tag => _tag;
            /// <summary>
            /// Constants that mirror the tag values, for switching on Tag without bare literals.
            /// </summary>
            public static class Tags { public const int Left = 0; public const int Right = 1; public const int Middle = 2; public const int Scroll = 3; public const int Key = 4; }

            public override string ToString()
            {
                // The subclass patterns are tried first. The remaining tags are payload-free
                // singletons, so the tag alone picks the text, and any tag other than 0 or 1
                // prints "Middle".
                switch (this)
                {
                    case Scroll scroll: return $"Scroll {scroll.item}";
                    case Key key: return $"Key {key.item}";
                    default: return _tag == 0 ? "Left" : _tag == 1 ? "Right" : "Middle";
                }
            }

            /// <summary>
            /// A null argument sorts below any instance. Different cases order by tag, so Left &lt;
            /// Right &lt; Middle &lt; Scroll &lt; Key. The difference of two tags in 0 to 4 cannot
            /// overflow. Same-tag cases then compare their payload, so Scroll 1 sorts before Scroll
            /// 2.
            /// </summary>
            public int CompareTo(ButtonPress obj)
            {
                if (obj == null) return 1;
                if (_tag != obj._tag) return _tag - obj._tag;
                switch (this)
                {
                    case Scroll scroll: return scroll.item.CompareTo(((Scroll)obj).item);
                    // Keys compare by their underlying int value, so the order follows enum
                    // numbering rather than key names.
                    case Key key: return ((int)key.item).CompareTo((int)((Key)obj).item);
                    default: return 0;
                }
            }

            /// <summary>
            /// A non-ButtonPress argument throws InvalidCastException. A null argument casts to
            /// null and yields 1.
            /// </summary>
            public int CompareTo(object obj) => CompareTo((ButtonPress)obj);

            /// <summary>
            /// The comparer is not used. Payloads are an int or an enum and are compared directly.
            /// </summary>
            public int CompareTo(object obj, IComparer comp) => CompareTo((ButtonPress)obj);

            /// <summary>
            /// Singletons hash to their tag (0, 1 or 2). Scroll and Key fold their payload into a
            /// seed equal to their tag. Values that are Equal get the same hash, which keeps this
            /// consistent with Equals.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                switch (this)
                {
                    case Scroll scroll: return HashStep(3, scroll.item);
                    case Key key: return HashStep(4, (int)key.item);
                    default: return _tag;
                }
            }

            /// <summary>
            /// Sealed so no subclass can break the match with Equals. It routes through the
            /// structural overload, which ignores its comparer.
            /// </summary>
            public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// The comparer is ignored. Null and non-ButtonPress objects give false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) => obj is ButtonPress other && Equals(other);

            /// <summary>
            /// Cases with different tags are never equal. Singletons of the same tag are equal
            /// without further checks, and Scroll and Key also need equal payloads.
            /// </summary>
            public bool Equals(ButtonPress obj)
            {
                if (obj == null || _tag != obj._tag) return false;
                switch (this)
                {
                    case Scroll scroll: return scroll.item == ((Scroll)obj).item;
                    case Key key: return key.item == ((Key)obj).item;
                    default: return true;
                }
            }

            /// <summary>
            /// Because other is typed ButtonPress, overload resolution calls the typed Equals
            /// above.
            /// </summary>
            public sealed override bool Equals(object obj) => obj is ButtonPress other && Equals(other);

            /// <summary>
            /// Tag 3. The int payload has no range restriction.
            /// </summary>
            [Serializable]
            public class Scroll : ButtonPress
            {
                internal readonly int item;

                internal Scroll(int item) : base(3)
                {
                    this.item = item;
                }

                public int Item => item;
            }

            /// <summary>
            /// Tag 4. Equal Keys values make equal Key presses even when they are distinct objects.
            /// </summary>
            [Serializable]
            public class Key : ButtonPress
            {
                internal readonly Keys item;

                internal Key(Keys item) : base(4)
                {
                    this.item = item;
                }

                public Keys Item => item;
            }
        }

        /// <summary>
        /// Three payload-free singletons in a sealed class, so the tag alone decides equality,
        /// order and hash. F# sets are kept sorted by comparison, so a set of modifiers lists them
        /// as Shift, Ctrl, Alt.
        /// </summary>
        [Serializable]
        public sealed class ButtonModifier : IEquatable<ButtonModifier>, IStructuralEquatable, IComparable<ButtonModifier>, IComparable, IStructuralComparable
        {
            internal readonly int _tag;
            internal static readonly ButtonModifier shiftInstance = new ButtonModifier(0);
            internal static readonly ButtonModifier ctrlInstance = new ButtonModifier(1);
            internal static readonly ButtonModifier altInstance = new ButtonModifier(2);

            internal ButtonModifier(int tag)
            {
                _tag = tag;
            }

            public static ButtonModifier Shift => shiftInstance;
            public bool IsShift => Tag == 0;

            public static ButtonModifier Ctrl => ctrlInstance;
            public bool IsCtrl => Tag == 1;

            public static ButtonModifier Alt => altInstance;
            public bool IsAlt => Tag == 2;

            public int Tag => _tag;

            /// <summary>
            /// Tag 2 falls to the default branch.
            /// </summary>
            public override string ToString()
            {
                switch (_tag)
                {
                    case 0: return "Shift";
                    case 1: return "Ctrl";
                    default: return "Alt";
                }
            }

            /// <summary>
            /// Null sorts below any modifier. Otherwise the tag difference orders them, for example
            /// Ctrl compared to Alt gives 1 - 2 = -1.
            /// </summary>
            public int CompareTo(ButtonModifier obj)
            {
                if (obj == null) return 1;
                return _tag - obj._tag;
            }

            public int CompareTo(object obj) => CompareTo((ButtonModifier)obj);

            public int CompareTo(object obj, IComparer comp) => CompareTo((ButtonModifier)obj);

            /// <summary>
            /// The hash is the tag itself (0, 1 or 2), matching the tag-only Equals.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) => _tag;

            public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp) => obj is ButtonModifier other && _tag == other._tag;

            public bool Equals(ButtonModifier obj) => obj != null && _tag == obj._tag;

            public sealed override bool Equals(object obj) => obj is ButtonModifier other && Equals(other);
        }

        /// <summary>
        /// Abstract union of four input events, tagged 0 to 3. With no base instances, each event
        /// is one of the nested subclasses.
        /// </summary>
        [Serializable]
        public abstract class Event : IEquatable<Event>, IStructuralEquatable, IComparable<Event>, IComparable, IStructuralComparable
        {
            internal readonly int _tag;

            /// <summary>
            /// Internal, so only subclasses within this assembly can set a tag.
            /// </summary>
            internal Event(int tag)
            {
                _tag = tag;
            }

            public static Event NewMouseMove(VecI item) => new MouseMove(item);
            public bool IsMouseMove => Tag == 0;

            /// <summary>
            /// ButtonUp and ButtonDown share the same payload shape and differ only by tag, which
            /// keeps them unequal and ordered apart.
            /// </summary>
            public static Event NewButtonUp(ButtonPress item1, FSharpSet<ButtonModifier> item2, VecI item3) =>
                new ButtonUp(item1, item2, item3);
            public bool IsButtonUp => Tag == 1;

            public static Event NewButtonDown(ButtonPress item1, FSharpSet<ButtonModifier> item2, VecI item3) =>
                new ButtonDown(item1, item2, item3);
            public bool IsButtonDown => Tag == 2;

            /// <summary>
            /// Holds a modifier set and a pair of VecI values.
            /// </summary>
            public static Event NewSelect(FSharpSet<ButtonModifier> item1, Tuple<VecI, VecI> item2) =>
                new Select(item1, item2);
            public bool IsSelect => Tag == 3;

            public int Tag => _tag;
            public static class Tags { public const int MouseMove = 0; public const int ButtonUp = 1; public const int ButtonDown = 2; public const int Select = 3; }

            /// <summary>
            /// Any subclass not matched above falls back to the object's default text.
            /// </summary>
            public override string ToString()
            {
                switch (this)
                {
                    case MouseMove mouseMove: return $"MouseMove {mouseMove.item}";
                    case ButtonUp buttonUp: return $"ButtonUp ({buttonUp.item1}, {buttonUp.item2}, {buttonUp.item3})";
                    case ButtonDown buttonDown: return $"ButtonDown ({buttonDown.item1}, {buttonDown.item2}, {buttonDown.item3})";
                    case Select select: return $"Select ({select.item1}, {select.item2})";
                    default: return base.ToString();
                }
            }

            /// <summary>
            /// Lexicographic order: the press first, then the modifier set, then the position, and
            /// the first nonzero result wins. Example: ButtonDown Left against ButtonDown Right
            /// gives 0 - 1 = -1 from the presses, whatever the positions are.
            /// </summary>
            private static int CompareButtonArgs(ButtonPress press, FSharpSet<ButtonModifier> modifiers, VecI position,
                ButtonPress otherPress, FSharpSet<ButtonModifier> otherModifiers, VecI otherPosition, IComparer comp)
            {
                int result = press.CompareTo((object)otherPress, comp);
                if (result != 0) return result;
                // F# generic comparison on the two sets compares their elements, and those use
                // ButtonModifier's CompareTo.
                result = LanguagePrimitives.GenericComparisonWithComparer(comp, modifiers, otherModifiers);
                if (result != 0) return result;
                return position.CompareTo((object)otherPosition, comp);
            }

            /// <summary>
            /// Seeding with the tag lets ButtonUp and ButtonDown with identical payloads usually
            /// hash differently. It folds in position, modifiers and press, in that order. This
            /// order need not match the comparison order, only agree with Equals.
            /// </summary>
            private static int HashButtonArgs(int tag, ButtonPress press, FSharpSet<ButtonModifier> modifiers, VecI position, IEqualityComparer comp)
            {
                int hash = HashStep(tag, position.GetHashCode(comp));
                hash = HashStep(hash, LanguagePrimitives.GenericHashWithComparer(comp, modifiers));
                return HashStep(hash, press.GetHashCode(comp));
            }

            /// <summary>
            /// The typed overload supplies F#'s generic comparer and shares the structural path.
            /// </summary>
            public int CompareTo(Event obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

            /// <summary>
            /// A non-Event argument throws InvalidCastException on the cast.
            /// </summary>
            public int CompareTo(object obj) => CompareTo((Event)obj);

            /// <summary>
            /// Null sorts below any event. Then the tag orders the cases as MouseMove &lt; ButtonUp
            /// &lt; ButtonDown &lt; Select, and the difference of tags 0 to 3 cannot overflow.
            /// Same-tag events compare their payloads.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                var other = (Event)obj;
                if (other == null) return 1;
                if (_tag != other._tag) return _tag - other._tag;
                switch (this)
                {
                    case MouseMove mouseMove:
                        return mouseMove.item.CompareTo((object)((MouseMove)other).item, comp);
                    case ButtonUp buttonUp:
                    {
                        var that = (ButtonUp)other;
                        return CompareButtonArgs(buttonUp.item1, buttonUp.item2, buttonUp.item3, that.item1, that.item2, that.item3, comp);
                    }
                    case ButtonDown buttonDown:
                    {
                        var that = (ButtonDown)other;
                        return CompareButtonArgs(buttonDown.item1, buttonDown.item2, buttonDown.item3, that.item1, that.item2, that.item3, comp);
                    }
                    case Select select:
                    {
                        var that = (Select)other;
                        int result = LanguagePrimitives.GenericComparisonWithComparer(comp, select.item1, that.item1);
                        if (result != 0) return result;
                        // Select orders by modifier set first, then by the tuple's first VecI,
                        // then by its second.
                        result = select.item2.Item1.CompareTo((object)that.item2.Item1, comp);
                        if (result != 0) return result;
                        return select.item2.Item2.CompareTo((object)that.item2.Item2, comp);
                    }
                    // Any unmatched subclass compares as equal to any event with the same tag.
                    default:
                        return 0;
                }
            }

            /// <summary>
            /// Each case folds its tag and payload through HashStep, so events that are Equal hash
            /// alike.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                switch (this)
                {
                    case MouseMove mouseMove:
                        return HashStep(0, mouseMove.item.GetHashCode(comp));
                    case ButtonUp buttonUp:
                        return HashButtonArgs(1, buttonUp.item1, buttonUp.item2, buttonUp.item3, comp);
                    case ButtonDown buttonDown:
                        return HashButtonArgs(2, buttonDown.item1, buttonDown.item2, buttonDown.item3, comp);
                    case Select select:
                    {
                        int first = select.item2.Item1.GetHashCode(comp);
                        // The two VecI hashes are combined as first * 33 xor second before seeding
                        // with 3. Example: hashes 2 and 1 give (64 + 2) ^ 1 = 67, then HashStep(3,
                        // 67) = -1640531268. The modifier set is then folded in last.
                        int hash = HashStep(3, ((first << 5) + first) ^ select.item2.Item2.GetHashCode(comp));
                        return HashStep(hash, LanguagePrimitives.GenericHashWithComparer(comp, select.item1));
                    }
                    default:
                        // Any unmatched subclass hashes to 0.
                        return 0;
                }
            }

            /// <summary>
            /// Sealed so subclasses keep hashing consistent with Equals. It uses F#'s generic
            /// equality comparer.
            /// </summary>
            public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// The structural form passes comp down to each payload part, and compares Select's
            /// tuple elements one at a time.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                var other = obj as Event;
                if (other == null || _tag != other._tag) return false;
                switch (this)
                {
                    case MouseMove mouseMove:
                        return mouseMove.item.Equals((object)((MouseMove)other).item, comp);
                    case ButtonUp buttonUp:
                    {
                        var that = (ButtonUp)other;
                        return buttonUp.item1.Equals((object)that.item1, comp)
                            && LanguagePrimitives.GenericEqualityWithComparer(comp, buttonUp.item2, that.item2)
                            && buttonUp.item3.Equals((object)that.item3, comp);
                    }
                    case ButtonDown buttonDown:
                    {
                        var that = (ButtonDown)other;
                        return buttonDown.item1.Equals((object)that.item1, comp)
                            && LanguagePrimitives.GenericEqualityWithComparer(comp, buttonDown.item2, that.item2)
                            && buttonDown.item3.Equals((object)that.item3, comp);
                    }
                    case Select select:
                    {
                        var that = (Select)other;
                        return LanguagePrimitives.GenericEqualityWithComparer(comp, select.item1, that.item1)
                            && select.item2.Item1.Equals((object)that.item2.Item1, comp)
                            && select.item2.Item2.Equals((object)that.item2.Item2, comp);
                    }
                    default:
                        return false;
                }
            }

            /// <summary>
            /// The typed form uses F#'s equivalence-relation equality, GenericEqualityER, for the
            /// sets and tuples.
            /// </summary>
            public bool Equals(Event obj)
            {
                if (obj == null || _tag != obj._tag) return false;
                switch (this)
                {
                    case MouseMove mouseMove:
                        return mouseMove.item.Equals(((MouseMove)obj).item);
                    case ButtonUp buttonUp:
                    {
                        var that = (ButtonUp)obj;
                        return buttonUp.item1.Equals(that.item1)
                            && LanguagePrimitives.GenericEqualityER(buttonUp.item2, that.item2)
                            && buttonUp.item3.Equals(that.item3);
                    }
                    case ButtonDown buttonDown:
                    {
                        var that = (ButtonDown)obj;
                        return buttonDown.item1.Equals(that.item1)
                            && LanguagePrimitives.GenericEqualityER(buttonDown.item2, that.item2)
                            && buttonDown.item3.Equals(that.item3);
                    }
                    case Select select:
                    {
                        var that = (Select)obj;
                        // The whole tuple is compared in one call, which compares its two elements
                        // structurally.
                        return LanguagePrimitives.GenericEqualityER(select.item1, that.item1)
                            && LanguagePrimitives.GenericEqualityER(select.item2, that.item2);
                    }
                    default:
                        return false;
                }
            }

            /// <summary>
            /// Because other is typed Event, overload resolution calls the typed Equals.
            /// </summary>
            public sealed override bool Equals(object obj) => obj is Event other && Equals(other);

            /// <summary>
            /// Tag 0. Holds one VecI.
            /// </summary>
            [Serializable]
            public class MouseMove : Event
            {
                internal readonly VecI item;

                internal MouseMove(VecI item) : base(0)
                {
                    this.item = item;
                }

                public VecI Item => item;
            }

            /// <summary>
            /// Tag 1. Holds a press, its modifier set and a VecI.
            /// </summary>
            [Serializable]
            public class ButtonUp : Event
            {
                internal readonly ButtonPress item1;
                internal readonly FSharpSet<ButtonModifier> item2;
                internal readonly VecI item3;

                internal ButtonUp(ButtonPress item1, FSharpSet<ButtonModifier> item2, VecI item3) : base(1)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                    this.item3 = item3;
                }

                public ButtonPress Item1 => item1;
                public FSharpSet<ButtonModifier> Item2 => item2;
                public VecI Item3 => item3;
            }

            /// <summary>
            /// Tag 2. Same payload as ButtonUp, kept apart by tag only.
            /// </summary>
            [Serializable]
            public class ButtonDown : Event
            {
                internal readonly ButtonPress item1;
                internal readonly FSharpSet<ButtonModifier> item2;
                internal readonly VecI item3;

                internal ButtonDown(ButtonPress item1, FSharpSet<ButtonModifier> item2, VecI item3) : base(2)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                    this.item3 = item3;
                }

                public ButtonPress Item1 => item1;
                public FSharpSet<ButtonModifier> Item2 => item2;
                public VecI Item3 => item3;
            }

            /// <summary>
            /// Tag 3. Holds a modifier set and a tuple of two VecI values.
            /// </summary>
            [Serializable]
            public class Select : Event
            {
                internal readonly FSharpSet<ButtonModifier> item1;
                internal readonly Tuple<VecI, VecI> item2;

                internal Select(FSharpSet<ButtonModifier> item1, Tuple<VecI, VecI> item2) : base(3)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }

                public FSharpSet<ButtonModifier> Item1 => item1;
                public Tuple<VecI, VecI> Item2 => item2;
            }
        }

        /// <summary>
        /// Top-level UI description. It pairs a SpriteFont and a fixed Action value with a function
        /// from Vec to Action and the element list. There is no custom equality, so roots compare
        /// by reference.
        /// </summary>
        [Serializable]
        public sealed class Root<Action>
        {
            internal SpriteFont font;
            internal Action consumed;
            /// <summary>
            /// Stored as cameraRelative but exposed as the SetCameraRelative property and passed in
            /// as setCameraRelative.
            /// </summary>
            internal FSharpFunc<Vec, Action> cameraRelative;
            internal FSharpList<Element<Action>> elements;

            public SpriteFont Font => font;
            public Action Consumed => consumed;
            public FSharpFunc<Vec, Action> SetCameraRelative => cameraRelative;
            public FSharpList<Element<Action>> Elements => elements;

            /// <summary>
            /// Stores all four arguments unchanged. An empty element list is accepted.
            /// </summary>
            public Root(SpriteFont font, Action consumed, FSharpFunc<Vec, Action> setCameraRelative, FSharpList<Element<Action>> elements)
            {
                this.font = font;
                this.consumed = consumed;
                cameraRelative = setCameraRelative;
                this.elements = elements;
            }

            /// <summary>
            /// Doubled braces emit literal braces. The element list prints in F# list form.
            /// </summary>
            public override string ToString() =>
                $"{{ Font = {font}; Consumed = {consumed}; SetCameraRelative = {cameraRelative}; Elements = {elements} }}";
        }
    }
}
