/*
 * Builds line and area chart series that plot a function's first double-typed argument on X
 * against its first double-typed component on Y. Each public builder validates the same things in
 * order: the function itself, then the existence of both variables, then their names. It then
 * creates a series through ChartSeriesFactory and wraps the function in a FunctionBindingList as
 * its data source. Finally it applies the optional styling and calls CheckDataSource. The shorter
 * overloads only fill in defaults and forward to the full version.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ObraZo.Controls.Swf.Charting;
using ObraZo.Controls.Swf.Charting.Series;
using ObraZo.Functions;
using ObraZo.Functions.Binding;
using DalreNix.Plugins.CommonTools.Gui.Properties;

namespace DalreNix.Plugins.CommonTools.Gui.Forms.Charting
{
    /// <summary>
    /// All members are static, so no state is shared between calls, and every call creates its own
    /// series and binding list.
    /// </summary>
    public class FunctionChartSeriesCreator
    {
        /// <summary>
        /// The function should contain at least one argument and one component.
        /// </summary>
        /// <param name="function"></param>
        /// <exception cref="ArgumentException">Thrown when <see cref="function"/> is invalid.</exception>
        private static void ThrowWhenFunctionIsInvalid(IFunction function)
        {
            // The null test comes first so that reading Arguments and Components below cannot fail
            // with a NullReferenceException; a function that breaks several rules reports only the
            // first one met.
            if (function == null)
            {
                throw new ArgumentException(Resources.FunctionChartSeriesCreator_ThrowWhenFunctionIsInvalid_Couldn_t_create_the_view_because_one_of_the_functions_is_null___empty);
            }

            // An empty Arguments collection leaves nothing to plot on the X axis.
            if (function.Arguments.Count == 0)
            {
                throw new ArgumentException(Resources.FunctionChartSeriesCreator_ThrowWhenFunctionIsInvalid_Couldn_t_create_view_because_one_of_the_functions_doesn_t_contain_arguments);
            }

            // An empty Components collection leaves nothing to plot on the Y axis.
            if (function.Components.Count == 0)
            {
                throw new ArgumentException(Resources.FunctionChartSeriesCreator_ThrowWhenFunctionIsInvalid_Couldn_t_create_view_because_one_of_the_functions_doesn_t_contain_components);
            }
        }

        /// <summary>
        /// The function argument should have a valid value so it has to contain values that are not value type null.
        /// </summary>
        /// <param name="xArgument"></param>
        /// <exception cref="ArgumentException">Thrown when <see cref="xArgument"/> is invalid.</exception>
        private static void ThrowWhenValueTypeIsNull(IVariable xArgument)
        {
            // Receives the result of a double-typed variable lookup and turns a null result into
            // an ArgumentException before its Name is read.
            if (xArgument == null)
            {
                throw new ArgumentException(Resources.FunctionChartSeriesCreator_ThrowWhenValueTypeIsNull_Couldn_t_create_view_because_one_of_the_functions_doesn_t_contain_an_argument_of_type_network_location);
            }
        }

        /// <summary>
        /// The function variable names should be checked against bad names that will otherwise cause an exception.
        /// </summary>
        /// <param name="argName"></param>
        /// <param name="compName"></param>
        /// <exception cref="ArgumentException">Thrown when <see cref="argName"/> or <see cref="compName"/> are invalid.</exception>
        private static void ThrowWhenFunctionVariableNamesAreInvalid(string argName, string compName)
        {
            // The Trim test also rejects whitespace-only names such as "  ", which IsNullOrEmpty
            // alone lets through.
            if (String.IsNullOrEmpty(argName) || argName.Trim() == "")
            {
                throw new ArgumentException(Resources.FunctionChartSeriesCreator_ThrowWhenFunctionVariableNamesAreInvalid_Couldn_t_create_view_because_one_of_the_functions_doesn_t_contain_a_valid_argument_name);
            }
            if (String.IsNullOrEmpty(compName) || compName.Trim() == "")
            {
                throw new ArgumentException(Resources.FunctionChartSeriesCreator_ThrowWhenFunctionVariableNamesAreInvalid_Couldn_t_create_view_because_one_of_the_functions_doesn_t_contain_a_valid_component_name);
            }

            // This string equality is case-sensitive, so "depth" and "Depth" pass.
            if (argName == compName)
            {
                throw new ArgumentException(Resources.FunctionChartSeriesCreator_ThrowWhenFunctionVariableNamesAreInvalid_Couldn_t_create_view_because_one_of_the_functions_component_name_is_the_same_as_the_argument_name_which_is_not_allowed);
            }
        }

        /// <summary>
        /// Defaults: the factory's own colour and points shown.
        /// </summary>
        public static ILineChartSeries GetLineSeries(IFunction function, ISynchronizeInvoke synchronizeInvoke)
        {
            return GetLineSeries(function, null, true, synchronizeInvoke);
        }

        public static ILineChartSeries GetLineSeries(IFunction function, Color? color, bool showPoints, ISynchronizeInvoke synchronizeInvoke)
        {
            ThrowWhenFunctionIsInvalid(function);

            // Only the first argument with double values is used; any further arguments, and
            // arguments of other types, are ignored.
            var firstArgument = function.GetFirstArgumentVariableOfType<double>();
            ThrowWhenValueTypeIsNull(firstArgument);
            var argName = firstArgument.Name;

            var firstComponent = function.GetFirstComponentVariableOfType<double>();
            ThrowWhenValueTypeIsNull(firstComponent);
            var compName = firstComponent.Name;

            // Validation looks at Name, while the data members set below use DisplayName.
            ThrowWhenFunctionVariableNamesAreInvalid(argName, compName);

            var chartSeries = ChartSeriesFactory.CreateLineSeries(null);
            // The binding list presents the function's values as rows for the chart.
            // SynchronizeInvoke is handed to it, and Application.DoEvents is its wait callback,
            // which processes pending window messages whenever it is called.
            var fbl = new FunctionBindingList(function)
            {
                SynchronizeInvoke = synchronizeInvoke,
                SynchronizeWaitMethod = Application.DoEvents
            };
            chartSeries.DataSource = fbl;
            chartSeries.Title = function.Name;
            // The data members have to match the property names the binding list exposes for each
            // variable.
            chartSeries.XValuesDataMember = firstArgument.DisplayName;
            chartSeries.YValuesDataMember = firstComponent.DisplayName;
            // Points keep the factory's default pointer style unless showPoints is false.
            if (!showPoints)
            {
                chartSeries.PointerStyle = PointerStyles.None;
            }            
            // A null colour leaves the colour the factory assigned.
            if (color != null)
            {
                chartSeries.Color = color.Value;
            }

            // Runs last, after the data source, both data members and all styling are set.
            chartSeries.CheckDataSource();

            return chartSeries;
        }

        public static IAreaChartSeries GetAreaSeries(IFunction function, Color fillColor, ISynchronizeInvoke synchronizeInvoke)
        {
            // Forwards with points shown and no hatch.
            return GetAreaSeries(function, fillColor, true, null, synchronizeInvoke);
        }

        public static IAreaChartSeries GetAreaSeries(IFunction function, Color fillColor, bool showPoints,  ISynchronizeInvoke synchronizeInvoke)
        {
            // Forwards with no hatch, so the area is drawn with a solid fill.
            return GetAreaSeries(function, fillColor, showPoints, null, synchronizeInvoke);
        }

        public static IAreaChartSeries GetAreaSeries(IFunction function, Color fillColor,
                                                            bool showPoints, HatchStyle? hatchStyle, ISynchronizeInvoke synchronizeInvoke)
        {
            ThrowWhenFunctionIsInvalid(function);

            var firstArgument = function.GetFirstArgumentVariableOfType<double>();
            ThrowWhenValueTypeIsNull(firstArgument);
            var argName = firstArgument.Name;

            var firstComponent = function.GetFirstComponentVariableOfType<double>();
            ThrowWhenValueTypeIsNull(firstComponent);
            var compName = firstComponent.Name;

            ThrowWhenFunctionVariableNamesAreInvalid(argName, compName);

            var chartSeries = ChartSeriesFactory.CreateAreaSeries(null);
            var fbl = new FunctionBindingList(function)
            {
                SynchronizeInvoke = synchronizeInvoke,
                SynchronizeWaitMethod = Application.DoEvents
            };
            chartSeries.DataSource = fbl;
            chartSeries.Title = function.Name;
            chartSeries.XValuesDataMember = firstArgument.DisplayName;
            chartSeries.YValuesDataMember = firstComponent.DisplayName;

            // The same colour is used for the area and its pointers.
            chartSeries.Color = fillColor;
            chartSeries.PointerColor = fillColor;

            // Unlike the line version, the check runs here before the pointer style and hatch are
            // set.
            chartSeries.CheckDataSource();

            if (!showPoints)
            {
                chartSeries.PointerStyle = PointerStyles.None;
            }

            // A hatch is applied only when a style is given, and it is drawn in fillColor, the
            // same colour as the area.
            if (hatchStyle != null)
            {
                chartSeries.UseHatch = true;
                chartSeries.HatchStyle = hatchStyle.Value;
                chartSeries.HatchColor = fillColor;
            }
            return chartSeries;
        }
    }
}
