/*
 * Sets up and runs a water quality calculation over a WFD network, one run per calculation period,
 * using a water flow coverage filled by another model. The constructor registers the network and
 * the flow coverage as tagged input data items. Each added substance gets its own output network
 * coverage data item, and later removals, renames and parameter changes are carried over to those
 * outputs. OnInitialize sets the working directory, clears output, validates input and attaches
 * network features to the outputs. OnExecute then checks the flow coverage and the periods, runs
 * the model for each period and writes the results into the coverages. Handlers on the project's
 * measure definitions, user-defined substances and decay overrides keep the model in step and mark
 * its output out of sync.
 */
namespace DalreNix.Plugins.WFDExplorer.Models
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using DataObjects.Emissions;
    using DataObjects.EmissionsOnPlots;
    using DataObjects.Measures;
    using DataObjects.Models;
    using DataObjects.Models.Output;
    using DataObjects.Network;
    using DataObjects.Project;
    using DataObjects.SubstancesAndProcesses;
    using ObraZo.Controls;
    using ObraZo.Functions;
    using ObraZo.Functions.Filters;
    using ObraZo.Shell.Core.Workflow;
    using ObraZo.Shell.Core.Workflow.DataItems;
    using ObraZo.Utils;
    using ObraZo.Utils.Aop;
    using ObraZo.Utils.Collections;
    using ObraZo.Utils.Collections.Generic;
    using Forms.Wrappers.Substances;
    using GeoAPI.Geometries;
    using GeoAPI.Extensions.Coverages;
    using NetTopologySuite.Extensions.Coverages;
    using NetTopologySuite.Geometries;
    using Properties;
    using Services;
    using global::WFDExplorer.EcologyKnowledgeBase;
    using global::WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects;
    using log4net;
    using System.ComponentModel;

    public class WaterQualityModel : WFDModel
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(WaterQualityModel));

        /// <summary>
        /// Tags under which the two input data items are registered in the constructor and found
        /// again; GetWaterFlowCoverage depends on the flow tag.
        /// </summary>
        private const string NetworkTag = "WaterQualityModelNetworkTag";
        private const string WaterFlowCoverageTag = "WaterQualityModelFlowInputTag";

        /// <summary>
        /// Shown by ProgressText only while Status is Initializing; ShowProgressText sets it.
        /// </summary>
        private string progressText;
        /// <summary>
        /// Number of periods OnExecute has finished; it is a double so the division in ProgressText
        /// is not integer division.
        /// </summary>
        private double calculatedPeriods;

        /// <summary>
        /// SetPeriodProgress reads this as the number of periods already finished.
        /// </summary>
        protected int periodsCalculated;
        /// <summary>
        /// Overall progress on a 0–100 scale, as computed by SetPeriodProgress.
        /// </summary>
        protected float progressPercentage;

        private IEventedList<WFDVariable> substances;
        private IEventedList<IMeasureDefinition> measures;

        /// <summary>
        /// Water quality constructor
        /// </summary>
        [Obsolete("Only added for NHibernate")]
        public WaterQualityModel() :
            this(null)
        {
        }


        public WaterQualityModel(IWFDProject wfdProject) :
            base(Resources.Default_name_water_quality_model, wfdProject)
        {
            CalculationPeriods = new List<Period>();
            // Assigned through the private setters so the change handlers are attached from the
            // start.
            Substances = new EventedList<WFDVariable>();
            Measures = new EventedList<IMeasureDefinition>();

            AddDataItem(new WFDNetwork(), Resources.WaterQualityModel_Network, DataItemRole.Input, NetworkTag);
            AddDataItem(new WaterFlowCoverage(), Resources.WaterQualityModel_Water_flow_coverage, DataItemRole.Input, WaterFlowCoverageTag);

        }

        /// <summary>
        /// Periods of time on which the calculation will happen
        /// </summary>
        [Aggregation]
        public IList<Period> CalculationPeriods { get; private set; }

        /// <summary>
        /// The substances that must be calculated in the water quality model.
        /// </summary>
        [Aggregation]
        public IEventedList<WFDVariable> Substances
        {
            get { return substances; }
            // The handler is taken off the old list before being put on the new one, so only the
            // current list can raise SubstancesPropertyChanged.
            private set
            {
                if (substances != null)
                {
                    substances.PropertyChanged -= SubstancesPropertyChanged;
                }
                substances = value;
                if (substances != null)
                {
                    substances.PropertyChanged += SubstancesPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Measures on the Network
        /// </summary>
        [Aggregation]
        public IEventedList<IMeasureDefinition> Measures
        {
            get { return measures; }
            // Same swap pattern as Substances: only the current list raises
            // MeasuresCollectionChanged.
            private set
            {
                if (measures != null)
                {
                    measures.CollectionChanged -= MeasuresCollectionChanged;
                }
                measures = value;
                if (measures != null)
                {
                    measures.CollectionChanged += MeasuresCollectionChanged;
                }
            }
        }

        /// <summary>
        /// Moves the three project handlers from the old project to the new one; the getter reads
        /// the old project before base.WFDProject is assigned and the new one after.
        /// </summary>
        [Aggregation]
        public override IWFDProject WFDProject
        {
            get
            {
                return base.WFDProject;
            }
            protected set
            {
                if (WFDProject != null)
                {
                    WFDProject.MeasureDefinitions.CollectionChanged -= WFDProjectMeasureDefinitionsCollectionChanged;
                    WFDProject.UserDefinedSubstances.CollectionChanged -= WFDProjectUserDefinedSubstancesCollectionChanged;
                    WFDProject.DecayOverridesFunction.PropertyChanged -= OnPropertyChanged;
                }
                base.WFDProject = value;
                if (WFDProject != null)
                {
                    WFDProject.MeasureDefinitions.CollectionChanged += WFDProjectMeasureDefinitionsCollectionChanged;
                    WFDProject.UserDefinedSubstances.CollectionChanged += WFDProjectUserDefinedSubstancesCollectionChanged;
                    WFDProject.DecayOverridesFunction.PropertyChanged += OnPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Adds the substance
        /// </summary>
        /// <param name="substance">The substance.</param>
        public void AddSubstance(ISubstance substance)
        {
            // The argument must be a WFDVariable or the cast throws before anything is added; its
            // output coverage is created only after it is in Substances.
            Substances.Add((WFDVariable)substance);
            CreateOutputCoverage(substance);
        }

        /// <summary>
        /// Removes the substance.
        /// </summary>
        /// <param name="substance">The substance.</param>
        public void RemoveSubstance(ISubstance substance)
        {
            // Finds the output coverage whose WFDVariable is this exact substance instance
            // (reference match, not name).
            IDataItem dataItem = DataItems
                .Where(di => di.Role == DataItemRole.Output && di.ValueType ==
                                                               typeof(WFDNetworkCoverage))
                .FirstOrDefault(di => ReferenceEquals(((WFDNetworkCoverage)di.Value).WFDVariable, substance));

            // If no output coverage is found, the substance also stays in Substances.
            if (dataItem != null)
            {
                if (dataItem.LinkedBy != null)
                {
                    // Loops over a copy of LinkedBy, unlinks each linked item and points its
                    // coverage back at the same substance.
                    foreach (IDataItem linkedDataItem in dataItem.LinkedBy.ToList())
                    {
                        linkedDataItem.Unlink();
                        ((WFDNetworkCoverage)linkedDataItem.Value).WFDVariable = substance;
                    }
                }
                DataItems.Remove(dataItem);
                Substances.Remove((WFDVariable)substance);
            }
        }

        /// <summary>
        /// Gets the text describing the current progress
        /// </summary>
        public override string ProgressText
        {
            get
            {
                if (Status == ActivityStatus.Initializing)
                {
                    return progressText;
                }

                // During execution the finished fraction is shown as a percentage in invariant
                // culture, e.g. 3 of 4 periods gives 0.75, "75.00 %"; with no periods the text is
                // "100.00 %".
                return (CalculationPeriods.Count == 0 ? 1 : (calculatedPeriods / CalculationPeriods.Count)).ToString(
                    "P", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Sets the progress for the current period.
        /// </summary>
        /// <param name="progress">The progress.</param>
        public void SetPeriodProgress(float progress)
        {
            // Example with 4 periods: each period is 25; with 2 periods done that is 50, and a
            // current period at 40 adds 10, so 60.
            var periodPortion = 100.0f / CalculationPeriods.Count; //percentage of a period in relation to the whole run
            var periodsCompleted = periodsCalculated * periodPortion; //percentage for all completed periods
            progressPercentage = periodsCompleted + periodPortion * (progress / 100.0f); //add progress for current period
            
            OnProgressChanged();
        }

        protected override void OnInitialize()
        {
            // Initialization needs a project; without one it fails at once with an exception.
            if (WFDProject == null)
            {
                throw new NullReferenceException("WFDProject");
            }

            // The project path is joined without a separator, so WorkingDirectory is expected to
            // end with a path separator.
            WaterQualityModelApi.WorkingDirectory = !string.IsNullOrEmpty(WFDProject.WorkingDirectory) ? WFDProject.WorkingDirectory + "WaterQualityModel0D" + Path.DirectorySeparatorChar : 
                WaterQualityModelApi.DefaultWorkingDirectory;

            // Output is cleared before validation, so a failed check still leaves the output
            // empty.
            ShowProgressText("Clearing output");
            ClearOutput();

            ShowProgressText("Checking input");

            // A validation failure is raised as an exception rather than reported through Status
            // as in OnExecute.
            if (!CheckInput())
            {
                throw new WFDValidationException("Initialization water quality model failed");
            }

            ShowProgressText("Preparing output");
            // Features are attached only after the checks pass, and the period counter is reset so
            // ProgressText starts from zero.
            AddFeaturesToOutputCoverages();
            calculatedPeriods = 0;

            ShowProgressText("Done initializing");
        }

        protected override void OnExecute()
        {
            var flowCoverage = GetWaterFlowCoverage();

            // Every component of the flow coverage must hold values; if not, or if there is no
            // coverage, the run fails with a log entry and no exception.
            if (flowCoverage == null || !flowCoverage.Components.All(c => c.Values.Count > 0))
            {
                Log.ErrorFormat("The water flow spatial data is not filled with data. Please run the water flow model first.");
                Status = ActivityStatus.Failed;
                return;
            }

            // The flow coverage's periods must match CalculationPeriods in count and in order
            // before anything runs.
            if (!CheckCalculationPeriods(flowCoverage.CalculationPeriods))
            {
                Status = ActivityStatus.Failed;
                return;
            }

            var networkCoverages = OutputCoverages.Cast<WFDNetworkCoverage>(); //cast just once

            // The loop follows the flow coverage's periods, which the check above has matched to
            // CalculationPeriods. A null result stops the run at that period, and values already
            // added for earlier periods stay in the coverages.
            foreach (var calculationPeriod in flowCoverage.CalculationPeriods)
            {
                List<List<float>> result = RunModel1D(calculationPeriod);
                if (result == null)
                {
                    Status = ActivityStatus.Failed;
                    return;
                }

                WaterQualityModelApi.AddValuesToCoverages(result, WFDProject.WFDNetwork, calculationPeriod, networkCoverages,
                    Substances.OfType<ISubstance>());
                // Advances the counter read by ProgressText, then notifies listeners.
                calculatedPeriods++;
                OnProgressChanged();
            }
            Status = ActivityStatus.Done;
        }

        /// <summary>
        /// Per-period run, virtual so subclasses can replace it. It builds the initialization data,
        /// prepares the working directory, writes the flow files for this period into its
        /// includes_wabacore subfolder, creates the include files and runs the model. Balance files
        /// are then copied aside. It returns null only when the include files cannot be created.
        /// </summary>
        protected virtual List<List<float>> RunModel1D(Period period)
        {
            var data = CreateInitializationData<WaterQualityInitializationData>(period);

            WaterQualityModelApi.PrepareWorkingDirectory(WaterQualityModelApi.WorkingDirectory, true, true);

            var flowFileLocation = WaterQualityModelApi.WorkingDirectory + "includes_wabacore" + Path.DirectorySeparatorChar;

            // Flow input file data stored in the flow coverage for this period, keyed by the
            // period.
            IDictionary<string, string> waqInputFilesData = data.FlowCoverage.WaterQualityInputFileData[data.Period];
            waqInputFilesData.WriteFlowFilesInDirectoryForWaq(flowFileLocation);

            // create includes files containing the general settings
            if (!WaterQualityModelApi.CreateDalreNixIncludeFiles1D(data))
            {
                Log.Error("Couldn't create all the input files.");
                return null;
            }

            List<List<float>> result = WaterQualityModelApi.RunModel1D();

            // Every period runs in the same working directory, so each balance file is copied into
            // Temp under a period-specific name; e.g. period 3 starting in year Y gives
            // "stofbal_Y_3.his". An existing copy is overwritten.
            var stofbalFile = WaterQualityModelApi.WorkingDirectory + "stofbal.his";
            if (File.Exists(stofbalFile))
            {
                var tempDirectoryLocation = WaterQualityModelApi.WorkingDirectory + "Temp" + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(tempDirectoryLocation);
                var stofbalTempFile = tempDirectoryLocation + "stofbal_" + period.StartTime.Year + "_" + (period.Number) +
                                      ".his";

                File.Copy(stofbalFile, stofbalTempFile, true);
            }

            // Same copy step for the .prn balance file, e.g. "stofbal-bal_Y_3.prn".
            var stofbalBalFile = WaterQualityModelApi.WorkingDirectory + "stofbal-bal.prn";
            if (File.Exists(stofbalBalFile))
            {
                var tempDirectoryLocation = WaterQualityModelApi.WorkingDirectory + "Temp" + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(tempDirectoryLocation);
                var stofbalTempFile = tempDirectoryLocation + "stofbal-bal_" + period.StartTime.Year + "_" +
                                      (period.Number) +
                                      ".prn";

                File.Copy(stofbalBalFile, stofbalTempFile, true);
            }

            return result;
        }

        /// <summary>
        /// Generic so a subclass can ask for its own data type derived from
        /// WaterQualityInitializationData. The values come from the project and from this model;
        /// the flow coverage is looked up again by its tag.
        /// </summary>
        protected T CreateInitializationData<T>(Period period) where T : WaterQualityInitializationData, new()
        {            
            var data = new T
            {
                AreaDivisions = WFDProject.AreaDivisions,
                FlowCoverage = GetWaterFlowCoverage(),
                Measures = Measures,
                Network = WFDProject.WFDNetwork,
                Period = period,
                SubstancesToCalculate = Substances.OfType<ISubstance>(),
                DecayOverridesFunction = WFDProject.DecayOverridesFunction,
                Temperatures = WFDProject.Temperatures,
                WaterSubstance = WFDProject.KnowledgeBaseModel.WaterSubstance
            };

            return data;
        }

        /// <summary>
        /// Builds one feature list of network nodes followed by water bodies, and gives that same
        /// list instance to every output feature coverage. FixedSize is set to the list's size
        /// before the values are assigned.
        /// </summary>
        protected virtual void AddFeaturesToOutputCoverages()
        {
            IWFDNetwork network = WFDProject.WFDNetwork;
            var features = new EventedList<GeoAPI.Extensions.Feature.IFeature>(
                network.WFDNodes.Cast<GeoAPI.Extensions.Feature.IFeature>().Concat(
                    network.WaterBodies.Cast<GeoAPI.Extensions.Feature.IFeature>()));

            foreach (IFeatureCoverage coverage in OutputCoverages.OfType<IFeatureCoverage>())
            {
                coverage.Features = features;
                coverage.FeatureVariable.FixedSize = features.Count();
                coverage.FeatureVariable.SetValues(features);
            }
        }

        /// <summary>
        /// Any property change on the project's decay overrides marks the output out of sync.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            SetOutputOutOfSync();
        }

        /// <summary>
        /// Creates a new WFD_Coverage as Output for specific substance
        /// </summary>
        /// <param name="substance">
        ///     The substance for which the concentration output needs to be calculated
        /// </param>
        private void CreateOutputCoverage(ISubstance substance)
        {
            // The name comes from the concentration wrapper and is used below as both data item
            // name and tag.
            var coverage = new WFDNetworkCoverage(new SubstanceConcentrationWrapper(substance).ToString())
                               {
                                   ThemeType =
                                       WFDNetworkCoverageThemeType.ReferenceConcentration,
                                   Geometry = new Point(new Coordinate()),
                                   WFDVariable = substance,
                                   IsTimeDependent = true,
                                   IsEditable = false
                               };

            // No features until AddFeaturesToOutputCoverages runs during initialization.
            coverage.FeatureVariable.FixedSize = 0;

            AddDataItem(coverage, coverage.Name, DataItemRole.Output, coverage.Name);
        }

        /// <summary>
        /// Check whether the calculation periods matches.
        /// </summary>
        /// <param name="periods">The periods to check against the CalculationPeriods in the water quality model.</param>
        /// <returns>boolean indicating whether the periods match.</returns>
        private bool CheckCalculationPeriods(ICollection<Period> periods)
        {
            // A count mismatch fails first; then periods are compared pairwise by position with
            // IsEqual, logging the same error either way.
            if (periods.Count != CalculationPeriods.Count)
            {
                Log.ErrorFormat(Resources.WaterQualityModel_CheckCalculationPeriods_Calculation_periods_of_water_flow_model_and_water_quality_model_do_not_correspond);
                return false;
            }

            for (int i = 0; i < periods.Count; i++)
            {
                if (!periods.ElementAt(i).IsEqual(CalculationPeriods.ElementAt(i)))
                {
                    Log.ErrorFormat(Resources.WaterQualityModel_CheckCalculationPeriods_Calculation_periods_of_water_flow_model_and_water_quality_model_do_not_correspond);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Fails with a log entry when no substances are declared. Otherwise the result is the
        /// network validation over periods, emission types, substance names, area division subsets
        /// and measures.
        /// </summary>
        private bool CheckInput()
        {
            //Check if there are substances to calculate
            if (!Substances.Any())
            {
                Log.Error(Resources.WaterQualityModel_CheckInput_No_substances_declared);
                return false;
            }

            List<string> substanceNames = Substances.Select(s => s.Name).ToList();
            var areaDivisionSubsetPairs = WaterQualityModelFileFactory.GetAreaDivisionSubsetPairs(Measures, WFDProject.AreaDivisions);
            return WFDNetworkChecker.ValidateWFDNetwork(WFDProject.WFDNetwork, true, true, false, 
                    CalculationPeriods, WFDProject.SourceEmissionTypes, substanceNames, areaDivisionSubsetPairs, Measures, 
                    WFDProject.KnowledgeBaseModel.WaterSubstance);
        }

        /// <summary>
        /// Stores the text, then raises progress changed so listeners read the new value through
        /// ProgressText.
        /// </summary>
        private void ShowProgressText(string text)
        {
            progressText = text;
            OnProgressChanged();
        }

        private WaterFlowCoverage GetWaterFlowCoverage()
        {
            // Direct cast: a value of another type throws, and a null value is returned as null.
            return (WaterFlowCoverage)GetDataItemValueByTag(WaterFlowCoverageTag);
        }

        /// <summary>
        /// Substances that are removed from the WFD project are removed from the water quality model. 
        /// </summary>
        private void WFDProjectUserDefinedSubstancesCollectionChanged(object sender, 
            NotifyCollectionChangingEventArgs e)
        {
            // Only removals matter. A removed item that is not a Substance, or is not in this
            // model, is ignored; otherwise it is removed together with its output and a warning is
            // logged.
            if (e.Action != NotifyCollectionChangeAction.Remove)
            {
                return;
            }

            var substance = e.Item as Substance;

            if (substance == null || !Substances.Contains(substance))
            {
                return;
            }

            RemoveSubstance(substance);

            Log.WarnFormat(Resources.Removed_substance_from_water_quality_model, substance.Name, Name);
        }

        /// <summary>
        /// Measure definitions that are removed from the WFD project are removed from the measures of this
        /// water quality model.
        /// </summary>
        private void WFDProjectMeasureDefinitionsCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            // Only removals are handled. MeasureCollection items, events from a list other than
            // the current project's MeasureDefinitions, and measures this model does not hold are
            // ignored.
            if (e.Action != NotifyCollectionChangeAction.Remove)
            {
                return;
            }

            var removedItem = e.Item as IMeasureDefinition;

            if (removedItem == null || (removedItem is MeasureCollection) || 
                !ReferenceEquals(sender, WFDProject.MeasureDefinitions) || 
                !Measures.Contains(removedItem))
            {
                return;
            }

            // This removal raises MeasuresCollectionChanged, which logs it and marks the output
            // out of sync.
            Measures.Remove(removedItem);
        }

        /// <summary>
        /// Items that are not measures are ignored. Any other change marks the output out of sync,
        /// but only adds and removals are logged.
        /// </summary>
        private void MeasuresCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            var measure = e.Item as IMeasureDefinition;
            if (measure == null)
            {
                return;
            }

            SetOutputOutOfSync();

            switch (e.Action)
            {
                case NotifyCollectionChangeAction.Add:
                    Log.WarnFormat(Resources.Added_measure_to_model, measure.Name, Name);
                    break;
                case NotifyCollectionChangeAction.Remove:
                    Log.WarnFormat(Resources.Removed_measure_from_model, measure.Name, Name);
                    break;
            }
        }

        /// <summary>
        /// Only ISubstance senders count. A Name change renames the matching output data item;
        /// First throws if no output coverage refers to that substance.
        /// </summary>
        private void SubstancesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is ISubstance))
            {
                return;
            }

            if (e.PropertyName == "Name")
            {
                //rename the output
                string newName = new SubstanceConcentrationWrapper((ISubstance)sender).ToString();
                DataItems.First(di => (di.Role == DataItemRole.Output) &&
                                      (di.Value is WFDNetworkCoverage) &&
                                      ReferenceEquals(((WFDNetworkCoverage)di.Value).WFDVariable, sender)).Name = newName;
            }

            // Changes to these four calculation parameters mark the output out of sync; other
            // properties do not.
            if (e.PropertyName == "UseDecay" || e.PropertyName == "Decay"
                || e.PropertyName == "TemperatureCoefficient" || e.PropertyName == "ReferenceConcentration")
            {
                SetOutputOutOfSync();
            }
        }
    }
}
