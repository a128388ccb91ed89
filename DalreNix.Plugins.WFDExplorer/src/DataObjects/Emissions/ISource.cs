/*
 * Describes an emission source that has a long identity, a unique name and an evented list of
 * emissions, which it adds, removes and checks through IRepository.
 */
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Emissions
{
    public interface ISource : IUnique<long>, IRepository<Emission>
    {
        SourceEmissionType SourceEmissionType { get; set; }
        IEventedList<Emission> Emissions { get; }
        string UniqueName { get; }
    }
}
