/*
 * Command that, when executed, has the shared SeriesPluginGui instance initialize its function
 * tree view; Enabled always returns true, so the command never reports itself disabled.
 */
using ObraZo.Controls;
using ObraZo.Controls.Swf;
using ObraZo.Shell.Gui.Swf;

namespace DalreNix.Plugins.Series.Commands
{
    class ShowFunctionTreeViewCommand : Command
    {
        protected override void OnExecute(params object[] arguments)
        {
            PluginGuiBase<SeriesPluginGui>.Instance.InitializeFunctionTreeView();
        }

        public override bool Enabled
        {
            get { return true; }
        }
    }
}
