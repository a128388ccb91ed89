/*
 * Property grid wrapper for GradientOperation. It exposes the pointwise operation type, an angle,
 * and start and stop values, and each one reads and writes the matching member of the operation.
 * The three numeric setters drop NaN and infinite input, so the operation keeps its earlier value.
 * The operation type is passed through with no check.
 */
using ObraZo.Utils;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using SharpMap.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    [ResourcesDisplayName(typeof (Resources), "GradientOperationProperties_DisplayName")]
    public class GradientOperationProperties : SpatialOperationProperties<GradientOperation>
    {
        /// <summary>
        /// Any PointwiseOperationType value is stored as given.
        /// </summary>
        [ResourcesCategory(typeof (Resources), "Categories_Operation_Parameters")]
        [ResourcesDisplayName(typeof (Resources), "ValueOperation_Operation_DisplayName")]
        [ResourcesDescription(typeof (Resources), "ValueOperation_Operation_Description")]
        [PropertyOrder(3)]
        public PointwiseOperationType Operation
        {
            get
            {
                return data.OperationType;
            }
            set
            {
                data.OperationType = value;
            }
        }

        [ResourcesCategory(typeof (Resources), "Categories_Operation_Parameters")]
        [ResourcesDisplayName(typeof (Resources), "GradientOperation_Angle_DisplayName")]
        [ResourcesDescription(typeof (Resources), "GradientOperation_Angle_Description")]
        [PropertyOrder(4)]
        public double Angle
        {
            get
            {
                return data.Angle;
            }
            set
            {
                // Example: setting the angle to NaN returns early, so Angle reads back the
                // previous value.
                if (double.IsNaN(value) || double.IsInfinity(value))
                {
                    return;
                }
                data.Angle = value;
            }
        }

        /// <summary>
        /// Shares PropertyOrder 4 with Angle; StopValue follows at 5.
        /// </summary>
        [ResourcesCategory(typeof (Resources), "Categories_Operation_Parameters")]
        [ResourcesDisplayName(typeof (Resources), "GradientOperation_StartValue_DisplayName")]
        [ResourcesDescription(typeof (Resources), "GradientOperation_StartValue_Description")]
        [PropertyOrder(4)]
        public double StartValue
        {
            get
            {
                return data.StartValue;
            }
            set
            {
                // Same guard as Angle: non-finite input leaves StartValue as it was.
                if (double.IsNaN(value) || double.IsInfinity(value))
                {
                    return;
                }
                data.StartValue = value;
            }
        }

        [ResourcesCategory(typeof (Resources), "Categories_Operation_Parameters")]
        [ResourcesDisplayName(typeof (Resources), "GradientOperation_StopValue_DisplayName")]
        [ResourcesDescription(typeof (Resources), "GradientOperation_StopValue_Description")]
        [PropertyOrder(5)]
        public double StopValue
        {
            get
            {
                return data.StopValue;
            }
            set
            {
                // Same guard: non-finite input leaves StopValue as it was.
                if (double.IsNaN(value) || double.IsInfinity(value))
                {
                    return;
                }
                data.StopValue = value;
            }
        }
    }
}
