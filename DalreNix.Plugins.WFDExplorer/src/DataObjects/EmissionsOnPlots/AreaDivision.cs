/*
 * Stores an area division as an entity keyed by a long id, with a name, a description, a
 * collection of sub-areas, an evented list of subsets and a separate base subset. The constructor
 * creates all three containers, and their setters are private, so callers change what they hold
 * rather than replace them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots
{
    [Entity]
    public class AreaDivision : Unique<long>, INameable
    {
        public AreaDivision()
        {
            SubAreas = new Collection<SubArea>();
            SubSets = new EventedList<SubSet>();
            // The base subset is created on its own and is not put into SubSets here, so it is
            // never an item of that list unless other code adds it; its name comes from the
            // resource string.
            BaseSubSet = new SubSet
                             {
                                 Name = Resources.AreaDivision_Base_subset_name
                             };
        }

        #region scalar data stuff
        public string Name { get; set; }


        public string Description { get; set; }
        #endregion

        #region aggregated data

        public ICollection<SubArea> SubAreas { get; private set; }


        public IEventedList<SubSet> SubSets { get; private set; }


        public SubSet BaseSubSet { get; private set; }
        #endregion
    }
}
