using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls.Swf;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;

namespace DalreNix.Plugins.WFDExplorer.Forms.CaseWizard
{
    /// <summary>
    /// Enables selecting measures for wizard.
    /// </summary>
    public partial class CaseCreationMeasurePage : UserControl, IWizardPage
    {
        private readonly CaseBuildOptions caseBuildOptions;

        /// <summary>
        /// Initializes a new instance of the <see cref="CaseCreationMeasurePage"/> class.
        /// </summary>
        /// <param name="caseBuildOptions">The case build options.</param>
        /// <param name="measureDefinitions">The measure definitions.</param>
        /// <exception cref="System.ArgumentException">caseBuildOptions parameter equals null;caseBuildOptions</exception>
        public CaseCreationMeasurePage(CaseBuildOptions caseBuildOptions, IEnumerable<IMeasureDefinition> measureDefinitions)
        {
            // Checked before InitializeComponent, so no controls are created for an invalid page.
            // This throws ArgumentException, not ArgumentNullException.
            if (caseBuildOptions == null)
            {
                throw new ArgumentException("caseBuildOptions parameter equals null", "caseBuildOptions");
            }
            
            InitializeComponent();
            this.caseBuildOptions = caseBuildOptions;

            // A null list leaves the page empty. Only MeasureCollection items are listed, which
            // keeps the Cast in the selection handler from failing.
            if (measureDefinitions != null)
            {
                this.checkedListBoxMeasures.Items.AddRange(measureDefinitions.OfType<MeasureCollection>().ToArray());
            }
        }

        /// <summary>
        /// determines if finish button should be enabled
        /// </summary>
        /// <returns>True if we can finish</returns>
        public bool CanFinish()
        {
            // Choosing measures is optional, so finish, next and previous always stay enabled.
            return true;
        }

        /// <summary>
        /// determines if Next button should be enabled
        /// </summary>
        /// <returns>True if we can go next</returns>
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
        /// Handles the SelectedValueChanged event of the checkedListBoxMeasures control and sets selected values 
        /// in caseBuildOptions.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="System.EventArgs"/> instance containing the event data.
        /// </param>
        private void CheckedListBoxMeasuresSelectedValueChanged(object sender, EventArgs e)
        {
            // The whole selection is rebuilt in place on every change, so the options always
            // mirror the checked items and existing references to the list see the update.
            caseBuildOptions.MeasureCollections.Clear();
            caseBuildOptions.MeasureCollections.AddRange(checkedListBoxMeasures.CheckedItems.Cast<MeasureCollection>());
        }
    }
}
