/*
 * A named emission source type whose display text combines its description with its name. It is
 * marked as an entity and is keyed by a long identifier inherited from Unique<long>.
 */
using System;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Data;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Emissions
{
    [Entity]
    public class SourceEmissionType : Unique<long>, INameable
    {
        public string Name { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// The description comes first and the name follows in parentheses: Description "Industry"
        /// with Name "IND" gives "Industry (IND)". A null part is formatted as empty text, so
        /// Description null with Name "IND" gives " (IND)".
        /// </summary>
        public string UniqueDescription
        {
            get { return String.Format("{0} ({1})", Description, Name); }
        }
        public override string ToString()
        {
            return UniqueDescription;
        }


    }
}
