using System.Drawing;
using DalreNix.Plugins.ProjectExplorer.Properties;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Swf;

namespace DalreNix.Plugins.ProjectExplorer.NodePresenters
{
    /// <summary>
    /// Shows a composite model with its data items and its models; its context menu runs it.
    /// </summary>
    public class CompositeModelNodePresenter : ModelNodePresenterBase<CompositeModel>
    {
        public CompositeModelNodePresenter(GuiPlugin guiPlugin) : base(guiPlugin)
        {
        }

        protected override Image GetImage(CompositeModel model)
        {
            return Resources.CompositeModel;
        }
    }
}
