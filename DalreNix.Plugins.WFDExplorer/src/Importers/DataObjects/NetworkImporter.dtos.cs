namespace DalreNix.Plugins.WFDExplorer.Importers.DataObjects
{
    /// <summary>
    /// One parsed row of a diffuse emissions file: the emission of a variable from a node.
    /// </summary>
    public class ImportedEmissionDiffuseSource : ImportedEmission
    {
        public string NodeId { get; set; }
    }

    /// <summary>
    /// One parsed row of a point emissions file: the emission of a variable from a point source.
    /// </summary>
    public class ImportedEmissionPointSource : ImportedEmission
    {
        public string SourceId { get; set; }
    }

    /// <summary>
    /// What the parsed rows of both emissions files hold: the emission of a variable of an emission
    /// type in a year and period.
    /// </summary>
    public abstract class ImportedEmission
    {
        public string EmissionTypeId { get; set; }

        public string VariableId { get; set; }

        public float Value { get; set; }

        public float RemovalEfficiency { get; set; }

        public int Year { get; set; }

        public int Period { get; set; }
    }

    public class ImportedPointSource
    {
        public string SourceId { get; set; }

        public string SourceName { get; set; }

        public string NodeId { get; set; }

        public string DefaultEmissionTypeId { get; set; }
    }

    public class ImportedLink
    {
        public string LinkId { get; set; }

        public string Tag { get; set; }

        public string FromNodeId { get; set; }

        public string ToNodeId { get; set; }
    }

    public class ImportedInternalFlow
    {
        public string LinkId { get; set; }

        public string FlowType { get; set; }

        public float Flow { get; set; }

        public int Year { get; set; }

        public int Period { get; set; }
    }
}
