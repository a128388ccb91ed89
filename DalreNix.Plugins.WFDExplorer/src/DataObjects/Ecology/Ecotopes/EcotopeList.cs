/*
 * Holds an evented list of ecotopes in an object derived from Unique<long>. The constructor stores
 * the given list exactly as passed, null included.
 */
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes
{
    public class EcotopeList : Unique<long>
    {
        public EcotopeList(IEventedList<Ecotope> ecotopes)
        {
            Ecotopes = ecotopes;
        }

        public IEventedList<Ecotope> Ecotopes { get; private set; }
    }
}
