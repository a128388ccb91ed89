using ObraZo.Shell.Gui;
using ObraZo.Utils;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using NetTopologySuite.Extensions.Coverages;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    /// <summary>
    /// Defines a unstructured grid feature its properties.
    /// </summary>
    [ResourcesDisplayName(typeof (Resources), "DisplayName_Unstructured_Grid_Feature_Properties")]
    public class UnstructuredGridFeatureProperties : ObjectProperties<UnstructuredGridFeature>
    {
        /// <summary>
        /// Get the index of the feature.
        /// </summary>
        [ResourcesDescription(typeof (Resources), "Description_Feature_index_for_the_grid")]
        [ResourcesCategory(typeof (Resources), "Category_General")]
        [ResourcesDisplayName(typeof (Resources), "DisplayName_index")]
        public int Index
        {
            // Read-only because there is no setter; the index comes from the wrapped feature and
            // cannot be edited here.
            get { return data.Index; }
        }

        /// <summary>
        /// Get the type of the feature
        /// </summary>
        [ResourcesCategory(typeof (Resources), "Category_General")]
        public UnstructuredGridFeatureType Type
        {
            // No display name attribute, so the grid shows the property name itself.
            get { return data.Type; }
        }
    }
}
