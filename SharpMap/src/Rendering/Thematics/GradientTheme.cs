/*
 * Styles numeric attribute values by where they fall between Min and Max. The value becomes a
 * fraction from 0 to 1, and CalculateStyle clones MinStyle and mixes its colours, widths and sizes
 * towards MaxStyle by that fraction, taking colours from the blends where those are set. Setting
 * Min, Max or NumberOfClasses, or calling ScaleTo, rebuilds the legend items; changing the styles
 * or blends does not until one of those is set again. Both styles must be VectorStyle with solid
 * brushes and pens, or style calculation throws ArgumentException.
 */
using System;
using System.Drawing;
using System.Globalization;
using GeoAPI.Extensions.Feature;
using ObraZo.Utils.Aop;
using SharpMap.Api;
using SharpMap.Properties;
using SharpMap.Styles;
using SharpMap.Utilities;

namespace SharpMap.Rendering.Thematics
{
    /// <summary>
    /// Styles values between <see cref="Min"/> and <see cref="Max"/> by mixing
    /// <see cref="MinStyle"/> and <see cref="MaxStyle"/>: colours from the colour blends (or mixed
    /// between the two styles), sizes and line widths mixed linearly. Values outside the range get
    /// the style of the nearest end. The theme items are <see cref="NumberOfClasses"/> legend
    /// entries spread over the range.
    /// </summary>
    [Entity(FireOnCollectionChange = false)]
    public class GradientTheme : Theme
    {
        private double min;
        private double max;
        private int numberOfClasses;

        public GradientTheme(string attributeName, double minValue, double maxValue, IStyle minStyle, IStyle maxStyle,
                             ColorBlend fillColorBlend, ColorBlend lineColorBlend, ColorBlend textColorBlend, int numberOfClasses = 8)
        {
            AttributeName = attributeName;
            min = minValue;
            max = maxValue;
            MinStyle = minStyle;
            MaxStyle = maxStyle;
            FillColorBlend = fillColorBlend;
            LineColorBlend = lineColorBlend;
            TextColorBlend = textColorBlend;
            this.numberOfClasses = numberOfClasses;
            // The legend is built only after every field is set, because UpdateThemeItems reads
            // the styles and the range.
            UpdateThemeItems();
        }

        public virtual double Min
        {
            get { return min; }
            set
            {
                min = value;
                UpdateThemeItems();
            }
        }

        public virtual double Max
        {
            get { return max; }
            set
            {
                max = value;
                UpdateThemeItems();
            }
        }

        public virtual IStyle MinStyle { get; set; }

        public virtual IStyle MaxStyle { get; set; }

        /// <summary>
        /// Fill colours over the range; null mixes the fills of the min and max styles.
        /// </summary>
        public virtual ColorBlend FillColorBlend { get; set; }

        public virtual ColorBlend LineColorBlend { get; set; }

        public virtual ColorBlend TextColorBlend { get; set; }

        public virtual int NumberOfClasses
        {
            get { return numberOfClasses; }
            set
            {
                numberOfClasses = value;
                UpdateThemeItems();
            }
        }

        /// <summary>
        /// The range was chosen by the user (not taken from the data).
        /// </summary>
        public virtual bool UseCustomRange { get; set; }

        public override IStyle GetStyle(IFeature feature)
        {
            var value = FeatureAttributes.GetValue(feature, AttributeName);
            if (value == null)
            {
                return null;
            }
            // Any value type is accepted by passing it through invariant text, so a string "2.5"
            // on the feature also works; a null attribute gives no style.
            double number;
            if (!double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out number))
            {
                throw new ArgumentException(Resources.GradientTheme_GetStyle_Invalid_Attribute_type_in_Gradient_Theme___Couldn_t_parse_attribute__must_be_numerical_);
            }
            // A double goes through the generic overload, which applies the no-data check.
            return GetStyle(number);
        }

        public override IStyle GetStyle<T>(T value)
        {
            // Only these six numeric types are accepted; others, such as byte or a string, throw.
            if (!(value is double || value is float || value is int || value is long || value is short || value is decimal))
            {
                throw new ArgumentException(Resources.GradientTheme_GetStyle_Gradient_theme_only_supports_numeric_value_types__double__float_or_int__);
            }
            var number = Convert.ToDouble(value);
            return IsNoDataValue(number) ? null : CalculateStyle(number);
        }

        public override Color GetFillColor<T>(T value)
        {
            var number = Convert.ToDouble(value);
            if (IsNoDataValue(number))
            {
                return Color.Transparent;
            }
            var fraction = GetFraction(number);
            if (FillColorBlend != null)
            {
                return FillColorBlend.GetColor(fraction);
            }
            // Without a fill blend the two styles' solid fill colours are mixed; the casts require
            // both styles to be VectorStyle.
            return Mix(GetSolidColor(((VectorStyle) MinStyle).Fill), GetSolidColor(((VectorStyle) MaxStyle).Fill), fraction);
        }

        /// <summary>
        /// Spreads the theme over a new range (the legend entries follow).
        /// </summary>
        public override void ScaleTo(double minValue, double maxValue)
        {
            min = minValue;
            max = maxValue;
            UpdateThemeItems();
        }

        public override object Clone()
        {
            // UseCustomRange is not a constructor parameter, so it is copied separately.
            var clone = new GradientTheme(AttributeName, min, max,
                                          MinStyle != null ? (IStyle) MinStyle.Clone() : null,
                                          MaxStyle != null ? (IStyle) MaxStyle.Clone() : null,
                                          FillColorBlend != null ? (ColorBlend) FillColorBlend.Clone() : null,
                                          LineColorBlend != null ? (ColorBlend) LineColorBlend.Clone() : null,
                                          TextColorBlend != null ? (ColorBlend) TextColorBlend.Clone() : null,
                                          numberOfClasses)
                            {
                                UseCustomRange = UseCustomRange
                            };
            CopyTo(clone);
            return clone;
        }

