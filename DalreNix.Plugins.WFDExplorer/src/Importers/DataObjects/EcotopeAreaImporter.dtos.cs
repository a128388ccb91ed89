/*
 * Property bags that hold CSV rows before any checking. EcotopeAreaImporter fills one
 * ImportedEcotopeArea per row whose column count it accepts. Values here are unvalidated; range
 * and lookup checks happen when the importer applies each record.
 */
namespace DalreNix.Plugins.WFDExplorer.Importers.DataObjects
{
    public class ImportedDimensionalDataDefinition
    {
        public string NodeId { get; set; }

        public float Volume { get; set; }

        public float HorizontalSurface { get; set; }

        public int Year { get; set; }

        public int Period { get; set; }
    }

    public class ImportedEcotopeArea
    {
        public string SwuId { get; set; }

        public string EcotopeId { get; set; }

        public string EcotopeName { get; set; }

        public float Area { get; set; }

        public int Year { get; set; }

        /// <summary>
        /// Stays null for five-column rows, together with AType and Zone. The importer then uses
        /// the unit's WFD type name instead.
        /// </summary>
        public string MetricType { get; set; }

        public string AType { get; set; }

        public string Zone { get; set; }
    }

    public class ImportedPhytoPlankton
    {
        public string SwuId { get; set; }

        public string QuantileType { get; set; }

        public string TransparencyType { get; set; }

        public string N { get; set; }

        public string P { get; set; }

        public int Year { get; set; }
    }
}
