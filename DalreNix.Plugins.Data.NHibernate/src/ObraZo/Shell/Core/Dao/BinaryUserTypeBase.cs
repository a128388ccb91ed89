using System.Data;
using NHibernate;
using NHibernate.SqlTypes;
using NHibernate.UserTypes;

namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao
{
    /// <summary>
    /// Base class for serialization type
    /// </summary>
    [System.Serializable]
    public class BinaryUserTypeBase<T> : IUserType
    {
        /// <summary>
        /// Values of T are stored in a single binary column as the bytes produced by ToByteArray.
        /// </summary>
        public SqlType[] SqlTypes
        {
            get { return new[] { new SqlType(DbType.Binary) }; }
        }

        public System.Type ReturnedType
        {
            get { return typeof(T); }
        }

        /// <summary>
        /// Reported as mutable, so NHibernate keeps deep copies of loaded values to detect changes
        /// at flush time.
        /// </summary>
        public bool IsMutable
        {
            get { return true; }
        }

        /// <summary>
        /// Two nulls count as equal, and a null against a non-null never does; two non-null values
        /// are compared by the bytes that ToByteArray produces for them.
        /// </summary>
        public new bool Equals(object x, object y)
        {
            if (x == null && y == null)
            {
                return true;
            }
            if (x == null || y == null)
            {
                return false;
            }
            return System.Linq.Enumerable.SequenceEqual(ToByteArray((T)x), ToByteArray((T)y));
        }

        public int GetHashCode(object x)
        {
            return x.GetHashCode();
        }

        /// <summary>
        /// A database null reads back as null; any other value must be a byte array, which
        /// FromByteArray turns back into T.
        /// </summary>
        public object NullSafeGet(IDataReader rs, string[] names, object owner)
        {
            var o = rs.GetValue(rs.GetOrdinal(names[0]));
            if (o == System.DBNull.Value)
            {
                return null;
            }

            return FromByteArray((byte[])o);
        }

        object IUserType.NullSafeGet(System.Data.Common.DbDataReader rs, string[] names, global::NHibernate.Engine.ISessionImplementor session, object owner)
        {
            return NullSafeGet(rs, names, owner);
        }

        void IUserType.NullSafeSet(System.Data.Common.DbCommand cmd, object value, int index, global::NHibernate.Engine.ISessionImplementor session)
        {
            NullSafeSet(cmd, value, index);
        }

        /// <summary>
        /// The value is cast to T before serializing, so it must be a T; null is stored as null.
        /// </summary>
        public void NullSafeSet(IDbCommand cmd, object value, int index)
        {
            ((IDataParameter) cmd.Parameters[index]).Value = value == null ? (object) System.DBNull.Value : ToByteArray((T) value);
        }

        /// <summary>
        /// The copy is made by a round trip through ToByteArray and FromByteArray, so it shares no
        /// references with the original as long as the subclass writes and reads every field. Null
        /// is returned unchanged.
        /// </summary>
        public object DeepCopy(object value)
        {
            if (value == null)
            {
                return null;
            }

            // we could parse the structure manually like series and series values etc.
            // or we keep using the serialization
            var serializedData = ToByteArray((T)value);

            return FromByteArray(serializedData);
        }

        /// <summary>
        /// Returns the original as is; no copy is made here.
        /// </summary>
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

        /// <summary>
        /// Subclasses must override this and FromByteArray, and the two must be exact inverses,
        /// since both reading and DeepCopy depend on that.
        /// </summary>
        protected virtual byte[] ToByteArray(T obj)
        {
            throw new System.NotImplementedException("Implement this in a subsclass. This class is abstract.");
        }

        protected virtual T FromByteArray(byte[] bytes)
        {
            throw new System.NotImplementedException("Implement this in a subsclass. This class is abstract.");
        }
    }
}
