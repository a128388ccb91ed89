/*
 * Declares the NetCDF C functions by P/Invoke together with the mode, flag and error constants
 * they take. Each function returns an int status, either NC_NOERR or a negative error code that
 * nc_strerror turns into text, and hands its results back through out parameters, caller-sized
 * arrays or buffers. Calls follow the library's order: nc_create starts in define mode, where
 * dimensions, variables and attributes are declared. nc_enddef switches to data mode for the vara
 * and vars reads and writes, nc_redef goes back, and nc_close ends use of the ncid.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ObraZo.Utils.NetCdf
{
    /// <summary>
    /// The functions of the NetCDF C library that NetCdfFile calls. "netcdf" is mapped onto the
    /// library file of the machine by ObraZo.Utils.dll.config. Sizes (size_t, ptrdiff_t) are
    /// passed as IntPtr; values through pinned buffers in the variable's own type.
    /// </summary>
    internal static class NetCdfNative
    {
        private const string Library = "netcdf";

        public const int NC_NOERR = 0;
        public const int NC_NOWRITE = 0x0000;
        public const int NC_WRITE = 0x0001;
        /// <summary>
        /// Zero, so nc_create with it replaces an existing file at the path; NC_64BIT_OFFSET is
        /// or-ed into cmode to choose the 64-bit offset format.
        /// </summary>
        public const int NC_CLOBBER = 0x0000;
        public const int NC_64BIT_OFFSET = 0x0200;
        public const int NC_FILL = 0;
        /// <summary>
        /// Passed to nc_set_fill: NC_NOFILL skips writing fill values into newly defined data and
        /// NC_FILL restores that; the previous mode comes back in oldMode.
        /// </summary>
        public const int NC_NOFILL = 0x100;
        /// <summary>
        /// Used as the varid for attributes of the whole dataset rather than of one variable.
        /// </summary>
        public const int NC_GLOBAL = -1;
        public const int NC_UNLIMITED = 0;
        /// <summary>
        /// Longest name the library hands back; a StringBuilder given to nc_inq_dim, nc_inq_varname
        /// or nc_inq_attname needs room for this many characters plus the terminating null.
        /// </summary>
        public const int NC_MAX_NAME = 256;
        /// <summary>
        /// Not-found codes for attributes, dimensions and variables, which let a caller tell
        /// absence apart from other failures.
        /// </summary>
        public const int NC_ENOTATT = -43;
        public const int NC_EBADDIM = -46;
        public const int NC_ENOTVAR = -49;

        [DllImport(Library)]
        public static extern int nc_create(string path, int cmode, out int ncid);

        [DllImport(Library)]
        public static extern int nc_open(string path, int mode, out int ncid);

        [DllImport(Library)]
        public static extern int nc_close(int ncid);

        [DllImport(Library)]
        public static extern int nc_sync(int ncid);

        [DllImport(Library)]
        public static extern int nc_enddef(int ncid);

        [DllImport(Library)]
        public static extern int nc_redef(int ncid);

        [DllImport(Library)]
        public static extern int nc_set_fill(int ncid, int fillmode, out int oldMode);

        [DllImport(Library)]
        public static extern int nc_def_dim(int ncid, string name, IntPtr len, out int dimid);

        [DllImport(Library)]
        public static extern int nc_inq_dimid(int ncid, string name, out int dimid);

        [DllImport(Library)]
        public static extern int nc_inq_dim(int ncid, int dimid, StringBuilder name, out IntPtr len);

        [DllImport(Library)]
        public static extern int nc_inq_ndims(int ncid, out int ndims);

        [DllImport(Library)]
        public static extern int nc_inq_unlimdim(int ncid, out int unlimdimid);

        [DllImport(Library)]
        public static extern int nc_inq_nvars(int ncid, out int nvars);

        [DllImport(Library)]
        public static extern int nc_def_var(int ncid, string name, int xtype, int ndims, int[] dimids, out int varid);

        [DllImport(Library)]
        public static extern int nc_inq_varid(int ncid, string name, out int varid);

        [DllImport(Library)]
        public static extern int nc_inq_varname(int ncid, int varid, StringBuilder name);

        [DllImport(Library)]
        public static extern int nc_inq_vartype(int ncid, int varid, out int xtype);

        [DllImport(Library)]
        public static extern int nc_inq_varndims(int ncid, int varid, out int ndims);

        /// <summary>
        /// dimids must already hold as many slots as nc_inq_varndims reports, since the library
        /// writes that many ids into it.
        /// </summary>
        [DllImport(Library)]
        public static extern int nc_inq_vardimid(int ncid, int varid, int[] dimids);

        [DllImport(Library)]
        public static extern int nc_inq_varnatts(int ncid, int varid, out int natts);

        [DllImport(Library)]
        public static extern int nc_inq_attname(int ncid, int varid, int attnum, StringBuilder name);

        [DllImport(Library)]
        public static extern int nc_inq_att(int ncid, int varid, string name, out int xtype, out IntPtr len);

        [DllImport(Library)]
        public static extern int nc_put_att(int ncid, int varid, string name, int xtype, IntPtr len, IntPtr op);

        [DllImport(Library)]
        public static extern int nc_get_att(int ncid, int varid, string name, IntPtr ip);

        /// <summary>
        /// start and count hold one entry per dimension of the variable; ip must hold the product
        /// of the counts in the variable's own type, so count {2, 3} reads 6 values.
        /// </summary>
        [DllImport(Library)]
        public static extern int nc_get_vara(int ncid, int varid, IntPtr[] start, IntPtr[] count, IntPtr ip);

        /// <summary>
        /// stride is the step along each dimension, so start 0, count 3 and stride 2 read indices
        /// 0, 2 and 4.
        /// </summary>
        [DllImport(Library)]
        public static extern int nc_get_vars(int ncid, int varid, IntPtr[] start, IntPtr[] count, IntPtr[] stride, IntPtr ip);

        [DllImport(Library)]
        public static extern int nc_put_vara(int ncid, int varid, IntPtr[] start, IntPtr[] count, IntPtr op);

        /// <summary>
        /// Returns a pointer to a C string owned by the library; it is to be read, never freed.
        /// </summary>
        [DllImport(Library)]
        public static extern IntPtr nc_strerror(int ncerr);
    }
}
