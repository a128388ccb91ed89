/*
 * Measures how far the project's ecological goals are met for one project and year. It does this
 * by coordinating input filters, output coverages and two calculation steps. The constructor
 * builds the data items: a network input, one filter per supported control variable, one output
 * coverage per supported metric and a report. OnInitialize sets the static working directory,
 * clears output, validates input and attaches network features to the output coverages. OnExecute
 * then groups surface water units by calculation method, runs the regional knowledge rules and/or
 * ecotopes calculations, and passes the filled coverages to the report. Project network edits and
 * changes to the measure list refresh the input filters, and measure changes also mark output out
 * of sync.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Functions.Filters;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Collections.Extensions;
using DalreNix.Plugins.CommonTools.Gui;
using DalreNix.Plugins.WFDExplorer.DataObjects;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Input;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Extensions;
using DalreNix.Plugins.WFDExplorer.Models.EcologyRunner;
using DalreNix.Plugins.WFDExplorer.Models.QbwatRunner;
using DalreNix.Plugins.WFDExplorer.Properties;
using DalreNix.Plugins.WFDExplorer.Services;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using log4net;
using WFDExplorer.EcologyKnowledgeBase;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects;

namespace DalreNix.Plugins.WFDExplorer.Models
{
    /// <summary>
    /// The implementation of the <see cref="EcologyModel"/>, which models the degree in which the 
    /// ecological goals (<see cref="DataObjects.KnowledgeBase.IEcologicalGoal"/> of the current <see cref="DataObjects.Project.IWFDProject"/>
    /// are met.
    /// </summary>
    public class EcologyModel : WFDModel
    {
        /// <summary>
        /// Tags let data items be found again with GetDataItemByTag; GetReport depends on ReportTag
        /// matching the tag used when the report item is added.
        /// </summary>
        private const string NetworkTag = "EcologyModelNetworkTag";
        private const string ReportTag = "EcologyModelReportTag";
        private static readonly ILog Log = LogManager.GetLogger(typeof(EcologyModel));

        /// <summary>
        /// Ends with a directory separator, like the project-based path built in OnInitialize,
        /// because OnExecute appends "QBWAT" directly to the working directory.
        /// </summary>
        public static string DefaultWorkingDirectory =
            System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Deltares", "Test", "Ecology") + System.IO.Path.DirectorySeparatorChar;

        /// <summary>
        /// Holds the last text given to ShowProgressText; ProgressText returns it.
        /// </summary>
        private string progressText;
        /// <summary>
        /// Backing list for Measures; its setter moves the CollectionChanged subscription from the
        /// old list to the new one.
        /// </summary>
        private IEventedList<IMeasureDefinition> measures;
        /// <summary>
        /// Both timeouts are stored through their setters, which clamp negative values to zero.
        /// </summary>
        private int ecologyTimeOut;
        private int ecotopesTimeOut;

        /// <summary>
        /// Initializes a new instance of an <see cref="EcologyModel"/> (NHibernate only)
        /// </summary>
        [Obsolete("Only added for NHibernate")]
        public EcologyModel()
            : this(null, 0) {}

        /// <summary>
        /// Constructor for the Ecology model
        /// </summary>
        public EcologyModel(IWFDProject wfdProject, int year) 
            : base(Resources.Default_name_ecology_model, wfdProject)
        {
            // Year and Measures must be set before the data items are added, because each
            // control-variable filter is constructed with Year and the Measures list.
            Year = year;
            EcologyMethodType = null;
            Measures = new EventedList<IMeasureDefinition>();
            EcotopesMethodType = EcotopesMethodType.Metrics2012;
            RunEcologyMethod = true;
            RunEcotopesMethod = true;
            // 60000 ms gives the ecology run one minute; the ecotopes timeout starts at 0.
            EcologyTimeOut = 60000;
            EcotopesTimeOut = 0;

            // With a null project, as from the parameterless constructor, the defaults above are
            // set but no data items exist, so GetReport and the data-item lookups find nothing.
            if(wfdProject == null) return;

            // Creates a new empty WFDNetwork as the tagged network input rather than using the
            // project's network.
            AddDataItem(new WFDNetwork(), Resources.EcologyModel_Network, DataItemRole.Input, NetworkTag);
            AddControlVariableInputDataItems();
            AddMetricOutputDataItems();
            AddDataItem(new EcologyModelReport { ReportType = ReportType.Ecology }, Resources.EcologyModel_Report,
                        DataItemRole.Output, ReportTag);
        }

        /// <summary>
        /// The year ecological <see cref="WFDModel"/> must be run for
        /// </summary>
        public int Year { get; private set; }

        /// <summary>
        /// The <see cref="EcologyMethodType"/> used by this <see cref="EcologyModel"/> to run the <see cref="EcologyRunner"/> (in case
        /// of DLL runs)
        /// </summary>
        public EcologyMethodType? EcologyMethodType { get; set; }

        /// <summary>
        /// The <see cref="EcotopesMethodType"/> used by this <see cref="EcologyModel"/> to run the <see cref="QBWATRunner"/>
        /// </summary>
        public EcotopesMethodType EcotopesMethodType { get; set; }

        /// <summary>
        /// A flag specifying whether the <see cref="EcologyRunner"/> must be started for this <see cref="EcologyModel"/>
        /// </summary>
        public bool RunEcologyMethod { get; set; }

        /// <summary>
        /// A flag specifying whether the <see cref="QBWATRunner"/> must be started for this <see cref="EcologyModel"/>
        /// </summary>
        public bool RunEcotopesMethod { get; set; }

        /// <summary>
        /// The maximum time (in milliseconds) the <see cref="EcologyModel"/> waits before stopping the <see cref="EcologyRunner"/>.
        /// Negative values are stored as 0.
        /// </summary>
        public int EcologyTimeOut 
        {
            get
            {
                return ecologyTimeOut;
            }
            set
            {
                // For example, -5 is stored as 0 and 1500 is kept unchanged.
                ecologyTimeOut = value < 0? 0:value;
            } 
        }

        /// <summary>
        /// The maximum time (in milliseconds) the <see cref="EcologyModel"/> waits before stopping the <see cref="QBWATRunner"/>.
        /// Negative values are stored as 0.
        /// </summary>
        public int EcotopesTimeOut
        {
            get
            {
                return ecotopesTimeOut;
            }
            set
            {
                // For example, -200 is stored as 0.
                ecotopesTimeOut = value < 0? 0:value;
            } 
        }

        /// <summary>
        /// The name of the working directory
        /// </summary>
        public static string WorkingDirectory;

        /// <summary>
        /// The ecological measures evaluated by this <see cref="EcologyModel"/>.
        /// </summary>
        [Aggregation]
        public IEventedList<IMeasureDefinition> Measures
        {
            get
            {
                return measures;
            }
            private set
            {
                // Unsubscribing first ensures that only the current list raises
                // MeasuresCollectionChanged and that the handler is never attached twice.
                if (measures != null)
                    measures.CollectionChanged -= MeasuresCollectionChanged;

                measures = value;

                if (measures != null)
                    measures.CollectionChanged += MeasuresCollectionChanged;
            }
        }

        [Aggregation]
        public override IWFDProject WFDProject
        {
            get
            {
                return base.WFDProject;
            }
            protected set
            {
                // Handlers are removed from the previous project before the base property changes,
                // so events from a replaced project no longer refresh this model.
                if (WFDProject != null)
                {
                    WFDProject.PropertyChanged -= WFDProjectNetworkPropertyChanged;
                    WFDProject.MeasureDefinitions.CollectionChanged -= WFDProjectMeasureDefinitionsCollectionChanged;
                }
                base.WFDProject = value;
                if (WFDProject != null)
                {
                    // Network edits and project-level measure removals are observed through these
                    // two subscriptions.
                    WFDProject.PropertyChanged += WFDProjectNetworkPropertyChanged;
                    WFDProject.MeasureDefinitions.CollectionChanged += WFDProjectMeasureDefinitionsCollectionChanged;
                }
            }
        }

        public void SetControlVariables(IEnumerable<EcologicalSubstanceVariable> ecologicalSubstanceVariables)
        {
            // Variables are replaced one by one. If one is not supported, the exception stops the
            // loop and the earlier replacements remain.
            foreach (var ecologicalSubstanceVariable in ecologicalSubstanceVariables)
            {
                ReplaceControlVariableInputDataItem(ecologicalSubstanceVariable);
            }
        }

        [InvokeRequired]
        private void RefreshInputData()
        {
            // Only input items whose value is an EcologicalNetworkFilter are returned. Control
            // variables replaced by coverages in ReplaceControlVariableInputDataItem are therefore
            // not refreshed.
            var networkInputData = GetDataItemValues<EcologicalNetworkFilter>(DataItemRole.Input);

            if (networkInputData == null)
                return;

            foreach (var ecologicalNetworkFilter in networkInputData)
            {
                ecologicalNetworkFilter.RefreshLayer();
            }
        }

        public override string ProgressText
        {
            get { return progressText; }
        }

        protected override void OnClearOutput()
        {
            base.OnClearOutput();

            // Emptying the report's coverages keeps OnExecute's AddRange from appending a second
            // copy of the same output on a rerun.
            var report = GetReport();
            report.EcologyFeatureCoverages.Clear();

            // The data item sets are copied into a separate list first, because removing items
            // from DataItems while enumerating it would modify the collection during enumeration.
            var dataItems = new List<DataItemSet>(DataItems.OfType<DataItemSet>());
            foreach (var dataItemSet in dataItems)
                DataItems.Remove(dataItemSet);
        }

        protected override void OnInitialize()
        {
            // Everything below reads project data, so initialization cannot proceed without a
            // project.
            if (WFDProject == null)
                throw new NullReferenceException("WFDProject");

            // The project directory is concatenated directly. For example, "C:\p\" gives
            // "C:\p\Ecology\". The static field is shared by all instances, and OnExecute reads
            // it.
            WorkingDirectory = !String.IsNullOrEmpty(WFDProject.WorkingDirectory)
                                   ? WFDProject.WorkingDirectory + "Ecology" + System.IO.Path.DirectorySeparatorChar
                                   : DefaultWorkingDirectory;

            // Clear output first before checking if valid needed to run, see bug WQSES-88
            ShowProgressText("Clearing output");
            ClearOutput();

            ShowProgressText("Checking input");
            // Validation failure is raised as a WFDValidationException, not recorded as a status
            // like the failures in OnExecute.
            if (!CheckInput())
            {
                throw new WFDValidationException("Initialization ecology model failed");
            }

            ShowProgressText("Preparing output");
            // Output coverages need their features assigned before OnExecute writes values into
            // them.
            SetFeaturesToOutputCoverages();

            ShowProgressText("Done initializing");
        }

        /// <summary>
        /// The elapsed time is logged in the finally block, so it is recorded even when the action
        /// throws.
        /// </summary>
        private void TimeAction(string actionName, Action action)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                action();
            }
            finally
            {
                stopwatch.Stop();
                Log.Debug(String.Format("Time needed for {0} : {1}", actionName, stopwatch.Elapsed));
            }
        }

        /// <summary>
        /// Same as the void overload, but it also logs the start and returns the action's result.
        /// </summary>
        private T TimeAction<T>(string actionName, Func<T> action)
        {
            Log.Debug(String.Format("Starting {0}", actionName));
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                return action();
            }
            finally
            {
                stopwatch.Stop();
                Log.Debug(String.Format("Time needed for {0} : {1}", actionName, stopwatch.Elapsed));
            }
        }

        protected override void OnExecute()
        {
            // With both methods switched off there is nothing to calculate, so the run is marked
            // failed instead of producing empty output.
            if (!RunEcologyMethod && !RunEcotopesMethod)
            {
                Log.Error("No model run is performed. Please check properties of Ecology model.");
                Status = ActivityStatus.Failed;
                return;
            }

            var inputCoverages = InputCoverages.Cast<WFDNetworkCoverage>();

            // Every component of every input coverage must hold at least one value. One empty
            // component is enough to fail the run.
            if (!inputCoverages.All(sfc => sfc.Components.All(c => c.Values.Count > 0)))
            {
                Log.Error("Not all substance input spatial data are defined. Please run the mean concentration model first");
                Status = ActivityStatus.Failed;
                return;
            }

            var outputCoverages = GetDataItemValues<WFDNetworkCoverage>(DataItemRole.Output).ToList();

            // Groups units by calculation method. For example, three units, two using
            // RegionalKnowledgeRules and one using Ecotopes, give two keys with lists of two and
            // one.
            var calculationMethodsSurfaceWatersUnitsCache =
                WFDProject.WFDNetwork.SurfaceWaterUnits.GroupBy(swu => swu.EcologyCalculationMethod)
                          .ToDictionary(g => g.Key, g => g.ToList());

            List<SurfaceWaterUnit> regionalKnowledgeRulesSwuList;

            // This step runs only when at least one unit uses regional knowledge rules and
            // RunEcologyMethod is set.
            if (calculationMethodsSurfaceWatersUnitsCache.TryGetValue(EcologyCalculationMethod.RegionalKnowledgeRules,
                                                                      out regionalKnowledgeRulesSwuList) && RunEcologyMethod)
            {
                ShowProgressText("Calculating regional knowledge rules scores");
                // The lambda negates the calculation result, so TimeAction returns true when the
                // calculation failed.
                if (TimeAction("Calculating regional knowledge rules scores",
                               () =>
                               !this.CalculateAndAddRegionalKnowledgeRulesScores(regionalKnowledgeRulesSwuList,
                                                                                 outputCoverages)))
                {
                    Status = ActivityStatus.Failed;
                    return;
                }

                ShowProgressText("Calculating minimum waterbody values");
                TimeAction("Calculating minimum waterbody values", () =>
                               {
                                   // Units without a water body are skipped, and each water body
                                   // is handled once even when several of its units use this
                                   // method.
                                   IEnumerable<WaterBody> rkrWaterBodies =
                                       calculationMethodsSurfaceWatersUnitsCache[
                                           EcologyCalculationMethod.RegionalKnowledgeRules].Select(
                                               swu => swu.WaterBody).Where(wb => wb != null).Distinct();
                                   // Uses the OutputCoverages property, while the score
                                   // calculation above received the outputCoverages list taken
                                   // from the output data items.
                                   foreach (WFDNetworkCoverage outputCoverage in OutputCoverages)
                                   {
                                       WFDCalculationHelper.AddWaterBodMinValueToCoverage(outputCoverage, rkrWaterBodies);
                                   }
                               });
            }

            ShowProgressText("Calculating ecotope scores");
            List<SurfaceWaterUnit> ecotopesSurfaceWaterUnits;
            if (calculationMethodsSurfaceWatersUnitsCache.TryGetValue(EcologyCalculationMethod.Ecotopes,
                                                                      out ecotopesSurfaceWaterUnits) && RunEcotopesMethod)
            {
                // Without a GUI, projectCaseFolder stays an empty string.
                IGui gui = WfdExplorerGuiPlugin.StaticGui;

                var projectCaseFolder = "";
                if (gui != null)
                {
                    string projectFolder = gui.Application.ProjectDataDirectory;
                    WFDCase thisWFDCase = (WFDCase)this.Owner;
                    Folder parentFolder = (Folder)((ModelBase)thisWFDCase).Owner;

                    // If the case sits directly in the project's "Cases" folder, the path is
                    // projectFolder\case. Otherwise it is projectFolder\parentFolder\case.
                    // Enumerable.First throws if the project has no folder named "Cases".
                    projectCaseFolder = (parentFolder == ((Folder)WFDProject).Folders.First(f => f.Name == "Cases")) ? System.IO.Path.Combine(projectFolder, thisWFDCase.ToString()) : System.IO.Path.Combine(projectFolder, parentFolder.Name, thisWFDCase.ToString());

                }

                Dictionary<string, IEnumerable<IFeatureCoverage>> subMetricCoverages = null;
                // subMetricCoverages is filled through the out parameter. With the default working
                // directory, the ecotopes tool folder becomes ...\Ecology\QBWAT.
                var result = TimeAction("Calculate ecotope scores", () => this.CalculateAndAddEcotopesScores(ecotopesSurfaceWaterUnits, outputCoverages, projectCaseFolder, EcotopesMethodType, out subMetricCoverages, WorkingDirectory  + "QBWAT"));

                if (result)
                {
                    // subMetricCoverages is read only after a successful calculation; on failure
                    // the run is marked failed without touching it.
                    if (subMetricCoverages.Count > 0)
                    {
                        foreach (string key in subMetricCoverages.Keys)
                        {
                            var subCoverages = subMetricCoverages[key].ToList();

                            foreach (var coverage in subCoverages)
                            {
                                // Only the first character is capitalised. For example, "score a"
                                // becomes "Score a".
                                coverage.Name = FirstToUpperCase(coverage.Name);
                            }

                            // Each sub-metric key gets one output data item set tagged
                            // "EcotopeScores" + key + "Tag". OnClearOutput removes these sets
                            // again before the next run.
                            AddDataItemSet(subCoverages,
                                           "Ecotope scores - " + key,
                                           DataItemRole.Output,
                                           "EcotopeScores" + key + "Tag");
                        }
                    }
                }
                else
                {
                    Status = ActivityStatus.Failed;
                    return;
                }
            }

            // Reached only when no step failed, including when no unit uses either method; the
            // report then receives the output coverages as they are.
            GetReport().EcologyFeatureCoverages.AddRange(outputCoverages);
            Status = ActivityStatus.Done;
        }

        private bool CheckInput()
        {
            // Each validation runs only when its method is enabled. Because of short-circuiting,
            // the ecotopes data is not validated when decision-tree validation already failed.
            return (!RunEcologyMethod || this.ValidateDecisionTreeData()) && (!RunEcotopesMethod || this.ValidateEcotopesData());
        }

        public void SetFeaturesToOutputCoverages()
        {
            // A single list holding all surface water units followed by all water bodies is shared
            // as the feature set of every output coverage.
            var featureList = new EventedList<IFeature>(WFDProject.WFDNetwork.SurfaceWaterUnits.Concat<IFeature>(WFDProject.WFDNetwork.WaterBodies.Cast<IFeature>()));
            foreach (var coverage in OutputCoverages.Cast<WFDNetworkCoverage>())
            {
                coverage.Features = featureList;
                coverage.Components[0].NoDataValue = -999.90002441406250; // Default NoData/Undefined value
                coverage.Components[0].DefaultValue = -999.90002441406250; // Default NoData/Undefined value
                // The feature variable is cleared before setting values, so features from an
                // earlier initialization do not remain.
                coverage.FeatureVariable.Clear();
                coverage.FeatureVariable.SetValues(featureList); // init values for this coverage (otherwise default value is used for every location/measure)
            }
        }

        private void AddControlVariableInputDataItems()
        {
            // Creates one filter per supported control variable, each built with the model's Year
            // and Measures list.
            foreach (IEcologicalVariable ecologcalVariable in WFDProject.KnowledgeBaseModel.SupportedControlVariables)
            {
                string tag = ecologcalVariable.Name + "Tag";
                var networkInputData = new EcologicalNetworkFilter(Year, WFDProject.WFDNetwork, ecologcalVariable,
                                                                   WFDProject.KnowledgeBaseModel, Measures);

                // Any existing item with the same tag is removed first, so each control variable
                // has exactly one input item.
                if (DataItems.Select(di => di.Tag).Contains(tag))
                {
                    DataItems.Remove(GetDataItemByTag(tag));
                }

                AddDataItem(networkInputData, DataItemRole.Input, tag);
            }
        }

        private void AddMetricOutputDataItems()
        {
            // The metric named "ECOLT" gets no output coverage.
            foreach (IEcologicalVariable supportedMetric in WFDProject.KnowledgeBaseModel.SupportedMetrics.Where(sm => sm.Name != "ECOLT"))
            {
                var coverage = new WFDNetworkCoverage(supportedMetric.DisplayName)
                {
                    ThemeType = WFDNetworkCoverageThemeType.NaturalMetric,
                    WFDVariable = supportedMetric,
                    IsEditable = false
                };
                // The display name serves as both the data item name and its tag.
                AddDataItem(coverage, DataItemRole.Output, coverage.Name);
            }
        }

        private void ReplaceControlVariableInputDataItem(EcologicalSubstanceVariable ecologicalVariable)
        {
            var ecoVarName = ecologicalVariable.Name;
            string tag = ecoVarName + "Tag";

            // validate predefined inputs agains is use
            if (WFDProject.KnowledgeBaseModel.SupportedControlVariables.All(variable => variable.Name != ecoVarName))
            {
                // Variables not listed by the knowledge base cannot become inputs; the replacement
                // stops here before anything is removed.
                throw new NotSupportedException(string.Format("The ecological variable {0} is not supported in this model", ecoVarName));
            }

            // remove existing data items
            IDataItem inputDataItem = GetDataItemByTag(tag);
            // This removes either the filter created by AddControlVariableInputDataItems or an
            // earlier replacement coverage under the same tag.
            if (inputDataItem != null)
            {
                DataItems.Remove(inputDataItem);
            }

            // The filter is replaced by a read-only coverage of the substance values, still under
            // the name-based tag.
            var coverage = new WFDNetworkCoverage(ecoVarName)
            {
                ThemeType = WFDNetworkCoverageThemeType.NaturalMetric, WFDVariable = ecologicalVariable, IsEditable = false
            };
            AddDataItem(coverage, DataItemRole.Input, tag);
        }

        private EcologyModelReport GetReport()
        {
            // Depends on the report item the constructor adds when a project is given.
            return (EcologyModelReport)GetDataItemByTag(ReportTag).Value;
        }

        private static string FirstToUpperCase(string s)
        {
            // Null and empty strings are returned as they are. Otherwise, for example, "abc"
            // becomes "Abc".
            if (String.IsNullOrEmpty(s)) return s;
            var chArray = s.ToCharArray();
            chArray[0] = Char.ToUpper(chArray[0]);
            return new string(chArray);
        }

        private void ShowProgressText(string text)
        {
            // The text is stored before the change is raised, so listeners reading ProgressText
            // see the new value.
            progressText = text;
            OnProgressChanged();
        }

        private void WFDProjectNetworkPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "IsEditing") return; // Only check if the network has been edited

            // Filters are refreshed only when the network reports that its nodes changed during
            // the edit.
            if (!WFDProject.WFDNetwork.NodesChanged(sender, e))
                return;

            RefreshInputData();
        }

        private void WFDProjectMeasureDefinitionsCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (e.Action != NotifyCollectionChangeAction.Remove) return; // Only interested in removed measure definitions
            var measureDefinition = e.Item as IMeasureDefinition;

            // Composite MeasureCollection items, removals from other lists, and measures this
            // model does not use are ignored.
            if (measureDefinition == null  || measureDefinition is MeasureCollection ||
                !ReferenceEquals(sender, WFDProject.MeasureDefinitions) ||
                !Measures.Contains(measureDefinition))
                return; // Only interested in this ecology model

            // Removing the measure raises MeasuresCollectionChanged, which refreshes the filters
            // and marks output out of sync.
            Measures.Remove(measureDefinition);
        }

        private void MeasuresCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            // Changes that do not carry a single measure definition are ignored, so they neither
            // refresh the filters nor mark output out of sync.
            var measureDefinition = e.Item as IMeasureDefinition;
            if (measureDefinition == null) return;
            RefreshInputData();
            // The filters receive the Measures list when they are created, so a changed list makes
            // earlier results stale.
            SetOutputOutOfSync();

            // Only additions and removals are logged; other change actions refresh and mark output
            // out of sync without a message.
            switch (e.Action)
            {
                case NotifyCollectionChangeAction.Add:
                    Log.WarnFormat(Resources.Added_measure_to_model, measureDefinition.Name, Name);
                    break;
                case NotifyCollectionChangeAction.Remove:
                    Log.WarnFormat(Resources.Removed_measure_from_model, measureDefinition.Name, Name);
                    break;
            }
        }
    }
}
