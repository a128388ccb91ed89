/*
 * Holds descriptive metadata for one time series and copies it onto a TimeSeries function. SetName
 * fills Parameter, Location and Station from the parts of an underscore-separated name.
 * SetToFunction then writes the name, the component names, the text attributes, the unit and the
 * time interpolation settings onto the target series.
 */
using System;
using ObraZo.Functions;
using ObraZo.Functions.Generic;
using ObraZo.Units;
using ObraZo.Utils;
using ObraZo.Utils.Data;
using DalreNix.Plugins.CommonTools.Properties;

namespace DalreNix.Plugins.CommonTools.Functions
{
    /// <summary>
    /// Attributes to set on a (time series) function as a whole
    /// </summary>
    public class TimeSeriesAttributes : IFunctionAttributes
    {
        private string[] componentNames;

        /// <summary>
        /// Starting the strings as empty means that, unless they are reassigned, SetToFunction adds
        /// empty strings as attribute values rather than null.
        /// </summary>
        public TimeSeriesAttributes()
        {
            Name = "";
            Location = "";
            Parameter = "";
            Station = "";
        }

        public string Name { get; set; }

        public void SetName(string name)
        {
            Name = name;
            // A name such as "WL_Bridge_3" gives Parameter "WL", Location "Bridge" and Station
            // "3". A name with two parts leaves Station unchanged, and a name without '_' leaves
            // all three unchanged.
            if (name.Contains("_"))
            {
                var nameSplitted = name.Split('_');
                Parameter = nameSplitted[0];
                Location = nameSplitted[1];
                if (nameSplitted.Length > 2)
                    Station = nameSplitted[2];
            }
        }
        
        public void SetComponentNames(string[] names)
        {
            componentNames = names;
        }

        public string Parameter { get; set; }

        public string Location { get; set; }

        public string Station { get; set; }

        public double X { get; set; }

        public double Y { get; set; }
        
        public string Unit { get; set; }

        /// <summary>
        /// Property InterpolationType
        /// </summary>
        public InterpolationType InterpolationType { get; set; }

        /// <summary>
        /// Property ExtrapolationType
        /// </summary>
        public ExtrapolationType ExtrapolationType { get; set; }

        /// <summary>
        /// Sets the stored attribute data to a function's attributes
        /// </summary>
        /// <exception cref="ArgumentException">When the function is not a time series</exception>
        public void SetToFunction(IFunction function)
        {
            var timeSeries = function as TimeSeries;
            // Only a TimeSeries carries the Attributes dictionary and the Time variable used
            // below, so any other function is rejected.
            if (timeSeries == null)
                throw new ArgumentException(Resources.TimeSeriesAttributes_SetToFunction_Setting_attributes_on_non_time_series_function_is_not_supported);

            timeSeries.Name = Name;

            if (componentNames != null)
            {
                // Bounded by the shorter count: with three names and two components, only the
                // first two names are used; with one name and two components, the second component
                // keeps its name.
                for (int i = 0; i < Math.Min(componentNames.Length, function.Components.Count); i++)
                    function.Components[i].Name = componentNames[i];
            }
            
            timeSeries.Attributes.Add("Parameter", Parameter);
            timeSeries.Attributes.Add("Location", Location);
            timeSeries.Attributes.Add("Station", Station);
            // Convert.ToString formats the coordinates with the current culture.
            timeSeries.Attributes.Add("X", Convert.ToString(X));
            timeSeries.Attributes.Add("Y", Convert.ToString(Y));
            // Each component gets its own Unit instance, all built from the same Unit string.
            foreach (var component in function.Components)
                component.Unit = new Unit(Unit);

            timeSeries.Time.InterpolationType = InterpolationType;
            timeSeries.Time.ExtrapolationType = ExtrapolationType;
        }
    }
}
