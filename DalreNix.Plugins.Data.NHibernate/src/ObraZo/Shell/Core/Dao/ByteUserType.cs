/*
 * Maps a byte property to a string column: NullSafeSet writes the value as invariant-culture
 * decimal text, so 7 is stored as "7", and NullSafeGet parses that text back, so both sides must
 * keep the same format.
 */
using System;
using System.Data;
using System.Globalization;
using NHibernate.SqlTypes;

namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao
{
    [Serializable]
    public class ByteUserType : SimpleUserTypeBase<byte>
    {
        public override object NullSafeGet(IDataReader rs, string[] names, object owner)
        {
            var o = rs.GetValue(rs.GetOrdinal(names[0]));
            if (o == DBNull.Value)
            {
                // A database null yields the default byte value.
                return default(byte);
            }
            // The column value must come back as a string; text outside 0 to 255, such as "300",
            // makes byte.Parse throw.
            return byte.Parse((string) o, CultureInfo.InvariantCulture);
        }

        public override void NullSafeSet(IDbCommand cmd, object value, int index)
        {
            var val = (byte) value;

            ((IDataParameter) cmd.Parameters[index]).Value = val.ToString(CultureInfo.InvariantCulture);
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
