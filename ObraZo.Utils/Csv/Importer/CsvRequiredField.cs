using System;

namespace ObraZo.Utils.Csv.Importer
{
    /// <summary>
    /// A value an importer needs from each row of a CSV file: its name and type.
    /// </summary>
    public class CsvRequiredField
    {
        public CsvRequiredField(string name, Type valueType)
        {
            Name = name;
            ValueType = valueType;
        }

        public string Name { get; private set; }

        public Type ValueType { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
