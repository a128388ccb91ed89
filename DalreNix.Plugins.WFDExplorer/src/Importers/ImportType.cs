/*
 * The kinds of data that can be imported; these mostly mirror the export flags, apart from naming
 * differences.
 */
namespace DalreNix.Plugins.WFDExplorer.Importers
{
    public enum ImportType
    {
        SurfaceWaterUnits,
        Basins,
        DimensionalDataDefinitions,
        Links,
        InternalFlows,
        PointSources,
        EmissionsPointSources,
        EmissionsDiffuseSources,
        EcologicalData,
        EcotopeAreas,
        EcotopeData,
        Phytoplankton
    }
}
