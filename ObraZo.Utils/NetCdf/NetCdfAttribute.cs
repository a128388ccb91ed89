namespace ObraZo.Utils.NetCdf
{
    /// <summary>
    /// A named attribute of a NetCDF variable or file: a string, a number (byte, short, int,
    /// float, double) or an array of numbers.
    /// </summary>
    public class NetCdfAttribute
    {
        public NetCdfAttribute(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }
}
