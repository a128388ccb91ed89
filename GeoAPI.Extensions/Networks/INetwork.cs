/*
 * Declares a network as a complex, nameable, editable feature whose nodes and branches are kept in
 * evented lists that report their changes.
 */
using GeoAPI.Extensions.Feature;
using ObraZo.Utils;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Editing;

namespace GeoAPI.Extensions.Networks
{
    /// <summary>
    /// Nodes connected by branches.
    /// </summary>
    public interface INetwork : IComplexFeature, INameable, IEditableObject, INotifyPropertyChange, INotifyCollectionChange
    {
        IEventedList<INode> Nodes { get; }

        IEventedList<IBranch> Branches { get; }
    }
}
