using System.Drawing;

namespace ObraZo.Utils.Drawing
{
    public static class ColorHelper
    {
        private static readonly Color[] Palette =
            {
                Color.Red, Color.Blue, Color.Green, Color.Orange, Color.Purple, Color.Brown,
                Color.DeepPink, Color.Teal, Color.Olive, Color.Navy, Color.Maroon, Color.DarkCyan
            };

        /// <summary>
        /// The colour of an index in a fixed palette (cycling), with the given alpha; different
        /// indices get distinguishable colours.
        /// </summary>
        public static Color GetIndexedColor(int alpha, int index)
        {
            var color = Palette[((index % Palette.Length) + Palette.Length) % Palette.Length];
            return Color.FromArgb(alpha, color);
        }
    }
}
