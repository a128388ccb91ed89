using System;
using System.Drawing;

namespace ObraZo.Shell.Core
{
    /// <summary>
    /// A data type that the user can add to a project: its name, category, image and how a new
    /// value is made for an owner (the folder it is added to).
    /// </summary>
    public class DataItemInfo
    {
        public string Name { get; set; }

        public string Category { get; set; }

        public Image Image { get; set; }

        public Type ValueType { get; set; }

        /// <summary>
        /// Makes the new value for the owner.
        /// </summary>
        public Func<object, object> CreateData { get; set; }

        /// <summary>
        /// When set, the type can only be added to owners for which it returns true.
        /// </summary>
        public Func<object, bool> AdditionalOwnerCheck { get; set; }
    }

    /// <summary>
    /// A data type whose values are of type T.
    /// </summary>
    public class DataItemInfo<T> : DataItemInfo
    {
        private Func<object, T> createData;
        private Func<object, bool> additionalOwnerCheck;

        public DataItemInfo()
        {
            ValueType = typeof(T);
        }

        public new Func<object, T> CreateData
        {
            get { return createData; }
            set
            {
                createData = value;
                base.CreateData = value == null ? (Func<object, object>) null : owner => value(owner);
            }
        }

        public new Func<object, bool> AdditionalOwnerCheck
        {
            get { return additionalOwnerCheck; }
            set
            {
                additionalOwnerCheck = value;
                base.AdditionalOwnerCheck = value;
            }
        }
    }
}
