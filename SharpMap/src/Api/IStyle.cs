using System;

namespace SharpMap.Api
{
    /// <summary>
    /// How features are drawn (see SharpMap.Styles.VectorStyle).
    /// </summary>
    public interface IStyle : ICloneable
    {
        /// <summary>
        /// Features drawn with a disabled style are not drawn.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// The smallest and largest map width (zoom) at which the style is drawn.
        /// </summary>
        double MinVisible { get; set; }

        double MaxVisible { get; set; }
    }
}
