/*
 * Holds one sub-area-to-node link as three plain settable properties, with no validation.
 */
namespace DalreNix.Plugins.WFDExplorer.Forms.EmissionsOnPlots
{
    /// <summary>
    /// Wrapper for SubAreaNodeRelation entity.
    /// </summary>
    public class SubAreaNodeRelationWrapper
    {
        public string SubAreaId { get; set; }

        public string NodeId { get; set; }

        /// <summary>
        /// Single-precision, and this class enforces no range on the value.
        /// </summary>
        public float Fraction { get; set; }
    }
} 
