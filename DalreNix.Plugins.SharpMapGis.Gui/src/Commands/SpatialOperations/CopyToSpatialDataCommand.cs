/*
 * Offers a copy-to-spatial-data operation for grid-like coverage layers other than network and
 * feature coverages. Enabled checks the operation set and the single operation selected in the
 * operation tree. The created operation gets no input data from the command.
 */
using System;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations.CommandForms;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using NetTopologySuite.Extensions.Features;
using SharpMap;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Api.SpatialOperations;
using SharpMap.Layers;
using SharpMap.Rendering.Thematics;
using SharpMap.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.Gui.Commands.SpatialOperations
{
    public class CopyToSpatialDataCommand : SpatialOperationCommandBase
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
                // base.Enabled is false; with nothing selected, base.Enabled decides.
                return base.Enabled && selectedOperation == null || IsSelectableOperation(selectedOperation);
            }
        }

        private bool IsSelectedOperationSetASubSet()
        {
            var selectedOperationSet = GetSelectedOperation(sos => sos is ISpatialOperationSet) as ISpatialOperationSet;
            // A selected set with a parent is nested inside another set, which disables the
            // command.
            return selectedOperationSet != null && selectedOperationSet.Parent != null;
        }

        private bool IsSelectableOperation(ISpatialOperation operation)
        {
            // Selectable means enabled, not dirty, and one level deep: the parent exists and
            // itself has no parent.
            return operation != null && operation.Enabled && !operation.Dirty && operation.Parent != null &&
                   operation.Parent.Parent == null;
        }

        protected override bool IsEnabledForLayer(ILayer layer)
        {
            return layer != null && FeatureTypeIsSupported(GetFeatureTypeForLayer(layer));
        }

        protected override string GetOperationPrefix()
        {
            return Resources.CopyToSpatialDataCommand_GetOperationPrefix_Copy_to_spatial_data;
        }

        protected override ISpatialOperation CreateSpatialOperation(ILayer targetLayer)
        {
            // No mask or other input is attached; the operation is returned as constructed.
            var operation = new CopyToSpatialDataOperation();

            return operation;
        }
    }
}
