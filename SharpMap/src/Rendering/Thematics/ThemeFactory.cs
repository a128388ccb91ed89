/*
 * Builds gradient, quantity and categorial themes from a default vector style, giving each class a
 * clone of that style recoloured from a colour blend and resized between a minimum and a maximum
 * size. Fraction spreads class i of n evenly as i/(n-1); Size interpolates the size at that same
 * fraction, and CreateStyle applies both to the clone. A null colour or size leaves that part of
 * the default style unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using NetTopologySuite.Index.Bintree;
using SharpMap.Styles;

namespace SharpMap.Rendering.Thematics
{
    /// <summary>
    /// Makes themes from a default style, a colour blend and a size range: colours are taken from
    /// the blend over the classes, sizes (point size, line width) grow from the minimum to the
    /// maximum size.
    /// </summary>
    public static class ThemeFactory
    {
        /// <summary>
        /// A gradient theme over <paramref name="minValue"/> to <paramref name="maxValue"/>.
        /// <paramref name="skipColors"/> keeps the colours of the default style,
        /// <paramref name="skipSizes"/> its sizes.
        /// </summary>
        public static GradientTheme CreateGradientTheme(string attributeName, VectorStyle defaultStyle, ColorBlend blend,
                                                        double minValue, double maxValue, int sizeMin, int sizeMax,
                                                        bool skipColors, bool skipSizes, int numberOfClasses)
        {
            // The two end styles take the blend's first and last colours and the minimum and
            // maximum sizes.
            var minStyle = CreateStyle(defaultStyle, skipColors ? (Color?) null : blend.GetColor(0f), skipSizes ? (int?) null : sizeMin);
            var maxStyle = CreateStyle(defaultStyle, skipColors ? (Color?) null : blend.GetColor(1f), skipSizes ? (int?) null : sizeMax);
            return new GradientTheme(attributeName, minValue, maxValue, minStyle, maxStyle,
                                     skipColors ? null : blend, skipColors ? null : blend, null, numberOfClasses);
        }

        /// <summary>
        /// A quantity theme with a class per interval.
        /// </summary>
        public static QuantityTheme CreateQuantityTheme(string attributeName, VectorStyle defaultStyle, ColorBlend blend,
                                                        int numberOfClasses, IList<Interval> intervals, int sizeMin, int sizeMax,
                                                        bool skipColors, bool skipSizes)
        {
            // The theme's default style is a separate clone, so later edits to either style leave
            // the other alone.
            var theme = new QuantityTheme(attributeName, (VectorStyle) defaultStyle.Clone());
            for (var i = 0; i < intervals.Count; i++)
            {
                // Spreads the classes over the whole blend; for example, with 5 intervals,
                // interval 2 gets fraction 0.5, and sizes 2 to 10 give size 6.
                var fraction = Fraction(i, intervals.Count);
                var style = CreateStyle(defaultStyle, skipColors ? (Color?) null : blend.GetColor(fraction),
                                        skipSizes ? (int?) null : Size(sizeMin, sizeMax, fraction));
                var item = new QuantityThemeItem(intervals[i], style);
                item.Symbol = style.LegendSymbol;
                theme.ThemeItems.Add(item);
            }
            return theme;
        }

        /// <summary>
        /// A categorial theme with a class per value; <paramref name="categories"/> (optional)
        /// gives the labels.
        /// </summary>
        public static CategorialTheme CreateCategorialTheme(string attributeName, VectorStyle defaultStyle, ColorBlend blend,
                                                            int numberOfClasses, IList<IComparable> values, IList<string> categories,
                                                            int sizeMin, int sizeMax)
        {
            var theme = new CategorialTheme(attributeName, (VectorStyle) defaultStyle.Clone());
            // Makes no more classes than there are values, so a larger numberOfClasses does not
            // index past the list.
            var count = Math.Min(numberOfClasses, values.Count);
            for (var i = 0; i < count; i++)
            {
                var fraction = Fraction(i, count);
                var style = CreateStyle(defaultStyle, blend.GetColor(fraction), Size(sizeMin, sizeMax, fraction));
                // A missing or short category list falls back to the value's text as the label.
                var label = categories != null && i < categories.Count ? categories[i] : Convert.ToString(values[i]);
                theme.AddThemeItem(new CategorialThemeItem(label, style, style.LegendSymbol, values[i]));
            }
            return theme;
        }

        private static float Fraction(int index, int count)
        {
            // A single class (or none) gets fraction 0, which also avoids dividing by zero when
            // count - 1 is 0.
            return count <= 1 ? 0f : (float) index / (count - 1);
        }

        private static int Size(int sizeMin, int sizeMax, float fraction)
        {
            // Math.Round rounds halves to even, so sizes 1 to 4 at fraction 0.5 give 2.5, which
            // rounds to 2.
            return (int) Math.Round(sizeMin + (sizeMax - sizeMin) * fraction);
        }

        private static VectorStyle CreateStyle(VectorStyle defaultStyle, Color? color, int? size)
        {
            // Works on a clone so the caller's default style is never changed.
            var style = (VectorStyle) defaultStyle.Clone();
            if (color.HasValue)
            {
                style.Fill = new SolidBrush(color.Value);
                // Keeps the existing line width, or uses 1 when the style has no pen.
                style.Line = new Pen(color.Value, style.Line != null ? style.Line.Width : 1f);
            }
            if (size.HasValue)
            {
                style.ShapeSize = size.Value;
                // Runs after the colour step, so when both are given, the pen keeps the blend
                // colour and takes the size as its width; with no pen, it is black.
                style.Line = new Pen(style.Line != null ? style.Line.Color : Color.Black, size.Value);
            }
            return style;
        }
    }
}
