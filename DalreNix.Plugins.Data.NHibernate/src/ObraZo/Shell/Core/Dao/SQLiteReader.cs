/*
 * Wraps an IDataReader so that its typed getters convert whatever value is stored rather than
 * demand the matching type. Each getter reads the raw value with GetValue and passes it through
 * Convert with the invariant culture, so text such as 3.5 reads as 3.5 under any current culture.
 * All other members pass straight to the wrapped reader. Disposing or closing this wrapper does
 * the same to the wrapped one.
 */
using System;
using System.Data;
using System.Globalization;

namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao
{
    /// <summary>
    /// Wraps the <see cref="IDataReader"/> of a SQLite command: SQLite keeps the type of each value
    /// rather than of its column, so the typed getters convert the value read (a number read as
    /// text, text read as a number) instead of failing on another storage type.
    /// </summary>
    public class SQLiteReader : IDataReader
    {
        private readonly IDataReader reader;

        public SQLiteReader(IDataReader reader)
        {
            this.reader = reader;
        }

        public string GetString(int i)
        {
            // A DBNull value gives an empty string here, while the numeric getters throw on it, so
            // check IsDBNull first where a column may be null.
            return Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture);
        }

        public int GetInt32(int i)
        {
            // A long outside the Int32 range throws OverflowException. A stored 2.7 rounds to 3,
            // and text must be a whole number.
            return Convert.ToInt32(reader.GetValue(i), CultureInfo.InvariantCulture);
        }

        public long GetInt64(int i)
        {
            return Convert.ToInt64(reader.GetValue(i), CultureInfo.InvariantCulture);
        }

        public short GetInt16(int i)
        {
            return Convert.ToInt16(reader.GetValue(i), CultureInfo.InvariantCulture);
        }

        public byte GetByte(int i)
        {
            // Values above 255 or below 0 throw OverflowException.
            return Convert.ToByte(reader.GetValue(i), CultureInfo.InvariantCulture);
        }

        public bool GetBoolean(int i)
        {
            // A stored integer maps 0 to false and any other value to true, which matches the
            // true=1;false=0 query substitution. Text must read True or False, so the text 1
            // throws FormatException.
            return Convert.ToBoolean(reader.GetValue(i), CultureInfo.InvariantCulture);
        }

        public double GetDouble(int i)
        {
            return Convert.ToDouble(reader.GetValue(i), CultureInfo.InvariantCulture);
        }

        public float GetFloat(int i)
        {
            // A double is narrowed to single precision, so digits beyond about seven are lost.
            return Convert.ToSingle(reader.GetValue(i), CultureInfo.InvariantCulture);
        }

        public decimal GetDecimal(int i)
        {
            return Convert.ToDecimal(reader.GetValue(i), CultureInfo.InvariantCulture);
        }

        public DateTime GetDateTime(int i)
        {
            // Text is parsed with the invariant culture, and a number stored in the column throws
            // InvalidCastException.
            return Convert.ToDateTime(reader.GetValue(i), CultureInfo.InvariantCulture);
        }

        public char GetChar(int i)
        {
            // Text must be exactly one character; longer text throws FormatException.
            return Convert.ToChar(reader.GetValue(i), CultureInfo.InvariantCulture);
        }

        public Guid GetGuid(int i)
        {
            var value = reader.GetValue(i);
            // A stored Guid is returned as is. Anything else is read as text and parsed, and
            // malformed text throws FormatException.
            return value is Guid ? (Guid) value : new Guid(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        #region Passed on to the wrapped reader

        public void Dispose()
        {
            reader.Dispose();
        }

        public string GetName(int i)
        {
            return reader.GetName(i);
        }

        public string GetDataTypeName(int i)
        {
            return reader.GetDataTypeName(i);
        }

        public Type GetFieldType(int i)
        {
            // Reports the type the wrapped reader gives, which may differ from what a typed getter
            // here returns.
            return reader.GetFieldType(i);
        }

        public object GetValue(int i)
        {
            return reader.GetValue(i);
        }

        public int GetValues(object[] values)
        {
            return reader.GetValues(values);
        }

        public int GetOrdinal(string name)
        {
            return reader.GetOrdinal(name);
        }

        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            return reader.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
        }

        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            return reader.GetChars(i, fieldoffset, buffer, bufferoffset, length);
        }

        public IDataReader GetData(int i)
        {
            return reader.GetData(i);
        }

        public bool IsDBNull(int i)
        {
            return reader.IsDBNull(i);
        }

        public int FieldCount
        {
            get { return reader.FieldCount; }
        }

        object IDataRecord.this[int i]
        {
            // The indexers, like GetValue, give raw values with no conversion.
            get { return reader[i]; }
        }

        object IDataRecord.this[string name]
        {
            get { return reader[name]; }
        }

        public void Close()
        {
            reader.Close();
        }

        public DataTable GetSchemaTable()
        {
            return reader.GetSchemaTable();
        }

        public bool NextResult()
        {
            return reader.NextResult();
        }

        public bool Read()
        {
            return reader.Read();
        }

        public int Depth
        {
            get { return reader.Depth; }
        }

        public bool IsClosed
        {
            get { return reader.IsClosed; }
        }

        public int RecordsAffected
        {
            get { return reader.RecordsAffected; }
        }

        #endregion
    }
}
