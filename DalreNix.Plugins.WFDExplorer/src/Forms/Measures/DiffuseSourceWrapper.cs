/*
 * Wraps a DiffuseSource with a node id and name held only on the wrapper; the emission type reads
 * and writes through to the wrapped source, fixed at construction.
 */
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;

namespace DalreNix.Plugins.WFDExplorer.Forms.Measures {
    public class DiffuseSourceWrapper{
        public DiffuseSourceWrapper(DiffuseSource diffuseSource)
        {
            DiffuseSource = diffuseSource;
        }

        public string NodeId { get; set; }

        public string NodeName { get; set; }

        public SourceEmissionType SourceEmissionType
        {
            get { return DiffuseSource.SourceEmissionType; }
            set { DiffuseSource.SourceEmissionType = value; }
        }

        public DiffuseSource DiffuseSource { get; private set; }
    }
}
