/*
 * Presents a feature data row in the property grid as one read-only line that holds all of its
 * cell values.
 */
using System.Linq;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using SharpMap.Data;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    [ResourcesDisplayName(typeof(Resources), "FeatureDataRowProperties_DisplayName")]
    public class FeatureDataRowProperties : ObjectProperties<FeatureDataRow>
    {
        [ResourcesCategory(typeof(Resources), "Categories_General")]
        [ResourcesDisplayName(typeof(Resources), "FeatureDataRowProperties_Data_DisplayName")]
        [ResourcesDescription(typeof(Resources), "FeatureDataRowProperties_Data_Description")]
        public new string Data
        {
            // Joins ItemArray in column order with ", ", and a null cell becomes an empty string,
            // so the row {1, null, "a"} reads "1, , a". The new modifier hides the inherited Data
            // member for this type.
            get { return string.Join(", ", data.ItemArray.Select(v => v == null ? "" : v.ToString()).ToArray()); }
        }
    }
}
