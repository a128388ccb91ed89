/*
 * Creates WFD Explorer models and WFD cases for the shell. CreateModel looks up the model type by
 * name and builds a water flow or water quality model around the open WFDProject. CreateWFDCases
 * runs the case wizard for that project and links each resulting case to its network. Both find
 * the project through the static Gui, so Gui must be set before either is called. The remaining
 * methods give the names, category and image the shell shows for the models.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Services;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Shell.Gui;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Forms.CaseWizard;
using DalreNix.Plugins.WFDExplorer.Models;
using DalreNix.Plugins.WFDExplorer.Services;
using log4net;

namespace DalreNix.Plugins.WFDExplorer
{
    public class WFDExplorerModelProvider
    {
        /// <summary>
        /// Maps model names to types. The indexer lookup in CreateModel throws KeyNotFoundException
        /// for a name that is not present.
        /// </summary>
        private readonly Dictionary<string, Type> modelTypes;

        private static readonly ILog Log = LogManager.GetLogger(typeof(WFDExplorerModelProvider));

        public IModelService ModelService { get; set; }
        /// <summary>
        /// Static, so it is shared by every instance of the provider.
        /// </summary>
        public static IGui Gui { get; set; }

        public WFDExplorerModelProvider()
        {
            modelTypes = new Dictionary<string, Type>();
        }

        public IModel CreateModel(string modelName)
        {
            var type = modelTypes[modelName];

            // The project found here is passed on; a fresh WFDProject is used only when none is open.
            var wfdProject = Gui.Application.Project.RootFolder.GetAllItemsRecursive().OfType<WFDProject>().FirstOrDefault();

            // Types are compared exactly. Any other mapped type makes the method return null.
            if (type == typeof(WaterFlowModel))
            {
                return new WaterFlowModel(wfdProject ?? new WFDProject());
            }
            else if (type == typeof(WaterQualityModel))
            {
                return new WaterQualityModel(wfdProject ?? new WFDProject());
            }

            return null;
        }

        public IEnumerable<WFDCase> CreateWFDCases()
        {
            // Same search as in CreateModel: the first WFDProject found in a recursive walk of the
            // root folder.
            var wfdProject = Gui.Application.Project.RootFolder.GetAllItemsRecursive().OfType<WFDProject>().FirstOrDefault();
            var wfdCases = new List<WFDCase>();
            // If no project is open, the method returns an empty list and no wizard is shown.
            if (wfdProject == null)
            {
                return wfdCases;
            }
            // The period dates are checked before the wizard opens. If the check fails, an error
            // is logged and the empty list is returned.
            if (PeriodFactory.AreDatesValidForDefaultYear(wfdProject.PeriodDefinitionSet.PeriodDefinitions))
            {
                var mainWizardDialog = new MainWizardDialog(wfdProject);
                try
                {
                    if (mainWizardDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // If Data is not a List<WFDCase>, the as cast gives null, the loop is
                        // skipped and null is returned.
                        wfdCases = mainWizardDialog.Data as List<WFDCase>;
                        if (wfdProject != null && wfdCases != null)
                        {
                            foreach (var wfdCase in wfdCases)
                            {
                                // Each case is linked to the project's network data item.
                                wfdCase.LinkDataItems(wfdProject.GetNetworkDataItem());
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Only the message is logged. The method then returns whatever wfdCases holds
                    // at that point.
                    Log.ErrorFormat(e.Message);
                }
            }
            else
            {
                Log.ErrorFormat(DalreNix.Plugins.WFDExplorer.Properties.Resources.WFDExplorerModelProvider_CreateWFDCases_Not_all_dates_that_are_specified_in_Periods_are_valid__Please_modify_dates_first_);
            }

            return wfdCases;
        }

        public IEnumerable<string> GetModelNames(IProjectItem owner = null)
        {
            // The owner argument is ignored, so the same names are returned for any owner.
            return modelTypes.Keys;
        }

        public string GetModelCategoryName(string modelName)
        {
            // Every model name gets the same category.
            return Properties.Resources.WFDExplorerModelProvider_GetModelCategoryName_WFD_Explorer_models;
        }

        public Image GetModelImage(string modelName)
        {
            // No image is provided for any model.
            return null;
        }

    }
}
