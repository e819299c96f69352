/*
 * Two F# function objects for drag selection: one builds a Select event from a start point, using
 * the end point and modifier set captured at construction. The other queues a translucent
 * rectangle sprite spanning from a start point to the captured mouse position. Both take the
 * varying start point as the Invoke argument.
 */
namespace Adapters
{
    using Microsoft.Xna.Framework;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Collections;
    using System;
    using static Telnobex.Common.DomainTypes;
    using static Telnobex.UI.DomainTypes;
    using static Telnobex.Presentation.DomainTypes;
    using Telnobex.Presentation;
    using Color = Microsoft.Xna.Framework.Color;

    internal static class SelectionFunctions
    {
        [global::System.Serializable]
        internal sealed class SelectEventFactory : FSharpFunc<VecI, Event>
        {
            public VecI selectEnd;

            public FSharpSet<ButtonModifier> modifiers;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SelectEventFactory(VecI selectEnd, FSharpSet<ButtonModifier> modifiers) : base()
            {
                this.selectEnd = selectEnd;
                this.modifiers = modifiers;
            }

            public override Event Invoke(VecI start)
            {
                // The tuple is ordered (start, end), and the modifier set is passed through as
                // captured.
                return Event.NewSelect(modifiers, new Tuple<VecI, VecI>(start, selectEnd));
            }

        }


        [global::System.Serializable]
        internal sealed class SelectionSpriteDrawer : FSharpFunc<VecI, Unit>
        {
            public Renderer renderer;

            public VecI mousePos;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SelectionSpriteDrawer(Renderer renderer, VecI mousePos) : base()
            {
                this.renderer = renderer;
                this.mousePos = mousePos;
            }

            public override Unit Invoke(VecI selectStart)
            {
                // The extent is negative when the mouse is left of or above the start. For
                // example, start (10,10) and mouse (4,20) give extent (-6,10), center (7,15) and
                // size (6,10).
                VecI extent = mousePos - selectStart;
                VecI center = selectStart + extent / 2;
                SpriteTarget target = SpriteTarget.NewScreen(new ValueTuple<VecI, VecI>(center, new VecI(System.Math.Abs(extent.x), System.Math.Abs(extent.y))));
                Color color = new Color(0, 50, 0, 80);
                renderer.sprites.Add(new Sprite(target, 0.0, color, 0.74f, SpriteImage.WhiteSquare));
                // F# represents unit as null, so null is the normal return here.
                return null;
            }

        }
    }
}
