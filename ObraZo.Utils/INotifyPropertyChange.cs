using System.ComponentModel;

namespace ObraZo.Utils
{
    /// <summary>
    /// Raises PropertyChanging before and PropertyChanged after a change of one of its properties,
    /// including changes of the child objects it holds (bubbled, with the child as sender).
    /// </summary>
    public interface INotifyPropertyChange : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// True while the object is held by a parent (an entity property or an evented list) that
        /// passes its events on.
        /// </summary>
        bool HasParent { get; set; }
    }
}
