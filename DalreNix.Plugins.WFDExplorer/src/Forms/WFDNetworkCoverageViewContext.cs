using System;
using ObraZo.Controls;

namespace DalreNix.Plugins.WFDExplorer.Forms
{
    /// <summary>
    /// View context of the network coverage view: the coverage it shows.
    /// </summary>
    public class WFDNetworkCoverageViewContext : IViewContext
    {
        public object Data { get; set; }

        public Type ViewType
        {
            get { return typeof(WFDNetworkCoverageView); }
        }
    }
}
