/*
 * A user control shows a WFD case's details and the summed costs of its measures, priced by the
 * project's cost report. Data takes the case and WFDProject takes the project, and each setter
 * moves its event subscriptions from the old object to the new one before refreshing. Case
 * property changes refill the text boxes and the measure table. Cost report changes pass through
 * two delayed handlers into SetMeasureCollectionCosts. The cost totals show the not-applicable
 * text until both case and project are set, so the two setters may be called in either order.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.DataObjects.MeasureCosts;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Models;
using DalreNix.Plugins.WFDExplorer.Properties;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Drawing;
using ObraZo.Utils.Threading;
using WFDExplorer.EcologyKnowledgeBase;
using ProjectExplorerResources = DalreNix.Plugins.ProjectExplorer.Properties.Resources;

namespace DalreNix.Plugins.WFDExplorer.Forms
{
    public partial class CaseView : UserControl, IWFDProjectView
    {
        /// <summary>
        /// The case shown; null leaves the case boxes empty and the cost boxes at the
        /// not-applicable text.
        /// </summary>
        private WFDCase wfdCase;
        /// <summary>
        /// This field is only read, for its MeasureCostReport and that report's rate, type and cost
        /// definitions.
        /// </summary>
        private IWFDProject wfdProject;

        /// <summary>
        /// Both handlers are built once in the constructor and moved between projects by the
        /// WFDProject setter, so they outlive any single project.
        /// </summary>
        private readonly DelayedEventHandler<EventArgs> measureCostReportCollectionChangedDelayedEventHandler;
        private readonly DelayedEventHandler<System.ComponentModel.PropertyChangedEventArgs> measureCostReportPropertyChangedDelayedEventHandler;

        public CaseView()
        {
            InitializeComponent();
            
            // Any collection change in the cost report recomputes the totals.
            measureCostReportCollectionChangedDelayedEventHandler = new DelayedEventHandler<System.EventArgs>((s, e) => SetMeasureCollectionCosts())
                                                                    {
                                                                        SynchronizingObject = this,
                                                                        FireLastEventOnly = true
                                                                    };

            measureCostReportPropertyChangedDelayedEventHandler = new DelayedEventHandler<System.ComponentModel.PropertyChangedEventArgs>((sender, e) =>
                                                                              {
                                                                                  // Changes to Name, LongName or IsActive are skipped;
                                                                                  // any other property name, including a null one,
                                                                                  // recomputes the totals.
                                                                                  if (e.PropertyName != "Name" && e.PropertyName != "LongName" && e.PropertyName != "IsActive")
                                                                                  {
                                                                                      SetMeasureCollectionCosts();
                                                                                  }
                                                                              })
                                                                              {
                                                                                  SynchronizingObject = this,
                                                                                  FireLastEventOnly = true
                                                                              };
        }

        public object Data
        {
            get
            {
                return wfdCase;
            }
            set
            {
                // The old case is unhooked first so that it no longer refreshes this view after
                // being replaced.
                if (wfdCase != null)
                {
                    wfdCase.PropertyChanged -= CaseViewPropertyChanged;
                }

                // A value that is not a WFDCase makes this cast throw; null is accepted and clears
                // the view.
                wfdCase = (WFDCase) value;

                if (wfdCase != null)
                {
                    wfdCase.PropertyChanged += CaseViewPropertyChanged;
                }

                SetCaseControls();
                SetMeasureCollectionCosts();
            }
        }

        public Image Image
        {
            get
            {
                // The cog icon gets the wrench overlay when the case holds at least one measure
                // collection.
                if (wfdCase != null && wfdCase.MeasureCollections.Any())
                {
                    return ProjectExplorerResources.cog1.AddOverlayImage(Resources.wrenchOverlay, 0, 0,
                        Resources.wrenchOverlay.Width,
                        Resources.wrenchOverlay.Height);
                }

                return ProjectExplorerResources.cog1;
            }
            // Assignments are ignored; the icon is always derived from the case.
            set
            {
            }
        }

        public void EnsureVisible(object item)
        {
        }

        public ViewInfo ViewInfo { get; set; }

        public IWFDProject WFDProject
        {
            get
            {
                return wfdProject;
            }
            set
            {
                // Handlers come off the old project's report before the field changes, so only the
                // current report can trigger recomputes.
                if (wfdProject != null)
                {
                    wfdProject.MeasureCostReport.CollectionChanged -= measureCostReportCollectionChangedDelayedEventHandler;
                    wfdProject.MeasureCostReport.PropertyChanged -= measureCostReportPropertyChangedDelayedEventHandler;
                }

                wfdProject = value;

                if (wfdProject != null)
                {
                    wfdProject.MeasureCostReport.CollectionChanged += measureCostReportCollectionChangedDelayedEventHandler;
                    wfdProject.MeasureCostReport.PropertyChanged += measureCostReportPropertyChangedDelayedEventHandler;
                }
                
                // This recomputes even for null, which resets the cost boxes to the not-applicable
                // text.
                SetMeasureCollectionCosts();
            }
        }

        bool IView.Visible
        {
            get
            {
                return Visible;
            }
        }

        /// <summary>
        /// On explicit disposal, both delayed handlers are disabled and disposed before the
        /// designer components and the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                measureCostReportCollectionChangedDelayedEventHandler.Enabled = false;
                measureCostReportCollectionChangedDelayedEventHandler.Dispose();

                measureCostReportPropertyChangedDelayedEventHandler.Enabled = false;
                measureCostReportPropertyChangedDelayedEventHandler.Dispose();

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void CaseViewPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Changes raised while the case is executing or initializing are ignored, so the boxes
            // keep their earlier values until a later change arrives.
            if (wfdCase.Status == ActivityStatus.Executing || wfdCase.Status == ActivityStatus.Initializing)
            {
                return;
            }

            // Only these five names refresh the controls; other property changes leave the view as
            // it is.
            if (e.PropertyName == "Name" || e.PropertyName == "Periods" ||
                e.PropertyName == "Substances" || e.PropertyName == "Type" || e.PropertyName == "Year")
            {
                SetCaseControls();
            }
        }

        private void SetCaseControls()
        {
            textBoxName.Text = wfdCase != null ? wfdCase.Name : "";
            textBoxPeriods.Text = wfdCase != null ? wfdCase.Periods : "";
            textBoxSubstances.Text = wfdCase != null ? wfdCase.Substances : "";
            textBoxType.Text = wfdCase != null ? wfdCase.Type : "";
            // Year is formatted with the invariant culture so that the text does not depend on the
            // machine's locale.
            textBoxYear.Text = wfdCase != null ? wfdCase.Year.ToString(System.Globalization.CultureInfo.InvariantCulture) : "";
            
            // The table receives a new EventedList of the case's measure collections, cast to
            // IMeasureDefinition, on every refresh, or null when there is no case.
            measureTableControl1.Definitions = wfdCase != null ? new EventedList<IMeasureDefinition>(wfdCase.MeasureCollections.Cast<IMeasureDefinition>()) : null;
        }

        [InvokeRequired]
        private void SetMeasureCollectionCosts()
        {
            // Without both a case and a project there is no report to price against, so all three
            // boxes show the not-applicable text.
            if (wfdCase == null || wfdProject == null)
            {
                textBoxInvestmentCosts.Text = Resources.CaseView_SetMeasureCollectionCosts_Not_applicable;
                textBoxLandCosts.Text = Resources.CaseView_SetMeasureCollectionCosts_Not_applicable;
                textBoxAnnualCosts.Text = Resources.CaseView_SetMeasureCollectionCosts_Not_applicable;

                return;
            }

            var measureCostReportResult = new MeasureCostReportResult();

            var rate = wfdProject.MeasureCostReport.Rate;
           
            // The report type sets the granularity: whole measure collections are priced directly,
            // otherwise each definition inside every collection of the case is priced.
            if (wfdProject.MeasureCostReport.MeasureCostReportType == MeasureCostReportType.MeasureCollections)
            {
                var measureCollectionCostDefinitions = wfdProject.MeasureCostReport.MeasureCollectionCostDefinitions;

                foreach (var measureCollection in wfdCase.MeasureCollections)
                {
                    var measureCollection1 = measureCollection;

                    // The first cost definition whose CostObject equals the collection is used,
                    // and a collection with none adds nothing. For example, with two collections
                    // and one matching definition, the total is that one result.
                    var measureCollectionCostDefinition =
                        measureCollectionCostDefinitions.FirstOrDefault(
                            mccd => mccd.CostObject == measureCollection1);

                    if (measureCollectionCostDefinition != null)
                    {
                        measureCostReportResult += measureCollectionCostDefinition.Calculate(rate);
                    }
                }

            }
            else
            {
                var measureDefinitionCostDefinitions = wfdProject.MeasureCostReport.MeasureDefinitionCostDefinitions;

                // Definitions are flattened across all collections, so a definition listed in two
                // collections is counted twice.
                foreach (var measureDefinition in wfdCase.MeasureCollections.SelectMany(mc => mc.Definitions))
                {
                    var measureDefinition1 = measureDefinition;

                    // Matching is by object identity, so a distinct but equal definition object
                    // gets no cost.
                    var measureDefinitionCostDefinition =
                        measureDefinitionCostDefinitions.FirstOrDefault(
                            mdcd => ReferenceEquals(mdcd.CostObject, measureDefinition1));

                    if (measureDefinitionCostDefinition != null)
                    {
                        measureCostReportResult +=
                            measureDefinitionCostDefinition.Calculate(rate);
                    }
                }

            }
           
            // Each total is rounded to two decimals and written with the invariant culture, so
            // 1234.567 becomes 1234.57.
            textBoxInvestmentCosts.Text = Math.Round(measureCostReportResult.InvestmentCosts, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
            textBoxLandCosts.Text = Math.Round(measureCostReportResult.LandCosts, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
            textBoxAnnualCosts.Text = Math.Round(measureCostReportResult.AnnualCosts, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);       
        }
    }
}
