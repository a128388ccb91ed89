using System.Collections.Generic;
using System.Collections.ObjectModel;
using ObraZo.Utils;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots
{
    /// <summary>
    /// Class <see cref="SubArea"/> contains a group of <see cref="WFDNode"/>s together with the <see cref="SubAreaNodeRelation.Fraction"/>
    /// of each. The <see cref="SubAreaNodeRelations"/> collection should usually
    /// contain 1 or more <see cref="SubAreaNodeRelation"/>.
    /// </summary>
    public class SubArea : Unique<long>, INameable
    {
        /// <summary>
        /// The collection is created here and has a private setter, so it is never null.
        /// </summary>
        public SubArea()
        {
            SubAreaNodeRelations = new Collection<SubAreaNodeRelation>();
        }

        #region INameable Members

        public string Name { get; set; }

        #endregion

        /// <summary>
        /// Each relation pairs a node with the fraction of it that belongs to this area.
        /// </summary>
        public ICollection<SubAreaNodeRelation> SubAreaNodeRelations { get; private set; }
    }
}
