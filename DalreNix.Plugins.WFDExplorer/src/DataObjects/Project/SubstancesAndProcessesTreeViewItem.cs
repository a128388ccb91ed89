/*
 * Holds the temperatures shown under a substances-and-processes tree node, in a
 * Unique<long>-derived object.
 */
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.DataObjects.SubstancesAndProcesses;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Project
{
    public class SubstancesAndProcessesTreeViewItem : Unique<long>
    {
        public SubstancesAndProcessesTreeViewItem(IEventedList<Temperature> temperatures)
        {
            // A null argument is replaced by a new empty EventedList, so Temperatures is never
            // null once the object has been constructed.
            Temperatures = temperatures ?? new EventedList<Temperature>();
        }

        public IEventedList<Temperature> Temperatures { get; private set; }
    }
}