        private float GetFraction(double value)
        {
            // An empty or inverted range has no width to divide by, so every value gets the min
            // end.
            if (max <= min)
            {
                return 0f;
            }
            // Clamped to 0–1: with Min 10 and Max 30, the value 25 gives 0.75 and 40 gives 1, so
            // values outside the range take the end style.
            return (float) Math.Max(0.0, Math.Min(1.0, (value - min) / (max - min)));
        }

        private VectorStyle CalculateStyle(double value)
        {
            var minStyle = MinStyle as VectorStyle;
            var maxStyle = MaxStyle as VectorStyle;
            // MinStyle and MaxStyle must have exactly the same runtime type, and after that both
            // must be VectorStyle.
            if (MinStyle != null && MaxStyle != null && MinStyle.GetType() != MaxStyle.GetType())
            {
                throw new ArgumentException(Resources.GradientTheme_GetStyle_MinStyle_and_MaxStyle_must_be_of_the_same_type);
            }
            if (minStyle == null || maxStyle == null)
            {
                throw new ArgumentException(Resources.GradientTheme_GetStyle_Only_SharpMap_Styles_VectorStyle_and_SharpMap_Styles_LabelStyle_are_supported_for_the_gradient_theme);
            }

            var fraction = GetFraction(value);
            // Starting from a clone of MinStyle keeps the min style's setting for every property
            // not mixed below.
            var style = (VectorStyle) minStyle.Clone();
            style.Fill = new SolidBrush(FillColorBlend != null
                                            ? FillColorBlend.GetColor(fraction)
                                            : Mix(GetSolidColor(minStyle.Fill), GetSolidColor(maxStyle.Fill), fraction));
            style.Line = InterpolatePen(minStyle.Line, maxStyle.Line, fraction, LineColorBlend);
            // The outline ignores the blends and always mixes the two outline colours.
            style.Outline = InterpolatePen(minStyle.Outline, maxStyle.Outline, fraction, null);
            // Sizes are mixed linearly and rounded: ShapeSize 4 to 12 at fraction 0.75 gives 10.
            style.ShapeSize = (int) Math.Round(minStyle.ShapeSize + (maxStyle.ShapeSize - minStyle.ShapeSize) * fraction);
            style.SymbolScale = minStyle.SymbolScale + (maxStyle.SymbolScale - minStyle.SymbolScale) * fraction;
            // A yes-or-no setting cannot be mixed, so it switches to the max style's setting at
            // the middle of the range.
            style.EnableOutline = fraction < 0.5 ? minStyle.EnableOutline : maxStyle.EnableOutline;
            return style;
        }

        private static Pen InterpolatePen(Pen minPen, Pen maxPen, float fraction, ColorBlend blend)
        {
            if (minPen == null || maxPen == null)
            {
                // If either pen is missing, the min pen is returned as it is, shared with MinStyle
                // and not cloned.
                return minPen;
            }
            if (minPen.PenType != System.Drawing.Drawing2D.PenType.SolidColor || maxPen.PenType != System.Drawing.Drawing2D.PenType.SolidColor)
            {
                throw new ArgumentException(Resources.GradientTheme_InterpolatePen_Only_SolidColor_pens_are_supported_in_GradientTheme);
            }
            var pen = (Pen) minPen.Clone();
            pen.Color = blend != null ? blend.GetColor(fraction) : Mix(minPen.Color, maxPen.Color, fraction);
            // Widths 1 and 5 at fraction 0.5 give 3.
            pen.Width = minPen.Width + (maxPen.Width - minPen.Width) * fraction;
            return pen;
        }

        private static Color GetSolidColor(Brush brush)
        {
            var solidBrush = brush as SolidBrush;
            if (solidBrush == null)
            {
                throw new ArgumentException(Resources.GradientTheme_InterpolateBrush_Only_SolidBrush_brushes_are_supported_in_GradientTheme);
            }
            return solidBrush.Color;
        }

        private static Color Mix(Color from, Color to, float fraction)
        {
            // A two-stop blend at 0 and 1 mixes the colours by fraction.
            return new ColorBlend(new[] { from, to }, new[] { 0f, 1f }).GetColor(fraction);
        }

        private void UpdateThemeItems()
        {
            // ThemeItems may be null, and without two VectorStyles CalculateStyle would throw, so
            // the legend is left as it is.
            if (ThemeItems == null || !(MinStyle is VectorStyle) || !(MaxStyle is VectorStyle))
            {
                return;
            }
            ThemeItems.Clear();
            var classes = Math.Max(1, numberOfClasses);
            for (var i = 0; i < classes; i++)
            {
                // Values are spread evenly including both ends: Min 0, Max 100 and 5 classes give
                // 0, 25, 50, 75 and 100; one class gives Min only, and 0 or fewer classes count as
                // one.
                var value = classes == 1 ? min : min + i * (max - min) / (classes - 1);
                var style = CalculateStyle(value);
                // G4 keeps four significant digits in the current culture; in en-US, 12345.6
                // becomes "1.235E+04".
                var label = value.ToString("G4", CultureInfo.CurrentCulture);
                ThemeItems.Add(new GradientThemeItem(style, label, label) { Value = value, Symbol = style.LegendSymbol });
            }
        }
    }
}
