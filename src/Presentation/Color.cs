/*
 * Builds MonoGame colors from hex text, derives new colors channel by channel, and exposes the
 * game's named colors. map applies one byte function to all four channels, alpha included, and
 * withOpacity uses it to multiply each channel by a factor and truncate, so (200, 100, 50, 255) at
 * 0.5 becomes (100, 50, 25, 127). Scaling alpha together with red, green and blue keeps a color in
 * the premultiplied form that MonoGame's default blending expects. The getters here and in
 * Solarized read static readonly fields of StartupCode.Presentation.Color, which are built by
 * calling color, so parsing happens once, when that class is first used.
 */
using System;
using System.Globalization;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Telnobex.Presentation
{
    public static class Color
    {
        /// <summary>Creates a MonoGame Color from a hex string.</summary>
        public static Microsoft.Xna.Framework.Color color(string str)
        {
            // Splits the string into two-character chunks and parses each as a hexadecimal value.
            // A leading '#' or any other non-hex character makes int.Parse throw a FormatException
            // before the switch is reached. For example, "0A0B0C" yields the list 10, 11, 12.
            var channels = SeqModule.ChunkBySize(2, str).Select(value => int.Parse(new string(value), NumberStyles.HexNumber)).ToList();
            // The chunk count decides the format: eight hex digits read as red, green, blue,
            // alpha, and six as red, green, blue. Any other count, including an empty string with
            // no chunks, falls to the default and throws.
            switch (channels.Count)
            {
                case 4:
                    return new Microsoft.Xna.Framework.Color(channels[0], channels[1], channels[2], channels[3]);
                case 3:
                    // With only three channels the color is fully opaque, so "0A0B0C" gives (10,
                    // 11, 12, 255).
                    return new Microsoft.Xna.Framework.Color(channels[0], channels[1], channels[2], 255);
                default:
                    throw new Exception($"Invalid color: {str}");
            }
        }

        /// <summary>Converts a MonoGame Color to a corresponding 4-tuple of the RGBA values, ranging between 0 and 255.</summary>
        public static Tuple<byte, byte, byte, byte> toTuple(Microsoft.Xna.Framework.Color @this) => new Tuple<byte, byte, byte, byte>(@this.R, @this.G, @this.B, @this.A);

        /// <summary>Creates a new color by applying the function onto each individual color channel.</summary>
        public static Microsoft.Xna.Framework.Color map(FSharpFunc<byte, byte> fn, Microsoft.Xna.Framework.Color @this) =>
            new Microsoft.Xna.Framework.Color(fn.Invoke(@this.R), fn.Invoke(@this.G), fn.Invoke(@this.B), fn.Invoke(@this.A));

        /// <summary>Creates a new color with every channel scaled by the provided opacity (alpha) value.</summary>
        public static Microsoft.Xna.Framework.Color withOpacity(double alpha, Microsoft.Xna.Framework.Color @this) =>
            map(FuncConvert.FromFunc<byte, byte>(x => (byte)(x * alpha)), @this);

        /// <summary>
        /// Each role getter returns the matching field of StartupCode.Presentation.Color, so the
        /// first read of any of them runs that class's static initialization, which parses every
        /// palette string; a bad string there surfaces here as a TypeInitializationException.
        /// Several roles share one palette entry, such as background and floor.
        /// </summary>
        public static Microsoft.Xna.Framework.Color background => StartupCode.Presentation.Color.Background;
        public static Microsoft.Xna.Framework.Color wireframe => StartupCode.Presentation.Color.Wireframe;
        public static Microsoft.Xna.Framework.Color wall => StartupCode.Presentation.Color.Wall;
        public static Microsoft.Xna.Framework.Color floor => StartupCode.Presentation.Color.Floor;
        public static Microsoft.Xna.Framework.Color text => StartupCode.Presentation.Color.Text;
        public static Microsoft.Xna.Framework.Color ally => StartupCode.Presentation.Color.Ally;
        public static Microsoft.Xna.Framework.Color enemy => StartupCode.Presentation.Color.Enemy;
        public static Microsoft.Xna.Framework.Color minerals => StartupCode.Presentation.Color.Minerals;
        public static Microsoft.Xna.Framework.Color neutral => StartupCode.Presentation.Color.Neutral;
        public static Microsoft.Xna.Framework.Color selected => StartupCode.Presentation.Color.Selected;
        public static Microsoft.Xna.Framework.Color selectedPrimary => StartupCode.Presentation.Color.SelectedPrimary;
        public static Microsoft.Xna.Framework.Color rallyPoint => StartupCode.Presentation.Color.RallyPoint;
        public static Microsoft.Xna.Framework.Color workerRallyPoint => StartupCode.Presentation.Color.WorkerRallyPoint;
        public static Microsoft.Xna.Framework.Color projectile => StartupCode.Presentation.Color.Projectile;
        public static Microsoft.Xna.Framework.Color barForeground => StartupCode.Presentation.Color.BarForeground;
        public static Microsoft.Xna.Framework.Color barBackground => StartupCode.Presentation.Color.BarBackground;
        public static Microsoft.Xna.Framework.Color ash => StartupCode.Presentation.Color.Ash;

        /// <summary>
        /// The raw palette entries that the role colors are chosen from; the role fields in
        /// StartupCode.Presentation.Color read these getters during their own initialization.
        /// </summary>
        public static class Solarized
        {
            public static Microsoft.Xna.Framework.Color Base03 => StartupCode.Presentation.Color.Base03;
            public static Microsoft.Xna.Framework.Color Base02 => StartupCode.Presentation.Color.Base02;
            public static Microsoft.Xna.Framework.Color Base01 => StartupCode.Presentation.Color.Base01;
            public static Microsoft.Xna.Framework.Color Base00 => StartupCode.Presentation.Color.Base00;
            public static Microsoft.Xna.Framework.Color Base0 => StartupCode.Presentation.Color.Base0;
            public static Microsoft.Xna.Framework.Color Base1 => StartupCode.Presentation.Color.Base1;
            public static Microsoft.Xna.Framework.Color Base2 => StartupCode.Presentation.Color.Base2;
            public static Microsoft.Xna.Framework.Color Base3 => StartupCode.Presentation.Color.Base3;
            public static Microsoft.Xna.Framework.Color Yellow => StartupCode.Presentation.Color.Yellow;
            public static Microsoft.Xna.Framework.Color Orange => StartupCode.Presentation.Color.Orange;
            public static Microsoft.Xna.Framework.Color Red => StartupCode.Presentation.Color.Red;
            public static Microsoft.Xna.Framework.Color Magenta => StartupCode.Presentation.Color.Magenta;
            public static Microsoft.Xna.Framework.Color Violet => StartupCode.Presentation.Color.Violet;
            public static Microsoft.Xna.Framework.Color Blue => StartupCode.Presentation.Color.Blue;
            public static Microsoft.Xna.Framework.Color Cyan => StartupCode.Presentation.Color.Cyan;
            public static Microsoft.Xna.Framework.Color Green => StartupCode.Presentation.Color.Green;
            public static Microsoft.Xna.Framework.Color SpringGreen => StartupCode.Presentation.Color.SpringGreen;
            public static Microsoft.Xna.Framework.Color LightGreen => StartupCode.Presentation.Color.LightGreen;
        }
    }
}
