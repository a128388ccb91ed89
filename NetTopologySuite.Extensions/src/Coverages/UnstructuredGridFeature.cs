using NetTopologySuite.Extensions.Features;

namespace NetTopologySuite.Extensions.Coverages
{
    /// <summary>
    /// An element of an unstructured grid (cell, vertex or edge) shown as a feature.
    /// </summary>
    public class UnstructuredGridFeature : Feature
    {
        /// <summary>
        /// The index of the element in the grid.
        /// </summary>
        public virtual int Index { get; set; }

        public virtual UnstructuredGridFeatureType Type { get; set; }
    }
}
