/*
 * Converts UI layout coordinates, defined on an 800 by 600 base, to and from screen pixels, and
 * turns each UI element into sprites, texts, outline paths or a minimap target on the renderer.
 * Positions and sizes scale by screen height alone, and screens wider than 4:3 get a horizontal
 * offset that centres the layout. render picks the drawing routine for the element's content case
 * and passes in whether the mouse is inside it. The helpers only add entries to the renderer's
 * lists.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Xna.Framework.Graphics;
using static Telnobex.Common.DomainTypes;
using static Telnobex.Presentation.DomainTypes;

namespace Telnobex.UI
{
    using Unit = Microsoft.FSharp.Core.Unit;
    public static class Element
    {
        public static VecI size
        {
            get => StartupCode.UI.Element.BaseResolution;
        }

        /// <summary>
        /// Scales by the height ratio only, multiplying before dividing; at 1600x1200 a size of
        /// (100,50) becomes (200,100).
        /// </summary>
        public static VecI toDisplaySize(VecI resolution, VecI pos)
        {
            return pos * resolution.y / size.y;
        }

        /// <summary>
        /// Maps a UI point to pixels; at 1920x1080 the 4:3 area is 1440 wide and the offset is 240,
        /// so (400,300) lands at (720,540)+(240,0) = (960,540), the screen centre.
        /// </summary>
        public static VecI toDisplayPos(VecI resolution, VecI pos)
        {
            var aspect = (double)resolution.x / (double)resolution.y;
            if (aspect >= 1.3333333333333333)
            {
                var width = (int)Math.Round((double)resolution.y / 3.0 * 4.0);
                var offset = (resolution.x - width) / 2;
                VecI displayPos = pos * resolution.y / size.y;
                VecI shift = new VecI(offset, 0);
                return displayPos + shift;
            }

            return pos * resolution.y / size.y;
        }

        /// <summary>
        /// Inverse of toDisplayPos: removes the same centring offset, then scales by base height
        /// over screen height, so (960,540) at 1920x1080 maps back to (400,300).
        /// </summary>
        public static VecI fromDisplayPos(VecI resolution, VecI pos)
        {
            var scale = (double)resolution.x / (double)resolution.y;
            if (scale >= 4.0/3)
            {
                var width = (int) Math.Round((double) resolution.y / 3.0 * 4.0);
                var offset = (resolution.x - width) / 2;
                VecI shift = new VecI(offset, 0);
                VecI scaled = (pos - shift) * size.y;
                return scaled / resolution.y;
            }

            VecI scaledPos = pos * size.y;
            return scaledPos / resolution.y;
        }

        /// <summary>
        /// Draws a hovered command button's tooltip: a dark box sized from the measured tooltip
        /// text, the text itself, and the button background texture over the whole element at
        /// element.depth - 0.0002.
        /// </summary>
        internal static void DrawTooltip<A>(Telnobex.Presentation.Renderer renderer, SpriteFont font, DomainTypes.Element<A> element, VecI pos, VecI size, ButtonSpec<Microsoft.Xna.Framework.Graphics.Texture2D, Microsoft.Xna.Framework.Color, string, Microsoft.Xna.Framework.Graphics.Texture2D, string, FSharpFunc<Unit, A>, string> button, float textScale, Unit unitVar)
        {
            // Text extent in pixels at the given scale, converted to integer units by
            // Vec.discrete.
            VecI point = Telnobex.Geometry.Vec.discrete(textScale * Telnobex.Geometry.Vec.fromVector2(font.MeasureString(button.Tooltip)));
            // Both box and text are anchored at the element's top-right corner, pos + (size.x, 0),
            // shifted by half the extent for the box and the whole extent for the text; each
            // channel of black is scaled by 0.9, so alpha drops to 229.
            renderer.sprites.Add(new Sprite(SpriteTarget.NewScreen((pos - point / 2 + new VecI(size.x, 0), point)), 0.0, 
                new Microsoft.Xna.Framework.Color((byte)(Microsoft.Xna.Framework.Color.Black.R * 0.9),
                    (byte)(Microsoft.Xna.Framework.Color.Black.G * 0.9), 
                    (byte)(Microsoft.Xna.Framework.Color.Black.B * 0.9), 
                    (byte)(Microsoft.Xna.Framework.Color.Black.A * 0.9)), 0.99999f, SpriteImage.WhiteSquare));
            renderer.texts.Add(new Text(button.Tooltip, SpriteTarget.NewScreen((pos - point + new VecI(size.x, 0), point)), font, Microsoft.Xna.Framework.Color.AntiqueWhite, 1f, textScale));
            renderer.sprites.Add(new Sprite(SpriteTarget.NewScreen((pos + size / 2, size)), 0.0, 
                button.Color, element.depth - 0.0002f, SpriteImage.NewTexture(button.Background)));
        }
        /// <summary>
        /// Expects matchValue to be the CommandButton case; the cast throws for any other case, so
        /// callers must check the case first.
        /// </summary>
        internal static void DrawCommandButton<A>(Telnobex.Presentation.Renderer renderer, SpriteFont font, VecI resolution, DomainTypes.Element<A> element, VecI pos, VecI size, bool isHovering, DomainTypes.ElementContent<A> matchValue, Unit unitVar)
        {
            var button = ((DomainTypes.ElementContent<A>.CommandButton) matchValue).item;
            // Icon is centred in the element at half its size.
            renderer.sprites.Add(new Sprite(SpriteTarget.NewScreen((pos + size / 2, size / 2)), 0.0, 
                button.Color, element.depth - 0.0002f, SpriteImage.NewTexture(button.Icon)));
            // Label scale and the small shifts follow the screen width; at 1600 wide the scale is
            // 2/9, the shift is (4,-4), and the label sits 6 pixels down at 1200 high.
            var scale = (float) resolution.x / 800f / 9f;
            VecI point = Element.toDisplaySize(resolution, new VecI(0, 3));
            var shiftX = (int) (resolution.x / 800f * 2f);
            var shiftY = (int) (resolution.x / 800f * -2f);
            renderer.texts.Add(new Text(button.Label, SpriteTarget.NewScreen((pos + point + new VecI(shiftX, shiftY), size)), font, button.Color, element.depth, scale));
            // Black copy one pixel right and down at a slightly lower depth, forming a shadow for
            // the label.
            renderer.texts.Add(new Text(button.Label, SpriteTarget.NewScreen((pos + point + new VecI(shiftX, shiftY) + new VecI(1, 1), size)), font, Microsoft.Xna.Framework.Color.Black, element.depth - 0.0001f, scale));
            // Hotkey line sits 25 base units down, which is 50 pixels at 1200 high.
            point = Element.toDisplaySize(resolution, new VecI(0, 25));
            renderer.texts.Add(new Text(button.Hotkey, SpriteTarget.NewScreen((pos + new VecI(shiftX, shiftY) + point, size)), font, button.Color, element.depth, scale));
            if (isHovering)
                Element.DrawTooltip(renderer, font, element, pos, size, button, scale, null);
        }

        /// <summary>
        /// Draws a plain button: an AntiqueWhite outline whose five points repeat pos to close the
        /// rectangle, a fill shrunk by 2 pixels that darkens on hover, and its label centred in
        /// upper case.
        /// </summary>
        internal static void DrawButton<A>(Telnobex.Presentation.Renderer renderer, SpriteFont font, VecI resolution, DomainTypes.Element<A> element, VecI pos, VecI size, bool isHovering, DomainTypes.ElementContent<A> matchValue, Unit unitVar)
        {
            var button = (DomainTypes.ElementContent<A>.Button) matchValue;
            var label = button.item1;
            var color = button.item2;
            var str = label.ToUpper();
            (renderer.screenPaths).Add(new ScreenPath(Microsoft.Xna.Framework.Color.AntiqueWhite, 
                FSharpList<VecI>.Cons(pos, FSharpList<VecI>.Cons(pos + new VecI(size.x, 0), FSharpList<VecI>.Cons(pos + size, 
                    FSharpList<VecI>.Cons(pos + new VecI(0, size.y), FSharpList<VecI>.Cons(pos, FSharpList<VecI>.Empty))))), element.depth));
            // Hover halves every channel including alpha, so an opaque colour becomes half as
            // bright and half transparent.
            renderer.sprites.Add(new Sprite(SpriteTarget.NewScreen((pos + size / 2, size - new VecI(2, 2))), 0.0, 
                isHovering ? new Microsoft.Xna.Framework.Color((byte)(color.R * 0.5), 
                    (byte)(color.G * 0.5), 
                    (byte)(color.B * 0.5), 
                    (byte)(color.A * 0.5)) : color, 
                element.depth - 0.0001f, SpriteImage.WhiteSquare));
            // At 800 wide the scale is 1/3; the measured text size is subtracted from the element
            // size and halved to centre the label, and the offset goes negative when the text is
            // wider than the button.
            var scale = (float) resolution.x / 800f / 3f;
            var vector2 = font.MeasureString(str) * scale;
            var x = (size.x - (int) vector2.X) / 2;
            var y = (size.y - (int) vector2.Y) / 2;
            renderer.texts.Add(new Text(str, SpriteTarget.NewScreen((pos + new VecI(x, y), size)), font, Microsoft.Xna.Framework.Color.AntiqueWhite, element.depth, scale));
        }

        /// <summary>
        /// Converts the element rectangle to pixels and tests the mouse against it for hover; Text
        /// draws directly with scale item1 * width/800/8, Image draws a rotated sprite shrunk by 2
        /// pixels, KeyHook draws nothing, and Minimap only records its pixel rectangle.
        /// </summary>
        public static void render<A>(Telnobex.Presentation.Renderer renderer, VecI mousePos, SpriteFont font, VecI resolution, DomainTypes.Element<A> element)
        {
            var pos = toDisplayPos(resolution, element.position);
            var point = toDisplaySize(resolution, element.size);
            // mousePos is compared against the pixel rectangle, so it must be a screen position,
            // not a UI one.
            var inRect = Telnobex.Common.VecI.inRect(pos, pos + point, mousePos);
            var content = element.content;
            if (!content.IsButton)
            {
                if (!content.IsCommandButton)
                {
                    if (!content.IsImage)
                    {
                        if (!content.IsText)
                        {
                            if (!content.IsKeyHook)
                            {
                                // A later minimap element overwrites the rectangle stored by an
                                // earlier one.
                                if (content.IsMinimap)
                                    renderer.minimapDrawTarget = FSharpOption<Tuple<VecI, VecI>>.Some(Tuple.Create<VecI, VecI>(pos, point));

                                return;
                            }
                        }
                        else
                        {
                            var text = ((DomainTypes.ElementContent<A>.Text) content).item2;
                            var textSize = ((DomainTypes.ElementContent<A>.Text) content).item1;
                            renderer.texts.Add(new Text(text, SpriteTarget.NewScreen((pos, point)), font, Microsoft.Xna.Framework.Color.AntiqueWhite, element.depth, textSize * resolution.x / 800f / 8f));
                            return;
                        }

                        return;
                    }

                    var texture = ((DomainTypes.ElementContent<A>.Image) content).item1;
                    var color = ((DomainTypes.ElementContent<A>.Image) content).item2;
                    var rotation = ((DomainTypes.ElementContent<A>.Image) content).item3;
                    renderer.sprites.Add(new Sprite(SpriteTarget.NewScreen((pos + point / 2, point - new VecI(2, 2))), rotation, color, element.depth - 0.0001f, texture));
                    return;
                }

                Element.DrawCommandButton(renderer, font, resolution, element, pos, point, inRect, content, null);
                return;
            }

            Element.DrawButton(renderer, font, resolution, element, pos, point, inRect, content, null);
        }
    }
}
