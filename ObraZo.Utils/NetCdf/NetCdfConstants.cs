using System;

namespace ObraZo.Utils.NetCdf
{
    /// <summary>
    /// Maps the NetCDF data types onto .NET types and back.
    /// </summary>
    public static class NetCdfConstants
    {
        /// <summary>
        /// The .NET type that holds values of the NetCDF type (NC_CHAR as char, NC_BYTE as byte).
        /// </summary>
        public static Type GetClrDataType(NetCdfDataType netCdfDataType)
        {
            switch (netCdfDataType)
            {
                case NetCdfDataType.NC_BYTE:
                    return typeof (byte);
                case NetCdfDataType.NC_CHAR:
                    return typeof (char);
                case NetCdfDataType.NC_SHORT:
                    return typeof (short);
                case NetCdfDataType.NC_INT:
                    return typeof (int);
                case NetCdfDataType.NC_FLOAT:
                    return typeof (float);
                case NetCdfDataType.NC_DOUBLE:
                    return typeof (double);
            }
            throw new NotSupportedException(string.Format("NetCDF data type {0} is not supported", netCdfDataType));
        }

        /// <summary>
        /// The NetCDF type that stores values of the .NET type; a DateTime is stored as a double
        /// (milliseconds since 1970-01-01).
        /// </summary>
        public static NetCdfDataType GetNetCdfDataType(Type type)
        {
            if (type == typeof (byte))
            {
                return NetCdfDataType.NC_BYTE;
            }
            if (type == typeof (char))
            {
                return NetCdfDataType.NC_CHAR;
            }
            if (type == typeof (short))
            {
                return NetCdfDataType.NC_SHORT;
            }
            if (type == typeof (int))
            {
                return NetCdfDataType.NC_INT;
            }
            if (type == typeof (float))
            {
                return NetCdfDataType.NC_FLOAT;
            }
            if (type == typeof (double) || type == typeof (DateTime))
            {
                return NetCdfDataType.NC_DOUBLE;
            }
            throw new NotSupportedException(string.Format("Type {0} can not be stored in NetCDF", type));
        }
    }
}
