/*
 * Maps an immutable value of T to one column for NHibernate: a subclass supplies only the SQL
 * types and the reading and writing of the column, and the explicit IUserType methods forward
 * NHibernate's calls to those, dropping the session. Since the values are treated as immutable,
 * copying, replacing, caching and restoring all hand back the same instance, and equality and
 * hashing follow the value's own Equals and GetHashCode.
 */
using System;
using System.Data;
using System.Data.Common;
using NHibernate.Engine;
using NHibernate.SqlTypes;
using NHibernate.UserTypes;

namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao
{
    /// <summary>
    /// Base of the user types of immutable values of type T stored in one column: a subclass reads
    /// and writes the column.
    /// </summary>
    [Serializable]
    public abstract class SimpleUserTypeBase<T> : IUserType
    {
        public abstract SqlType[] SqlTypes { get; }

        public abstract object NullSafeGet(IDataReader rs, string[] names, object owner);

        public abstract void NullSafeSet(IDbCommand cmd, object value, int index);

        public Type ReturnedType
        {
            get { return typeof(T); }
        }

        public bool IsMutable
        {
            get { return false; }
        }

        public new bool Equals(object x, object y)
        {
            return object.Equals(x, y);
        }

        public int GetHashCode(object x)
        {
            return x == null ? 0 : x.GetHashCode();
        }

        object IUserType.NullSafeGet(DbDataReader rs, string[] names, ISessionImplementor session, object owner)
        {
            return NullSafeGet(rs, names, owner);
        }

        void IUserType.NullSafeSet(DbCommand cmd, object value, int index, ISessionImplementor session)
        {
            NullSafeSet(cmd, value, index);
        }

        /// <summary>
        /// Giving back the same instance holds only while no value of T is changed in place.
        /// </summary>
        public object DeepCopy(object value)
        {
            return value;
        }

        public object Replace(object original, object target, object owner)
        {
            return original;
        }

        public object Assemble(object cached, object owner)
        {
            return cached;
        }

        public object Disassemble(object value)
        {
            return value;
        }
    }
}
