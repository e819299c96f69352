/*
 * Holds the game's palette as static readonly colors parsed once from six-digit hex strings,
 * followed by role colors that pick entries from that palette through the public Solarized
 * getters. Static field initializers run top to bottom when the class is first used, so the
 * palette is complete before any role field reads it.
 */
using Microsoft.Xna.Framework;

namespace StartupCode.Presentation
{
    internal static class Color
    {
        /// <summary>
        /// Every palette field must stay above the role fields: a role field that reads a Solarized
        /// getter before its palette field is set would get default(Color), which is transparent
        /// black. Each string has six digits, so color gives it alpha 255; a malformed one would
        /// throw during type initialization and fail the first access to any color.
        /// </summary>
        internal static readonly Microsoft.Xna.Framework.Color Base03 = Telnobex.Presentation.Color.color("002B36");
        internal static readonly Microsoft.Xna.Framework.Color Base02 = Telnobex.Presentation.Color.color("073642");
        internal static readonly Microsoft.Xna.Framework.Color Base01 = Telnobex.Presentation.Color.color("586e75");
        internal static readonly Microsoft.Xna.Framework.Color Base00 = Telnobex.Presentation.Color.color("657b83");
        internal static readonly Microsoft.Xna.Framework.Color Base0 = Telnobex.Presentation.Color.color("839496");
        internal static readonly Microsoft.Xna.Framework.Color Base1 = Telnobex.Presentation.Color.color("93a1a1");
        internal static readonly Microsoft.Xna.Framework.Color Base2 = Telnobex.Presentation.Color.color("eee8d5");
        internal static readonly Microsoft.Xna.Framework.Color Base3 = Telnobex.Presentation.Color.color("fdf6e3");
        internal static readonly Microsoft.Xna.Framework.Color Yellow = Telnobex.Presentation.Color.color("b58900");
        internal static readonly Microsoft.Xna.Framework.Color Orange = Telnobex.Presentation.Color.color("cb4b16");
        internal static readonly Microsoft.Xna.Framework.Color Red = Telnobex.Presentation.Color.color("dc322f");
        internal static readonly Microsoft.Xna.Framework.Color Magenta = Telnobex.Presentation.Color.color("d33682");
        internal static readonly Microsoft.Xna.Framework.Color Violet = Telnobex.Presentation.Color.color("6c71c4");
        internal static readonly Microsoft.Xna.Framework.Color Blue = Telnobex.Presentation.Color.color("268bd2");
        internal static readonly Microsoft.Xna.Framework.Color Cyan = Telnobex.Presentation.Color.color("2aa198");
        internal static readonly Microsoft.Xna.Framework.Color Green = Telnobex.Presentation.Color.color("859900");
        internal static readonly Microsoft.Xna.Framework.Color SpringGreen = Telnobex.Presentation.Color.color("deff00");
        internal static readonly Microsoft.Xna.Framework.Color LightGreen = Telnobex.Presentation.Color.color("b5cf08");
        // Mapping to Solarized
        internal static readonly Microsoft.Xna.Framework.Color Background = Telnobex.Presentation.Color.Solarized.Base0;
        /// <summary>
        /// Roles are aliases rather than new parses, and some share an entry: Wireframe and
        /// RallyPoint both use Cyan, Background and Floor both use Base0, and WorkerRallyPoint and
        /// Projectile both use Orange. Changing one palette entry therefore changes every role
        /// mapped to it.
        /// </summary>
        internal static readonly Microsoft.Xna.Framework.Color Wireframe = Telnobex.Presentation.Color.Solarized.Cyan;

        internal static readonly Microsoft.Xna.Framework.Color Wall = Telnobex.Presentation.Color.Solarized.Base01;
        internal static readonly Microsoft.Xna.Framework.Color Floor = Telnobex.Presentation.Color.Solarized.Base0;
        internal static readonly Microsoft.Xna.Framework.Color Text = Telnobex.Presentation.Color.Solarized.Base3;
        internal static readonly Microsoft.Xna.Framework.Color Ally = Telnobex.Presentation.Color.Solarized.Base02;
        internal static readonly Microsoft.Xna.Framework.Color Enemy = Telnobex.Presentation.Color.Solarized.Red;
        internal static readonly Microsoft.Xna.Framework.Color Minerals = Telnobex.Presentation.Color.Solarized.Blue;
        internal static readonly Microsoft.Xna.Framework.Color Neutral = Telnobex.Presentation.Color.Solarized.Yellow;
        /// <summary>
        /// Selected and SelectedPrimary use the two greens listed last in the palette, which keeps
        /// the two selection states distinct from each other.
        /// </summary>
        internal static readonly Microsoft.Xna.Framework.Color Selected = Telnobex.Presentation.Color.Solarized.LightGreen;
        internal static readonly Microsoft.Xna.Framework.Color SelectedPrimary = Telnobex.Presentation.Color.Solarized.SpringGreen;
        internal static readonly Microsoft.Xna.Framework.Color RallyPoint = Telnobex.Presentation.Color.Solarized.Cyan;
        internal static readonly Microsoft.Xna.Framework.Color WorkerRallyPoint = Telnobex.Presentation.Color.Solarized.Orange;
        internal static readonly Microsoft.Xna.Framework.Color Projectile = Telnobex.Presentation.Color.Solarized.Orange;
        internal static readonly Microsoft.Xna.Framework.Color BarForeground = Telnobex.Presentation.Color.Solarized.Base2;
        internal static readonly Microsoft.Xna.Framework.Color BarBackground = Telnobex.Presentation.Color.Solarized.Base03;
        internal static readonly Microsoft.Xna.Framework.Color Ash = Telnobex.Presentation.Color.Solarized.Base00;
    }

}
