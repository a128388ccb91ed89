using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using GeoAPI.Extensions.Feature;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections.Generic;
using SharpMap.Api;
using SharpMap.Styles;
using SharpMap.Utilities;

namespace SharpMap.Rendering.Thematics
{
    /// <summary>
    /// Base of the themes that style a feature by the value of one of its attributes
    /// (<see cref="AttributeName"/>). Values listed in <see cref="NoDataValues"/> get no style.
    /// </summary>
    [Entity(FireOnCollectionChange = false)]
    public abstract class Theme : ITheme
    {
        protected Theme()
        {
            ThemeItems = new EventedList<IThemeItem>();
        }

        public virtual IEventedList<IThemeItem> ThemeItems { get; set; }

        public virtual string AttributeName { get; set; }

        /// <summary>
        /// Values that mean "no value" (drawn transparent).
        /// </summary>
        public virtual IList NoDataValues { get; set; }

        /// <summary>
        /// The style of the value of the feature's attribute; the value "value" (or "variable")
        /// stands for the feature itself where the feature is a value (a point value).
        /// </summary>
        public virtual IStyle GetStyle(IFeature feature)
        {
            var value = FeatureAttributes.GetNumericalValue(feature, AttributeName);
            return double.IsNaN(value) ? null : GetStyle(value);
        }

        public abstract IStyle GetStyle<T>(T value) where T : IComparable<T>, IComparable;

        /// <summary>
        /// The fill colour of the style of the value; transparent for no-data values or without a
        /// solid fill.
        /// </summary>
        public virtual Color GetFillColor<T>(T value) where T : IComparable
        {
            var number = Convert.ToDouble(value);
            if (IsNoDataValue(number))
            {
                return Color.Transparent;
            }
            var style = GetStyle(number) as VectorStyle;
            var brush = style != null ? style.Fill as SolidBrush : null;
            return brush != null ? brush.Color : Color.Transparent;
        }

        public abstract void ScaleTo(double min, double max);

        public abstract object Clone();

        protected bool IsNoDataValue(double value)
        {
            return double.IsNaN(value) || (NoDataValues != null && NoDataValues.Cast<object>().Any(v => v != null && Convert.ToDouble(v) == value));
        }

        protected void CopyTo(Theme clone)
        {
            clone.AttributeName = AttributeName;
            clone.NoDataValues = NoDataValues != null ? new ArrayList(NoDataValues) : null;
            clone.ThemeItems = new EventedList<IThemeItem>(ThemeItems.Select(i => (IThemeItem) i.Clone()));
        }
    }
}
