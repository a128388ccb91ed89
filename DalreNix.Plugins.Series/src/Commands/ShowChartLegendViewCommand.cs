/*
 * Command that, when executed, asks the shared SeriesPluginGui instance to initialize its chart
 * legend view; it is always enabled.
 */
using ObraZo.Controls;
using ObraZo.Shell.Gui.Swf;

namespace DalreNix.Plugins.Series.Commands
{
    public class ShowChartLegendViewCommand : Command
    {
        protected override void OnExecute(params object[] arguments)
        {
            PluginGuiBase<SeriesPluginGui>.Instance.InitializeChartLegendView();
        }

        public override bool Enabled
        {
            get { return true; }
        }
    }
}
