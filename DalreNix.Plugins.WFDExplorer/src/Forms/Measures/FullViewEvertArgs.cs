/*
 * Event arguments that carry one settable flag named fullView.
 */
using System;
using System.Windows.Forms;

namespace DalreNix.Plugins.WFDExplorer.Forms.Measures
{
    public class FullViewEvertArgs : EventArgs
    {
        public bool fullView { get; set; }
    }
}
