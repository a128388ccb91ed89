using System;
using System.Data;
using NHibernate.SqlTypes;
using DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao;

namespace DalreNix.Plugins.Data.NHibernate.UserTypes
{
    /// <summary>
    /// Stores a type as its name with the name of its assembly. A name no loaded assembly knows
    /// (a class renamed since) is read as the name itself, for <see cref="TypeUserTypeDataAccessListener"/>
    /// to resolve through the old class names of the mappings.
    /// </summary>
    [Serializable]
    public class TypeUserType : SimpleUserTypeBase<Type>
    {
        public override object NullSafeGet(IDataReader rs, string[] names, object owner)
        {
            var o = rs.GetValue(rs.GetOrdinal(names[0]));
            if (o == DBNull.Value)
            {
                return null;
            }
            var name = (string) o;
            return (object) TypeStringConvertor.ToType(name) ?? name;
        }

        public override void NullSafeSet(IDbCommand cmd, object value, int index)
        {
            ((IDataParameter) cmd.Parameters[index]).Value = value == null ? (object) DBNull.Value : TypeStringConvertor.ToNameWithAssemblyName((Type) value);
        }

        public override SqlType[] SqlTypes
        {
            get { return new[] { new SqlType(DbType.String) }; }
        }
    }
}
