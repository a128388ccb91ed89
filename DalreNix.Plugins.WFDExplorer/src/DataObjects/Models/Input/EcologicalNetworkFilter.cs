/*
 * Builds a map layer that shows one ecological variable for a given year on each surface water
 * unit of a network. Setting the year, network, knowledge base model or variable rebuilds the
 * layer through UpdateLayer, which does nothing until all three of network, model and variable are
 * non-null. The layer's theme comes from CoverageThemeBuilder for the variable, and its data
 * source holds one SurfaceWaterUnitEcologicalWrapper per unit. Measure definitions are narrowed to
 * ecological measure definitions whose rules name the variable, and are handed only to units
 * calculated by regional knowledge rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.Containers;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.Services;
using GeoAPI.Extensions.Feature;
using SharpMap.Api.Layers;
using SharpMap.Layers;
using SharpMap.Rendering.Thematics;
using WFDExplorer.EcologyKnowledgeBase;
using IEcologicalVariable = WFDExplorer.EcologyKnowledgeBase.IEcologicalVariable;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Models.Input
{
    /// <summary>
    /// <see cref="EcologicalNetworkFilter"/> is able to provide a specific layer for an ecological variable.
    /// </summary>
    public class EcologicalNetworkFilter : Unique<long>, INameable
    {
        private int year;
        /// <summary>
        /// Created lazily by MapLayer and then kept; UpdateLayer changes this same instance, so a
        /// caller holding MapLayer sees every rebuild.
        /// </summary>
        private VectorLayer layer;
        private IWFDNetwork network;
        private IKnowledgeBaseModel knowledgeBaseModel;
        private IEcologicalVariable ecologicalVariable;
        /// <summary>
        /// Set only in the constructor and has no setter, so a different set of measures needs a
        /// new filter.
        /// </summary>
        private readonly IEnumerable<IMeasureDefinition> measureDefinitions;

        /// <summary>
        /// Passes year 0 and nulls, so UpdateLayer returns at its guard and the layer gets no theme
        /// or data source until the properties are set.
        /// </summary>
        [Obsolete("Only added for NHibernate")]
        public EcologicalNetworkFilter() : this(0, null, null, null, null)
        {
        }

        /// <param name="year">Relevant year for the current criterium.</param>
        /// <param name="network">Network for which this layer is created.</param>
        /// <param name="ecologicalVariable">Ecological variable for then defines which value should be shown in each node.</param>
        /// <param name="knowledgeBaseModel">Defines the differenct control variables for all control variable types.</param>
        /// <param name="measureDefinitions">Defines which measures should be taken into account.</param>
        public EcologicalNetworkFilter(int year, IWFDNetwork network, IEcologicalVariable ecologicalVariable,
                                       IKnowledgeBaseModel knowledgeBaseModel, IEnumerable<IMeasureDefinition> measureDefinitions = null)
        {
            this.year = year;
            this.network = network;
            this.ecologicalVariable = ecologicalVariable;
            this.measureDefinitions = measureDefinitions;
            this.knowledgeBaseModel = knowledgeBaseModel;
            // Runs last because UpdateLayer reads every field assigned above.
            UpdateLayer();
        }

        /// <summary>
        /// Follows the variable's name, or is empty when there is no variable; the setter ignores
        /// its value. The same text becomes the layer name in UpdateLayer.
        /// </summary>
        public string Name
        {
            get
            {
                if (EcologicalVariable != null)
                {
                    return EcologicalVariable.Name;
                }
                return "";
            }
            set {}
        }

        public int Year
        {
            get { return year; }
            // Each setter rebuilds the whole feature collection, so setting several properties in
            // a row rebuilds once per property whenever network, model and variable are all set.
            set
            {
                year = value;
                UpdateLayer();
            }
        }

        public IWFDNetwork Network
        {
            get { return network; }
            set
            {
                network = value;
                UpdateLayer();
            }
        }

        public IKnowledgeBaseModel KnowledgeBaseModel
        {
            get { return knowledgeBaseModel; }
            set
            {
                knowledgeBaseModel = value;
                UpdateLayer();
            }
        }

        public IEcologicalVariable EcologicalVariable
        {
            get { return ecologicalVariable; }
            set
            {
                ecologicalVariable = value;
                UpdateLayer();
            }
        }

        public IEnumerable<IMeasureDefinition> MeasureDefinitions
        {
            get { return measureDefinitions; }
        }

        public ILayer MapLayer
        {
            // Never returns null; the first call creates an empty VectorLayer.
            get { return layer ?? (layer = new VectorLayer()); }
        }

        public void RefreshLayer()
        {
            // Lets callers rebuild the layer after changes the setters don't see, such as changes
            // inside the network.
            UpdateLayer();
        }

        /// <summary>
        /// Returns true if there are measures related to the ecological variable.
        /// </summary>
        public bool UsesMeasures()
        {
            // False when there are no definitions or no variable, because GetFilteredMeasures then
            // returns null.
            var filteredMeasures = GetFilteredMeasures();
            return filteredMeasures != null && filteredMeasures.Any();
        }

        private IEnumerable<DataObjects.Measures.DecisionTreeMeasures.EcologicalMeasureDefinition> GetFilteredMeasures()
        {
            if (measureDefinitions == null || ecologicalVariable == null)
            {
                return null;
            }
            // Matches rules to the variable by name, not by reference. For definitions A with a
            // rule on "X" and B with rules only on "Y", variable "X" keeps A alone. The sequence
            // is lazy and is re-evaluated each time it is enumerated.
            return
                measureDefinitions.OfType<DataObjects.Measures.DecisionTreeMeasures.EcologicalMeasureDefinition>().Where(
                    d => d.Rules.Any(r => r.EcologicalVariable.Name == ecologicalVariable.Name));
        }

        private void UpdateLayer()
        {
            // Without all three there is no unit list, no control variables and no theme to build.
            if(network == null || knowledgeBaseModel == null || ecologicalVariable == null) return;

            MapLayer.Theme = ecologicalVariable != null ? CoverageThemeBuilder.GetControlVariableTheme(EcologicalVariable) : null;
            // Each call replaces the data source with a new collection built from the current
            // fields.
            MapLayer.DataSource = CreateFeatureCollection();

            MapLayer.Name = Name;
        }

        private FeatureCollection<SurfaceWaterUnitEcologicalWrapper> CreateFeatureCollection()
        {
            var filteredMeasures = GetFilteredMeasures();

            var wrapperCollection = GetWrapperCollection(filteredMeasures);

            return new FeatureCollection<SurfaceWaterUnitEcologicalWrapper>(wrapperCollection);
        }

        private List<SurfaceWaterUnitEcologicalWrapper> GetWrapperCollection(
            IEnumerable<DataObjects.Measures.DecisionTreeMeasures.EcologicalMeasureDefinition> filteredMeasures)
        {
            var wrapperCollection = new List<SurfaceWaterUnitEcologicalWrapper>();
            // One wrapper per unit, in the network's unit order.
            foreach (var surfaceWaterUnit in Network.SurfaceWaterUnits)
            {
                IEnumerable<IMeasureDefinition> measureDefinitionList = null;
                // Only units calculated by regional knowledge rules get measures, and only the
                // definitions that selected that unit; every other unit gets null.
                if ((surfaceWaterUnit.EcologyCalculationMethod == EcologyCalculationMethod.RegionalKnowledgeRules) &&
                    filteredMeasures != null)
                {
                    measureDefinitionList =
                        filteredMeasures.Where(md => md.SelectedObjects.Contains(surfaceWaterUnit)).OfType
                            <IMeasureDefinition>();
                }

                IEcologicalVariable variable;
                // Under regional knowledge rules the variable is kept only if the knowledge base
                // lists it as a control variable for the unit's WFD type, otherwise the wrapper
                // gets null; units using other methods always get the variable.
                if (surfaceWaterUnit.EcologyCalculationMethod == EcologyCalculationMethod.RegionalKnowledgeRules)
                    variable = KnowledgeBaseModel != null &&
                               KnowledgeBaseModel.GetControlVariablesForWaterType(surfaceWaterUnit.WFDType).Contains(
                                   ecologicalVariable)
                                   ? ecologicalVariable
                                   : null;
                else
                {
                    variable = ecologicalVariable;
                }

                wrapperCollection.Add(new SurfaceWaterUnitEcologicalWrapper(surfaceWaterUnit, variable, year,
                                                                            measureDefinitionList));
            }
            return wrapperCollection;
        }
    }
}
