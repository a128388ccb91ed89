/*
 * Erases parts of point-value or coverage layers using the selected polygons and points; network
 * coverages are excluded but feature coverages are allowed. The command is enabled when polygons
 * or points, and no lines, are selected. Both are passed together as one "mask" collection in the
 * source coordinate system.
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
    public class EraseCommand : SpatialOperationCommandBase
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
            // For example, two polygons enable the command, while adding one selected line
            // disables it.
            return (polygons.Any() || points.Any()) && !polyLines.Any();
        }

        protected override string GetOperationPrefix()
        {
            return Resources.EraseCommand_GetOperationPrefix_Erase;
        }

        protected override ISpatialOperation CreateSpatialOperation(ILayer targetLayer)
        {
            var operation = new EraseOperation();

            // Polygons come first, then points, copied into a new Feature2D collection.
            operation.SetInputData("mask",
                                   new FeatureCollection(new EventedList<IFeature>(Polygons.Concat(Points)), typeof (Feature2D))
                                       {CoordinateSystem = SourceCoordinateSystem}, false);
            return operation;
        }
    }
}
