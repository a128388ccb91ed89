/*
 * Creates an empty water flow coverage that is time dependent and not editable. It has a WFDLink
 * argument named Link and one double component named Flow measured in m3/s.
 */
using ObraZo.Functions.Generic;
using ObraZo.Units;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Geometries;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches;

namespace DalreNix.Plugins.WFDExplorer.Services
{
    public static class FeatureCoverageFactory
    {
        public static WaterFlowCoverage CreateWaterFlowModelFeatureCoverage()
        {
            WaterFlowCoverage featCoverage;
            // The coverage gets an empty LineString as its geometry and is marked time dependent
            // and not editable before any variables are added.
            WaterFlowCoverage featureCoveragee = new WaterFlowCoverage();
            featureCoveragee.Geometry = new LineString(new Coordinate[] { });
            featureCoveragee.IsTimeDependent = true;
            featureCoveragee.IsEditable = false;
            featCoverage = featureCoveragee;
            Variable<WFDLink> linkVariable = new Variable<WFDLink>("Link");
            linkVariable.FixedSize = 0;
            featCoverage.Arguments.Add(linkVariable);
            // The first argument's unit is cleared, while the first component gets a unit with
            // symbol m3/s.
            featCoverage.Arguments[0].Unit = null;
            featCoverage.Components.Add(new Variable<double>("Flow"));
            featCoverage.Components[0].Unit = new Unit { Symbol = "m3/s" };
            return featCoverage;
        }
    }
}
