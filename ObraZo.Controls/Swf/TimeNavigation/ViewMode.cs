namespace ObraZo.Controls.Swf.TimeNavigation
{
    /// <summary>
    /// How the time navigation chart shows its times.
    /// </summary>
    public enum ViewMode
    {
        /// <summary>All times on one axis, the selection marked.</summary>
        Navigator,
        /// <summary>The times around the selection.</summary>
        Zoom
    }
}
