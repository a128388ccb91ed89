using System;
using DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao;

namespace DalreNix.Plugins.Data.NHibernate.UserTypes
{
    /// <summary>
    /// Stores the <see cref="ObjectState"/> of a project in a binary column.
    /// </summary>
    [Serializable]
    public class ObjectStateUserType : BinaryUserTypeBase<ObjectState>
    {
        protected override byte[] ToByteArray(ObjectState obj)
        {
            return obj.Bytes;
        }

        protected override ObjectState FromByteArray(byte[] bytes)
        {
            return new ObjectState(bytes);
        }
    }
}
