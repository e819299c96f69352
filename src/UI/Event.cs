/*
 * Turns two mouse and keyboard snapshots, the previous frame's and the current one's, into a list
 * of UI events. fromStateChange reads the held modifiers once from the current keyboard state and
 * passes that set to both the mouse and keyboard converters, so every button and key event from
 * one call carries the same modifiers. The mouse events come first, then the keyboard ones. The
 * small sealed function classes are the per-item functions those converters pass to the F# list
 * and set functions. ModifierSequence is the lazy sequence that lists the held modifiers.
 */
namespace Telnobex.UI
{
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Collections;
    using System.Runtime.CompilerServices;
    using Microsoft.Xna.Framework;
    using Microsoft.FSharp.Core.CompilerServices;
    using Microsoft.Xna.Framework.Input;
    using System;
    using static Telnobex.Common.DomainTypes;
    using System.Collections.Generic;
    using Telnobex.Common;
    using Telnobex.Extensions;
    using System.Diagnostics;
    using VecI = Telnobex.Common.DomainTypes.VecI;

    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Event
    {
        [CompilationMapping(SourceConstructFlags.Module)]
        public static partial class Detail
        {
            /// <summary>
            /// Builds five optional events and keeps the present ones in a fixed order: left, right
            /// and middle button transitions, then a scroll, then a move. A frame where the mouse
            /// moved while the left button went down therefore yields ButtonDown(Left) followed by
            /// MouseMove.
            /// </summary>
            public static FSharpList<global::Telnobex.UI.DomainTypes.Event> fromMouseStateChange(MouseState old, MouseState cur, FSharpSet<DomainTypes.ButtonModifier> modifiers)
            {
                VecI pos = new VecI(cur.X, cur.Y);
                // Wheel delta since the previous snapshot: 240 after 120 gives 120, and a drop
                // gives a negative value.
                int scroll = cur.ScrollWheelValue - old.ScrollWheelValue;
                FSharpOption<global::Telnobex.UI.DomainTypes.Event> left = fromButtonChange(old, cur, modifiers, pos, new LeftButtonState(), DomainTypes.ButtonPress.Left);
                FSharpOption<global::Telnobex.UI.DomainTypes.Event> right = fromButtonChange(old, cur, modifiers, pos, new RightButtonState(), DomainTypes.ButtonPress.Right);
                FSharpOption<global::Telnobex.UI.DomainTypes.Event> middle = fromButtonChange(old, cur, modifiers, pos, new MiddleButtonState(), DomainTypes.ButtonPress.Middle);
                // Scrolling produces only a ButtonDown carrying the delta, never a matching
                // ButtonUp. An unchanged wheel gives null, which is F#'s None.
                FSharpOption<global::Telnobex.UI.DomainTypes.Event> scrolled = scroll == 0
                    ? null
                    : FSharpOption<global::Telnobex.UI.DomainTypes.Event>.Some(global::Telnobex.UI.DomainTypes.Event.NewButtonDown(DomainTypes.ButtonPress.NewScroll(scroll), modifiers, pos));
                // A move carries the current position but no modifiers, and fires on any change of
                // position, whatever the buttons do.
                FSharpOption<global::Telnobex.UI.DomainTypes.Event> moved = !old.Position.Equals(cur.Position)
                    ? FSharpOption<global::Telnobex.UI.DomainTypes.Event>.Some(global::Telnobex.UI.DomainTypes.Event.NewMouseMove(new VecI(cur.Position.X, cur.Position.Y)))
                    : null;
                FSharpList<FSharpOption<global::Telnobex.UI.DomainTypes.Event>> candidates = ListModule.OfArray<FSharpOption<global::Telnobex.UI.DomainTypes.Event>>(new[] { left, right, middle, scrolled, moved });
                // Choose with the identity function drops the None entries, unwraps the rest and
                // keeps their order.
                return ListModule.Choose<FSharpOption<global::Telnobex.UI.DomainTypes.Event>, global::Telnobex.UI.DomainTypes.Event>(new IdentityFilter(), candidates);
            }

            /// <summary>
            /// Keys returned by Set.differenceAll of the old and current pressed sets are split by
            /// whether they are down now. Those become ButtonDown events and the others ButtonUp
            /// events, all with the given modifiers and mouse position, and the downs come first.
            /// </summary>
            public static FSharpList<global::Telnobex.UI.DomainTypes.Event> fromKeyboardStateChange(KeyboardState old, KeyboardState cur, FSharpSet<DomainTypes.ButtonModifier> modifiers, VecI screenPos)
            {
                FSharpSet<Keys> oldPressed = new FSharpSet<Keys>(old.GetPressedKeys());
                FSharpSet<Keys> curPressed = new FSharpSet<Keys>(cur.GetPressedKeys());
                // Partition puts keys the predicate accepts, those pressed in cur, in Item1 and
                // the rest in Item2.
                Tuple<FSharpList<Keys>, FSharpList<Keys>> split = ListModule.Partition<Keys>(new KeyPressedFilter(curPressed), SetModule.ToList<Keys>(global::Telnobex.Extensions.Set.differenceAll<Keys>(oldPressed, curPressed)));
                FSharpList<Keys> released = split.Item2;
                FSharpList<Keys> pressed = split.Item1;
                return ListModule.Append<global::Telnobex.UI.DomainTypes.Event>(
                    ListModule.Map<Keys, global::Telnobex.UI.DomainTypes.Event>(new KeyDownEvent(modifiers, screenPos), pressed),
                    ListModule.Map<Keys, global::Telnobex.UI.DomainTypes.Event>(new KeyUpEvent(modifiers, screenPos), released));
            }

            /// <summary>
            /// The button argument selects which button to read from both snapshots. Released then
            /// Pressed gives ButtonDown, and Pressed then Released gives ButtonUp. A button that is
            /// held, or stays up, across both frames gives null (None).
            /// </summary>
            public static FSharpOption<global::Telnobex.UI.DomainTypes.Event> fromButtonChange(MouseState old, MouseState cur, FSharpSet<DomainTypes.ButtonModifier> modifiers, VecI pos, FSharpFunc<MouseState, ButtonState> button, DomainTypes.ButtonPress press)
            {
                ButtonState before = button.Invoke(old);
                ButtonState now = button.Invoke(cur);
                if (before == ButtonState.Released && now == ButtonState.Pressed)
                    return FSharpOption<global::Telnobex.UI.DomainTypes.Event>.Some(global::Telnobex.UI.DomainTypes.Event.NewButtonDown(press, modifiers, pos));
                if (before == ButtonState.Pressed && now == ButtonState.Released)
                    return FSharpOption<global::Telnobex.UI.DomainTypes.Event>.Some(global::Telnobex.UI.DomainTypes.Event.NewButtonUp(press, modifiers, pos));
                return null;
            }

            /// <summary>
            /// Builds the set from a ModifierSequence started at step 0. Holding both Shift keys
            /// still adds Shift only once, because each modifier is tested as left-or-right.
            /// </summary>
            public static FSharpSet<DomainTypes.ButtonModifier> modifiers(KeyboardState state)
            {
                return new FSharpSet<DomainTypes.ButtonModifier>(new ModifierSequence(state, 0, null));
            }

            /// <summary>
            /// Chooser for fromMouseStateChange: returning the option unchanged keeps the Some
            /// values and drops the None ones.
            /// </summary>
            [global::System.Serializable]
            internal sealed class IdentityFilter : FSharpFunc<FSharpOption<global::Telnobex.UI.DomainTypes.Event>, FSharpOption<global::Telnobex.UI.DomainTypes.Event>>
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                internal IdentityFilter() : base()
                {
                }

                public override FSharpOption<global::Telnobex.UI.DomainTypes.Event> Invoke(FSharpOption<global::Telnobex.UI.DomainTypes.Event> x)
                {
                    return x;
                }

            }


            /// <summary>
            /// Reads the left button from a mouse snapshot and is passed to fromButtonChange as its
            /// button argument. The right and middle classes below do the same for their buttons.
            /// </summary>
            [global::System.Serializable]
            internal sealed class LeftButtonState : FSharpFunc<MouseState, ButtonState>
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                internal LeftButtonState() : base()
                {
                }

                public override ButtonState Invoke(MouseState state)
                {
                    return state.LeftButton;
                }

            }


