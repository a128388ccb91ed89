/*
 * One category of a categorial theme: a label, style, symbol and the value it stands for, and the
 * test whether an attribute value belongs to it. Matching tries equality, then numeric equality,
 * then equal text. Sorting orders items by value when their types agree and by text otherwise.
 */
using System;
using System.Drawing;
using SharpMap.Api;

namespace SharpMap.Rendering.Thematics
{
    /// <summary>
    /// A class of a categorial theme: the features with attribute value <see cref="Value"/> get its
    /// style.
    /// </summary>
    public class CategorialThemeItem : ThemeItem
    {
        public CategorialThemeItem()
        {
        }

        /// <summary>
        /// A legend entry without a value (matching no value).
        /// </summary>
        public CategorialThemeItem(string label, IStyle style, Image symbol) : this(label, style, symbol, null)
        {
        }

        public CategorialThemeItem(string label, IStyle style, Image symbol, object value)
        {
            Label = label;
            Style = style;
            Symbol = symbol;
            Value = value;
        }

        public virtual object Value { get; set; }

        public override string Range
        {
            get { return Value != null ? Value.ToString() : ""; }
        }

        /// <summary>
        /// True when the value equals <see cref="Value"/>; numbers are compared as numbers.
        /// </summary>
        public virtual bool Matches(object value)
        {
            // Equals on two nulls is true, so an item whose Value is null matches a null attribute
            // value.
            if (Equals(Value, value))
            {
                return true;
            }
            // Non-string convertibles are compared as doubles, so int 3 matches double 3.0 and
            // long 3; types with no double form, such as DateTime, end in the catches and do not
            // match.
            if (Value is IConvertible && value is IConvertible && !(Value is string) && !(value is string))
            {
                try
                {
                    return Convert.ToDouble(Value) == Convert.ToDouble(value);
                }
                catch (FormatException)
                {
                    return false;
                }
                catch (InvalidCastException)
                {
                    return false;
                }
            }
            // The last test compares text, so the string "3" matches the number 3.
            return value != null && Value != null && Value.ToString() == value.ToString();
        }

        public override object Clone()
        {
            return new CategorialThemeItem(Label, Style != null ? (IStyle) Style.Clone() : null,
                                           Symbol != null ? (Image) Symbol.Clone() : null, Value);
        }

        public override int CompareTo(object obj)
        {
            var other = obj as CategorialThemeItem;
            if (other == null)
            {
                return 1;
            }
            var comparable = Value as IComparable;
            // Values of the same comparable type sort naturally; mixed types use ordinal text
            // order, where int 10 sorts before long 9 because "1" precedes "9".
            return comparable != null && other.Value != null && Value.GetType() == other.Value.GetType()
                       ? comparable.CompareTo(other.Value)
                       : string.Compare(Range, other.Range, StringComparison.Ordinal);
        }
    }
}
