/*
 * Crops point-value or coverage layers to the selected polygons and points; network coverages are
 * excluded but feature coverages are allowed. The command is enabled when polygons or points, and
 * no lines, are selected. It passes them together as a "mask" collection in the source coordinate
 * system.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using NetTopologySuite.Extensions.Features;
using ObraZo.Hydro2D.Features;
using SharpMap;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Api.SpatialOperations;
using SharpMap.Data.Providers;
using SharpMap.Layers;
using SharpMap.Rendering.Thematics;
using SharpMap.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.Gui.Commands.SpatialOperations
{
    public class CropCommand : SpatialOperationCommandBase
    {
        protected override bool FeatureTypeIsSupported(Type type)
        {
            return base.FeatureTypeIsSupported(type) && (typeof (IPointValue).IsAssignableFrom(type) ||
                                                         typeof (ICoverage).IsAssignableFrom(type) &&
                                                         !typeof (INetworkCoverage).IsAssignableFrom(type));
        }

        protected override bool EnabledSelectedFeatures(IEnumerable<IFeature> polygons,
                                                        IEnumerable<IFeature> polyLines, IEnumerable<IFeature> points)
        {
            // For example, one polygon and one point enable the command, while any selected line
            // disables it.
            return (polygons.Any() || points.Any()) && !polyLines.Any();
        }

        protected override string GetOperationPrefix()
        {
            return Resources.CropCommand_GetOperationPrefix_Crop;
        }

        protected override ISpatialOperation CreateSpatialOperation(ILayer targetLayer)
        {
            var operation = new CropOperation();

            // Polygons come first, then points, in one Feature2D collection tagged with the source
            // coordinate system.
            operation.SetInputData("mask", new FeatureCollection(new EventedList<IFeature>(Polygons.Concat(Points)), typeof (Feature2D))
            {
                CoordinateSystem = SourceCoordinateSystem
            }, false);

            // Set after the mask is attached, so the second input's declared feature type becomes
            // the general Feature class.
            operation.Inputs[1].FeatureType = typeof (NetTopologySuite.Extensions.Features.Feature);

            return operation;
        }
    }
}
