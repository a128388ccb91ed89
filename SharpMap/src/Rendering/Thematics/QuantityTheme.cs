using System;
using System.Linq;
using NetTopologySuite.Index.Bintree;
using ObraZo.Utils.Aop;
using SharpMap.Api;

namespace SharpMap.Rendering.Thematics
{
    /// <summary>
    /// Styles a value by the class (interval) it falls in; values in no class get
    /// <see cref="DefaultStyle"/>.
    /// </summary>
    [Entity(FireOnCollectionChange = false)]
    public class QuantityTheme : Theme
    {
        public QuantityTheme()
        {
        }

        public QuantityTheme(string attributeName, IStyle defaultStyle)
        {
            AttributeName = attributeName;
            DefaultStyle = defaultStyle;
        }

        public virtual IStyle DefaultStyle { get; set; }

        /// <summary>
        /// The style of the first class holding the value; no style for a no-data value outside
        /// the classes.
        /// </summary>
        public override IStyle GetStyle<T>(T value)
        {
            var number = Convert.ToDouble(value);
            var item = ThemeItems.OfType<QuantityThemeItem>().FirstOrDefault(i => i.Contains(number));
            if (item != null)
            {
                return item.Style;
            }
            return IsNoDataValue(number) ? null : DefaultStyle;
        }

        /// <summary>
        /// Stretches the classes from the span they cover now over the new range.
        /// </summary>
        public override void ScaleTo(double min, double max)
        {
            var items = ThemeItems.OfType<QuantityThemeItem>().Where(i => i.Interval != null).ToList();
            if (items.Count == 0)
            {
                return;
            }
            var oldMin = items.Min(i => i.Interval.Min);
            var oldMax = items.Max(i => i.Interval.Max);
            var oldSpan = oldMax - oldMin;
            foreach (var item in items)
            {
                var from = oldSpan > 0 ? min + (item.Interval.Min - oldMin) / oldSpan * (max - min) : min;
                var to = oldSpan > 0 ? min + (item.Interval.Max - oldMin) / oldSpan * (max - min) : max;
                var labelIsRange = item.Label == item.Range;
                item.Interval = new Interval(from, to);
                if (labelIsRange)
                {
                    item.Label = item.Range;
                }
            }
        }

        public override object Clone()
        {
            var clone = new QuantityTheme(AttributeName, DefaultStyle != null ? (IStyle) DefaultStyle.Clone() : null);
            CopyTo(clone);
            return clone;
        }
    }
}
