/*
 * Presents a list of source emission types under the caption "Emission types". Name is hidden from
 * browsing and, like ToString, returns an empty string.
 */
using System.ComponentModel;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Emissions
{
    [DisplayName("Emission types")]
    public class SourceEmissionTypeListProperties : ObjectProperties<IEventedList<SourceEmissionType>>
    {
        [Browsable(false)]
        [PropertyOrder(1)]
        public string Name
        {
            get { return ""; }
        }

        public override string ToString()
        {
            return "";
        }
    }
}
