using System;
using System.Drawing;
using SharpMap.Api;

namespace SharpMap.Rendering.Thematics
{
    /// <summary>
    /// A legend class of a gradient theme: the style at one value of the range.
    /// </summary>
    public class GradientThemeItem : ThemeItem
    {
        private string range;

        public GradientThemeItem()
        {
        }

        public GradientThemeItem(IStyle style, string label, string range)
        {
            Style = style;
            Label = label;
            this.range = range;
        }

        /// <summary>
        /// The value the class stands for.
        /// </summary>
        public virtual double Value { get; set; }

        public override string Range
        {
            get { return range; }
        }

        public override object Clone()
        {
            return new GradientThemeItem(Style != null ? (IStyle) Style.Clone() : null, Label, range)
                       {
                           Value = Value,
                           Symbol = Symbol != null ? (Image) Symbol.Clone() : null
                       };
        }

        public override int CompareTo(object obj)
        {
            var other = obj as GradientThemeItem;
            return other == null ? 1 : Value.CompareTo(other.Value);
        }
    }
}
