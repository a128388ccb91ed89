using System;
using DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao;

namespace DalreNix.Plugins.Data.NHibernate.UserTypes
{
    /// <summary>
    /// Stores the <see cref="FunctionState"/> of a function in a binary column.
    /// </summary>
    [Serializable]
    public class FunctionStateUserType : BinaryUserTypeBase<FunctionState>
    {
        protected override byte[] ToByteArray(FunctionState obj)
        {
            return obj.ToByteArray();
        }

        protected override FunctionState FromByteArray(byte[] bytes)
        {
            return FunctionState.FromByteArray(bytes);
        }
    }
}
