/*
 * Holds the settings that case building reads: name, case type, ecology and ecotope method
 * choices, years, periods, substances, measure collections and metric collections. The wizard
 * dialog creates one instance, passes it to each of its pages and then to the case factory, so the
 * pages fill it in and the factory reads it.
 */
using System.Collections.Generic;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Metrics;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models;
using DalreNix.Plugins.WFDExplorer.Models.EcologyRunner;
using DalreNix.Plugins.WFDExplorer.Models.QbwatRunner;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Forms.CaseWizard
{
    public class CaseBuildOptions : INameable
    {
        public CaseBuildOptions()
        {
            CaseType = CaseType.SubstancesAndEcology;
            // Starts with a single year 0 rather than an empty list.
            Years = new List<int> {0};
            Substances = new List<ISubstance>();
            MeasureCollections = new List<MeasureCollection>();
            MetricCollectionList = new List<MetricCollection>();
            // Null means no ecology method has been chosen, which the nullable type allows.
            EcologyMethodType = null;
            EcotopesMethodType = EcotopesMethodType.Metrics2012;
        }

        public string Name { get; set; }

        public CaseType CaseType { get; set; }

        public EcologyMethodType? EcologyMethodType { get; set; }

        public EcotopesMethodType EcotopesMethodType { get; set; }

        public IList<int> Years { get; set; }

        /// <summary>
        /// Unlike the lists, this is left null by the constructor, and the wizard's page skipping
        /// checks for null before counting it.
        /// </summary>
        public IEnumerable<Period> CasePeriods { get; set; }

        public List<ISubstance> Substances { get; set; }

        public List<MeasureCollection> MeasureCollections { get; set; }

        public List<MetricCollection> MetricCollectionList { get; set; }
    }
}
