using System;
using System.Globalization;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Telnobex.Presentation
{
    public static class Color
    {
        /// <summary>Creates a C# general Color from a hex string.</summary>
        public static Microsoft.Xna.Framework.Color color(string str)
        {
            var indexes = SeqModule.ChunkBySize(2, str).Select(value => int.Parse(new string(value), NumberStyles.HexNumber)).ToList();
            switch (indexes.Count)
            {
                case 4:
                    return new Microsoft.Xna.Framework.Color(indexes[0], indexes[1], indexes[2], indexes[3]);
                case 3:
                    return new Microsoft.Xna.Framework.Color(indexes[0], indexes[1], indexes[2], 255);
                default:
                    throw new Exception($"Invalid color: {str}");
            }
        }

        /// <summary>Converts a C# general Color to a corresponding 4-tuple of the RGBA values, ranging between 0 and 255.</summary>
        public static Tuple<byte, byte, byte, byte> toTuple(Microsoft.Xna.Framework.Color @this) => new Tuple<byte, byte, byte, byte>(@this.R, @this.G, @this.B, @this.A);

        /// <summary>Creates a new color by applying the function onto each individual color channel.</summary>
        public static Microsoft.Xna.Framework.Color map(FSharpFunc<byte, byte> fn, Microsoft.Xna.Framework.Color @this) =>
            new Microsoft.Xna.Framework.Color(fn.Invoke(@this.R), fn.Invoke(@this.G), fn.Invoke(@this.B), fn.Invoke(@this.A));

        /// <summary>Creates a new color with every channel scaled by the provided opacity (alpha) value.</summary>
        public static Microsoft.Xna.Framework.Color withOpacity(double alpha, Microsoft.Xna.Framework.Color @this) =>
            map(FuncConvert.FromFunc<byte, byte>(x => (byte)(x * alpha)), @this);

        public static Microsoft.Xna.Framework.Color background => h.ac.Presentation.Color.Background;
        public static Microsoft.Xna.Framework.Color wireframe => h.ac.Presentation.Color.Wireframe;
        public static Microsoft.Xna.Framework.Color wall => h.ac.Presentation.Color.Wall;
        public static Microsoft.Xna.Framework.Color floor => h.ac.Presentation.Color.Floor;
        public static Microsoft.Xna.Framework.Color text => h.ac.Presentation.Color.Text;
        public static Microsoft.Xna.Framework.Color ally => h.ac.Presentation.Color.Ally;
        public static Microsoft.Xna.Framework.Color enemy => h.ac.Presentation.Color.Enemy;
        public static Microsoft.Xna.Framework.Color minerals => h.ac.Presentation.Color.Minerals;
        public static Microsoft.Xna.Framework.Color neutral => h.ac.Presentation.Color.Neutral;
        public static Microsoft.Xna.Framework.Color selected => h.ac.Presentation.Color.Selected;
        public static Microsoft.Xna.Framework.Color selectedPrimary => h.ac.Presentation.Color.SelectedPrimary;
        public static Microsoft.Xna.Framework.Color rallyPoint => h.ac.Presentation.Color.RallyPoint;
        public static Microsoft.Xna.Framework.Color workerRallyPoint => h.ac.Presentation.Color.WorkerRallyPoint;
        public static Microsoft.Xna.Framework.Color projectile => h.ac.Presentation.Color.Projectile;
        public static Microsoft.Xna.Framework.Color barForeground => h.ac.Presentation.Color.BarForeground;
        public static Microsoft.Xna.Framework.Color barBackground => h.ac.Presentation.Color.BarBackground;
        public static Microsoft.Xna.Framework.Color ash => h.ac.Presentation.Color.Ash;

        public static class Solarized
        {
            public static Microsoft.Xna.Framework.Color Base03 => h.ac.Presentation.Color.Base03;
            public static Microsoft.Xna.Framework.Color Base02 => h.ac.Presentation.Color.Base02;
            public static Microsoft.Xna.Framework.Color Base01 => h.ac.Presentation.Color.Base01;
            public static Microsoft.Xna.Framework.Color Base00 => h.ac.Presentation.Color.Base00;
            public static Microsoft.Xna.Framework.Color Base0 => h.ac.Presentation.Color.Base0;
            public static Microsoft.Xna.Framework.Color Base1 => h.ac.Presentation.Color.Base1;
            public static Microsoft.Xna.Framework.Color Base2 => h.ac.Presentation.Color.Base2;
            public static Microsoft.Xna.Framework.Color Base3 => h.ac.Presentation.Color.Base3;
            public static Microsoft.Xna.Framework.Color Yellow => h.ac.Presentation.Color.Yellow;
            public static Microsoft.Xna.Framework.Color Orange => h.ac.Presentation.Color.Orange;
            public static Microsoft.Xna.Framework.Color Red => h.ac.Presentation.Color.Red;
            public static Microsoft.Xna.Framework.Color Magenta => h.ac.Presentation.Color.Magenta;
            public static Microsoft.Xna.Framework.Color Violet => h.ac.Presentation.Color.Violet;
            public static Microsoft.Xna.Framework.Color Blue => h.ac.Presentation.Color.Blue;
            public static Microsoft.Xna.Framework.Color Cyan => h.ac.Presentation.Color.Cyan;
            public static Microsoft.Xna.Framework.Color Green => h.ac.Presentation.Color.Green;
            public static Microsoft.Xna.Framework.Color SpringGreen => h.ac.Presentation.Color.SpringGreen;
            public static Microsoft.Xna.Framework.Color LightGreen => h.ac.Presentation.Color.LightGreen;
        }
    }
}
