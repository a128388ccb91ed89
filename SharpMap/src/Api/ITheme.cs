using System;
using System.Drawing;
using GeoAPI.Extensions.Feature;
using ObraZo.Utils.Collections.Generic;

namespace SharpMap.Api
{
    /// <summary>
    /// Gives the style of a feature, or of a value of the attribute the theme is built on
    /// (<see cref="AttributeName"/>).
    /// </summary>
    public interface ITheme : ICloneable
    {
        IStyle GetStyle(IFeature feature);

        IStyle GetStyle<T>(T value) where T : IComparable<T>, IComparable;

        /// <summary>
        /// The classes of the theme (legend entries).
        /// </summary>
        IEventedList<IThemeItem> ThemeItems { get; set; }

        /// <summary>
        /// The fill colour of the value (the colour of grid cells and points).
        /// </summary>
        Color GetFillColor<T>(T value) where T : IComparable;

        string AttributeName { get; }

        /// <summary>
        /// Stretches the theme over a new value range.
        /// </summary>
        void ScaleTo(double min, double max);
    }
}
