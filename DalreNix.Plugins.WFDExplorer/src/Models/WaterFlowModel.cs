using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Functions.Generic;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Reflection;
using DalreNix.Plugins.ProjectExplorer;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Properties;
using DalreNix.Plugins.WFDExplorer.Services;
using GeoAPI.Extensions.Feature;

namespace DalreNix.Plugins.WFDExplorer.Models
{
    /// <summary>
    /// <see cref="WaterFlowModel"/> represent the water flow model inside the WFD tool.
    /// </summary>
    public class WaterFlowModel : WFDModel
    {
        private const string NetworkTag = "WaterFlowModelNetworkTag";
        private const string WaterFlowCoverageTag = "WaterFlowModelFlowOutputTag";

        private string progressText;
        /// <summary>
        /// Kept as a double so that dividing by the period count gives a fraction instead of
        /// integer division, for example 3 of 4 periods gives 0.75.
        /// </summary>
        private double calculatedPeriods; // double to show progress

        [Obsolete("Only added for NHibernate")]
        public WaterFlowModel() : this(null) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="wfdProject">The WFD project, see <see cref="WFDModel.WFDProject"/></param>
        public WaterFlowModel(IWFDProject wfdProject) : base(Resources.Default_name_water_flow_model, wfdProject)
        {
            CalculationPeriods = new List<Period>();

            AddDataItem(new WFDNetwork(), Resources.WaterFlowModel_Network, DataItemRole.Input, NetworkTag);
            AddDataItem(FeatureCoverageFactory.CreateWaterFlowModelFeatureCoverage(),
                        Resources.WaterFlowModel_Water_flow_coverage, DataItemRole.Output, WaterFlowCoverageTag);
        }

        #region IWFDModel implementation
        /// <summary>
        /// The WFD project, see <see cref="WFDModel.WFDProject"/>
        /// </summary>
        [Aggregation]
        public override IWFDProject WFDProject
        {
            get
            {
                return base.WFDProject;
            }
            // Moves the change handlers from the old project to the new one, so the model never
            // listens to a project it no longer belongs to.
            protected set
            {
                if (WFDProject != null)
                {
                    WFDProject.PropertyChanged -= OnPropertyChanged;
                    WFDProject.CollectionChanged -= OnCollectionChanged;
                }

                base.WFDProject = value;

                if (WFDProject != null)
                {
                    WFDProject.PropertyChanged += OnPropertyChanged;
                    WFDProject.CollectionChanged += OnCollectionChanged;
                }
            }
        }

        /// <summary>
        /// Gets or sets the periods to calculate
        /// </summary>
        public IList<Period> CalculationPeriods { get; set; }

