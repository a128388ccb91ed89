using System.Collections;
using System.Collections.Generic;

namespace ObraZo.Utils.Collections.Generic
{
    /// <summary>
    /// A list that raises CollectionChanging/CollectionChanged for each item added, removed or
    /// replaced, and passes on the property and collection changes of its items. The members
    /// that IList&lt;T&gt; and IList both have are declared once more here, so they can be called
    /// on an IEventedList without a cast.
    /// </summary>
    public interface IEventedList<T> : IList<T>, IList, INotifyCollectionChange, INotifyPropertyChange
    {
        new int Count { get; }

        new bool IsReadOnly { get; }

        new T this[int index] { get; set; }

        new void Clear();

        new void RemoveAt(int index);

        void AddRange(IEnumerable<T> enumerable);
    }
}
