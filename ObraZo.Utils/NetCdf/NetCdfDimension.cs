namespace ObraZo.Utils.NetCdf
{
    /// <summary>
    /// A dimension of a NetCDF file (its id in the file); name and length are asked from the
    /// NetCdfFile.
    /// </summary>
    public class NetCdfDimension
    {
        internal NetCdfDimension(int id)
        {
            Id = id;
        }

        internal int Id { get; private set; }
    }
}
