/*
 * A settable property bag holding a network, period, substances, temperatures, measures, area
 * divisions and flow coverage. It has no logic, so nothing checks that any property is set.
 */
using System.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.SubstancesAndProcesses;
using ObraZo.Functions;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Models
{
    public class WaterQualityInitializationData
    {
        public IWFDNetwork Network { get; set; }

        public Period Period { get; set; }

        public IEnumerable<ISubstance> SubstancesToCalculate { get; set; }

        /// <summary>
        /// Holds a ObraZo Function; this class sets no arguments or components on it.
        /// </summary>
        public Function DecayOverridesFunction { get; set; }

        public IEnumerable<Temperature> Temperatures { get; set; }

        public IEnumerable<IMeasureDefinition> Measures { get; set; }

        /// <summary>
        /// Unlike the IEnumerable properties, this is an ICollection, so holders can add or remove
        /// divisions.
        /// </summary>
        public ICollection<AreaDivision> AreaDivisions { get; set; }

        public WaterFlowCoverage FlowCoverage { get; set; }

        /// <summary>
        /// Nothing here links this substance to SubstancesToCalculate; whether it is also listed
        /// there is left to callers.
        /// </summary>
        public ISubstance WaterSubstance { get; set; }
    }
}
