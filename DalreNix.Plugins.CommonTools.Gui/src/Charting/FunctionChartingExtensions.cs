/*
 * Converts interpolation settings between the chart series enum and the function enum in both
 * directions. None, Linear and Constant map one-to-one by name, so converting a value and back
 * returns the same value. Any other value, such as an undefined cast integer, raises
 * ArgumentOutOfRangeException naming the parameter.
 */
using System;
using ObraZo.Functions.Generic;
using ObraZo.Controls.Swf.Charting.Series;

namespace DalreNix.Plugins.CommonTools.Gui.Forms.Charting
{
    public static class FunctionChartingExtensions
    {
        public static InterpolationType GetInterpolationType(this ChartSeriesInterpolationType chartSeriesInterpolationType)
        {
            switch (chartSeriesInterpolationType)
            {
                case ChartSeriesInterpolationType.None:        return InterpolationType.None;
                case ChartSeriesInterpolationType.Linear:      return InterpolationType.Linear;
                case ChartSeriesInterpolationType.Constant:    return InterpolationType.Constant;
                default:
                    // The exception is given the offending value so it appears in the message.
                    throw new ArgumentOutOfRangeException("chartSeriesInterpolationType", chartSeriesInterpolationType, null);
            }
        }

        public static ChartSeriesInterpolationType GetChartSeriesInterpolationType(this InterpolationType interpolationType)
        {
            switch (interpolationType)
            {
                case InterpolationType.None: return ChartSeriesInterpolationType.None;
                case InterpolationType.Linear: return ChartSeriesInterpolationType.Linear;
                case InterpolationType.Constant: return ChartSeriesInterpolationType.Constant;
                default:
                    throw new ArgumentOutOfRangeException("interpolationType", interpolationType, null);
            }
        }
    }
}