            [global::System.Serializable]
            internal sealed class RightButtonState : FSharpFunc<MouseState, ButtonState>
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                internal RightButtonState() : base()
                {
                }

                public override ButtonState Invoke(MouseState state)
                {
                    return state.RightButton;
                }

            }


            [global::System.Serializable]
            internal sealed class MiddleButtonState : FSharpFunc<MouseState, ButtonState>
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                internal MiddleButtonState() : base()
                {
                }

                public override ButtonState Invoke(MouseState state)
                {
                    return state.MiddleButton;
                }

            }


            /// <summary>
            /// Predicate for the Partition in fromKeyboardStateChange: true when the key is in the
            /// current frame's pressed set, which makes it a press.
            /// </summary>
            [global::System.Serializable]
            internal sealed class KeyPressedFilter : FSharpFunc<Keys, bool>
            {
                public FSharpSet<Keys> curPressed;

                [global::System.Diagnostics.DebuggerNonUserCode]
                internal KeyPressedFilter(FSharpSet<Keys> curPressed) : base()
                {
                    this.curPressed = curPressed;
                }

                public override bool Invoke(Keys key)
                {
                    return SetModule.Contains<Keys>(key, curPressed);
                }

            }


            /// <summary>
            /// Maps a key to a ButtonDown event using the modifiers and mouse position captured at
            /// construction, shared by every key of one call. KeyUpEvent below builds the ButtonUp
            /// counterpart.
            /// </summary>
            [global::System.Serializable]
            internal sealed class KeyDownEvent : FSharpFunc<Keys, global::Telnobex.UI.DomainTypes.Event>
            {
                public FSharpSet<DomainTypes.ButtonModifier> modifiers;

                public VecI screenPos;

                [global::System.Diagnostics.DebuggerNonUserCode]
                internal KeyDownEvent(FSharpSet<DomainTypes.ButtonModifier> modifiers, VecI screenPos) : base()
                {
                    this.modifiers = modifiers;
                    this.screenPos = screenPos;
                }

                public override global::Telnobex.UI.DomainTypes.Event Invoke(Keys key)
                {
                    return global::Telnobex.UI.DomainTypes.Event.NewButtonDown(DomainTypes.ButtonPress.NewKey(key), modifiers, screenPos);
                }

            }


            [global::System.Serializable]
            internal sealed class KeyUpEvent : FSharpFunc<Keys, global::Telnobex.UI.DomainTypes.Event>
            {
                public FSharpSet<DomainTypes.ButtonModifier> modifiers;

                public VecI screenPos;

                [global::System.Diagnostics.DebuggerNonUserCode]
                internal KeyUpEvent(FSharpSet<DomainTypes.ButtonModifier> modifiers, VecI screenPos) : base()
                {
                    this.modifiers = modifiers;
                    this.screenPos = screenPos;
                }

                public override global::Telnobex.UI.DomainTypes.Event Invoke(Keys key)
                {
                    return global::Telnobex.UI.DomainTypes.Event.NewButtonUp(DomainTypes.ButtonPress.NewKey(key), modifiers, screenPos);
                }

            }


            /// <summary>
            /// Lazy sequence of the modifiers held in state, in the order Ctrl, Shift, Alt. pc
            /// records the last step reached: 0 before any check, 1, 2 or 3 after yielding Ctrl,
            /// Shift or Alt, and 4 when finished. current holds the value last yielded.
            /// </summary>
            [global::System.Serializable]
            [CompilationMapping(SourceConstructFlags.Closure)]
            internal sealed class ModifierSequence : GeneratedSequenceBase<DomainTypes.ButtonModifier>
            {
                public KeyboardState state;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public int pc;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public DomainTypes.ButtonModifier current;

                public ModifierSequence(KeyboardState state, int pc, DomainTypes.ButtonModifier current) : base()
                {
                    this.state = state;
                    this.pc = pc;
                    this.current = current;
                }

                /// <summary>
                /// Each call resumes after the last step passed, because every test requires pc to
                /// be below that step's number. It returns 1 with current set to the next held
                /// modifier, or 0 when none is left. With Shift and Alt down, the first call skips
                /// Ctrl and yields Shift with pc 2, the second yields Alt with pc 3, and the third
                /// sets pc to 4 and returns 0.
                /// </summary>
                public override int GenerateNext(ref IEnumerable<DomainTypes.ButtonModifier> next)
                {
                    if (pc < 1 && (state.IsKeyDown(Keys.LeftControl) || state.IsKeyDown(Keys.RightControl)))
                    {
                        pc = 1;
                        current = DomainTypes.ButtonModifier.Ctrl;
                        return 1;
                    }
                    if (pc < 2 && (state.IsKeyDown(Keys.LeftShift) || state.IsKeyDown(Keys.RightShift)))
                    {
                        pc = 2;
                        current = DomainTypes.ButtonModifier.Shift;
                        return 1;
                    }
                    if (pc < 3 && (state.IsKeyDown(Keys.LeftAlt) || state.IsKeyDown(Keys.RightAlt)))
                    {
                        pc = 3;
                        current = DomainTypes.ButtonModifier.Alt;
                        return 1;
                    }
                    // Setting pc to 4 makes any further call skip all three tests and keep
                    // returning 0.
                    pc = 4;
                    current = default;
                    return 0;
                }

                public override void Close()
                {
                    pc = 4;
                }

                public override bool CheckClose
                {
                    get { return false; }
                }

                [DebuggerNonUserCode]
                public override DomainTypes.ButtonModifier LastGenerated
                {
                    get { return current; }
                }

                /// <summary>
                /// Starts a new pass from step 0 over the same keyboard state, so enumerating the
                /// sequence again yields the modifiers again rather than nothing.
                /// </summary>
                [DebuggerNonUserCode]
                public override IEnumerator<DomainTypes.ButtonModifier> GetFreshEnumerator()
                {
                    return new ModifierSequence(state, 0, default);
                }

            }
        }



        /// <summary>
        /// prev_0 and cur_0 are the mouse snapshots, and prev_1 and cur_1 the keyboard ones.
        /// Modifiers come from the current keyboard state only, and key events use the current
        /// mouse position.
        /// </summary>
        public static FSharpList<global::Telnobex.UI.DomainTypes.Event> fromStateChange(MouseState prev_0, KeyboardState prev_1, MouseState cur_0, KeyboardState cur_1)
        {
            VecI screenPos = new VecI(cur_0.X, cur_0.Y);
            FSharpSet<DomainTypes.ButtonModifier> modifiers = Detail.modifiers(cur_1);
            FSharpList<global::Telnobex.UI.DomainTypes.Event> mouseEvents = Detail.fromMouseStateChange(prev_0, cur_0, modifiers);
            FSharpList<global::Telnobex.UI.DomainTypes.Event> keyboardEvents = Detail.fromKeyboardStateChange(prev_1, cur_1, modifiers, screenPos);
            return ListModule.Append<global::Telnobex.UI.DomainTypes.Event>(mouseEvents, keyboardEvents);
        }
    }
}
