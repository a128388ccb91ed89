namespace ObraZo.Utils.NetCdf
{
    /// <summary>
    /// The external data types of the NetCDF classic format, with the numbers the NetCDF library
    /// gives them (nc_type).
    /// </summary>
    public enum NetCdfDataType
    {
        NC_BYTE = 1,
        NC_CHAR = 2,
        NC_SHORT = 3,
        NC_INT = 4,
        NC_FLOAT = 5,
        NC_DOUBLE = 6
    }
}
