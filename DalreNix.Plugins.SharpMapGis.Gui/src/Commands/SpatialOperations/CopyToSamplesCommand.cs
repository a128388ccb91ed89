/*
 * Offers a copy-to-samples operation for grid-like coverage layers, excluding network and feature
 * coverages. It passes the selected polygons to the operation as a "mask" in the source coordinate
 * system. Enabled also looks at the operation selected in the operation tree: it is false when a
 * nested operation set is selected. Otherwise it allows either an empty selection with the base
 * command enabled, or a selected operation that passes IsSelectableOperation.
 */
using System;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations.CommandForms;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.CoordinateSystems.Transformations;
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
    public class CopyToSamplesCommand : SpatialOperationCommandBase
    {
        protected override bool FeatureTypeIsSupported(Type type)
        {
            return base.FeatureTypeIsSupported(type) && (typeof (ICoverage).IsAssignableFrom(type) &&
                                                         !typeof (INetworkCoverage).IsAssignableFrom(type) &&
                                                         !typeof (IFeatureCoverage).IsAssignableFrom(type));
        }

        public override bool Enabled
        {
            get
            {
                if (IsSelectedOperationSetASubSet())
                {
                    return false;
                }
                var selectedOperation = GetSelectedOperation();
                // Because && binds before ||, a selectable operation enables the command even when
                // base.Enabled is false.
                return base.Enabled && selectedOperation == null || IsSelectableOperation(selectedOperation);
            }
        }

        private bool IsSelectedOperationSetASubSet()
        {
            var selectedOperationSet = GetSelectedOperation(sos => sos is ISpatialOperationSet) as ISpatialOperationSet;
            // A set that has a parent sits inside another set.
            return selectedOperationSet != null && selectedOperationSet.Parent != null;
        }

        private bool IsSelectableOperation(ISpatialOperation operation)
        {
            // Selectable means enabled, not dirty, and exactly one level deep: it has a parent,
            // and that parent has no parent of its own.
            return operation != null && operation.Enabled && !operation.Dirty && operation.Parent != null &&
                   operation.Parent.Parent == null;
        }

        protected override bool IsEnabledForLayer(ILayer layer)
        {
            return layer != null && FeatureTypeIsSupported(GetFeatureTypeForLayer(layer));
        }

        protected override string GetOperationPrefix()
        {
            return Resources.CopyToSamplesCommand_GetOperationPrefix_Copy_to_samples;
        }

        protected override ISpatialOperation CreateSpatialOperation(ILayer targetLayer)
        {
            var operation = new CopyToSamplesOperation();
            // Only Polygons form the mask; selected points or lines are not passed on.
            operation.SetInputData("mask", new FeatureCollection(new EventedList<IFeature>(Polygons), typeof (Feature2D))
            {CoordinateSystem = SourceCoordinateSystem}, false);
            return operation;
        }
    }
}