        /// <summary>
        /// Gets the progress of the simulation as text
        /// </summary>
        public override string ProgressText
        {
            get
            {
                if (Status == ActivityStatus.Initializing)
                {
                    return progressText;
                }

                // Outside initialization this shows the share of calculated periods, such as "75.00 %".
                // With no periods it shows 100 % to avoid dividing by zero.
                return ((CalculationPeriods.Count == 0 ? 1d : (calculatedPeriods / CalculationPeriods.Count)).ToString("P", System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Initialize the water flow model before execution
        /// </summary>
        protected override void OnInitialize()
        {
            if (WFDProject == null)
            {
                // Every later step reads settings and the network from the project, so
                // initialization cannot go on without one.
                throw new NullReferenceException("WFDProject");
            }

            //Configure the working directory
            WaterFlowModelApi.WorkingDirectory = !string.IsNullOrEmpty(WFDProject.WorkingDirectory)
                                                     ? WFDProject.WorkingDirectory + "WaterFlowModel0D" + System.IO.Path.DirectorySeparatorChar
                                                     : WaterFlowModelApi.DefaultWorkingDirectory;

            ShowProgressText("Updating run directory");
            WaterFlowModelApi.UpdateDirectory();

            ShowProgressText("Clearing output");
            // Output is cleared before validation, so a failed check leaves no results from an
            // earlier run.
            ClearOutput();

            ShowProgressText("Checking input");
            if (!CheckInput())
            {
                throw new WFDValidationException("Initialization water flow model failed");
            }

            ShowProgressText("Preparing output");
            var coverage = GetWaterFlowCoverage();
            // Each link of the network becomes one feature of the coverage, and the feature
            // variable is fixed to that count before the period results are filled in.
            var features = WFDProject.WFDNetwork.WFDLinks.Cast<IFeature>().ToArray();
            coverage.Features = new EventedList<IFeature>(features);
            coverage.FeatureVariable.FixedSize = features.Length;
            coverage.FeatureVariable.SetValues(features);

            // Resets the progress counter so ProgressText counts only the periods of this run.
            calculatedPeriods = 0d;

            ShowProgressText("Done initializing");
        }

        /// <summary>
        /// Execute the water flow model
        /// </summary>
        protected override void OnExecute()
        {
            //Run the water flow model for each calculation period
            foreach (Period period in CalculationPeriods)
            {
                //Run the model and gather its output
                string outputFilePath = RunModelByApi(period);

                //If it ran without errors, load the results, otherwise clear any caches and say we've failed
                if (!string.IsNullOrEmpty(outputFilePath))
                {
                    // The output file is read lazily while the coverage is filled and is closed
                    // once the enumeration finishes.
                    HandleWaterFlowResults(WFDProject.WFDNetwork, ReadLinesLazy(outputFilePath), period);
                    Log.DebugFormat("Finished calculating period {0}({1} -- {2} - {3})", period.Name, period.Number,
                                       period.StartTime, period.EndTime);
                    // Only successful periods count toward progress.
                    calculatedPeriods++;
                    OnProgressChanged();
                }
                else
                {
                    // A failed period throws away all results, including those of earlier periods.
                    // The remaining periods are skipped and the status stays failed.
                    Status = ActivityStatus.Failed;
                    var waterFlowCoverage = GetWaterFlowCoverage();
                    waterFlowCoverage.Clear();
                    return;
                }
            }

            // Reached only when every period succeeded.
            Status = ActivityStatus.Cleaned;
        }

        #endregion

        #region Functionality

        /// <summary>
        /// Check the input of the <see cref="WaterFlowModel"/>
        /// </summary>
        /// <returns><c>True</c> If there is no errors within the <see cref="WFDProject.WFDNetwork"/>, otherwise <c>False</c></returns>
        private bool CheckInput()
        {
            // The three flags are passed as they stand. Validation covers the chosen calculation
            // periods, the emission types and the water substance.
            return WFDNetworkChecker.ValidateWFDNetwork(WFDProject.WFDNetwork, true, false, false, CalculationPeriods,
                WFDProject.SourceEmissionTypes, WFDProject.KnowledgeBaseModel.WaterSubstance);
        }

        /// <summary>
        /// Runs the <see cref="WaterFlowModel"/> for the given <see cref="Period"/>.
        /// </summary>
        protected virtual string RunModelByApi(Period period)
        {
            return WaterFlowModelApi.RunModel(WFDProject.WFDNetwork, period,
              WFDProject.KnowledgeBaseModel.WaterSubstance);
        }

        /// <summary>
        /// Handle the water flow results of the corresponding <see cref="Period"/>
        /// </summary>
        /// <param name="network"><see cref="IWFDNetwork"/> on which the water flow results are calculated</param>
        /// <param name="outputData">The output data returned by the executable</param>
        /// <param name="period"><see cref="Period"/> on which difference in discharge are calculated by the executable</param>
        private void HandleWaterFlowResults(IWFDNetwork network, IEnumerable<string> outputData, Period period)
        {
            var waterFlowCoverage = GetWaterFlowCoverage();
            WaterFlowModelApi.FillFeatureCoverage(network, outputData, waterFlowCoverage, period);
            waterFlowCoverage.WaterQualityInputFileData.Add(period,
                                                            WaterFlowModelApi.GetWaterQualityInputFileData(period));
        }

        /// <summary>
        /// Empty lines are skipped. The file is opened only when enumeration starts and is closed
        /// when it ends or is disposed.
        /// </summary>
        private IEnumerable<string> ReadLinesLazy(string path)
        {
            using (var reader = new System.IO.StreamReader(path))
            {
                while (!reader.EndOfStream)
                {
                    string line = reader.ReadLine();
                    if (!string.IsNullOrEmpty(line))
                    {
                        yield return line;
                    }
                };
            }
        }

        /// <summary>
        /// Show a <see cref="progressText"/>
        /// </summary>
        private void ShowProgressText(string text)
        {
            progressText = text;
            OnProgressChanged();
        }

        /// <summary>
        /// Get the water flow results
        /// </summary>
        /// <returns><see cref="WaterFlowCoverage"/> with the water flow results</returns>
        private WaterFlowCoverage GetWaterFlowCoverage()
        {
            return (WaterFlowCoverage)GetDataItemByTag(WaterFlowCoverageTag).Value;
        }

        /// <summary>
        /// Set the <see cref="WaterFlowModel"/> output out of sync if necessary.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to dimensional data definitions, or to a source node's
            // DimensionalDataType, mark the output as outdated. Other property changes keep the
            // results.
            if (sender is DimensionalDataDefinition ||
                (sender is ISourceNode && e.PropertyName == TypeUtils.GetMemberName<ISourceNode>(s => s.DimensionalDataType)))
            {
                SetOutputOutOfSync();
            }
        }

        /// <summary>
        /// Set the <see cref="WaterFlowModel"/> output out of sync in necessary.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            // Adding or removing a dimensional data definition in the project also marks the
            // output as outdated.
            if (e.Item is DimensionalDataDefinition)
            {
                SetOutputOutOfSync();
            }
        }

        #endregion

        #region Memebers

        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(WaterFlowModel));

        #endregion
    }
}
