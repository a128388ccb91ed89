/*
 * Runs the case creation wizard over a WFD project. The constructor builds one shared
 * CaseBuildOptions and always adds the basic page. It adds a measure page only when the project
 * has measure collections, and a metric page only when it has metric collections, recording each
 * page's index for later navigation. The pages edit the shared options, and reading Data passes
 * those options and the project to CaseFactory and returns the created cases. When exactly one
 * case period is chosen and a metric page exists, forward and backward navigation skip the metric
 * page.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls.Swf;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Metrics;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models;
using DalreNix.Plugins.WFDExplorer.DataObjects.Periods;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Models;
using DalreNix.Plugins.WFDExplorer.Services;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Forms.CaseWizard
{
    public class MainWizardDialog : WizardDialog
    {
        private readonly WFDProject wfdProject;

        private readonly CaseCreationBasicPage basicPage;

        private readonly int basicPageIndex;
        private readonly int measurePageIndex;
        private readonly int metricPageIndex;
        private readonly int finalPageIndex;

        protected readonly CaseBuildOptions options;

        public MainWizardDialog(WFDProject wfdProject)
        {
            this.wfdProject = wfdProject;

            InitializeComponent();

            Title = Properties.Resources.MainWizardDialog_MainWizardDialog_WFD_Explorer_Case_Wizard;
            WelcomeMessage = Properties.Resources.MainWizardDialog_MainWizardDialog_This_wizard_will_generate_WFD_Explorer_cases;
            FinishedPageMessage = Properties.Resources.MainWizardDialog_MainWizardDialog_Press_Finish_to_generate_;

            // The basic page sits at index 1 and the final page starts at 2, while -1 marks an
            // optional page that was not added.
            basicPageIndex = 1;
            finalPageIndex = 2;
            measurePageIndex = -1;
            metricPageIndex = -1;

            options = new CaseBuildOptions();

            // Without a project or its period definition set, a new PeriodDefinitionSet supplies
            // the period choices.
            var casePeriods = wfdProject != null && wfdProject.PeriodDefinitionSet != null ? wfdProject.PeriodDefinitionSet.PeriodDefinitions.ToList() : new PeriodDefinitionSet().PeriodDefinitions.ToList();
            // Knowledge base substances are joined with the project's user-defined ones, and with
            // no project the page gets null.
            var allSubstances = wfdProject != null ? wfdProject.KnowledgeBaseModel.GetAllSubstances(false).Concat(wfdProject.UserDefinedSubstances.OfType<ISubstance>()).ToList() : null;
            var measures = wfdProject != null ? wfdProject.MeasureDefinitions.ToList() : new List<IMeasureDefinition>();
            var metrics = wfdProject != null ? wfdProject.MetricCollections.ToList() : new List<MetricCollection>();

            basicPage = new CaseCreationBasicPage(options, allSubstances, casePeriods);
            AddPage(basicPage, Properties.Resources.MainWizardDialog_MainWizardDialog_Select_the_type_of_case, "");
            // Lets the basic page refresh the navigation buttons when its choices change.
            basicPage.UpdateButtons += UpdateButtons;
            // Only measure definitions that are MeasureCollection instances make the measure page
            // appear.
            if (measures.OfType<MeasureCollection>().Any())
            {
                AddPage(new CaseCreationMeasurePage(options, measures), Properties.Resources.MainWizardDialog_MainWizardDialog_Select_the_measures_to_apply, "");
                measurePageIndex = basicPageIndex + 1;
                // Each optional page pushes the final page one further. For example, with both
                // pages the measure page is 2, the metric page is 3 and the final page is 4.
                finalPageIndex++;
            }
            if (metrics.Any())
            {
                AddPage(new CaseCreationMetricPage(options, metrics), Properties.Resources.MainWizardDialog_MainWizardDialog_Select_the_metrics_to_apply, "");
                if (measurePageIndex > -1)
                {
                    metricPageIndex = measurePageIndex + 1;
                }
                else
                {
                    metricPageIndex = basicPageIndex + 1;
                }
                finalPageIndex++;
            }
        }

        /// <summary>
        /// Updates the navigation buttons
        /// </summary>
        private void UpdateButtons(object sender, System.EventArgs e)
        {
            UpdateNavigationButtons();
        }

        public override object Data
        {
            get
            {
                // Each read runs the factory again and so creates a new set of cases, and the
                // setter ignores any value.
                return new List<WFDCase>(new CaseFactory().CreateCases(options, wfdProject));
            }
            set {}
        }

        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWizardDialog));
            this.SuspendLayout();
            // 
            // wizard
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Font = null;
            this.Icon = null;
            this.Name = "MainWizardDialog";
            this.ResumeLayout(false);
        }

        protected override int FindNextPageIndexMovingForward(int previousPageIndex)
        {
            // When this returns -1 the base class chooses the next page. Otherwise the metric page
            // is skipped, either from the basic page when there is no measure page, or from the
            // measure page.
            if (options.CasePeriods != null && options.CasePeriods.Count() == 1 && metricPageIndex > -1)
            {
                if (previousPageIndex == basicPageIndex && measurePageIndex == -1)
                {
                    return finalPageIndex;
                }
                if (measurePageIndex > -1 && previousPageIndex == measurePageIndex)
                {
                    return finalPageIndex;
                }
            }
            return -1;
        }

        protected override int FindNextPageIndexMovingBackward(int previousPageIndex)
        {
            if (options.CasePeriods != null && options.CasePeriods.Count() == 1 && metricPageIndex > -1)
            {
                // Mirrors the forward rule: going back from the final page lands on the measure
                // page if one exists, and on the basic page otherwise.
                if (previousPageIndex == finalPageIndex && measurePageIndex > -1)
                {
                    return measurePageIndex;
                }
                if (previousPageIndex == finalPageIndex)
                {
                    return basicPageIndex;
                }
            }
            return -1;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Only the basic page is disposed explicitly here.
            if (basicPage != null)
            {
                basicPage.Dispose();
            }
            base.OnFormClosed(e);
        }
    }
}
