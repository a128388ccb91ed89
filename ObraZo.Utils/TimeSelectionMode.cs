namespace ObraZo.Utils
{
    /// <summary>
    /// How times are selected in an ITimeNavigatable.
    /// </summary>
    public enum TimeSelectionMode
    {
        /// <summary>One time.</summary>
        Single,
        /// <summary>A start and end time.</summary>
        Range,
        /// <summary>A range of fixed width.</summary>
        FixedWidth,
        /// <summary>Ranges of equal length.</summary>
        EquidistantSpans
    }
}
