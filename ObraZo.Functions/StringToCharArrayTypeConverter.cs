using System;
using System.Linq;

namespace ObraZo.Functions
{
    /// <summary>
    /// Stores strings as arrays of characters (padded with '\0'); the characters after the first
    /// '\0' are dropped when read back.
    /// </summary>
    public class StringToCharArrayTypeConverter : TypeConverterBase<string>
    {
        public override Type[] StoreTypes
        {
            get { return new[] { typeof(char[]) }; }
        }

        public override string[] VariableNames
        {
            get { return new[] { "string_value" }; }
        }

        public override string ConvertFromStore(object source)
        {
            var parts = source as object[];
            var characters = (char[]) (parts != null ? parts[0] : source);
            return new string(characters.TakeWhile(c => c != '\0').ToArray());
        }

        public override object[] ConvertToStore(string source)
        {
            return new object[] { (source ?? "").ToCharArray() };
        }
    }
}
