/*
 * Presents one Emission for editing: value, removal efficiency, year and period read and write
 * straight through to it, while the sub-area id and emission type live only on the wrapper. The
 * emission holds its substance only as a name, which is matched against the supplied substance
 * list on each read.
 */
using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils.Aop;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.Forms.Wrappers.Substances;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Forms.EmissionsOnPlots
{
    [Entity]
    public class SubAreaSourceWrapper
    {
        private readonly Emission emission;
        private readonly IEnumerable<ISubstance> substances;

        /// <summary>
        /// With an empty substance list, every Substance read wraps null, because no name can
        /// match.
        /// </summary>
        public SubAreaSourceWrapper() : this(new Emission(), Enumerable.Empty<ISubstance>())
        {
        }

        public SubAreaSourceWrapper(Emission emission, IEnumerable<ISubstance> substances)
        {
            this.emission = emission;
            this.substances = substances;
        }

        public string SubAreaId { get; set; }

        public SourceEmissionType SourceEmissionType { get; set;}

        public SubstanceWasteLoadWrapper Substance
        {
            // Builds a new wrapper on each read, matching by exact name; the first match wins, and
            // null is wrapped when none match.
            get { return new SubstanceWasteLoadWrapper(substances.FirstOrDefault(s => s.Name == emission.Substance)); }
            set { emission.Substance = value.Substance.Name; }
        }

        public float Value
        {
            get { return emission.Value; }
            set { emission.Value = value; }
        }

        public float RemovalEfficiency
        {
            get { return emission.RemovalEfficiency; }
            set { emission.RemovalEfficiency = value; }
        }

        public int Year
        {
            get { return emission.Year; }
            set { emission.Year = value; }
        }

        public int Period
        {
            get { return emission.Period; }
            set { emission.Period = value; }
        }
    }
}
