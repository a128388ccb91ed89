/*
 * Base property grid wrapper that the spatial operation property classes share. It shows the
 * operation's name first and its Enabled flag second in the general category. The DynamicReadOnly
 * attributes make Enabled read-only at runtime by calling the validation method with the property
 * name.
 */
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using ObraZo.Utils.ComponentModel;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using SharpMap.Api.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    public class SpatialOperationProperties<T> : ObjectProperties<T> where T : ISpatialOperation
    {
        [ResourcesCategory(typeof (Resources), "Categories_General")]
        [PropertyOrder(1)]
        public string Name
        {
            get
            {
                // Name has no setter, so the grid shows it read-only.
                return data.Name;
            }
        }

        [ResourcesCategory(typeof (Resources), "Categories_General")]
        [ResourcesDisplayName(typeof (Resources), "SpatialOperation_Enabled_Displayname")]
        [ResourcesDescription(typeof (Resources), "SpatialOperation_Enabled_Description")]
        [PropertyOrder(2)]
        [DynamicReadOnly]
        public bool Enabled
        {
            get
            {
                return data.Enabled;
            }
            set
            {
                // Written straight to the operation; while the validation method below returns
                // true the grid does not allow this edit.
                data.Enabled = value;
            }
        }

        [DynamicReadOnlyValidationMethod]
        public virtual bool DynamicReadOnlyValidationMethod(string propertyName)
        {
            // True only for Enabled, and only when
            // SpatialOperationSetLayerView.CanDisableSelection rejects this operation; other
            // properties are never locked here.
            return propertyName == "Enabled" && !SpatialOperationSetLayerView.CanDisableSelection(data);
        }
    }
}
