using GeoAPI.Extensions.Networks;
using SharpMap.Api.Editors;

namespace SharpMap.Editors.Interactors.Network
{
    /// <summary>
    /// Interactor of a feature of a network (a node or a branch).
    /// </summary>
    public interface INetworkFeatureInteractor : IFeatureInteractor
    {
        INetwork Network { get; set; }
    }
}
