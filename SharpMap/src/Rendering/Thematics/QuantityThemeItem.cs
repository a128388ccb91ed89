using System.Drawing;
using System.Globalization;
using NetTopologySuite.Index.Bintree;
using SharpMap.Api;

namespace SharpMap.Rendering.Thematics
{
    /// <summary>
    /// A class of a quantity theme: the values in <see cref="Interval"/> get its style.
    /// </summary>
    public class QuantityThemeItem : ThemeItem
    {
        public QuantityThemeItem()
        {
        }

        public QuantityThemeItem(Interval interval, IStyle style)
        {
            Interval = interval;
            Style = style;
            Label = Range;
        }

        public virtual Interval Interval { get; set; }

        /// <summary>
        /// Lower bound of the interval; set, it makes a new interval with the same upper bound.
        /// </summary>
        public virtual double Min
        {
            get { return Interval.Min; }
            set { Interval = new Interval(value, Interval.Max); }
        }

        /// <summary>
        /// Upper bound of the interval; set, it makes a new interval with the same lower bound.
        /// </summary>
        public virtual double Max
        {
            get { return Interval.Max; }
            set { Interval = new Interval(Interval.Min, value); }
        }

        public override string Range
        {
            get
            {
                return Interval == null
                           ? ""
                           : string.Format(CultureInfo.CurrentCulture, "{0:0.###} - {1:0.###}", Interval.Min, Interval.Max);
            }
        }

        /// <summary>
        /// True for a value inside the interval, bounds included.
        /// </summary>
        public virtual bool Contains(double value)
        {
            return Interval != null && value >= Interval.Min && value <= Interval.Max;
        }

        public override object Clone()
        {
            return new QuantityThemeItem
                       {
                           Interval = Interval != null ? new Interval(Interval.Min, Interval.Max) : null,
                           Style = Style != null ? (IStyle) Style.Clone() : null,
                           Label = Label,
                           Symbol = Symbol != null ? (Image) Symbol.Clone() : null
                       };
        }

        public override int CompareTo(object obj)
        {
            var other = obj as QuantityThemeItem;
            if (other == null || other.Interval == null)
            {
                return 1;
            }
            return Interval == null ? -1 : Interval.Min.CompareTo(other.Interval.Min);
        }
    }
}
