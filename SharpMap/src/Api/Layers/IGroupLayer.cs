using ObraZo.Utils.Collections.Generic;

namespace SharpMap.Api.Layers
{
    /// <summary>
    /// A layer made of layers.
    /// </summary>
    public interface IGroupLayer : ILayer
    {
        IEventedList<ILayer> Layers { get; set; }

        /// <summary>
        /// The sub-layers cannot be added or removed by the user.
        /// </summary>
        bool LayersReadOnly { get; set; }
    }
}
