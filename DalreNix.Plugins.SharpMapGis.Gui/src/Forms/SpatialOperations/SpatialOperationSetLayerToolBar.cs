/*
 * A toolbar user control that re-raises each button click as its own public event and leaves it to
 * the host to decide which buttons are enabled, through predicate properties. UpdateButtonsEnabled
 * runs every predicate against the current selection, and a button whose predicate is unset stays
 * disabled. The host should set the predicates before it calls UpdateButtonsEnabled, or every
 * button will be turned off. UpdateRefreshButton swaps the refresh icon for one marked as dirty.
 */
using System;
using System.Windows.Forms;
using ObraZo.Utils;
using ObraZo.Utils.Drawing;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations
{
    public partial class SpatialOperationSetLayerToolBar : UserControl
    {
        public event EventHandler RefreshButtonClicked;
        public event EventHandler ShowInputButtonClicked;
        public event EventHandler ShowOutputButtonClicked;
        public event EventHandler DeleteOperationButtonClicked;
        public event EventHandler ImportDataButtonClicked;
        public event EventHandler ExportDataButtonClicked;
        public event EventHandler EnabledButtonClicked;
        
        /// <summary>
        /// The first five predicates can only be set from outside; CanImportData and CanExportData
        /// can also be read.
        /// </summary>
        public Func<object, bool> CanRefresh { private get; set; }
        public Func<object, bool> CanShowInput { private get; set; }
        public Func<object, bool> CanShowOutput { private get; set; }
        public Func<object, bool> CanDeleteOperation { private get; set; }
        public Func<object, bool> CanDisableOperation { private get; set; }
        public Func<object, bool> CanImportData { get; set; }
        public Func<object, bool> CanExportData { get; set; }

        public SpatialOperationSetLayerToolBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called with no argument, each predicate gets null. For example, if only CanRefresh is
        /// set and it returns true, the refresh button ends up as the only enabled button.
        /// </summary>
        public void UpdateButtonsEnabled(object selection = null)
        {
            refreshButton.Enabled = CanRefresh != null && CanRefresh(selection);
            showInputButton.Enabled = CanShowInput != null && CanShowInput(selection);
            showOutputButton.Enabled = CanShowOutput != null && CanShowOutput(selection);
            deleteOperationButton.Enabled = CanDeleteOperation != null && CanDeleteOperation(selection);
            importDataButton.Enabled = CanImportData != null && CanImportData(selection);
            exportDataButton.Enabled = CanExportData != null && CanExportData(selection);
            disableOperationButton.Enabled = CanDisableOperation != null && CanDisableOperation(selection);
        }
        
        /// <summary>
        /// The sender passed on is the clicked ToolStripButton, not this toolbar.
        /// </summary>
        private void RefreshButtonClick(object sender, EventArgs e)
        {
            if (RefreshButtonClicked != null)
                RefreshButtonClicked(sender, e);
        }

        private void ShowInputButtonClick(object sender, EventArgs e)
        {
            if (ShowInputButtonClicked != null)
                ShowInputButtonClicked(sender, e);
        }

        private void ShowOutputButtonClick(object sender, EventArgs e)
        {
            if (ShowOutputButtonClicked != null)
                ShowOutputButtonClicked(sender, e);
        }

        private void DeleteOperationButtonClick(object sender, EventArgs e)
        {
            if (DeleteOperationButtonClicked != null)
                DeleteOperationButtonClicked(sender, e);
        }

        private void ImportDataButtonClick(object sender, EventArgs e)
        {
            if (ImportDataButtonClicked != null)
                ImportDataButtonClicked(sender, e);
        }

        private void ExportDataButtonClick(object sender, EventArgs e)
        {
            if (ExportDataButtonClicked != null)
                ExportDataButtonClicked(sender, e);
        }

        /// <summary>
        /// The image is rebuilt from the plain icon on each call, so passing false removes an
        /// earlier exclamation overlay.
        /// </summary>
        public void UpdateRefreshButton(bool isDirty)
        {
            var image = Resources.arrow_circle_double;
            if(isDirty)
            {
                image = image.AddOverlayImage(Resources.exclamation,6,6,10,10);
            }
            refreshButton.Image = image;
        }

        /// <summary>
        /// The designer wires this handler to disableOperationButton.
        /// </summary>
        private void EnabledButtonClick(object sender, EventArgs e)
        {
            if (EnabledButtonClicked != null)
                EnabledButtonClicked(sender, e);
        }
    }
}
