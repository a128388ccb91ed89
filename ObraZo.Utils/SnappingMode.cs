namespace ObraZo.Utils
{
    /// <summary>
    /// How a selected time is moved onto the times of an ITimeNavigatable.
    /// </summary>
    public enum SnappingMode
    {
        /// <summary>Kept as selected.</summary>
        None,
        /// <summary>The nearest time.</summary>
        Nearest,
        /// <summary>The nearest time.</summary>
        Snap,
        /// <summary>The start of the month of the selected time.</summary>
        CurrentMonth,
        /// <summary>The nearest time.</summary>
        Nodes
    }
}
