/*
 * A colour ramp held as parallel arrays of colours and ascending positions from 0 to 1. A position
 * becomes a colour by mixing the two stops around it linearly. The same ramp can become a GDI+
 * gradient brush. The static properties build ready-made ramps, a new instance on every call, so
 * callers may change what they get.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SharpMap.Rendering.Thematics
{
    /// <summary>
    /// Colours spread over the range 0 to 1: <see cref="Colors"/> at <see cref="Positions"/>, with
    /// the colours between two positions mixed linearly.
    /// </summary>
    public class ColorBlend : ICloneable
    {
        public ColorBlend()
        {
            Colors = new Color[0];
            Positions = new float[0];
        }

        public ColorBlend(Color[] colors, float[] positions)
        {
            Colors = colors;
            Positions = positions;
        }

        /// <summary>
        /// Colors[i] sits at Positions[i]; GetColor and ToBrush expect both arrays to be the same
        /// length with positions ascending.
        /// </summary>
        public Color[] Colors { get; set; }

        public float[] Positions { get; set; }

        /// <summary>
        /// The colour at <paramref name="pos"/> (0 to 1; outside that range the end colours).
        /// </summary>
        public Color GetColor(float pos)
        {
            // With no colours there is nothing to show, so the result is invisible.
            if (Colors.Length == 0)
            {
                return Color.Transparent;
            }
            if (Colors.Length == 1 || pos <= Positions[0])
            {
                return Colors[0];
            }
            // Finds the first stop at or past pos and mixes it with the one before; with Rainbow5
            // (a stop every 0.25), pos 0.6 falls between Lime at 0.5 and Yellow at 0.75 with
            // fraction 0.4, giving red 102, green 255, blue 0.
            for (var i = 1; i < Positions.Length; i++)
            {
                if (pos <= Positions[i])
                {
                    var fraction = (pos - Positions[i - 1]) / (Positions[i] - Positions[i - 1]);
                    return Mix(Colors[i - 1], Colors[i], fraction);
                }
            }
            // Positions past the last stop clamp to the last colour.
            return Colors[Colors.Length - 1];
        }

        /// <summary>
        /// A brush painting the blend over the rectangle in the direction of the angle (degrees,
        /// clockwise from the x axis).
        /// </summary>
        public LinearGradientBrush ToBrush(Rectangle rectangle, float angle)
        {
            // Black and White only seed the brush; with two or more colours the
            // InterpolationColors below replace them with this blend.
            var brush = new LinearGradientBrush(rectangle, Color.Black, Color.White, angle, true);
            if (Colors.Length > 1)
            {
                brush.InterpolationColors = new System.Drawing.Drawing2D.ColorBlend { Colors = Colors, Positions = Positions };
            }
            return brush;
        }

        public object Clone()
        {
            return new ColorBlend((Color[]) Colors.Clone(), (float[]) Positions.Clone());
        }

        private static Color Mix(Color from, Color to, float fraction)
        {
            return Color.FromArgb(Mix(from.A, to.A, fraction), Mix(from.R, to.R, fraction),
                                  Mix(from.G, to.G, fraction), Mix(from.B, to.B, fraction));
        }

        private static int Mix(int from, int to, float fraction)
        {
            // Math.Round rounds halves to even, so 127.5 becomes 128 and 126.5 becomes 126.
            return (int) Math.Round(from + (to - from) * fraction);
        }

        private static ColorBlend Evenly(params Color[] colors)
        {
            var positions = new float[colors.Length];
            for (var i = 0; i < colors.Length; i++)
            {
                // Spreads the stops over 0 to 1 in equal steps: five colours get 0, 0.25, 0.5,
                // 0.75 and 1, and a single colour sits at 0.
                positions[i] = colors.Length == 1 ? 0 : (float) i / (colors.Length - 1);
            }
            return new ColorBlend(colors, positions);
        }

        private ColorBlend Reversed()
        {
            var colors = (Color[]) Colors.Clone();
            Array.Reverse(colors);
            // Only the colours are reversed and the positions stay, which mirrors an evenly spaced
            // ramp exactly.
            return new ColorBlend(colors, (float[]) Positions.Clone());
        }

        public static ColorBlend Rainbow5
        {
            get { return Evenly(Color.Blue, Color.Cyan, Color.Lime, Color.Yellow, Color.Red); }
        }

        public static ColorBlend Rainbow5Reverse
        {
            get { return Rainbow5.Reversed(); }
        }

        public static ColorBlend Rainbow7
        {
            get { return Evenly(Color.Purple, Color.Blue, Color.Cyan, Color.Lime, Color.Yellow, Color.Orange, Color.Red); }
        }

        public static ColorBlend Rainbow7Reverse
        {
            get { return Rainbow7.Reversed(); }
        }

        /// <summary>
        /// Terrain colours from low (blue water, green land) to high (brown, white tops).
        /// </summary>
        public static ColorBlend Elevation
        {
            get
            {
                // Unevenly spaced: the blues cover 0 to 0.3, the turn from water to land falls
                // between 0.3 and 0.4, and the land colours share the rest.
                return new ColorBlend(new[] { Color.DarkBlue, Color.LightBlue, Color.DarkGreen, Color.Yellow, Color.Brown, Color.White },
                                      new[] { 0f, 0.3f, 0.4f, 0.6f, 0.8f, 1f });
            }
        }

        public static ColorBlend BlueToRed
        {
            get { return Evenly(Color.Blue, Color.Red); }
        }

        public static ColorBlend BlueToGreen
        {
            get { return Evenly(Color.Blue, Color.Green); }
        }

        public static ColorBlend RedToBlue
        {
            get { return Evenly(Color.Red, Color.Blue); }
        }

        public static ColorBlend RedToGreen
        {
            get { return Evenly(Color.Red, Color.Green); }
        }

        public static ColorBlend GreenToBlue
        {
            get { return Evenly(Color.Green, Color.Blue); }
        }

        public static ColorBlend GreenToRed
        {
            get { return Evenly(Color.Green, Color.Red); }
        }

        public static ColorBlend WhiteToBlack
        {
            get { return Evenly(Color.White, Color.Black); }
        }

        public static ColorBlend BlackToWhite
        {
            get { return Evenly(Color.Black, Color.White); }
        }
    }
}
