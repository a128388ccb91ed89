/*
 * Computes time-averaged substance concentrations from water-quality input coverages and writes
 * them to output coverages kept in a summer folder and, when OutputOptions is Year, in a year
 * folder as well. AddSubstance creates an input coverage plus one output coverage per folder for a
 * substance, and RemoveSubstance takes them away again. RemoveSubstance also runs when the
 * project's user-defined substances lose one that this model holds. OnInitialize clears output and
 * checks for a project; OnExecute then averages each node over all time steps or over summer steps
 * only, and appends per-water-body averages. Substance property events rename coverages or call
 * SetOutputOutOfSync.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Functions.Filters;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Periods;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.DataObjects.SubstancesAndProcesses;
using DalreNix.Plugins.WFDExplorer.Extensions;
using DalreNix.Plugins.WFDExplorer.Forms.Wrappers.Substances;
using DalreNix.Plugins.WFDExplorer.Services;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using log4net;
using WFDExplorer.EcologyKnowledgeBase;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects;
using NetTopologySuite.Extensions.Coverages;
using DalreNix.Plugins.WFDExplorer.DataObjects;

namespace DalreNix.Plugins.WFDExplorer.Models
{
    public class SubstanceMeanModel : WFDModel
    {
        /// <summary>
        /// GetDataItemByTag finds the two output folders by these tag strings, so they must match
        /// the tags set in the constructor.
        /// </summary>
        private const string YearFolderTag = "YearFolderTag";
        private const string SummerFolderTag = "SummerFolderTag";

        private static readonly ILog Log = LogManager.GetLogger(typeof (SubstanceMeanModel));

        /// <summary>
        /// Holds the last text passed to ShowProgressText; ProgressText returns it only while
        /// Status is Initializing.
        /// </summary>
        private string progressText;
        /// <summary>
        /// Backing field for Substances; its setter moves the PropertyChanged subscription from the
        /// old list to the new one.
        /// </summary>
        private IEventedList<WFDVariable> substances;

        /// <summary>
        /// Passes a null project to the base constructor and uses the default Year output option.
        /// </summary>
        [Obsolete("Only added for NHibernate")]
        public SubstanceMeanModel() : this(null) {}

        public SubstanceMeanModel(IWFDProject wfdProject, OutputOptions outputOptions = OutputOptions.Year) : base(Properties.Resources.Default_name_substance_mean_model, wfdProject)
        {
            OutputOptions = outputOptions;

            Substances = new EventedList<WFDVariable>();

            // The default summer periods come from a fresh PeriodDefinitionSet; OnExecute uses
            // them to pick which time steps count for summer coverages.
            SummerPeriods = new PeriodDefinitionSet().PeriodDefinitions.SummerPeriodList();

            // The year folder exists only for the Year option, which is why OutputFolderYear
            // returns null otherwise and every later use of it checks the same option.
            if(OutputOptions == OutputOptions.Year)
            {
                this.DataItems.Add(new DataItemSet
                                       {
                                           Name = Properties.Resources.SubstanceMeanModel_YearFolderName_Year,
                                           Role = DataItemRole.Output,
                                           ReadOnly = true,
                                           Tag = YearFolderTag
                                       });
            }

            // The summer folder is created for every output option.
            this.DataItems.Add(new DataItemSet
                                   {
                                       Name = Properties.Resources.SubstanceMeanModel_SummerFoldername_Summer,
                                       Role = DataItemRole.Output,
                                       ReadOnly = true,
                                       Tag = SummerFolderTag
                                   });
        }

        /// <summary>
        /// Set only in the constructor, so the folder layout it chose stays consistent with the
        /// checks made later on this value.
        /// </summary>
        public OutputOptions OutputOptions { get; private set; }

        public IEnumerable<Period> SummerPeriods { get; set; }

        [Aggregation]
        public IEventedList<WFDVariable> Substances
        {
            get { return substances; }
            // The handler is detached from the old list before the swap, so a replaced list no
            // longer triggers SubstancesPropertyChanged; the direct casts throw
            // InvalidCastException if the list does not implement INotifyPropertyChanged.
            private set
            {
                if(substances != null)
                {
                    ((INotifyPropertyChanged)substances).PropertyChanged -= SubstancesPropertyChanged;
                }

                substances = value;

                if(substances != null)
                {
                    ((INotifyPropertyChanged)substances).PropertyChanged += SubstancesPropertyChanged;
                }
            }
        }

        [Aggregation]
        public override IWFDProject WFDProject
        {
            get { return base.WFDProject; }
            // Moves the UserDefinedSubstances CollectionChanged handler from the old project to
            // the new one, so removals from whichever project is current reach this model.
            protected set
            {
                if(WFDProject != null)
                {
                    WFDProject.UserDefinedSubstances.CollectionChanged -= WFDProjectUserDefinedSubstancesCollectionChanged;
                }

                base.WFDProject = value;

                if(WFDProject != null)
                {
                    WFDProject.UserDefinedSubstances.CollectionChanged += WFDProjectUserDefinedSubstancesCollectionChanged;
                }
            }
        }

        public IDataItemSet OutputFolderSummer
        {
            // Looked up by tag on each access rather than cached.
            get { return (IDataItemSet)GetDataItemByTag(SummerFolderTag); }
        }

        public IDataItemSet OutputFolderYear
        {
            get
            {
                if(OutputOptions != OutputOptions.Year)
                {
                    return null;
                }

                return (IDataItemSet)GetDataItemByTag(YearFolderTag);
            }
        }

        public override IEnumerable<ICoverage> OutputCoverages
        {
            get
            {
                // Lazily evaluated: the summer coverages come first, then the year coverages, read
                // from the folders' contents at enumeration time.
                var coverages = OutputFolderSummer.DataItems.Select(di => di.Value).OfType<ICoverage>();

                if(OutputOptions == OutputOptions.Year)
                {
                    coverages = coverages.Concat(OutputFolderYear.DataItems.Select(di => di.Value).OfType<ICoverage>());
                }

                return coverages;
            }
        }

        /// <summary>
        /// Creates a separate coverage for each slot: one input coverage named with the plain
        /// substance name, then an output coverage per existing folder named with its concentration
        /// unit. The cast throws if the substance is not a WFDVariable.
        /// </summary>
        public void AddSubstance(ISubstance substance)
        {
            Substances.Add((WFDVariable)substance);

            AddDataItem(CreateCoverage(substance), DataItemRole.Input, "Input" + substance.Name);

            if(OutputOptions == OutputOptions.Year)
            {
                AddCoverageToOutputFolder(CreateCoverage(substance, true), OutputFolderYear);
            }

            AddCoverageToOutputFolder(CreateCoverage(substance, true), OutputFolderSummer);
        }

        /// <summary>
        /// Coverages are matched by reference on their WFDVariable, so only those built for this
        /// exact substance instance are found. In each place, at most the first match is removed.
        /// </summary>
        public void RemoveSubstance(ISubstance substance)
        {
            var sourceInputCoverage = DataItems.Where(di => di.Role == DataItemRole.Input && di.ValueType == typeof(WFDNetworkCoverage))
                .FirstOrDefault(di => ReferenceEquals(((WFDNetworkCoverage)di.Value).WFDVariable, substance));
            if(sourceInputCoverage != null)
            {
                // A linked input data item is unlinked before it is removed from DataItems.
                if(sourceInputCoverage.IsLinked)
                {
                    sourceInputCoverage.Unlink();
                }
                DataItems.Remove(sourceInputCoverage);
            }

            if(OutputOptions == OutputOptions.Year)
            {
                var sourceOutputCoverageInYearFolder =
                    OutputFolderYear.DataItems.Where(di => di.ValueType == typeof(WFDNetworkCoverage)).FirstOrDefault(
                        di => ReferenceEquals(((WFDNetworkCoverage)di.Value).WFDVariable, substance));
                if(sourceOutputCoverageInYearFolder != null)
                {
                    OutputFolderYear.DataItems.Remove(sourceOutputCoverageInYearFolder);
                }
            }

            var sourceOutputCoverageInSummerFolder =
                OutputFolderSummer.DataItems.Where(di => di.ValueType == typeof(WFDNetworkCoverage)).FirstOrDefault(
                    di => ReferenceEquals(((WFDNetworkCoverage)di.Value).WFDVariable, substance));
            if(sourceOutputCoverageInSummerFolder != null)
            {
                OutputFolderSummer.DataItems.Remove(sourceOutputCoverageInSummerFolder);
            }

            // The substance leaves Substances only after its coverages are gone.
            Substances.Remove((WFDVariable)substance);
        }

        public override string ProgressText
        {
            get
            {
                // During initialization this shows the step text set by ShowProgressText; in every
                // other status it shows a fixed calculation message.
                if(Status == ActivityStatus.Initializing)
                {
                    return progressText;
                }
                return "Calculating mean concentrations";
            }
        }

        protected override void OnInitialize()
        {
            // Output is cleared before input is checked, so a failed check still leaves the output
            // empty.
            ShowProgressText("Clearing output");

            ClearOutput();

            ShowProgressText("Checking input");

            if(!CheckInput())
            {
                throw new WFDValidationException("Initialization mean model failed");
            }

            ShowProgressText("Done initializing");
        }

        protected override void OnExecute()
        {
            var waterQualityCoverages = InputCoverages;
            // Needs at least one input coverage, and every component of every input coverage must
            // hold values. Otherwise it logs, sets Failed and returns without writing any output.
            if(!waterQualityCoverages.Any() || !waterQualityCoverages.All(ic => ic.Components.All(c => c.Values.Count > 0)))
            {
                Log.ErrorFormat("The water quality spatial data are not defined. Please run the water quality model first.");
                Status = ActivityStatus.Failed;
                return;
            }

            var outputCoverages = OutputCoverages.OfType<WFDNetworkCoverage>();
            // Keyed by substance name. ToDictionary throws on duplicate names, and the lookup
            // below throws KeyNotFoundException for a substance without an input coverage of that
            // name.
            var inputCoverages = InputCoverages.OfType<WFDNetworkCoverage>().ToDictionary(c => c.WFDVariable.Name, c => c);

            foreach(var substance in Substances)
            {
                var inputCoverage = inputCoverages[substance.Name];

                // Uses Equals here, not the reference match used by RemoveSubstance.
                var outputCoveragesForSubstance =
                    outputCoverages.Where(c => c.WFDVariable.Equals(substance));

                // Node position i in this list is paired with position i in each time step's value
                // list from periodValues.
                IList<ISourceNode> substances = inputCoverage.FeatureVariable.Values.OfType<ISourceNode>().ToList();

                // Maps each time step to the list of node values at that time.
                var periodValues = inputCoverage.Time.Values.ToDictionary(t => t, t => (IList<double>)inputCoverage[t]);

                foreach(var outputCoverage in outputCoveragesForSubstance)
                {
                    // A year coverage uses every time step; a summer coverage uses only the steps
                    // that fall inside a summer period.
                    var periods = GetPeriods(outputCoverage, inputCoverage.Time.Values).ToList();
                    var waterunitsAverages = new Dictionary<ISourceNode, float>();
                    for(var i = 0; i < substances.Count; i++)
                    {
                        // The sum is taken in double and cast to float. Example: a node with
                        // values 2, 4 and 6 at three selected steps gives 12 / 3 = 4. With no
                        // selected steps, float division gives 0 / 0 = NaN.
                        var average = (float)periods.Sum(t => periodValues[t][i]);
                        waterunitsAverages[substances[i]] = average / periods.Count;
                    }

                    // Collects the distinct, non-null water bodies of the surface water units;
                    // other node types add none.
                    IEnumerable<WaterBody> waterBodies =
                        waterunitsAverages.Keys.OfType<SurfaceWaterUnit>().Select(swu => swu.WaterBody).Distinct().Where(wb => wb != null);

                    // Features are the nodes in dictionary order followed by the water bodies.
                    // Dictionary Keys and Values enumerate in matching order, so the values
                    // concatenated below line up with this list.
                    var features = waterunitsAverages.Keys.Concat(waterBodies.Cast<IFeature>()).ToList();
                    IEnumerable<float> waterbodyAverages =
                        WFDCalculationHelper.GetWaterBodyAverageValues(waterunitsAverages, waterBodies);

                    // The coverage's previous features are replaced, not appended to.
                    outputCoverage.Features = new EventedList<IFeature>(features);

                    // The unique-values check is off only around each bulk SetValues call and is
                    // restored right after.
                    outputCoverage.FeatureVariable.SkipUniqueValuesCheck = true;
                    outputCoverage.FeatureVariable.SetValues(features);
                    outputCoverage.FeatureVariable.SkipUniqueValuesCheck = false;

                    outputCoverage.ResultVariable.SkipUniqueValuesCheck = true;
                    outputCoverage.SetValues(
                        waterunitsAverages.Values.Concat(waterbodyAverages).Select(Convert.ToDouble));
                    outputCoverage.ResultVariable.SkipUniqueValuesCheck = false;
                }
            }
            // Done is set only after every substance and every one of its output coverages has
            // been written.
            Status = ActivityStatus.Done;
        }

        private bool CheckInput()
        {
            if(WFDProject == null)
            {
                throw new NullReferenceException("WFDProject");
            }
            return true;
        }

        private IEnumerable<DateTime> GetPeriods(WFDNetworkCoverage coverage, IEnumerable<DateTime> timeValues)
        {
            // Passes the time values through unchanged for non-summer coverages, and filters them
            // with IsSummerPeriod for summer ones.
            return !IsSummerOutputCoverage(coverage) ? timeValues : timeValues.Where(IsSummerPeriod);
        }

        private bool IsSummerOutputCoverage(WFDNetworkCoverage coverage)
        {
            // A coverage counts as summer only if an item in the summer folder holds that exact
            // instance.
            return OutputFolderSummer.DataItems.Any(di => ReferenceEquals(di.Value, coverage));
        }

        private bool IsSummerPeriod(DateTime dateTime)
        {
            // True if the date lies in any summer period; with no summer periods, nothing
            // qualifies.
            return SummerPeriods.Any(period => period.IsInPeriod(dateTime));
        }

        private static WFDNetworkCoverage CreateCoverage(ISubstance substance, bool showConcentrationUnit = false, bool isTimeDependent = false)
        {
            // The unit-bearing name comes from SubstanceConcentrationWrapper, the same text that
            // SubstancesPropertyChanged applies on a rename.
            var name = showConcentrationUnit ? new SubstanceConcentrationWrapper(substance).ToString() : substance.Name;
            // Coverages made here are not editable and, unless asked, not time dependent.
            var outputCoverage = new WFDNetworkCoverage(name)
                                     {
                                         ThemeType = WFDNetworkCoverageThemeType.ReferenceConcentration,
                                         WFDVariable = substance,
                                         IsTimeDependent = isTimeDependent,
                                         IsEditable = false
                                     };
            
            return outputCoverage;
        }

        private void AddCoverageToOutputFolder(IWFDNetworkCoverage outputCoverage,
                                               IDataItemSet folder)
        {
            // The data item's name is "Output" followed by the coverage name.
            var coverageDataItem = new DataItem(outputCoverage, DataItemRole.Output, "Output" + outputCoverage.Name);

            folder.DataItems.Add(coverageDataItem);
        }

        private void ShowProgressText(string text)
        {
            // The text is stored before the progress event is raised, so listeners reading
            // ProgressText see the new value.
            progressText = text;
            OnProgressChanged();
        }

        private void WFDProjectUserDefinedSubstancesCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            // Only Remove actions matter; additions and other changes are ignored.
            if(e.Action != NotifyCollectionChangeAction.Remove)
            {
                return;
            }

            var substance = e.Item as Substance;
            // Ignores removed items that are not Substance instances or that this model does not
            // hold.
            if(substance == null || !Substances.Contains(substance))
            {
                return;
            }

            RemoveSubstance(substance);
            Log.WarnFormat(DalreNix.Plugins.WFDExplorer.Properties.Resources.Removed_substance_from_substance_mean_model, substance.Name, Name);
        }

        private void SubstancesPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Events whose sender is not an ISubstance are ignored.
            if(!(sender is ISubstance))
            {
                return;
            }
            if(e.PropertyName == "Name")
            {
                // On a rename, the input data item and the matching output items in both folders
                // all take the wrapper text as their name. First throws if the substance has no
                // input data item.
                var wfdNetworkCoverageName = new SubstanceConcentrationWrapper((ISubstance)sender).ToString();
                
                // Update name of input coverages:
                var inputCoverage = DataItems.First(
                    di => di.Role == DataItemRole.Input && di.Value is WFDNetworkCoverage && 
                        ReferenceEquals(((WFDNetworkCoverage)di.Value).WFDVariable, sender));
                
                inputCoverage.Name = wfdNetworkCoverageName;

                // Update name of output coverages:
                var dataItems = OutputOptions == OutputOptions.Year
                    ? OutputFolderSummer.DataItems.Concat(OutputFolderYear.DataItems)
                    : OutputFolderSummer.DataItems;

                dataItems.Where(
                    di => di.Role == DataItemRole.Output && di.Value is WFDNetworkCoverage &&
                          ReferenceEquals(((WFDNetworkCoverage) di.Value).WFDVariable, sender))
                    .ForEach(di => { di.Name = wfdNetworkCoverageName; });
            }

            // These four property names call SetOutputOutOfSync; other property changes, apart
            // from Name, have no effect here.
            if(e.PropertyName == "UseDecay" || e.PropertyName == "Decay" || e.PropertyName == "TemperatureCoefficient" ||
               e.PropertyName == "ReferenceConcentration")
            {
                SetOutputOutOfSync();
            }
        }
    }
}
