/*
 * Defines what a WFD project holds: its working directory, the knowledge base, substances,
 * temperatures and emission types. It also holds the network, area divisions, metrics, measures
 * and their cost report, the period set and the default map. The project raises property and
 * collection change events. No property has a setter, so callers can change what the evented lists
 * contain but cannot replace the members themselves.
 */
using System.Collections.Generic;
using System.ComponentModel;
using ObraZo.Functions;
using ObraZo.Utils;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.DataObjects.MeasureCosts;
using DalreNix.Plugins.WFDExplorer.DataObjects.Metrics;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Periods;
using DalreNix.Plugins.WFDExplorer.DataObjects.SubstancesAndProcesses;
using SharpMap;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Project
{
    /// <summary>
    /// The project is both an item container and nameable, so the shell can list its contents and
    /// rename it; it tells of the changes of its data.
    /// </summary>
    public interface IWFDProject : IItemContainer, INameable, INotifyPropertyChanged, INotifyCollectionChanged
    {
        string WorkingDirectory { get; }

        IKnowledgeBaseModel KnowledgeBaseModel { get; }

        IEventedList<Substance> UserDefinedSubstances { get; }

        /// <summary>
        /// Decay overrides are kept as a Function rather than as a list.
        /// </summary>
        Function DecayOverridesFunction { get; }

        IEventedList<Temperature> Temperatures { get; }

        IEventedList<SourceEmissionType> SourceEmissionTypes { get; }

        /// <summary>
        /// This is a plain enumerable, so unlike the IEventedList members it raises no collection
        /// events of its own.
        /// </summary>
        IEnumerable<EcotopeWaterType> SupportedEcotopeWaterTypes { get; }

        IWFDNetwork WFDNetwork { get; }

        IEventedList<AreaDivision> AreaDivisions { get; }

        IEventedList<MetricCollection> MetricCollections { get; }

        IEventedList<IMeasureDefinition> MeasureDefinitions { get; }

        MeasureCostReport MeasureCostReport { get; }

        PeriodDefinitionSet PeriodDefinitionSet { get; }

        Map DefaultMap { get; }
    }
}
