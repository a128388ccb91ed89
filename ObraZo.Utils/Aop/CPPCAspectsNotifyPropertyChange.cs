using PostSharp.Laos;

namespace ObraZo.Utils.Aop
{
    /// <summary>
    /// The composition aspect behind [AddNotifyPropertyChangeInterface]: creates, per object, the
    /// implementation of INotifyPropertyChange (and of IFirePropertyChange, which the woven setters
    /// call). The implementation is the object's entity aspect.
    /// </summary>
    public class CPPCAspectsNotifyPropertyChange : CompositionAspect
    {
        public static readonly CPPCAspectsNotifyPropertyChange Instance = new CPPCAspectsNotifyPropertyChange();

        public override object CreateImplementationObject(InstanceBoundLaosEventArgs eventArgs)
        {
            return EntityAttribute.CreateAspect(eventArgs.Instance);
        }
    }
}
