namespace SharpMap.Rendering.Thematics
{
    /// <summary>
    /// How the classes of a quantity theme divide the values.
    /// </summary>
    public enum QuantityThemeIntervalType
    {
        /// <summary>
        /// Classes of equal width.
        /// </summary>
        EqualInterval,

        /// <summary>
        /// Classes holding equally many values.
        /// </summary>
        EqualCount,

        NaturalBreaks = EqualCount,

        /// <summary>
        /// The name the theme editor lists <see cref="EqualInterval"/> under.
        /// </summary>
        EqualIntervals = EqualInterval
    }
}
