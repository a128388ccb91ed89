/*
 * Gives a read-only summary of a regular grid coverage under three categories: general
 * information, dimensions and storage. Each getter formats its text from data on every read, so
 * the grid reflects the coverage's current state. Rows that depend on components look only at the
 * first component and show empty text when there are none. Path relies on FileBased to decide
 * whether the store can be cast. RegularGridCoverageTimeDependentProperties derives from this
 * class and adds time settings to these rows.
 */
using System;
using System.Linq;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using ObraZo.Utils.IO;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.Extensions.Coverages;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    [ResourcesDisplayName(typeof(Resources), "RegularGridCoverageProperties_DisplayName")]
    public class RegularGridCoverageProperties : ObjectProperties<IRegularGridCoverage>
    {
        [ResourcesCategory(typeof(Resources), "Categories_General")]
        [PropertyOrder(1)]
        [ResourcesDisplayName(typeof(Resources), "Common_Name_DisplayName")]
        [ResourcesDescription(typeof(Resources), "RegularGridCoverageProperties_Name_Description")]
        public string Name
        {
            get { return data.Name; }
        }

        [ResourcesCategory(typeof (Resources), "Categories_General")]
        [PropertyOrder(2)]
        [ResourcesDescription(typeof (Resources), "RegularGridCoverageProperties_Description_Description")]
        [ResourcesDisplayName(typeof (Resources), "RegularGridCoverageProperties_Description_DisplayName")]
        public string Description
        {
            get {
                // Checking the key before using the indexer means a coverage without a Description
                // attribute shows an empty string instead of failing the lookup.
                return data.Attributes.Keys.Contains("Description") ? data.Attributes["Description"] : ""; 
            }
        }

        [PropertyOrder(3)]
        [ResourcesDescription(typeof(Resources), "RegularGridCoverageProperties_ValueType_Description")]
        [ResourcesCategory(typeof(Resources), "Categories_General")]
        [ResourcesDisplayName(typeof(Resources), "RegularGridCoverageProperties_ValueType_DisplayName")]
        public string ValueType
        {
            get {
                // Only the first component's value type is shown, even if a coverage has several
                // components of different types.
                return data.Components.Count > 0 ? data.Components[0].ValueType.Name : ""; 
            }
        }

        [ResourcesDisplayName(typeof(Resources), "RegularGridCoverageProperties_NoDataValues_DisplayName")]
        [ResourcesDescription(typeof(Resources), "RegularGridCoverageProperties_NoDataValues_Description")]
        [PropertyOrder(4)]
        [ResourcesCategory(typeof(Resources), "Categories_General")]
        public string NoDataValues
        {
            get 
            {
                // Both a missing component and a null NoDataValues give empty text. Otherwise the
                // values are joined with ", ", so for example -999 and 0 become "-999, 0".
                // Cast<Object> lets this work on a collection that is not generic.
                return data.Components.Count == 0 || data.Components[0].NoDataValues == null
                           ? ""
                           : String.Join(", ", data.Components[0].NoDataValues.Cast<Object>().Select(
                               ndv => ndv.ToString()).ToArray());
            }
        }

        [ResourcesCategory(typeof (Resources), "Categories_Dimensions")]
        [PropertyOrder(1)]
        [ResourcesDescription(typeof (Resources), "GdalRasterLayerProperties_Size_Description")]
        [ResourcesDisplayName(typeof (Resources), "GdalRasterLayerProperties_Size_DisplayName")]
        public string Size
        {
            // For example, SizeX 100 and SizeY 50 give "100 x 50".
            get { return String.Format("{0} x {1}", data.SizeX, data.SizeY); }
        }

        [PropertyOrder(2)]
        [ResourcesDescription(typeof (Resources), "GdalRasterLayerProperties_Step_Description")]
        [ResourcesCategory(typeof (Resources), "Categories_Dimensions")]
        [ResourcesDisplayName(typeof (Resources), "GdalRasterLayerProperties_Step_DisplayName")]
        public string Step
        {
            // The cell step is formatted the same way as Size, for example DeltaX 2.5 and DeltaY
            // 2.5 give "2.5 x 2.5". String.Format with no provider uses the current culture for
            // the decimal separator.
            get { return String.Format("{0} x {1}", data.DeltaX, data.DeltaY); }
        }

        [PropertyOrder(3)]
        [ResourcesDescription(typeof (Resources), "GdalRasterLayerProperties_Origin_Description")]
        [ResourcesCategory(typeof (Resources), "Categories_Dimensions")]
        [ResourcesDisplayName(typeof (Resources), "GdalRasterLayerProperties_Origin_DisplayName")]
        public string Origin
        {
            // The origin's coordinates are shown as "(x, y)", also formatted in the current
            // culture.
            get { return String.Format("({0}, {1})", data.Origin.X, data.Origin.Y); }
        }

        [ResourcesDisplayName(typeof(Resources), "RegularGridCoverageProperties_Store_DisplayName")]
        [ResourcesDescription(typeof(Resources), "RegularGridCoverageProperties_Store_Description")]
        [PropertyOrder(1)]
        [ResourcesCategory(typeof(Resources), "Categories_Storage")]
        public string Store
        {
            get { return data.Store.ToString(); }
        }

        [PropertyOrder(2)]
        [ResourcesDisplayName(typeof(Resources), "RegularGridCoverageProperties_FileBased_DisplayName")]
        [ResourcesDescription(typeof(Resources), "RegularGridCoverageProperties_FileBased_Description")]
        [ResourcesCategory(typeof(Resources), "Categories_Storage")]
        public bool FileBased
        {
            // This is true when the store implements IFileBased, and it is the test Path uses
            // before casting.
            get { return data.Store is IFileBased; }
        }

        [ResourcesDisplayName(typeof(Resources), "RegularGridCoverageProperties_Path_DisplayName")]
        [ResourcesDescription(typeof(Resources), "RegularGridCoverageProperties_FilePath_Description")]
        [PropertyOrder(3)]
        [ResourcesCategory(typeof(Resources), "Categories_Storage")]
        public string Path
        {
            // Stores that are not file based show "-", so the cast to IFileBased only runs after
            // the type test has passed.
            get { return !FileBased ? "-" : ((IFileBased)data.Store).Path; }
        }
    }
}
