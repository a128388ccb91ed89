using System;
using System.Data;
using NHibernate.SqlTypes;

namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao
{
    [Serializable]
    public class BooleanUserType : SimpleUserTypeBase<bool>
    {
        /// <summary>
        /// Accepts either a native bool or a value whose text is an integer; any integer above zero
        /// means true, so "2" reads as true and "0" or "-1" as false; a database null reads as false.
        /// </summary>
        public override object NullSafeGet(IDataReader rs, string[] names, object owner)
        {
            var o = rs.GetValue(rs.GetOrdinal(names[0]));
            if (o == null || o is DBNull)
            {
                return false;
            }
            if (o is bool)
            {
                return o;
            }
            // Text that is not an integer, such as "True", makes int.Parse throw.
            return int.Parse(o.ToString()) > 0;
        }

        public override void NullSafeSet(IDbCommand cmd, object value, int index)
        {
            var val = (bool) value;

            ((IDataParameter) cmd.Parameters[index]).Value = val;
        }

        /// <summary>
        /// Describes value type
        /// </summary>
        public override SqlType[] SqlTypes
        {
            get { return new[] {new SqlType(DbType.Boolean)} ; }
        }
    }
}
