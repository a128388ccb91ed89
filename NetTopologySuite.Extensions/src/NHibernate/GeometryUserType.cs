/*
 * Maps a geometry property to one string column for NHibernate, converting through GeometryText in
 * both directions and mapping null to a database null. Equality, hashing and the cached form all
 * work on the text, while copies are cloned geometries.
 */
using System;
using System.Data;
using System.Data.Common;
using GeoAPI.Geometries;
using NHibernate.Engine;
using NHibernate.SqlTypes;
using NHibernate.UserTypes;

namespace NetTopologySuite.Extensions.NHibernate
{
    /// <summary>
    /// Stores a geometry in a text column as well-known text with z values (see
    /// <see cref="GeometryText"/>), and reads it back as a geometry.
    /// </summary>
    [Serializable]
    public class GeometryUserType : IUserType
    {
        public SqlType[] SqlTypes
        {
            get { return new[] { new SqlType(DbType.String) }; }
        }

        public Type ReturnedType
        {
            get { return typeof(IGeometry); }
        }

        public bool IsMutable
        {
            // Because the type is mutable, values are copied with DeepCopy so that changes made to
            // a loaded geometry can be detected.
            get { return true; }
        }

        /// <summary>
        /// Geometries are equal when their texts match, coordinates and Z included; a type
        /// GeometryText cannot write throws here.
        /// </summary>
        public new bool Equals(object x, object y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }
            if (x == null || y == null)
            {
                return false;
            }
            return GeometryText.Write((IGeometry) x) == GeometryText.Write((IGeometry) y);
        }

        public int GetHashCode(object x)
        {
            // Hashes the same text that Equals compares, so equal geometries hash alike.
            return x == null ? 0 : GeometryText.Write((IGeometry) x).GetHashCode();
        }

        public object NullSafeGet(DbDataReader rs, string[] names, ISessionImplementor session, object owner)
        {
            var value = rs.GetValue(rs.GetOrdinal(names[0]));
            return value == DBNull.Value ? null : GeometryText.Read((string) value);
        }

        public void NullSafeSet(DbCommand cmd, object value, int index, ISessionImplementor session)
        {
            cmd.Parameters[index].Value = value == null ? (object) DBNull.Value : GeometryText.Write((IGeometry) value);
        }

        public object DeepCopy(object value)
        {
            return value == null ? null : ((IGeometry) value).Clone();
        }

        public object Replace(object original, object target, object owner)
        {
            // Merging always stores a copy of the original, and the target is not reused.
            return DeepCopy(original);
        }

        public object Assemble(object cached, object owner)
        {
            return cached == null ? null : GeometryText.Read((string) cached);
        }

        public object Disassemble(object value)
        {
            // The cached form is the text, which Assemble parses back into a new geometry.
            return value == null ? null : GeometryText.Write((IGeometry) value);
        }
    }
}
