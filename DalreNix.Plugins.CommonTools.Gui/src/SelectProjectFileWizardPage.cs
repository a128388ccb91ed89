/*
 * Wizard page on which the user picks a project file through an open or save dialog and chooses
 * whether linked data is copied into the project. The chosen path goes into a read-only text box
 * and into FileName, and the two radio buttons in the group box set CopyLinkedDataIntoProject,
 * with the copy option checked on load so the flag starts true. Next and Finish are allowed when
 * the path exists on disk, unless a DoNext handler is attached, which then decides alone.
 */
using System.IO;
using System.Windows.Forms;
using ObraZo.Controls.Swf;
using DalreNix.Plugins.CommonTools.Gui.Properties;

namespace DalreNix.Plugins.CommonTools.Gui.Forms
{
    public partial class SelectProjectFileWizardPage : UserControl, IWizardPage
    {
        /// <summary>
        /// Backing field for ShowSaveAsDialog; its setter also toggles the clear-output checkbox.
        /// </summary>
        private bool showSaveAsDialog;

        /// <summary>
        /// File filter to use when showing the browse dialog
        /// </summary>
        public string FileFilter { get; set; }

        /// <summary>
        /// Selected filename of the complete filepath
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Whether linked data is copied into the project
        /// </summary>
        public bool CopyLinkedDataIntoProject { get; set; }

        /// <summary>
        /// Convenience property for exporting a project (saving as)
        /// </summary>
        public bool ShowSaveAsDialog
        {
            get { return showSaveAsDialog; }
            set
            {
                showSaveAsDialog = value;
                // The clear-output checkbox is shown only in save-as mode.
                clearModelOutputCheckBox.Visible = value;
            }
        }

        /// <summary>
        /// Convenience property for exporting a project: whether to clear outputs
        /// </summary>
        public bool ClearModelOutputsOnExport
        {
            // Read straight from the checkbox, so it reflects the user's current choice without a
            // stored copy.
            get { return clearModelOutputCheckBox.Checked; }
        }

        /// <summary>
        /// When subscribed, this replaces the file-exists check in CanDoNext and CanFinish; with
        /// several subscribers the last one's result is used.
        /// </summary>
        public event WizardValidationEventHandler DoNext;

        public bool CanFinish()
        {
            return CanDoNext();
        }

        public bool CanDoNext()
        {
            // Without a handler, a path picked in save-as mode passes only if that file already
            // exists.
            return DoNext == null ? File.Exists(textBoxPath.Text) : DoNext();
        }

        public bool CanDoPrevious()
        {
            return true;
        }

        public SelectProjectFileWizardPage()
        {
            InitializeComponent();
        }

        private void ButtonSelectFileClick(object sender, System.EventArgs e)
        {
            // Save-as mode uses a fixed project-file filter and ignores FileFilter, while open
            // mode uses FileFilter; cancelling either dialog leaves the text box and FileName
            // unchanged.
            if (ShowSaveAsDialog)
            {
                var openFileDialog = new SaveFileDialog
                                         {
                                             Filter = string.Format( "{0} (*.dsproj)|*.dsproj" , Resources.SelectProjectFileWizardPage_ButtonSelectFileClick_DalreNix_Project_File),
                                             FilterIndex = 1,
                                             RestoreDirectory = true
                                         };
                if (DialogResult.OK == openFileDialog.ShowDialog())
                {
                    textBoxPath.Text = openFileDialog.FileName;
                    FileName = openFileDialog.FileName;
                }
            }
            else
            {
                var openFileDialog = new OpenFileDialog
                                         {
                                             Filter = FileFilter
                                         };
                if (DialogResult.OK == openFileDialog.ShowDialog())
                {
                    textBoxPath.Text = openFileDialog.FileName;
                    FileName = openFileDialog.FileName;
                }
            }
        }

        /// <summary>
        /// Runs whenever this button's Checked state changes and sets the flag to false.
        /// </summary>
        private void RadioButtonKeepLinkCheckedChanged(object sender, System.EventArgs e)
        {
            CopyLinkedDataIntoProject = false;
        }

        private void WizardsStep1SelectProjectFile_Load(object sender, System.EventArgs e)
        {
            // Checking this option raises its CheckedChanged handler, so CopyLinkedDataIntoProject
            // is true when the page first appears.
            radioButtonCopyLinkedIntoProject.Checked = true;
        }

        private void RadioButtonCopyLinkedIntoProjectCheckedChanged(object sender, System.EventArgs e)
        {
            CopyLinkedDataIntoProject = true;
        }
    }
}
