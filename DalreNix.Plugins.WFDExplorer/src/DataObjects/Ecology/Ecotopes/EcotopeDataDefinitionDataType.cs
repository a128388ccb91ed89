using System.ComponentModel;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes
{
    /// <summary>
    /// Ecotope data definition type (main type)
    /// </summary>
    public enum EcotopeDataDefinitionDataType
    {
        [Description("EQR")] EQR, 
        [Description("Value")] Value, 
        [Description("Species")] Species,
        /// <summary>
        /// Marks a definition that carries no data kind.
        /// </summary>
        [Description("None")] None
    }
}
