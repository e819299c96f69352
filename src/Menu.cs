/*
 * Builds menu elements: invisible key hooks, Yes/No confirm screens and stacked buttons. Each
 * element holds a position, a size, a layer depth and its content. The small closure classes
 * return a fixed global action when invoked, so buttons and hooks can carry them as F# functions.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Xna.Framework.Input;
using static Telnobex.Common.DomainTypes;
using static Telnobex.UI.DomainTypes;

namespace Telnobex
{
    public static partial class Menu
    {
        // An invisible element whose action fires on the key.
        public static Element<T> hook<T>(Keys key, FSharpFunc<Microsoft.FSharp.Core.Unit, T> action) =>
            new Element<T>(VecI.Zero, VecI.Zero, 0f, ElementContent<T>.NewKeyHook(key, action));

        // The question, Yes doing the action, No going back to the screen the question came from.
        public static FSharpList<Element<GlobalActions>> confirm(string message, GlobalActions action, FSharpList<Element<GlobalActions>> back) =>
            FSharpList<Element<GlobalActions>>.Cons(
                new Element<GlobalActions>(new VecI(250, 100), new VecI(300, 50), 0.95f, ElementContent<GlobalActions>.NewText(2f, message)),
                buttonList.Invoke(ListModule.OfArray(new[] { Tuple.Create("Yes", action), Tuple.Create("No", GlobalActions.NewSetUIState(back)) })));

        /// <summary>
        /// Wraps an indexed mapping as a function over a whole button list, so each button knows
        /// its row.
        /// </summary>
        internal sealed class ButtonListMapper : FSharpFunc<FSharpList<Tuple<string, GlobalActions>>, FSharpList<Element<GlobalActions>>>
        {
            /// <summary>
            /// Takes the row index and the (label, action) pair.
            /// </summary>
            public OptimizedClosures.FSharpFunc<int, Tuple<string, GlobalActions>, Element<GlobalActions>> mapping;

            internal ButtonListMapper(OptimizedClosures.FSharpFunc<int, Tuple<string, GlobalActions>, Element<GlobalActions>> mapping)
            {
                this.mapping = mapping;
            }

            /// <summary>
            /// The index comes from the button's place in the list, so order sets position, and an
            /// empty list gives no elements.
            /// </summary>
            public override FSharpList<Element<GlobalActions>> Invoke(FSharpList<Tuple<string, GlobalActions>> buttons)
            {
                return ListModule.MapIndexed(mapping, buttons);
            }
        }

        // Button i of a menu: 300x50, centred, one under the other below the logo.
        internal sealed class ButtonElementMapper : OptimizedClosures.FSharpFunc<int, Tuple<string, GlobalActions>, Element<GlobalActions>>
        {
            /// <summary>
            /// The mapper keeps no state; the layout comes only from the index.
            /// </summary>
            internal ButtonElementMapper()
            {
            }

            /// <summary>
            /// For example, index 0 sits at y 220 and index 2 at y 360, each at x 250.
            /// </summary>
            public override Element<GlobalActions> Invoke(int index, Tuple<string, GlobalActions> button)
            {
                // The action is copied to a local so that the button's function returns the same
                // action every time it is pressed.
                GlobalActions action = button.Item2;
                return new Element<GlobalActions>(new VecI(250, 220 + index * 70), new VecI(300, 50), 0.95f,
                    ElementContent<GlobalActions>.NewButton(button.Item1, Presentation.Color.wall, FSharpFunc<Microsoft.FSharp.Core.Unit, GlobalActions>.FromConverter(_ => action)));
            }
        }

        /// <summary>
        /// Yields the options menu action; ReturnToOptionsAction yields the same one.
        /// </summary>
        internal sealed class OpenOptionsAction : FSharpFunc<Microsoft.FSharp.Core.Unit, GlobalActions>
        {
            public override GlobalActions Invoke(Microsoft.FSharp.Core.Unit unitVar) => GlobalActions.OptionsMenu;
        }

        internal sealed class ReturnToOptionsAction : FSharpFunc<Microsoft.FSharp.Core.Unit, GlobalActions>
        {
            public override GlobalActions Invoke(Microsoft.FSharp.Core.Unit unitVar) => GlobalActions.OptionsMenu;
        }

        internal sealed class ControlsPageAction : FSharpFunc<Microsoft.FSharp.Core.Unit, GlobalActions>
        {
            /// <summary>
            /// Unlike ControlsAction, which yields ControlsMenu, this sets the UI state directly to
            /// the first controls page.
            /// </summary>
            public override GlobalActions Invoke(Microsoft.FSharp.Core.Unit unitVar) => GlobalActions.NewSetUIState(Menu.controlsPage1);
        }

        internal sealed class ControlsAction : FSharpFunc<Microsoft.FSharp.Core.Unit, GlobalActions>
        {
            public override GlobalActions Invoke(Microsoft.FSharp.Core.Unit unitVar) => GlobalActions.ControlsMenu;
        }

        internal sealed class PauseAction : FSharpFunc<Microsoft.FSharp.Core.Unit, GlobalActions>
        {
            /// <summary>
            /// Yields the Pause action.
            /// </summary>
            public override GlobalActions Invoke(Microsoft.FSharp.Core.Unit unitVar) => GlobalActions.Pause;
        }
    }
}
