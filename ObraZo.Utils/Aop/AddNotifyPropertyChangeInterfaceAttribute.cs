using System;

namespace ObraZo.Utils.Aop
{
    /// <summary>
    /// Gives a class the INotifyPropertyChange interface, implemented by the object that
    /// CPPCAspectsNotifyPropertyChange creates (a class may hold that code already, hand-woven).
    /// Together with [Entity] its property sets then raise the events.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class AddNotifyPropertyChangeInterfaceAttribute : Attribute
    {
    }
}
