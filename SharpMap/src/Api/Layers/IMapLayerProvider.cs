using System.Collections.Generic;

namespace SharpMap.Api.Layers
{
    /// <summary>
    /// Makes the map layers for data (given by the plugins that know the data).
    /// </summary>
    public interface IMapLayerProvider
    {
        /// <summary>
        /// The layer showing the data (in the data of its parent); null when none can be made.
        /// </summary>
        ILayer CreateLayer(object data, object parentData);

        bool CanCreateLayerFor(object data, object parentObject);

        /// <summary>
        /// The objects shown as layers below the layer of the data.
        /// </summary>
        IEnumerable<object> ChildLayerObjects(object data);
    }
}
