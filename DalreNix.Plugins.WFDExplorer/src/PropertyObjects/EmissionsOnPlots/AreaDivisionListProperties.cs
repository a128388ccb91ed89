/*
 * Wraps an evented list of area divisions for the property grid under the display name "Emissions
 * on plots", and exposes no visible values of the list itself.
 */
using System.ComponentModel;
using ObraZo.Shell.Core;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.CommonTools.Gui;
using DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots;
using DalreNix.Plugins.WFDExplorer.Properties;
using DialogResult = System.Windows.Forms.DialogResult;
using Image = System.Drawing.Image;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.EmissionsOnPlots
{
    [DisplayName("Emissions on plots")]
    public class AreaDivisionListProperties :
        ObjectProperties<IEventedList<AreaDivision>>
    {
        /// <summary>
        /// Browsable(false) hides this property from the grid, and it always yields an empty
        /// string.
        /// </summary>
        [Browsable(false)]
        [PropertyOrder(1)]
        public string Name
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// The text form is also empty, so the list shows no caption of its own.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }
}
