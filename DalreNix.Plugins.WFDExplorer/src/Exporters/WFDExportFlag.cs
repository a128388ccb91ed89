/*
 * Export choices as bit flags. Each value is a distinct power of two, so the choices combine with
 * OR; for example, Links | InternalFlows gives 24, and Nothing (0) means no choice is set.
 */
using System;

namespace DalreNix.Plugins.WFDExplorer.Exporters
{
    [Flags]
    public enum WFDExportFlag
    {
        Nothing = 0,
        Swus = 1,
        Basins = 2,
        DimensionalDataDefinitions = 4,
        Links = 8,
        InternalFlows = 16,
        PointSources = 32,
        PointSourceEmissions = 64,
        DiffuseSourceEmissions = 128,
        EcologicalVariables = 256,
        EcotopeAreas = 512,
        EcotopeData = 1024,
        Phytoplankton = 2048
    }
}
