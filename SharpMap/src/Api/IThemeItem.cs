using System;
using System.Drawing;

namespace SharpMap.Api
{
    /// <summary>
    /// One class of a theme: its legend label, style and legend symbol.
    /// </summary>
    public interface IThemeItem : ICloneable
    {
        string Label { get; set; }

        IStyle Style { get; set; }

        Image Symbol { get; set; }

        /// <summary>
        /// The range or value of the class as text.
        /// </summary>
        string Range { get; }
    }
}
