/*
 * The kinds of feature coverage drawn from the network, as points, polygons or a grid.
 */
namespace DalreNix.Plugins.WFDExplorer.Forms
{
    public enum WFDNetworkFeatureCoverageType
    {
        SurfaceWaterUnitPoint,
        DrainageBasinPoint,
        SurfaceWaterUnitPolygon,
        WaterBodyPolygon,
        GridLayer
    }
}
