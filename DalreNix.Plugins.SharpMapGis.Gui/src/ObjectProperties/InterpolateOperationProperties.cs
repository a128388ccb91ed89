/*
 * Shows an interpolation operation's settings in a property grid, reading and writing each one on
 * the inherited data object. The sample set name can only be read, while the operation type and
 * the interpolation method pass straight through. The three averaging parameters carry
 * DynamicReadOnly, so the grid asks DynamicReadOnlyValidationMethod whether each one is locked.
 * That answer is worked out from data.InterpolationMethod on every query, so setting
 * SpatialInterpolationMethod changes which of the three rows can be edited.
 */
using ObraZo.Utils;
using ObraZo.Utils.ComponentModel;
using ObraZo.Utils.Reflection;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using SharpMap.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    /// <summary>
    /// Property-grid view of an InterpolateOperation; the averaging, minimum-points and search-size
    /// settings are only editable while the interpolation method is Averaging.
    /// </summary>
    [ResourcesDisplayName(typeof(Resources), "InterpolateOperationProperties_DisplayName")]
    public class InterpolateOperationProperties : SpatialOperationProperties<InterpolateOperation>
    {
        [ResourcesDescription(typeof(Resources), "InterpolateOperation_Samples_Description")]
        [PropertyOrder(3)]
        [ResourcesCategory(typeof(Resources), "Categories_General")]
        [ResourcesDisplayName(typeof(Resources), "InterpolateOperation_Samples_Displayname")]
        public string SampleSet
        {
            get
            {
                // There is no setter, so the grid shows the point cloud's name but cannot change
                // which samples the operation uses.
                return data.PointCloudName; 
            }
        }

        [ResourcesDescription(typeof(Resources), "ValueOperation_Operation_Description")]
        [PropertyOrder(4)]
        [ResourcesCategory(typeof(Resources), "Categories_Operation_Parameters")]
        [ResourcesDisplayName(typeof(Resources), "ValueOperation_Operation_DisplayName")]
        public PointwiseOperationType Operation
        {
            get { return data.OperationType; }
            // No check is made here, so any enum value the grid offers is stored.
            set { data.OperationType = value; }
        }

        [PropertyOrder(5)]
        [ResourcesCategory(typeof(Resources), "Categories_Operation_Parameters")]
        [ResourcesDisplayName(typeof(Resources), "InterpolateOperation_InterpolationMethod_DisplayName")]
        [ResourcesDescription(typeof(Resources), "InterpolateOperation_InterpolationMethod_Description")]
        public SpatialInterpolationMethod SpatialInterpolationMethod
        {
            get { return data.InterpolationMethod; }
            // Choosing Triangulation locks the three averaging rows below through the validation
            // method, but their stored values stay as they are and are used again if Averaging is
            // chosen later.
            set { data.InterpolationMethod = value; }
        }

        /// <summary>
        /// DynamicReadOnly makes the grid pass this property's name to
        /// DynamicReadOnlyValidationMethod to decide whether the row can be edited.
        /// </summary>
        [PropertyOrder(6)]
        [DynamicReadOnly]
        [ResourcesCategory(typeof(Resources), "Categories_Operation_Parameters")]
        [ResourcesDisplayName(typeof(Resources), "InterpolateOperation_AveragingMethod_DisplayName")]
        [ResourcesDescription(typeof(Resources), "InterpolateOperation_AveragingMethod_Description")]
        public GridCellAveragingMethod GridCellAveragingMethod
        {
            get { return data.GridCellAveragingMethod; }
            set { data.GridCellAveragingMethod = value; }
        }

        [DynamicReadOnly]
        [PropertyOrder(7)]
        [ResourcesCategory(typeof (Resources), "Categories_Operation_Parameters")]
        [ResourcesDisplayName(typeof (Resources), "InterpolateOperation_MinPoints_DisplayName")]
        [ResourcesDescription(typeof (Resources), "InterpolateOperation_MinPoints_Description")]
        public int MinimumSamplePoints
        {
            get { return data.MinNumSamples; }
            set
            {
                // Only 1 to 10 is accepted. Entering 0 or 11 is silently ignored, so
                // data.MinNumSamples keeps its old value and the getter shows that value again.
                if (value > 0 && value < 11)
                {
                    data.MinNumSamples = value;
                }
            }
        }

        [ResourcesCategory(typeof (Resources), "Categories_Operation_Parameters")]
        [DynamicReadOnly]
        [ResourcesDescription(typeof (Resources), "InterpolateOperation_RelSearchCellSize_Description")]
        [PropertyOrder(8)]
        [ResourcesDisplayName(typeof (Resources), "InterpolateOperation_RelSearchCellSize_DisplayName")]
        public double RelativeSearchCellSize
        {
            get { return data.RelativeSearchCellSize; }
            set
            {
                // Zero and negative sizes are dropped without error. NaN also fails the
                // comparison, so it is dropped too and the previous size stays.
                if (value > 0)
                {
                    data.RelativeSearchCellSize = value;
                }
            }
        }

        [DynamicReadOnlyValidationMethod]
        public override bool DynamicReadOnlyValidationMethod(string propertyName)
        {
            // The base class's verdict comes first, so a property that the base locks stays locked
            // whatever the interpolation method is.
            if (base.DynamicReadOnlyValidationMethod(propertyName))
            {
                return true;
            }

            // Names come from lambdas so a renamed property still matches here instead of silently
            // falling through to editable.
            if (propertyName == TypeUtils.GetMemberName<InterpolateOperationProperties>(p => p.GridCellAveragingMethod) ||
                propertyName == TypeUtils.GetMemberName<InterpolateOperationProperties>(p => p.MinimumSamplePoints) ||
                propertyName == TypeUtils.GetMemberName<InterpolateOperationProperties>(p => p.RelativeSearchCellSize))
            {
                // These three are used only by Averaging, so they are read-only while Triangulation
                // is chosen; changing the method changes which rows are editable.
                return data.InterpolationMethod == SpatialInterpolationMethod.Triangulation;
            }

            // Any other property that the base leaves editable stays editable.
            return false;
        }
    }
}
