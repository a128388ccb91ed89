using SharpMap.Api.Layers;
using SharpMap.Api.SpatialOperations;

namespace SharpMap.Layers
{
    public partial class SpatialOperationSetLayer
    {
        /// <summary>
        /// A layer for an existing set (a stored set, or a nested set behind a proxy), named after
        /// it; <paramref name="layer"/> is the layer whose data the set works on, if any.
        /// </summary>
        public SpatialOperationSetLayer(ISpatialOperationSet spatialOperationSet, ILayer layer) : base(spatialOperationSet.Name)
        {
            operationLayers = new System.Collections.Generic.List<ILayer>();
            inputLayer = layer;
            AutoUpdateThemeOnDataSourceChanged = true;
            if (layer != null)
            {
                CoordinateTransformation = layer.CoordinateTransformation;
                NameIsReadOnly = layer.NameIsReadOnly;
            }
            SpatialOperationSet = spatialOperationSet;
        }
    }
}
