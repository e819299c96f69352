/*
 * Turns input events into actions for the UI elements of a root, and renders those elements in
 * list order. A mouse press is mapped back to UI coordinates and checked against each element
 * rectangle, while a key press is matched against key hooks. Results are lazy F# sequences, so
 * element callbacks run only when the caller enumerates the result, and again on each enumeration.
 */
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Telnobex.Common.DomainTypes;

namespace Telnobex.UI
{
    using Unit = Microsoft.FSharp.Core.Unit;
    public static class Root
    {
        /// <summary>
        /// Any event other than a mouse or key press yields an empty sequence.
        /// </summary>
        public static IEnumerable<Action> handle<Action>(DomainTypes.Event @event, VecI resolution, DomainTypes.Root<Action> root)
        {
            if (@event.IsButtonDown)
            {
                // Any mouse button counts; the button itself is not inspected.
                if ((@event as DomainTypes.Event.ButtonDown).item1.IsMouse)
                {
                    var pos = (@event as DomainTypes.Event.ButtonDown).item3;
                    var uiPos = Element.fromDisplayPos(resolution, pos);

                    // One action per element under the cursor, in element order, so overlapping
                    // elements yield several actions and a click on no element yields none.
                    return
                        SeqModule.Choose<DomainTypes.Element<Action>, Action>(
                            FSharpFunc<DomainTypes.Element<Action>, FSharpOption<Action>>.FromConverter(
                                element =>
                                {
                                    var content = element.content;
                                    if (content.IsButton)
                                    {
                                        var unitAction = ((DomainTypes.ElementContent<Action>.Button) content).item3;
                                        return FSharpOption<Action>.Some(unitAction.Invoke(null));
                                    }

                                    if (content.IsCommandButton)
                                    {
                                        var target = ((DomainTypes.ElementContent<Action>.CommandButton)
                                            content).item;
                                        return FSharpOption<Action>.Some(
                                            target.OnClick.Invoke(null));
                                    }

                                    // Non-clickable images let the click pass with no action;
                                    // clickable ones fall through to the consumed action below.
                                    if (content.IsImage)
                                    {
                                        var clickable = ((DomainTypes.ElementContent<Action>.Image)
                                            content).item4;
                                        if (!clickable)
                                        {
                                            return FSharpOption<Action>.None;
                                        }
                                    }

                                    if (content.IsMinimap)
                                    {
                                        // Click offset as a fraction of the minimap size; an
                                        // element at (600,400) sized (200,200) clicked at
                                        // (650,500) gives (0.25,0.5).
                                        var offset = uiPos - element.position;
                                        return FSharpOption<Action>.Some(root.cameraRelative.Invoke(
                                            Telnobex.Geometry.DomainTypes.vec(
                                                (double) offset.x / (double) element.size.x,
                                                (double) offset.y / (double) element.size.y)));
                                    }

                                    // Text, key hooks and clickable images under the cursor report
                                    // root.consumed.
                                    return FSharpOption<Action>.Some(root.consumed);
                                }),
                            SeqModule.Filter<DomainTypes.Element<Action>>(
                                FSharpFunc<DomainTypes.Element<Action>, bool>.FromConverter(
                                    element =>
                                    {
                                        // Rectangle test in UI units, matching uiPos.
                                        return Telnobex.Common.VecI.inRect(element.position, element.position + element.size, uiPos);
                                    }), root.elements));
                }

                if ((@event as DomainTypes.Event.ButtonDown).item1.IsKey)
                {
                    var key = ((DomainTypes.ButtonPress.Key) (@event as DomainTypes.Event.ButtonDown).item1).item;
                    // Every key hook bound to the pressed key fires, regardless of its position or
                    // the mouse.
                    return SeqModule.Choose<DomainTypes.Element<Action>, Action>(
                        FSharpFunc<DomainTypes.Element<Action>, FSharpOption<Action>>.FromConverter(
                            element =>
                            {
                                var content = element.content;
                                if (content.IsKeyHook && ((DomainTypes.ElementContent<Action>.KeyHook) content).item1 == key)
                                {
                                    var callback = ((DomainTypes.ElementContent<Action>.KeyHook) content).item2;
                                    return FSharpOption<Action>.Some(callback.Invoke(null));
                                }

                                return FSharpOption<Action>.None;
                            }), root.elements);
                }
            }

            return SeqModule.Empty<Action>();
        }

        /// <summary>
        /// Draws each element through Element.render in list order, using the root's single font.
        /// </summary>
        public static void render<A>(Telnobex.Presentation.Renderer renderer, VecI mousePos, VecI resolution, DomainTypes.Root<A> @this)
        {
            var uiElements = @this.elements;
            var font = @this.font;
            SeqModule.Iterate<DomainTypes.Element<A>>(
                FSharpFunc<DomainTypes.Element<A>, Unit>.FromConverter(
                    element =>
                    {
                        Element.render(renderer, mousePos, font, resolution, element);
                        // null stands for F# unit, the result the lambda's type requires.
                        return null;
                    }), uiElements);
        }
    }
}
