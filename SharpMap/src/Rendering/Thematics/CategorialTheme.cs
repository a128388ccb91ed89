/*
 * Gives a feature or value the style of the first CategorialThemeItem whose Matches accepts the
 * value, or DefaultStyle when none does. Feature values are read by AttributeName through
 * FeatureAttributes, and GetStyle and GetFillColor share the same lookup.
 */
using System.Drawing;
using System.Linq;
using GeoAPI.Extensions.Feature;
using ObraZo.Utils.Aop;
using SharpMap.Api;
using SharpMap.Styles;
using SharpMap.Utilities;

namespace SharpMap.Rendering.Thematics
{
    /// <summary>
    /// Styles a value by the class with that value; other values get <see cref="DefaultStyle"/>.
    /// </summary>
    [Entity(FireOnCollectionChange = false)]
    public class CategorialTheme : Theme
    {
        public CategorialTheme()
        {
        }

        public CategorialTheme(string attributeName, IStyle defaultStyle)
        {
            AttributeName = attributeName;
            DefaultStyle = defaultStyle;
        }

        public virtual IStyle DefaultStyle { get; set; }

        public virtual void AddThemeItem(CategorialThemeItem item)
        {
            // Items are appended and the lookup takes the first match, so an earlier item wins
            // over a later one with an equal value.
            ThemeItems.Add(item);
        }

        public override IStyle GetStyle(IFeature feature)
        {
            return GetStyleForValue(FeatureAttributes.GetValue(feature, AttributeName));
        }

        public override IStyle GetStyle<T>(T value)
        {
            return GetStyleForValue(value);
        }

        public override Color GetFillColor<T>(T value)
        {
            var style = GetStyleForValue(value) as VectorStyle;
            var brush = style != null ? style.Fill as SolidBrush : null;
            // Only a VectorStyle with a solid fill has one colour to report; other styles, or no
            // match and no default, give Transparent.
            return brush != null ? brush.Color : Color.Transparent;
        }

        /// <summary>
        /// Categories do not scale.
        /// </summary>
        public override void ScaleTo(double min, double max)
        {
        }

        public override object Clone()
        {
            // DefaultStyle is cloned so the copy can be changed without touching this theme.
            var clone = new CategorialTheme(AttributeName, DefaultStyle != null ? (IStyle) DefaultStyle.Clone() : null);
            CopyTo(clone);
            return clone;
        }

        private IStyle GetStyleForValue(object value)
        {
            var item = ThemeItems.OfType<CategorialThemeItem>().FirstOrDefault(i => i.Matches(value));
            return item != null ? item.Style : DefaultStyle;
        }
    }
}
