/*
 * Groups sub-area sources under a name such as "Landuse". The collection is created in the
 * constructor and has a private setter, so callers add to it rather than replace it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using ObraZo.Utils.Aop;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures;
using ObraZo.Utils.Data;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots
{
    /// <summary>
    /// Set that contains subAreaSources
    /// </summary>
    public class SubSet : Unique<long>
    {
        public SubSet()
        {
            // Starts empty, so a new set can be filled at once without a null check.
            SubAreaSources = new Collection<SubAreaSource>();
        }
        
        //Name of subset (for example "Landuse")
        public string Name { get; set; }

        public ICollection<SubAreaSource> SubAreaSources { get; private set; }
    }
}
