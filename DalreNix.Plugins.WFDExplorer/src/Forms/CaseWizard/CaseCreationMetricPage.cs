using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls.Swf;
using DalreNix.Plugins.WFDExplorer.DataObjects.Metrics;

namespace DalreNix.Plugins.WFDExplorer.Forms.CaseWizard
{
    /// <summary>
    /// Enables selecting metrics for wizard.
    /// </summary>
    public partial class CaseCreationMetricPage : UserControl, IWizardPage
    {
        private readonly CaseBuildOptions caseBuildOptions;

        /// <summary>
        /// Initializes a new instance of the <see cref="CaseCreationMetricPage"/> class.
        /// </summary>
        /// <param name="caseBuildOptions">The case build options.</param>
        /// <param name="metricCollections">The metric definitions.</param>
        /// <exception cref="System.ArgumentException">caseBuildOptions parameter equals null;caseBuildOptions</exception>
        public CaseCreationMetricPage(CaseBuildOptions caseBuildOptions, IEnumerable<MetricCollection> metricCollections)
        {
            // Checked before InitializeComponent, so no controls are created for an invalid page.
            // This throws ArgumentException, not ArgumentNullException.
            if (caseBuildOptions == null)
            {
                throw new ArgumentException("caseBuildOptions parameter equals null", "caseBuildOptions");
            }
            
            InitializeComponent();
            this.caseBuildOptions = caseBuildOptions;

            // A null argument leaves the list empty. Every collection given is listed.
            if(metricCollections != null)
            {
                checkedListBoxMetrics.Items.AddRange(metricCollections.ToArray());
            }
        }

        /// <summary>
        /// Determines if finish button should be enabled.
        /// </summary>
        /// <returns>True if we can finish.</returns>
        public bool CanFinish()
        {
            // Choosing metrics is optional, so finish, next and previous always stay enabled.
            return true;
        }

        /// <summary>
        /// Determines if Next button should be enabled.
        /// </summary>
        /// <returns>True if we can go next.</returns>
        public bool CanDoNext()
        {
            return true;
        }

        /// <summary>
        /// determines if Previous button should be enabled
        /// </summary>
        /// <returns>True if we can go back</returns>
        public bool CanDoPrevious()
        {
            return true;
        }

        /// <summary>
        /// Handles the SelectedValueChanged event of the checkedListBoxMetrics control and sets selected values 
        /// in caseBuildOptions.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="System.EventArgs"/> instance containing the event data.
        /// </param>
        private void CheckedListBoxMetricsSelectedValueChanged(object sender, EventArgs e)
        {
            // A new list replaces the old one on every change. Code that kept a reference to the
            // earlier list will not see later selections.
            caseBuildOptions.MetricCollectionList = checkedListBoxMetrics.CheckedItems.Cast<MetricCollection>().ToList();
        }
    }
}
