/*
 * Base for one class of a theme: the label, style and legend symbol shown for it. Subclasses
 * supply the range text, cloning and ordering.
 */
using System;
using System.Drawing;
using ObraZo.Utils.Aop;
using SharpMap.Api;

namespace SharpMap.Rendering.Thematics
{
    /// <summary>
    /// A class of a theme: label, style and legend symbol.
    /// </summary>
    [Entity]
    public abstract class ThemeItem : IThemeItem, IComparable
    {
        public virtual string Label { get; set; }

        public virtual IStyle Style { get; set; }

        public virtual Image Symbol { get; set; }

        public abstract string Range { get; }

        public abstract object Clone();

        public abstract int CompareTo(object obj);

        public override string ToString()
        {
            // ToString gives the label, so a list of items shows it, and an item without a label
            // gives null.
            return Label;
        }
    }
}
