/*
 * Maps a char property to a string column: the char itself is written as the parameter value, and
 * only the first character of the stored text is read back, so "ab" reads as 'a'.
 */
using System;
using System.Data;
using NHibernate;
using NHibernate.SqlTypes;
using DBNull = System.DBNull;

namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao
{
    [Serializable]
    public class CharUserType : SimpleUserTypeBase<char>
    {
        public override object NullSafeGet(IDataReader rs, string[] names, object owner)
        {
            var o = rs.GetValue(rs.GetOrdinal(names[0]));

            // on empty the default char will be used
            if (o == DBNull.Value || (string) o == "")
            {
                return '\0';
            }
            // The empty-string check above is what keeps indexing [0] from throwing on "".
            return o.ToString()[0];
        }

        public override void NullSafeSet(IDbCommand cmd, object value, int index)
        {
            var val = (char) value;

            ((IDataParameter) cmd.Parameters[index]).Value = val;
        }

        /// <summary>
        /// Describes value type
        /// </summary>
        public override SqlType[] SqlTypes
        {
            get { return new[] {new SqlType(DbType.String)}; }
        }
    }
}
