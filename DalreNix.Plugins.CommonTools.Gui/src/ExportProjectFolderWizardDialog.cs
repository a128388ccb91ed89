/*
 * Runs a one-page wizard in which the user picks a target project file in save mode, then passes
 * the choices to an exporter. The caller must close the dialog with OK before calling Configure,
 * which copies the page's file name and two flags onto a ProjectItemExporter. FileFilter is passed
 * straight through to the page, and values set on Data are dropped.
 */
using System;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf;
using ObraZo.Shell.Gui;
using DalreNix.Plugins.CommonTools.Gui.Properties;

namespace DalreNix.Plugins.CommonTools.Gui.Forms
{
    public class ExportProjectFolderWizardDialog : WizardDialog, IConfigureDialog
    {
        /// <summary>
        /// The only page of the wizard; Configure reads FileName, CopyLinkedDataIntoProject and
        /// ClearModelOutputsOnExport from it.
        /// </summary>
        private readonly SelectProjectFileWizardPage selectProjectFilePage;

        public ExportProjectFolderWizardDialog()
        {
            Title = Resources.ExportProjectFolderWizardDialog_ExportProjectFolderWizardDialog_Export_from_project;
            WelcomeMessage =
                Resources.
                    ExportProjectFolderWizardDialog_ExportProjectFolderWizardDialog_This_wizard_is_used_to_export_the_current_project_or_a_folder_in_the_current_project_to_a_new_project_;
            FinishedPageMessage =
                Resources.ExportProjectFolderWizardDialog_ExportProjectFolderWizardDialog_Press_Finish_to_Finish_;

            //select project file page: switch to save mode right away!
            selectProjectFilePage = new SelectProjectFileWizardPage
                                        {
                                            ShowSaveAsDialog = true
                                        };
            // Next is allowed only once a file name is chosen; a null or empty name keeps the
            // wizard on this page.
            selectProjectFilePage.DoNext += () => !string.IsNullOrEmpty(selectProjectFilePage.FileName);
            AddPage(selectProjectFilePage,
                    Resources.ExportProjectFolderWizardDialog_ExportProjectFolderWizardDialog_Project_file_to_which_the_currently_selected_folder_or_project_will_be_exported,
                    Resources.ExportProjectFolderWizardDialog_ExportProjectFolderWizardDialog_target__dsproj_file);
        }
        
        /// <summary>
        /// Configure works only after a successful finish and with a ProjectItemExporter; either
        /// failure throws InvalidOperationException before anything on the exporter is changed.
        /// </summary>
        public void Configure(object exporter)
        {
            if(DialogResult != DialogResult.OK)
            {
                throw new InvalidOperationException(Resources.ExportProjectFolderWizardDialog_Configure_Wizard_did_not_finish_correctly__Unable_to_configure_);
            }
            
            // The 'as' cast gives null both for a null argument and for any other exporter type,
            // so both cases reach the same exception.
            var itemExporter = exporter as ProjectItemExporter;
            if (itemExporter == null)
            {
                throw new InvalidOperationException(Resources.ExportProjectFolderWizardDialog_Configure_Wizard_is_incompatible_with_given_exporter_);
            }

            itemExporter.CopyLinkedDataIntoProject = selectProjectFilePage.CopyLinkedDataIntoProject;
            itemExporter.ProjectPath = selectProjectFilePage.FileName;
            itemExporter.ClearModelOutputsOnExport = selectProjectFilePage.ClearModelOutputsOnExport;
            
        }

        /// <summary>
        /// The setter ignores the value, so the getter always returns whatever base.Data holds,
        /// unaffected by assignments here.
        /// </summary>
        public override object Data
        {
            get
            {
                return base.Data;
            }
            set
            {

            }
        }

        /// <summary>
        /// Has no storage of its own; it reads and writes the page's filter directly.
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
