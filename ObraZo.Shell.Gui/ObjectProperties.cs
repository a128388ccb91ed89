using System.ComponentModel;

namespace ObraZo.Shell.Gui
{
    /// <summary>
    /// Base of the classes that show the properties of an object of type T in the property grid.
    /// </summary>
    public class ObjectProperties<T> : IObjectProperties
    {
        protected T data;

        [Browsable(false)]
        public virtual T Data
        {
            get { return data; }
            set { data = value; }
        }

        object IObjectProperties.Data
        {
            get { return Data; }
            set { Data = (T) value; }
        }
    }
}
