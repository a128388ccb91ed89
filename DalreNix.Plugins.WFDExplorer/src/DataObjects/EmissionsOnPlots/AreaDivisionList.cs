/*
 * Holds an evented list of area divisions in a Unique<long>-derived object. The given list is
 * stored as is, null included, and only this class can reassign it.
 */
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots
{
    public class AreaDivisionList : Unique<long>
    {
        public AreaDivisionList(IEventedList<AreaDivision> areaDivisions)
        {
            AreaDivisions = areaDivisions;
        }

        public IEventedList<AreaDivision> AreaDivisions { get; private set; }
    }
}
