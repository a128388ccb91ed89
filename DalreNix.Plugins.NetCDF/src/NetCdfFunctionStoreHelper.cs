/*
 * Converts between function variables and the variables of a NetCDF file for the function store.
 * Writing a variable yields its attribute list plus a typed _FillValue taken from the no-data
 * value. Reading builds a typed Variable whose value type comes from, in that order, the
 * converted_type attribute, units text containing " since ", or the stored data type. Filters
 * become sorted, contiguous index ranges per argument by intersecting the indexes each filter
 * selects. The time helpers turn stored doubles into DateTime values, either as milliseconds after
 * StartTime or from a "unit since reference" text. No state is kept apart from the logger and
 * constants.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Functions.Filters;
using ObraZo.Functions.Generic;
using ObraZo.Functions.ObraZo.Utils.Tuples;
using ObraZo.Utils.NetCdf;
using ObraZo.Utils.Reflection;
using DalreNix.Plugins.NetCDF.Properties;
using log4net;

namespace DalreNix.Plugins.NetCDF
{
    /// <summary>
    /// Translations between the variables of functions and the variables of a NetCDF file used by
    /// NetCdfFunctionStore: attributes, variables read from a file, index ranges selected by
    /// filters and times.
    /// </summary>
    public static class NetCdfFunctionStoreHelper
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (NetCdfFunctionStoreHelper));

        /// <summary>
        /// The no-data value travels under this attribute name: CreateNcAttributes writes it, and
        /// CreateVariable reads it back into NoDataValue instead of keeping it as a text attribute.
        /// </summary>
        private const string FillValueAttributeName = "_FillValue";

        /// <summary>
        /// Times are stored as milliseconds since this moment.
        /// </summary>
        public static readonly DateTime StartTime = new DateTime(1970, 1, 1);

        /// <summary>
        /// The attributes of the variable, and its no-data value as _FillValue.
        /// </summary>
        public static IEnumerable<NetCdfAttribute> CreateNcAttributes(IVariable variable)
        {
            // Every entry of the variable's attribute dictionary is copied as it is; the list is
            // made concrete so the fill value can be appended to it.
            var attributes = variable.Attributes.Select(a => new NetCdfAttribute(a.Key, a.Value)).ToList();
            // A _FillValue is added only when a no-data value is set and GetFillValueAttribute
            // accepts the value type; for other types it logs a warning and the attribute is left
            // out.
            if (variable.NoDataValue != null)
            {
                var fillValueAttribute = GetFillValueAttribute(variable);
                if (fillValueAttribute != null)
                {
                    attributes.Add(fillValueAttribute);
                }
            }
            return attributes;
        }

        /// <summary>
        /// A variable for the NetCDF variable: named after its dimension when it is the stored part
        /// of a converted type (named by the converted_type attribute), of type DateTime when its
        /// units are "... since ...". The attributes are copied, _FillValue becomes the no-data value
        /// and an independent variable along a dimension that is not unlimited gets its length as
        /// fixed size.
        /// </summary>
        public static IVariable CreateVariable(NetCdfFile ncFile, NetCdfVariable ncVariable, IEnumerable<ITypeConverter> typeConverters)
        {
            // The attributes are listed once because they are searched several times below.
            var attributes = ncFile.GetAttributes(ncVariable).ToList();
            var name = ncFile.GetVariableName(ncVariable);
            // The NetCDF variable must have at least one dimension; First() throws on a variable
            // that has none.
            var firstDimension = ncFile.GetDimensions(ncVariable).First();

            Type valueType;
            // The converted type takes precedence over time units, and time units take precedence
            // over the file's data type.
            var convertedType = GetText(attributes, NetCdfVariableAttributes.ConvertedType);
            if (convertedType != null)
            {
                valueType = GetConvertedType(convertedType, typeConverters);
                // The stored part of a converted type takes the name of its dimension rather than
                // the name of the NetCDF variable.
                name = ncFile.GetDimensionName(firstDimension);
            }
            else if (IsTime(GetText(attributes, "units")))
            {
                valueType = typeof (DateTime);
            }
            else
            {
                valueType = NetCdfConstants.GetClrDataType(ncFile.GetVariableDataType(ncVariable));
            }

            // The variable is a Variable<T> closed over the chosen value type and carries the
            // chosen name.
            var variable = (IVariable) TypeUtils.CreateGeneric(typeof (Variable<>), valueType, name);

            foreach (var attribute in attributes)
            {
                // The fill value keeps its raw value as typed in the file and becomes the no-data
                // value.
                if (attribute.Name == FillValueAttributeName)
                {
                    variable.NoDataValue = attribute.Value;
                    continue;
                }
                // All other values become invariant-culture text, so a double 0.5 is stored as
                // "0.5" whatever the machine's culture.
                variable.Attributes[attribute.Name] = Convert.ToString(attribute.Value, CultureInfo.InvariantCulture);
            }

            string text;
            // Interpolation and extrapolation are read back from enum names; Enum.Parse throws
            // ArgumentException on a name the enum does not have.
            if (variable.Attributes.TryGetValue(NetCdfVariableAttributes.InterpolationType, out text))
            {
                variable.InterpolationType = (InterpolationType) Enum.Parse(typeof (InterpolationType), text);
            }
            if (variable.Attributes.TryGetValue(NetCdfVariableAttributes.ExtrapolationType, out text))
            {
                variable.ExtrapolationType = (ExtrapolationType) Enum.Parse(typeof (ExtrapolationType), text);
            }

            // Only an independent variable along a dimension of fixed length gets a fixed size;
            // one along an unlimited dimension stays resizable.
            if (IsIndependentVariable(ncFile, ncVariable) && !ncFile.IsUnlimited(firstDimension))
            {
                variable.FixedSize = ncFile.GetDimensionLength(firstDimension);
            }

            return variable;
        }

        /// <summary>
        /// As the is_independent attribute says; without it (a file not written by the store) a
        /// coordinate variable (named like its only dimension) is independent.
        /// </summary>
        public static bool IsIndependentVariable(NetCdfFile ncFile, NetCdfVariable ncVariable)
        {
            var isIndependent = ncFile.GetAttributeValue(ncVariable, NetCdfVariableAttributes.IsIndependent);
            if (isIndependent != null)
            {
                // bool.Parse accepts "True" or "False" in any case and throws FormatException on
                // any other text.
                return bool.Parse(isIndependent);
            }

            var dimensions = ncFile.GetDimensions(ncVariable).ToList();
            // For example, a variable "x" with the single dimension "x" is independent, while a
            // variable with dimensions (time, x) is not.
            return dimensions.Count == 1 && ncFile.GetDimensionName(dimensions[0]) == ncFile.GetVariableName(ncVariable);
        }

        /// <summary>
        /// Per argument of the variable (the variable itself when independent) the index ranges
        /// (first and last index) its filters select: none when no filter is on it, one range
        /// (-1, -1) when the filters select nothing there.
        /// </summary>
        public static IList<IList<Pair<int, int>>> GetArgumentRanges(IVariable variable, IEnumerable<IVariableFilter> filters)
        {
            var filterList = filters.ToList();
            // Variables are compared through their topmost parent variable, so a filter on a child
            // variable still applies to the argument it derives from.
            var dimensions = variable.IsIndependent ? new[] {GetRoot(variable)} : variable.Arguments.Select(GetRoot).ToArray();

            var argumentRanges = new List<IList<Pair<int, int>>>();
            foreach (var dimension in dimensions)
            {
                IEnumerable<int> selected = null;
                // Several filters on the same dimension narrow each other: the selection becomes
                // the intersection of their index sets.
                foreach (var filter in filterList.Where(f => ReferenceEquals(GetRoot(f.Variable), dimension)))
                {
                    var indexes = GetIndexes(filter, dimension).ToList();
                    selected = selected == null ? indexes : selected.Intersect(indexes).ToList();
                }

                var ranges = new List<Pair<int, int>>();
                if (selected != null)
                {
                    // For example, selected indexes 5, 2, 3, 3, 7 sort to 2, 3, 5, 7, and the loop
                    // below turns them into the ranges (2,3), (5,5) and (7,7).
                    var sorted = selected.Distinct().OrderBy(i => i).ToList();
                    if (sorted.Count == 0)
                    {
                        // The (-1,-1) marker tells "filtered down to nothing" apart from an empty
                        // list, which means no filter and therefore the whole dimension.
                        ranges.Add(new Pair<int, int>(-1, -1));
                    }
                    foreach (var index in sorted)
                    {
                        if (ranges.Count > 0 && ranges[ranges.Count - 1].Second == index - 1)
                        {
                            ranges[ranges.Count - 1].Second = index;
                        }
                        else
                        {
                            ranges.Add(new Pair<int, int>(index, index));
                        }
                    }
                }
                // One list is added per dimension, in argument order, so positions line up with
                // the variable's arguments.
                argumentRanges.Add(ranges);
            }
            return argumentRanges;
        }

        /// <summary>
        /// The values repeated up to count values (one value for a whole slice); values enough
        /// already are returned as they are.
        /// </summary>
        public static IEnumerable<T> ExpandValuesWhenNeeded<T>(IEnumerable<T> values, int count)
        {
            // An array is used without copying; any other sequence is enumerated once.
            var valuesArray = values as T[] ?? values.ToArray();
            // An empty sequence is returned as it is, because there is nothing to repeat (and the
            // modulo below would divide by zero).
            if (valuesArray.Length == 0 || valuesArray.Length >= count)
            {
                return valuesArray;
            }
            // Values are repeated cyclically: two values a, b with count 5 give a, b, a, b, a.
            return Enumerable.Range(0, count).Select(i => valuesArray[i%valuesArray.Length]).ToArray();
        }

        /// <summary>
        /// The time of a value stored as milliseconds since StartTime (whole milliseconds).
        /// </summary>
        public static DateTime GetDateTimeUnixEpoch(double value)
        {
            // The cast to long truncates the fraction, so 1500.9 becomes 1500 milliseconds after
            // StartTime.
            return StartTime.AddMilliseconds((long) value);
        }

        /// <summary>
        /// The time of a value in units such as "days since 2000-01-01 00:00:00" (CF conventions).
        /// </summary>
        public static DateTime GetDateTime(double value, string unitString)
        {
            // A null unit text is treated as empty and so fails below; "hours since <reference>"
            // splits into "hours" and the reference text.
            var parts = (unitString ?? "").Split(new[] {" since "}, StringSplitOptions.None);
            long ticksPerUnit;
            DateTime reference;
            // The reference has any " UTC" and trailing Z removed, is parsed as universal time and
            // kept in UTC. Exactly two parts, a known unit and a parseable reference are all
            // required, and any failure throws FormatException.
            if (parts.Length != 2 || !TryGetTicksPerUnit(parts[0].Trim(), out ticksPerUnit) ||
                !DateTime.TryParse(parts[1].Trim().Replace(" UTC", "").TrimEnd('Z'), CultureInfo.InvariantCulture,
                                   DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out reference))
            {
                throw new FormatException(string.Format(Resources.NetCdfFunctionStoreHelper_GetDateTime_Failed_to_parse_NetCdf_date_unit_string___0_, unitString));
            }
            // For example, value 1.5 in hours gives 1.5 × 36,000,000,000 = 54,000,000,000 ticks,
            // which is 90 minutes after the reference; the product is rounded to whole ticks.
            return reference.AddTicks((long) Math.Round(value*ticksPerUnit));
        }

        private static bool TryGetTicksPerUnit(string unit, out long ticksPerUnit)
        {
            // Units are matched regardless of case; no unit longer than a day, such as months or
            // years, is recognised, so such text fails.
            switch (unit.ToLowerInvariant())
            {
                case "milliseconds":
                case "millisecond":
                case "ms":
                    ticksPerUnit = TimeSpan.TicksPerMillisecond;
                    return true;
                case "seconds":
                case "second":
                case "secs":
                case "sec":
                case "s":
                    ticksPerUnit = TimeSpan.TicksPerSecond;
                    return true;
                case "minutes":
                case "minute":
                case "mins":
                case "min":
                    ticksPerUnit = TimeSpan.TicksPerMinute;
                    return true;
                case "hours":
                case "hour":
                case "hrs":
                case "hr":
                case "h":
                    ticksPerUnit = TimeSpan.TicksPerHour;
                    return true;
                case "days":
                case "day":
                case "d":
                    ticksPerUnit = TimeSpan.TicksPerDay;
                    return true;
            }
            // The out parameter must be assigned even on failure; 0 is never used because the
            // caller stops on a false result.
            ticksPerUnit = 0;
            return false;
        }

        private static bool IsTime(string units)
        {
            // Only " since " with its surrounding spaces marks time units; any other units leave
            // the stored data type in charge.
            return units != null && units.Contains(" since ");
        }

        private static NetCdfAttribute GetFillValueAttribute(IVariable variable)
        {
            var type = variable.ValueType;
            // A _FillValue is written only for these five numeric types.
            if (type != typeof (double) && type != typeof (float) && type != typeof (int) && type != typeof (short) && type != typeof (byte))
            {
                log.WarnFormat(Resources.NetCdfFunctionStoreHelper_GetFillValueAttribute_Using__FillValue_for_variable_of_type___0___is_not_supported_, type);
                return null;
            }
            // The no-data value is converted to the variable's own type so the attribute type
            // matches the data; ChangeType throws if that conversion is impossible.
            return new NetCdfAttribute(FillValueAttributeName, Convert.ChangeType(variable.NoDataValue, type, CultureInfo.InvariantCulture));
        }

        private static Type GetConvertedType(string convertedType, IEnumerable<ITypeConverter> typeConverters)
        {
            // The converters are first searched for an exact match on the full type name.
            var typeConverter = typeConverters.FirstOrDefault(c => c.ConvertedType.ToString() == convertedType);
            if (typeConverter != null)
            {
                return typeConverter.ConvertedType;
            }

            // a more specific type than the converters know (e.g. a feature type)
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(convertedType)).FirstOrDefault(t => t != null);
            // A type found by name in a loaded assembly is accepted only if some converter handles
            // a base type of it; otherwise NotSupportedException is thrown.
            if (type == null || !typeConverters.Any(c => c.ConvertedType.IsAssignableFrom(type)))
            {
                throw new NotSupportedException(string.Format(Resources.NetCdfFunctionStoreHelper_CreateVariable_No_type_converter_for_type__0__specified, convertedType));
            }
            return type;
        }

        private static string GetText(IEnumerable<NetCdfAttribute> attributes, string name)
        {
            var attribute = attributes.FirstOrDefault(a => a.Name == name);
            // A value that is not a string reads as null, the same as a missing attribute.
            return attribute == null ? null : attribute.Value as string;
        }

        private static IEnumerable<int> GetIndexes(IVariableFilter filter, IVariable dimension)
        {
            var valueFilter = filter as IVariableValueFilter;
            if (valueFilter != null)
            {
                var values = dimension.Values;
                // The position of each filter value in the dimension's values is used; values not
                // present give -1 and are dropped.
                return valueFilter.Values.Cast<object>().Select(values.IndexOf).Where(i => i >= 0);
            }

            var rangeFilter = filter as VariableIndexRangeFilter;
            if (rangeFilter != null)
            {
                // The range includes both ends: MinIndex 2 and MaxIndex 4 give 2, 3, 4.
                return Enumerable.Range(rangeFilter.MinIndex, rangeFilter.MaxIndex - rangeFilter.MinIndex + 1);
            }

            var rangesFilter = filter as VariableIndexRangesFilter;
            if (rangesFilter != null)
            {
                // Each pair may be given in either order: (6,3) gives 3, 4, 5, 6.
                return rangesFilter.IndexRanges.SelectMany(r => Enumerable.Range(Math.Min(r.First, r.Second), Math.Abs(r.Second - r.First) + 1));
            }

            // Any remaining filter kind is cast to an aggregation filter, which throws
            // InvalidCastException for other types. MinIndex 1, StepSize 3 and Count 3 give 1, 4,
            // 7.
            var aggregationFilter = (VariableAggregationFilter) filter;
            return Enumerable.Range(0, aggregationFilter.Count).Select(i => aggregationFilter.MinIndex + i*aggregationFilter.StepSize);
        }

        private static IVariable GetRoot(IVariable variable)
        {
            // The walk climbs Parent while it is a variable, and the topmost variable stands for
            // the dimension.
            while (variable.Parent is IVariable)
            {
                variable = (IVariable) variable.Parent;
            }
            return variable;
        }
    }
}
