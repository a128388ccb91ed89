using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace ObraZo.Utils.NetCdf
{
    /// <summary>
    /// A NetCDF file (classic format with 64-bit offsets) read and written through the NetCDF C
    /// library. A new file is in define mode (dimensions, variables and attributes are added) until
    /// Create or EndDefine; then values are written and read. Values come back as arrays of the
    /// variable's .NET type shaped like the selection; char variables with two or more dimensions
    /// come back as one char[] per row of the last dimension.
    /// </summary>
    public class NetCdfFile
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1);

        private readonly int id;

        private NetCdfFile(int id, string path)
        {
            this.id = id;
            Path = path;
        }

        public string Path { get; private set; }

        /// <summary>
        /// Creates the file (an existing one is overwritten), in define mode.
        /// </summary>
        public static NetCdfFile CreateNew(string path)
        {
            int ncid;
            Check(NetCdfNative.nc_create(path, NetCdfNative.NC_CLOBBER | NetCdfNative.NC_64BIT_OFFSET, out ncid), path);
            return new NetCdfFile(ncid, path);
        }

        /// <summary>
        /// Opens an existing file in data mode, for writing unless write is false.
        /// </summary>
        public static NetCdfFile OpenExisting(string path, bool write = true)
        {
            int ncid;
            Check(NetCdfNative.nc_open(path, write ? NetCdfNative.NC_WRITE : NetCdfNative.NC_NOWRITE, out ncid), path);
            return new NetCdfFile(ncid, path);
        }

        /// <summary>
        /// Ends define mode: the dimensions, variables and attributes are written to the file.
        /// </summary>
        public void Create()
        {
            Check(NetCdfNative.nc_enddef(id), Path);
        }

        public void EndDefine()
        {
            Create();
        }

        /// <summary>
        /// Goes back to define mode, to add variables or attributes to an existing file.
        /// </summary>
        public void ReDefine()
        {
            Check(NetCdfNative.nc_redef(id), Path);
        }

        public void Flush()
        {
            Check(NetCdfNative.nc_sync(id), Path);
        }

        public void Close()
        {
            Check(NetCdfNative.nc_close(id), Path);
        }

        /// <summary>
        /// Whether values not written are filled with the fill value (the default) or left as they
        /// are on disk.
        /// </summary>
        public void SetFill(bool fill)
        {
            int oldMode;
            Check(NetCdfNative.nc_set_fill(id, fill ? NetCdfNative.NC_FILL : NetCdfNative.NC_NOFILL, out oldMode), Path);
        }

        /// <summary>
        /// The classic format keeps no cache per variable: there is nothing to switch.
        /// </summary>
        public void SetCaching(NetCdfVariable variable, bool caching)
        {
        }

        #region Dimensions

        public NetCdfDimension AddDimension(string name, int length)
        {
            int dimid;
            Check(NetCdfNative.nc_def_dim(id, name, new IntPtr(length), out dimid), name);
            return new NetCdfDimension(dimid);
        }

        /// <summary>
        /// A dimension that grows when values are written past its end (one per file).
        /// </summary>
        public NetCdfDimension AddUnlimitedDimension(string name)
        {
            return AddDimension(name, NetCdfNative.NC_UNLIMITED);
        }

        /// <summary>
        /// The dimension of that name, or null.
        /// </summary>
        public NetCdfDimension GetDimension(string name)
        {
            int dimid;
            var status = NetCdfNative.nc_inq_dimid(id, name, out dimid);
            if (status == NetCdfNative.NC_EBADDIM)
            {
                return null;
            }
            Check(status, name);
            return new NetCdfDimension(dimid);
        }

        public string GetDimensionName(NetCdfDimension dimension)
        {
            IntPtr length;
            var name = new StringBuilder(NetCdfNative.NC_MAX_NAME + 1);
            Check(NetCdfNative.nc_inq_dim(id, dimension.Id, name, out length), Path);
            return name.ToString();
        }

        /// <summary>
        /// The current length (for an unlimited dimension the number of values written).
        /// </summary>
        public int GetDimensionLength(NetCdfDimension dimension)
        {
            IntPtr length;
            var name = new StringBuilder(NetCdfNative.NC_MAX_NAME + 1);
            Check(NetCdfNative.nc_inq_dim(id, dimension.Id, name, out length), Path);
            return (int) length.ToInt64();
        }

        public bool IsUnlimited(NetCdfDimension dimension)
        {
            int unlimitedId;
            Check(NetCdfNative.nc_inq_unlimdim(id, out unlimitedId), Path);
            return dimension.Id == unlimitedId;
        }

        /// <summary>
        /// All dimensions of the file in the order they were added.
        /// </summary>
        public IEnumerable<NetCdfDimension> GetAllDimensions()
        {
            int count;
            Check(NetCdfNative.nc_inq_ndims(id, out count), Path);
            return Enumerable.Range(0, count).Select(i => new NetCdfDimension(i)).ToList();
        }

        /// <summary>
        /// The dimensions of the variable, slowest varying first.
        /// </summary>
        public IEnumerable<NetCdfDimension> GetDimensions(NetCdfVariable variable)
        {
            return GetDimensionIds(variable).Select(i => new NetCdfDimension(i)).ToList();
        }

        #endregion

        #region Variables

        public NetCdfVariable AddVariable(string name, Type type, NetCdfDimension[] dimensions)
        {
            return AddVariable(name, NetCdfConstants.GetNetCdfDataType(type), dimensions);
        }

        /// <summary>
        /// A variable without dimensions (a single value).
        /// </summary>
        public NetCdfVariable AddVariable(string name, NetCdfDataType type)
        {
            return AddVariable(name, type, new NetCdfDimension[0]);
        }

        public NetCdfVariable AddVariable(string name, NetCdfDataType type, NetCdfDimension[] dimensions)
        {
            int varid;
            var dimensionIds = dimensions.Select(d => d.Id).ToArray();
            Check(NetCdfNative.nc_def_var(id, name, (int) type, dimensionIds.Length, dimensionIds, out varid), name);
            return new NetCdfVariable(varid);
        }

        /// <summary>
        /// The variable of that name, or null.
        /// </summary>
        public NetCdfVariable GetVariableByName(string name)
        {
            int varid;
            var status = NetCdfNative.nc_inq_varid(id, name, out varid);
            if (status == NetCdfNative.NC_ENOTVAR)
            {
                return null;
            }
            Check(status, name);
            return new NetCdfVariable(varid);
        }

        /// <summary>
        /// All variables of the file in the order they were added.
        /// </summary>
        public IEnumerable<NetCdfVariable> GetVariables()
        {
            int count;
            Check(NetCdfNative.nc_inq_nvars(id, out count), Path);
            return Enumerable.Range(0, count).Select(i => new NetCdfVariable(i)).ToList();
        }

        public string GetVariableName(NetCdfVariable variable)
        {
            var name = new StringBuilder(NetCdfNative.NC_MAX_NAME + 1);
            Check(NetCdfNative.nc_inq_varname(id, variable.Id, name), Path);
            return name.ToString();
        }

        public NetCdfDataType GetVariableDataType(NetCdfVariable variable)
        {
            int type;
            Check(NetCdfNative.nc_inq_vartype(id, variable.Id, out type), Path);
            return (NetCdfDataType) type;
        }

        /// <summary>
        /// The lengths of the variable's dimensions (empty for a scalar).
        /// </summary>
        public int[] GetShape(NetCdfVariable variable)
        {
            return GetDimensions(variable).Select(GetDimensionLength).ToArray();
        }

        /// <summary>
        /// The number of values of the variable (the product of its shape).
        /// </summary>
        public int GetSize(NetCdfVariable variable)
        {
            return GetShape(variable).Aggregate(1, (product, length) => product*length);
        }

        /// <summary>
        /// Whether the variable holds characters (strings are stored as rows of characters).
        /// </summary>
        public bool IsCharArray(NetCdfVariable variable)
        {
            return GetVariableDataType(variable) == NetCdfDataType.NC_CHAR;
        }

        private int[] GetDimensionIds(NetCdfVariable variable)
        {
            int count;
            Check(NetCdfNative.nc_inq_varndims(id, variable.Id, out count), Path);
            var dimensionIds = new int[count];
            Check(NetCdfNative.nc_inq_vardimid(id, variable.Id, dimensionIds), Path);
            return dimensionIds;
        }

        #endregion

        #region Attributes

        public void AddAttribute(NetCdfVariable variable, NetCdfAttribute attribute)
        {
            PutAttribute(variable.Id, attribute);
        }

        public void AddGlobalAttribute(NetCdfAttribute attribute)
        {
            PutAttribute(NetCdfNative.NC_GLOBAL, attribute);
        }

        /// <summary>
        /// The attribute of the file, or null.
        /// </summary>
        public NetCdfAttribute GetGlobalAttribute(string name)
        {
            return GetAttribute(NetCdfNative.NC_GLOBAL, name);
        }

        /// <summary>
        /// The value of the variable's attribute as text, or null when it has none of that name.
        /// </summary>
        public string GetAttributeValue(NetCdfVariable variable, string name)
        {
            var attribute = GetAttribute(variable.Id, name);
            if (attribute == null)
            {
                return null;
            }
            return Convert.ToString(attribute.Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// All attributes of the variable.
        /// </summary>
        public IEnumerable<NetCdfAttribute> GetAttributes(NetCdfVariable variable)
        {
            int count;
            Check(NetCdfNative.nc_inq_varnatts(id, variable.Id, out count), Path);
            var attributes = new List<NetCdfAttribute>();
            for (var i = 0; i < count; i++)
            {
                var name = new StringBuilder(NetCdfNative.NC_MAX_NAME + 1);
                Check(NetCdfNative.nc_inq_attname(id, variable.Id, i, name), Path);
                attributes.Add(GetAttribute(variable.Id, name.ToString()));
            }
            return attributes;
        }

        private void PutAttribute(int varid, NetCdfAttribute attribute)
        {
            var text = attribute.Value as string;
            Array values;
            NetCdfDataType type;
            if (text != null)
            {
                values = Encoding.UTF8.GetBytes(text);
                type = NetCdfDataType.NC_CHAR;
            }
            else
            {
                values = attribute.Value as Array;
                if (values == null)
                {
                    values = Array.CreateInstance(attribute.Value.GetType(), 1);
                    values.SetValue(attribute.Value, 0);
                }
                type = NetCdfConstants.GetNetCdfDataType(values.GetType().GetElementType());
            }

            var handle = GCHandle.Alloc(values, GCHandleType.Pinned);
            try
            {
                Check(NetCdfNative.nc_put_att(id, varid, attribute.Name, (int) type, new IntPtr(values.Length), handle.AddrOfPinnedObject()), attribute.Name);
            }
            finally
            {
                handle.Free();
            }
        }

        private NetCdfAttribute GetAttribute(int varid, string name)
        {
            int type;
            IntPtr length;
            var status = NetCdfNative.nc_inq_att(id, varid, name, out type, out length);
            if (status == NetCdfNative.NC_ENOTATT)
            {
                return null;
            }
            Check(status, name);

            var dataType = (NetCdfDataType) type;
            var elementType = dataType == NetCdfDataType.NC_CHAR ? typeof (byte) : NetCdfConstants.GetClrDataType(dataType);
            var values = Array.CreateInstance(elementType, (int) length.ToInt64());
            var handle = GCHandle.Alloc(values, GCHandleType.Pinned);
            try
            {
                Check(NetCdfNative.nc_get_att(id, varid, name, handle.AddrOfPinnedObject()), name);
            }
            finally
            {
                handle.Free();
            }

            if (dataType == NetCdfDataType.NC_CHAR)
            {
                return new NetCdfAttribute(name, Encoding.UTF8.GetString((byte[]) values).TrimEnd('\0'));
            }
            return new NetCdfAttribute(name, values.Length == 1 ? values.GetValue(0) : values);
        }

        #endregion

        #region Values

        /// <summary>
        /// All values of the variable.
        /// </summary>
        public Array Read(NetCdfVariable variable)
        {
            var shape = GetShape(variable);
            return Read(variable, new int[shape.Length], shape);
        }

        /// <summary>
        /// The block of values starting at origin with count values per dimension; a count of -1
        /// reads to the end of that dimension.
        /// </summary>
        public Array Read(NetCdfVariable variable, int[] origin, int[] count)
        {
            return ReadCore(variable, origin, count, null);
        }

        /// <summary>
        /// Every stride-th value per dimension, count values from origin on.
        /// </summary>
        public Array Read(NetCdfVariable variable, int[] origin, int[] count, int[] stride)
        {
            return ReadCore(variable, origin, count, stride);
        }

        /// <summary>
        /// Writes the values (in row-major order, any .NET array shape) into the block starting at
        /// origin with the given shape; writing past the end of the unlimited dimension extends it.
        /// </summary>
        public void Write(NetCdfVariable variable, int[] origin, int[] shape, Array values)
        {
            var buffer = ToBuffer(values, GetVariableDataType(variable), shape);
            var handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                Check(NetCdfNative.nc_put_vara(id, variable.Id, ToSizes(origin), ToSizes(shape), handle.AddrOfPinnedObject()), GetVariableName(variable));
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// Writes the values from the start of the variable: a multi-dimensional array in its own
        /// shape, a one-dimensional one over the variable's other dimensions.
        /// </summary>
        public void Write(NetCdfVariable variable, Array values)
        {
            int[] shape;
            if (values.Rank > 1)
            {
                shape = Enumerable.Range(0, values.Rank).Select(values.GetLength).ToArray();
            }
            else
            {
                shape = GetShape(variable);
                var sliceSize = shape.Skip(1).Aggregate(1, (product, length) => product*length);
                shape[0] = values.Length/sliceSize;
            }
            Write(variable, new int[shape.Length], shape, values);
        }

        private Array ReadCore(NetCdfVariable variable, int[] origin, int[] count, int[] stride)
        {
            var fullShape = GetShape(variable);
            var shape = new int[count.Length];
            for (var i = 0; i < count.Length; i++)
            {
                shape[i] = count[i] == -1 ? fullShape[i] - origin[i] : count[i];
            }

            var dataType = GetVariableDataType(variable);
            var elementType = dataType == NetCdfDataType.NC_CHAR ? typeof (byte) : NetCdfConstants.GetClrDataType(dataType);
            var buffer = Array.CreateInstance(elementType, shape.Aggregate(1, (product, length) => product*length));

            var handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                var status = stride == null
                                 ? NetCdfNative.nc_get_vara(id, variable.Id, ToSizes(origin), ToSizes(shape), handle.AddrOfPinnedObject())
                                 : NetCdfNative.nc_get_vars(id, variable.Id, ToSizes(origin), ToSizes(shape), ToSizes(stride), handle.AddrOfPinnedObject());
                Check(status, GetVariableName(variable));
            }
            finally
            {
                handle.Free();
            }

            if (dataType == NetCdfDataType.NC_CHAR)
            {
                return ToCharRows((byte[]) buffer, shape);
            }
            if (shape.Length <= 1)
            {
                return buffer;
            }
            var result = Array.CreateInstance(elementType, shape);
            Buffer.BlockCopy(buffer, 0, result, 0, Buffer.ByteLength(buffer));
            return result;
        }

        private static Array ToCharRows(byte[] bytes, int[] shape)
        {
            var characters = bytes.Select(b => (char) b).ToArray();
            if (shape.Length <= 1)
            {
                return characters;
            }
            var rowLength = shape[shape.Length - 1];
            var rowCount = rowLength == 0 ? 0 : characters.Length/rowLength;
            var rows = new char[rowCount][];
            for (var i = 0; i < rowCount; i++)
            {
                rows[i] = new char[rowLength];
                Array.Copy(characters, i*rowLength, rows[i], 0, rowLength);
            }
            return rows;
        }

        /// <summary>
        /// The values as a flat array of the type the variable holds; rows of characters are cut
        /// or padded with '\0' to the length of the last dimension.
        /// </summary>
        private static Array ToBuffer(Array values, NetCdfDataType dataType, int[] shape)
        {
            var length = shape.Aggregate(1, (product, extent) => product*extent);
            Array buffer;

            if (dataType == NetCdfDataType.NC_CHAR)
            {
                var bytes = new byte[length];
                var rowLength = shape.Length == 0 ? 1 : shape[shape.Length - 1];
                var index = 0;
                foreach (var value in values)
                {
                    var row = value as char[];
                    if (row != null)
                    {
                        for (var i = 0; i < rowLength && index + i < length; i++)
                        {
                            bytes[index + i] = i < row.Length ? (byte) row[i] : (byte) 0;
                        }
                        index += rowLength;
                    }
                    else if (index < length)
                    {
                        bytes[index++] = (byte) Convert.ToChar(value);
                    }
                }
                return bytes;
            }

            var elementType = NetCdfConstants.GetClrDataType(dataType);
            if (values.GetType().GetElementType() == elementType)
            {
                if (values.Rank == 1)
                {
                    buffer = values;
                }
                else
                {
                    buffer = Array.CreateInstance(elementType, values.Length);
                    Buffer.BlockCopy(values, 0, buffer, 0, Buffer.ByteLength(values));
                }
            }
            else
            {
                buffer = Array.CreateInstance(elementType, values.Length);
                var index = 0;
                foreach (var value in values)
                {
                    var converted = value is DateTime
                                        ? ((DateTime) value - UnixEpoch).TotalMilliseconds
                                        : value;
                    buffer.SetValue(Convert.ChangeType(converted, elementType, CultureInfo.InvariantCulture), index++);
                }
            }

            // the library reads as many values as the shape holds
            if (buffer.Length < length)
            {
                throw new ArgumentException(string.Format("{0} values given for a block of {1}", buffer.Length, length), "values");
            }
            return buffer;
        }

        private static IntPtr[] ToSizes(int[] values)
        {
            return values.Select(v => new IntPtr(v)).ToArray();
        }

        #endregion

        private static void Check(int status, string subject)
        {
            if (status != NetCdfNative.NC_NOERR)
            {
                throw new IOException(string.Format("NetCDF: {0} ({1})", Marshal.PtrToStringAnsi(NetCdfNative.nc_strerror(status)), subject));
            }
        }
    }
}
