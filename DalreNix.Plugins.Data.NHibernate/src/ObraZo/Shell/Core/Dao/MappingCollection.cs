using System.Collections.ObjectModel;
using ObraZo.Utils;
using log4net;

namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao
{
    /// <summary>
    /// Collection containing mappings for a specific version. 
    /// The mappings/version can be legacy which causes a collection containing mappings for the most current version plus a mapping for a specific version.
    /// </summary>
    public class MappingCollection : Collection<MappingDocument>
    {
        /// <summary>
        /// Gets or sets the flag indicating whether the classmappings are legacy classmappings.
        /// </summary>
        public bool IsLegacy { get; set; }
    }
}
