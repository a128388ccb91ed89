/*
 * Command that, when executed, has the shared SeriesPluginGui instance initialize the time series
 * navigation control; Enabled is fixed to true and any arguments passed in are ignored.
 */
using ObraZo.Controls;
using ObraZo.Controls.Swf;
using ObraZo.Shell.Gui.Swf;

namespace DalreNix.Plugins.Series.Commands
{
    class ShowTimeSeriesNavigatorCommand : Command
    {
        protected override void OnExecute(params object[] arguments)
        {
            PluginGuiBase<SeriesPluginGui>.Instance.InitializeTimeSeriesNavigationControl();
        }

        public override bool Enabled
        {
            get { return true; }
        }
    }
}
