/*
 * Supplies the property-grid object for a WFD data object, choosing the wrapper class from the
 * runtime type of the object. A fixed table maps each data type to its properties class, and that
 * class is built by reflection with the data object as its only constructor argument.
 * SurfaceWaterUnit is handled separately because its properties object also needs the current WFD
 * project. To find that project, the provider searches the open project through the static Gui.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots;
using DalreNix.Plugins.WFDExplorer.DataObjects.MeasureCosts;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.DecisionTreeMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.EmissionsOnPlotMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Metrics;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Input;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Models;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Ecology.DecisionTrees;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.EmissionsOnPlots;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.MeasureCosts;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Measures;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Metrics;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Models;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Models.Input;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Network;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Network.Branches;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Project;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects;

namespace DalreNix.Plugins.WFDExplorer
{
    /// <summary>
    /// This plugin creates WFDExplorer specific properties, for data - objects
    /// </summary>
    public class WFDExplorerPropertyProvider : IPropertyProvider
    {
        /// <summary>
        /// Keys are matched by exact runtime type, so a subclass of a listed type gets no
        /// properties object unless it has its own entry. Several keys can share one value: the
        /// four measure definition types all map to MeasureProperties. Every value must have a
        /// public constructor that takes its key type, because Activator.CreateInstance passes the
        /// data object as the only argument.
        /// </summary>
        private readonly IDictionary<Type, Type> propertyDictionary = new Dictionary<Type, Type>
        {
            {typeof(WaterType), typeof(WaterTypeProperties)},
            {typeof(EcotopeWaterType), typeof(EcotopeWaterTypeProperties)},
            {typeof(EcotopeWaterTypeChlorophyll), typeof(EcotopeWaterTypeChlorophyllProperties)},
            {typeof(EcotopeWaterTypeChlorophyllTransparency), typeof(EcotopeWaterTypeChlorophyllTransparencyProperties)},
            {typeof(EcotopeAreaDefinition), typeof(EcotopeAreaDefinitionProperties)},
            {typeof(EcotopeDataDefinition), typeof(EcotopeDataDefinitionProperties)},
            {typeof(EcotopeList), typeof(EcotopeListProperties)},
            {typeof(Ecotope), typeof(EcotopeProperties)},
            {typeof(DiffuseSource), typeof(DiffuseSourceProperties)},
            {typeof(Emission), typeof(EmissionProperties)},
            {typeof(PointSource), typeof(PointSourceProperties)},
            {typeof(SourceEmissionTypeList), typeof(SourceEmissionTypeListProperties)},
            {typeof(AreaDivisionList), typeof(AreaDivisionListProperties)},
            {typeof(MeasureCostReport), typeof(MeasureCostReportProperties)},
            {typeof(MeasureCollection), typeof(MeasureCollectionProperties)},
            {typeof(DiffuseSourceMeasureDefinition), typeof(MeasureProperties)},
            {typeof(PointSourceMeasureDefinition), typeof(MeasureProperties)},
            {typeof(EcologicalMeasureDefinition), typeof(MeasureProperties)},
            {typeof(EmissionsOnPlotMeasureDefinition), typeof(MeasureProperties)},
            {typeof(MeasuresTreeViewItem), typeof(MeasuresTreeViewItemProperties)},
            {typeof(MetricCollectionList), typeof(MetricCollectionListProperties)},
            {typeof(EcologicalNetworkFilter), typeof(EcologicalNetworkFilterProperties)},
            {typeof(EcologyModelReport), typeof(EcologyModelReportProperties)},
            {typeof(SurfaceWaterUnitEcologicalWrapper), typeof(SurfaceWaterUnitEcologicalWrapperProperties)},
            {typeof(WaterFlowCoverage), typeof(WaterFlowCoverageProperties)},
            {typeof(WFDNetworkCoverage), typeof(WFDNetworkCoverageProperties)},
            {typeof(EcologyModel), typeof(EcologyModelProperties)},
            {typeof(MetricModel), typeof(MetricModelProperties)},
            {typeof(SubstanceMeanModel), typeof(SubstanceMeanModelProperties)},
            {typeof(WaterFlowModel), typeof(WaterFlowModelProperties)},
            {typeof(WaterQualityModel), typeof(WaterQualityModelProperties)},
            {typeof(WFDCase), typeof(WFDCaseProperties)},
            {typeof(WFDLink), typeof(WFDLinkProperties)},
            {typeof(DrainageBasin), typeof(DrainageBasinProperties)},
            {typeof(SurfaceWaterUnit), typeof(SurfaceWaterUnitProperties)},
            {typeof(WaterBody), typeof(WaterBodyProperties)},
            {typeof(WFDNetwork), typeof(WFDNetworkProperties)},
            {typeof(SubstancesAndProcessesTreeViewItem), typeof(SubstancesAndProcessesTreeViewItemProperties)},
            {typeof(WFDNetworkTreeViewItem), typeof(WFDNetworkTreeViewItemProperties)},
            {typeof(WFDProjectFolder), typeof(WFDProjectFolderProperties)},
            {typeof(WFDProject), typeof(WFDProjectProperties)}
        };

        /// <summary>
        /// Must be set before a SurfaceWaterUnit is passed in, because GetWfdProject reads through
        /// it without checking for null.
        /// </summary>
        public static IGui Gui { get; set; }

        #region IPropertyProvider Members
        public object GetPropertyObject(object data)
        {
            // This branch is tested before the table, and 'is' also matches subclasses. A
            // SurfaceWaterUnit therefore always takes this route, and its table entry is not used.
            if (data is SurfaceWaterUnit)
            {
                return new SurfaceWaterUnitProperties((SurfaceWaterUnit) data, GetWfdProject());
            }

            // A null argument ends up here: 'is' is false for null, so the method returns null
            // rather than throwing. An unmapped type also returns null, so the shell gets no
            // properties object for it.
            if (data == null || !propertyDictionary.ContainsKey(data.GetType()))
            {
                return null;
            }

            Type propertyClass = propertyDictionary[data.GetType()];
            // For example, an Ecotope instance gives new EcotopeProperties(ecotope).
            return Activator.CreateInstance(propertyClass, data);
        }

        #endregion

        /// <summary>
        /// Returns the first IWFDProject found anywhere under the root folder, or null when none
        /// exists. That null is then passed into the SurfaceWaterUnitProperties constructor.
        /// </summary>
        private IWFDProject GetWfdProject()
        {
            return Gui.Application.Project.RootFolder.GetAllItemsRecursive().OfType<IWFDProject>().FirstOrDefault();
        }
    }
}
