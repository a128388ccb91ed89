/*
 * Wizard dialog with a single page for choosing an existing project file; once the user finishes,
 * Configure copies the chosen path and the copy-linked-data choice onto a ProjectImporter.
 * Configure needs the dialog to have closed with OK and an importer of the right type, and throws
 * otherwise.
 */
using System;
using System.Windows.Forms;
using ObraZo.Controls.Swf;
using ObraZo.Shell.Gui;
using DalreNix.Plugins.CommonTools.Gui.Properties;

namespace DalreNix.Plugins.CommonTools.Gui.Forms
{
    public class ImportProjectFolderWizardDialog : WizardDialog, IConfigureDialog
    {
        /// <summary>
        /// The only page; its FileName and CopyLinkedDataIntoProject are read in Configure.
        /// </summary>
        private readonly SelectProjectFileWizardPage selectProjectFilePage;

        public ImportProjectFolderWizardDialog()
        {
            Title = Resources.ImportProjectFolderWizardDialog_ImportProjectFolderWizardDialog_Import_project;
            WelcomeMessage = Resources.ImportProjectFolderWizardDialog_ImportProjectFolderWizardDialog_This_wizard_is_used_to_import_data_from_an_existing_DalreNix_project_into_the_current_DalreNix_project_;
            FinishedPageMessage = Resources.ImportProjectFolderWizardDialog_ImportProjectFolderWizardDialog_Press_Finish_to_Finish_;

            selectProjectFilePage = new SelectProjectFileWizardPage();

            AddPage(selectProjectFilePage,
                    Resources.ImportProjectFolderWizardDialog_ImportProjectFolderWizardDialog_Select_an_existing_project_from_which_you_want_to_import,
                    Resources.ImportProjectFolderWizardDialog_ImportProjectFolderWizardDialog__dsproj_file_to_be_imported);
        }

        /// <summary>
        /// Throws InvalidOperationException when the wizard did not end with OK, and also when
        /// importer is null or not a ProjectImporter; only then are the page's values copied.
        /// </summary>
        public void Configure(object importer)
        {
            if (DialogResult != DialogResult.OK)
            {
                throw new InvalidOperationException(
                    Resources.
                        ImportProjectFolderWizardDialog_Configure_Wizard_did_not_finish_correctly__Unable_to_configure_);
            }
            var projectImporter = importer as ProjectImporter;
            if (projectImporter == null)
            {
                throw new InvalidOperationException(
                    Resources.
                        ImportProjectFolderWizardDialog_Configure_Wizard_is_incompatibale_with_given_importer_);
            }

            projectImporter.CopyLinkedDataIntoProject = selectProjectFilePage.CopyLinkedDataIntoProject;
            projectImporter.ProjectPath = selectProjectFilePage.FileName;
        }

        public override object Data
        {
            get
            {
                return base.Data;
            }
            // Assigned values are discarded, so Data always returns the base value.
            set { }
        }

        /// <summary>
        /// Passes straight through to the page, whose open-file dialog uses it as its filter.
        /// </summary>
        public string FileFilter
        {
            get
            {
                return selectProjectFilePage.FileFilter;
            }
            set
            {
                selectProjectFilePage.FileFilter = value;
            }
        }
    }
}
