/*
 * The kinds of item a measure selection can hold, with None for no selection.
 */
namespace DalreNix.Plugins.WFDExplorer.Forms.Measures
{
    public enum SelectionType
    {
        None,
        SurfaceWaterUnitsNonEcotopes,
        PointSources,
        DiffuseSources
    }
}
