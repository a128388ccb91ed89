namespace ObraZo.Controls.Swf.Charting.Series
{
    /// <summary>
    /// Shape of the points of a series.
    /// </summary>
    public enum PointerStyles
    {
        None,
        Rectangle,
        Circle,
        Triangle,
        DownTriangle,
        Diamond,
        Cross,
        DiagCross,
        Star
    }
}
