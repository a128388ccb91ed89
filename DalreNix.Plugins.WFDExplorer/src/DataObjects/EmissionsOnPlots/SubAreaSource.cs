using System.Diagnostics.CodeAnalysis;
using ObraZo.Utils.Aop;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures;
using NetTopologySuite.Geometries;
using SharpMap.Data;
using SharpMap.Data.Providers;
using SharpMap.Rendering.Thematics;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots
{
    /// <summary>
    /// Source that is present on a plot/catchment/model
    /// </summary>
    public class SubAreaSource : Source
    {
        #region persistent properties

     
        //note: the reference to the catchment has to be the same one as in the catchment tree, so we know ID only
        public int CalculationID { get; set; }
        
        #endregion

        //references to other objects
        public SubArea SubArea { get; set; }

        /// <summary>
        /// Requires SubArea to be set, otherwise this throws; a missing emission type only leaves
        /// the tail empty.
        /// </summary>
        public override string UniqueName
        {
            get
            {
                // For a sub-area "A" and type "N", this gives "ss_A_N"; without a type, "ss_A_".
                return "ss_"+SubArea.Name+ "_" + (SourceEmissionType != null ? SourceEmissionType.Name : "");
            }
        }
    }
}
