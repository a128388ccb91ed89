/*
 * Holds an evented list of source emission types in a Unique<long>-derived object. The list is
 * stored exactly as passed, null included, and only this class can replace it.
 */
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Emissions
{
    public class SourceEmissionTypeList : Unique<long>
    {
        public SourceEmissionTypeList(IEventedList<SourceEmissionType> sourceEmissionTypes)
        {
            SourceEmissionTypes = sourceEmissionTypes;
        }

        public IEventedList<SourceEmissionType> SourceEmissionTypes { get; private set; }
    }
}
