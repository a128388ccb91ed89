/*
 * Turns one emission and descriptive strings about its source, node and substance into a read-only
 * row object. Its DisplayName attributes give a bound grid its column captions. The strings are
 * fixed at construction. Value, removal efficiency, period and year are read from the Emission on
 * every get, so later changes to the emission show through.
 */
using System.ComponentModel;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;

namespace DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView.WrapperObjects
{
    public class NetworkEmissionWrapper
    {
        private readonly string nodeName;
        private readonly string nodeType;
        private readonly string sourceName;
        private readonly string sourceId;
        private readonly string sourceEmissionType;
        private readonly Emission emission;
        private readonly string substanceName;

        /// <summary>
        /// The six strings are positional and of the same type. Callers must pass them in this
        /// order: substance, source name, source id, source emission type, node name, node type.
        /// Swapping two still compiles and mislabels the columns.
        /// </summary>
        public NetworkEmissionWrapper(Emission emission, string substanceName, string sourceName,
                                      string sourceId, string sourceEmissionType, string nodeName, string nodeType)
        {
            this.nodeName = nodeName;
            this.sourceId = sourceId;
            this.nodeType = nodeType;
            this.sourceEmissionType = sourceEmissionType;
            this.emission = emission;
            this.sourceName = sourceName;
            this.substanceName = substanceName;
        }

        [DisplayName("Node id")]
        public string NodeId
        {
            // NodeId returns the nodeName argument given to the constructor.
            get { return nodeName; }
        }

        [DisplayName("Node type")]
        public string NodeType
        {
            get { return nodeType; }
        }

        [DisplayName("Source id")]
        public string SourceId
        {
            get { return sourceId; }
        }

        [DisplayName("Source name")]
        public string SourceName
        {
            get { return sourceName; }
        }

        [DisplayName("Source emission type")]
        public string SourceEmissionType
        {
            get { return sourceEmissionType; }
        }

        [DisplayName("Emission value")]
        public float EmissionValue
        {
            // Read from the wrapped emission on each access, not copied at construction.
            get { return emission.Value; }
        }

        [DisplayName("Removal efficiency")]
        public float RemovalEfficiency
        {
            get { return emission.RemovalEfficiency; }
        }

        [DisplayName("Emission substance")]
        public string EmissionSubstance
        {
            get { return substanceName; }
        }

        [DisplayName("Emission period")]
        public int EmissionPeriod
        {
            get { return emission.Period; }
        }
        [DisplayName("Emission year")]
        public int EmissionYear
        {
            get { return emission.Year; }
        }
    }
}
