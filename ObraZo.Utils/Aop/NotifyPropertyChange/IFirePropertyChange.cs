namespace ObraZo.Utils.Aop.NotifyPropertyChange
{
    /// <summary>
    /// What a woven property setter calls on the change-event implementation of its object:
    /// FirePropertyChanging before the value is stored, FirePropertyChanged after.
    /// </summary>
    public interface IFirePropertyChange
    {
        void FirePropertyChanging(string propertyName);

        /// <summary>
        /// Lets go of the child held before under propertyName, follows the events of newValue
        /// (unless the property is an aggregation) and raises PropertyChanged.
        /// </summary>
        void FirePropertyChanged(string propertyName, object newValue);
    }
}
