/*
 * Exposes a ContourOperation's parameters in a property grid: a default value and a desired sample
 * spacing. They sit in the operation parameters category, after the shared name and enabled
 * entries. Both setters guard their input. Non-finite values are ignored. A spacing is checked
 * against the features of the operation's mask input before it is stored, and the user sees a
 * warning when it is rejected.
 */
using System.Linq;
using ObraZo.Controls.Swf;
using ObraZo.Utils;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using SharpMap.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    [ResourcesDisplayName(typeof(Resources), "ContourOperationProperties_DisplayName")]
    public class ContourOperationProperties : SpatialOperationProperties<ContourOperation>
    {
        [ResourcesCategory(typeof (Resources), "Categories_Operation_Parameters")]
        [ResourcesDisplayName(typeof (Resources), "ContourOperation_Value_DisplayName")]
        [ResourcesDescription(typeof (Resources), "ContourOperation_Value_Description")]
        [PropertyOrder(3)]
        public double Value
        {
            get
            {
                return data.DefaultValue;
            }
            set
            {
                // NaN and positive or negative infinity are dropped without a message, so
                // DefaultValue keeps its earlier value.
                if (double.IsNaN(value) || double.IsInfinity(value))
                {
                    return;
                }
                data.DefaultValue = value;
            }
        }

        [ResourcesCategory(typeof (Resources), "Categories_Operation_Parameters")]
        [ResourcesDisplayName(typeof (Resources), "ContourOperation_DesiredSampleSpacing_DisplayName")]
        [ResourcesDescription(typeof (Resources), "ContourOperation_DesiredSampleSpacing_Description")]
        [PropertyOrder(4)]
        public double SampleDistance
        {
            get
            {
                return data.DesiredSampleSpacing;
            }
            set
            {
                // The spacing is validated against the IFeature items of the provider behind the
                // input named mask; other feature objects are filtered out by OfType.
                if (ContourOperation.ValidateSampleDistance(value, data.GetInput("mask").Provider.Features.OfType<GeoAPI.Extensions.Feature.IFeature>()))
                {
                    data.DesiredSampleSpacing = value;
                }
                else
                {
                    // On rejection DesiredSampleSpacing is left unchanged and the user is asked to
                    // choose a wider spacing.
                    MessageBox.Show(
                        Resources.ContourOperationProperties_SampleDistance_Invalid_value__Please_select_a_wider_sample_spacing,
                        Resources.ContourOperationProperties_SampleDistance_Contour_sample_spacing,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
            }
        }
    }
}
