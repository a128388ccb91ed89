/*
 * Property-grid wrapper for an evented list of temperature records. It has no visible fields, and
 * its hidden Name property and its ToString both return empty text.
 */
using System.ComponentModel;
using DalreNix.Plugins.WFDExplorer.DataObjects.SubstancesAndProcesses;
using ObraZo.Shell.Gui;
using ObraZo.Utils.Collections.Generic;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Project
{
    [DisplayName("Substances and processes")]
    public class TemperatureListProperties : ObjectProperties<IEventedList<Temperature>>
    {
        [Browsable(false)]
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
