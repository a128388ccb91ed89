namespace ObraZo.Utils.NetCdf
{
    /// <summary>
    /// A variable of a NetCDF file (its id in the file); shape, type, attributes and values are
    /// asked from the NetCdfFile.
    /// </summary>
    public class NetCdfVariable
    {
        internal NetCdfVariable(int id)
        {
            Id = id;
        }

        internal int Id { get; private set; }
    }
}
