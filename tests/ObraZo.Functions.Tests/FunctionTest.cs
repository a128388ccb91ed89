/*
 * Exercises the function model, in which argument variables hold sorted unique values that span a
 * grid and component variables fill that grid. The tests cover the indexer, value and index
 * filters, removal, clearing, no-data handling, cloning, interpolation, change events and a
 * binding list. In each case they check that argument and component values stay aligned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObraZo.Functions.Binding;
using ObraZo.Functions.Filters;
using ObraZo.Functions.Generic;
using Xunit;

namespace ObraZo.Functions.Tests
{
    public class FunctionTest
    {
        /// <summary>
        /// A function of a year and a named item (items are not comparable), as the ecological data
        /// of a surface water unit.
        /// </summary>
        private static Function CreateYearItemFunction()
        {
            // With two arguments the float component is a two-dimensional array, years by items.
            var function = new Function();
            function.Arguments.Add(new Variable<int>("year"));
            function.Arguments.Add(new Variable<Item>("item"));
            function.Components.Add(new Variable<float>("value"));
            return function;
        }

        [Fact]
        public void IndexerReadsNullForAbsentArgumentValuesAndCreatesThemOnSet()
        {
            var function = CreateYearItemFunction();
            var a = new Item("a");
            var b = new Item("b");

            // Reading an absent argument combination returns null and adds no values.
            Assert.Null(function[2001, a]);

            // Setting 2003,b then 2001,a then 2001,b: years sort to 2001, 2003, while items, which
            // cannot be compared, keep insertion order b, a.
            function[2003, b] = 3f;
            function[2001, a] = 1f;
            function[2001, b] = 2f;

            Assert.Equal(new[] { 2001, 2003 }, function.Arguments[0].Values.Cast<int>());
            Assert.Equal(new[] { b, a }, function.Arguments[1].Values.Cast<Item>());
            Assert.Equal(2f, function[2001, b]);
            Assert.Equal(1f, function[2001, a]);
            Assert.Equal(3f, function[2003, b]);
            // 2003,a was never set, but both its argument values exist, so the grid cell holds the
            // float default 0; 2002 does not exist, so that read is null.
            Assert.Equal(0f, function[2003, a]);
            Assert.Null(function[2002, a]);
            Assert.Equal(new[] { 2, 2 }, function.Components[0].Values.Shape);
            // Fixing only the year returns its row in item order, b then a.
            Assert.Equal(new[] { 2f, 1f }, ((IEnumerable<float>) function[2001]).ToArray());
        }

        [Fact]
        public void ArgumentValuesStaySortedAndUniqueAndComponentValuesFollowThem()
        {
            var function = new Function();
            var x = new Variable<double>("x");
            var y = new Variable<double>("y") { DefaultValue = -1.0 };
            function.Arguments.Add(x);
            function.Components.Add(y);

            // x 3,1 is stored as 1,3, and y 10,30 then lines up as 10 at 1 and 30 at 3.
            x.SetValues(new[] { 3.0, 1.0 });
            y.SetValues(new[] { 10.0, 30.0 });
            // Inserting 2 between them gives y the default -1 at the new index.
            x.Values.Add(2.0);
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, x.Values);
            Assert.Equal(new[] { 10.0, -1.0, 30.0 }, y.Values);

            // replacing an argument value moves the component value along
            x.Values[0] = 5.0;
            // 5 is moved to the sorted end, and the 10 that belonged to the replaced 1 goes with
            // it.
            Assert.Equal(new[] { 2.0, 3.0, 5.0 }, x.Values);
            Assert.Equal(new[] { -1.0, 30.0, 10.0 }, y.Values);

            x.Values.Remove(3.0);
            Assert.Equal(new[] { -1.0, 10.0 }, y.Values);

            // Duplicates are rejected by both Add and the indexer setter, leaving x as it was.
            Assert.Throws<ArgumentException>(() => x.Values.Add(2.0));
            Assert.Throws<ArgumentException>(() => x.Values[0] = 5.0);
            Assert.Equal(new[] { 2.0, 5.0 }, x.Values);

            // With the check off, a duplicate 2 is accepted and y grows to three values.
            x.SkipUniqueValuesCheck = true;
            x.AddValues(new[] { 2.0 });
            Assert.Equal(3, y.Values.Count);
        }

        [Fact]
        public void FilteredGetAndSetSelectByValueAndIndex()
        {
            var series = new TimeSeries();
            series.Components.Add(new Variable<double>("q"));
            var t0 = new DateTime(2000, 1, 1);
            var times = Enumerable.Range(0, 4).Select(i => t0.AddHours(i)).ToArray();

            // values for argument values that do not exist yet create them; one value fills all
            series.SetValues(new[] { 7.0 }, new VariableValueFilter<DateTime>(series.Time, times));
            // The index range 1 to 2 covers both ends, so two values replace the 7s at positions 1
            // and 2.
            series.SetValues(new[] { 1.0, 2.0 }, new VariableIndexRangeFilter(series.Time, 1, 2));

            Assert.Equal(times, series.Time.Values);
            Assert.Equal(new[] { 7.0, 1.0, 2.0, 7.0 }, series.GetValues<double>());
            // Values come back in argument order, not filter order: times[3], times[2] gives 2
            // then 7.
            Assert.Equal(new[] { 2.0, 7.0 }, series.GetValues<double>(new VariableValueFilter<DateTime>(series.Time, new[] { times[3], times[2] })));
            // A time with no argument value matches nothing and gives an empty result.
            Assert.Empty(series.GetValues<double>(new VariableValueFilter<DateTime>(series.Time, t0.AddDays(1))));

            // a filtered function follows the values of its filter
            var timeFilter = new VariableValueFilter<DateTime>(series.Time, times[1]);
            var filtered = series.Filter(timeFilter);
            Assert.Equal(new[] { 1.0 }, filtered.GetValues<double>());
            // Changing the filter value after Filter re-selects, so the same filtered function now
            // shows times[2] and its value 2.
            timeFilter.Values[0] = times[2];
            Assert.Equal(new[] { 2.0 }, filtered.Components[0].Values.Cast<double>());
            Assert.Equal(new[] { times[2] }, filtered.Arguments[0].Values.Cast<DateTime>());
        }

        [Fact]
        public void RemovingArgumentValuesRemovesTheComponentValuesAtThem()
        {
            var function = CreateYearItemFunction();
            var a = new Item("a");
            var b = new Item("b");
            function[2001, a] = 1f;
            function[2002, b] = 4f;
            function[2003, a] = 5f;

            // Removing years 2001 and 2003 leaves the 2002 row with items a then b: a was never
            // set there and reads 0, b holds 4.
            function.RemoveValues(new VariableValueFilter<int>(function.Arguments[0], new[] { 2001, 2003 }));
            Assert.Equal(new[] { 2002 }, function.Arguments[0].Values.Cast<int>());
            Assert.Equal(new[] { 0f, 4f }, function.Components[0].Values.Cast<float>());

            // Clear empties the item argument too, not only the component values.
            function.Clear();
            Assert.Equal(0, function.GetValues().Count);
            Assert.Empty(function.Arguments[1].Values);
        }

        [Fact]
        public void NoDataValuesAreLeftOutOfMinimumAndMaximum()
        {
            var variable = new Variable<double>("v") { NoDataValue = -999.0 };
            Assert.Null(((IVariable) variable).MinValue);

            var function = new Function();
            function.Arguments.Add(new Variable<int>("i"));
            function.Components.Add(variable);
            function.Arguments[0].SetValues(new[] { 0, 1, 2, 3 });
            // The no-data value -999 and NaN are skipped, leaving 4 and -2 as maximum and minimum.
            variable.SetValues(new[] { -999.0, 4.0, double.NaN, -2.0 });

            Assert.Equal(-2.0, variable.MinValue);
            Assert.Equal(4.0, ((IVariable) variable).MaxValue);
        }

        [Fact]
        public void CloneHoldsTheValuesAndIsIndependentOfTheOriginal()
        {
            var function = CreateYearItemFunction();
            var a = new Item("a");
            function[2001, a] = 1f;

            // Writes to the clone, including a new year 2002, leave the original with only 2001,a
            // at 1.
            var clone = (IFunction) function.Clone();
            clone[2001, a] = 9f;
            clone[2002, a] = 8f;

            Assert.Equal(1f, function[2001, a]);
            Assert.Null(function[2002, a]);
            Assert.Equal(new[] { 9f, 8f }, clone.GetValues().Cast<float>());
            Assert.NotSame(function.Arguments[0], clone.Arguments[0]);
        }

        [Fact]
        public void EvaluateInterpolatesAndExtrapolatesAlongAnArgument()
        {
            var function = new Function();
            var x = new Variable<double>("x") { ExtrapolationType = ExtrapolationType.Constant };
            function.Arguments.Add(x);
            function.Components.Add(new Variable<double>("y"));
            x.SetValues(new[] { 0.0, 10.0 });
            function.SetValues(new[] { 1.0, 3.0 });

            // Linear between 0,1 and 10,3: at 5 the value is 1 + (3 - 1) * 5 / 10 = 2.
            Assert.Equal(2.0, function.Evaluate<double>(new VariableValueFilter<double>(x, 5.0)));
            // Beyond the last argument value, constant extrapolation returns the last value, 3.
            Assert.Equal(3.0, function.Evaluate<double>(new VariableValueFilter<double>(x, 20.0)));
            x.InterpolationType = InterpolationType.Constant;
            // Constant interpolation holds the value of the preceding point 0, which is 1.
            Assert.Equal(1.0, function.Evaluate<double>(new VariableValueFilter<double>(x, 9.0)));
        }

        [Fact]
        public void FunctionRaisesChangesOfItsValuesAndOfItsVariables()
        {
            var function = CreateYearItemFunction();
            var events = new List<string>();
            function.ValuesChanged += (s, e) => events.Add("values " + ((IFunction) e.Function).Name);
            function.PropertyChanged += (s, e) => events.Add(((IFunction) s).Name + "." + e.PropertyName);

            function[2001, new Item("a")] = 1f;
            events.Clear();
            // Overwriting an existing cell raises ValuesChanged, whose Function is the component
            // named value, before the function's own PropertyChanged for Values; renaming the
            // component then reaches the function's handler with the component as sender.
            function[2001, function.Arguments[1].Values[0]] = 2f;
            function.Components[0].Name = "score";

            Assert.Equal(new[] { "values value", "function.Values", "score.Name" }, events);
        }

        [Fact]
        public void BindingListShowsRowsPerArgumentValueAndWritesEditsToTheFunction()
        {
            var series = new TimeSeries();
            series.Components.Add(new Variable<double>("q"));
            var t0 = new DateTime(2000, 1, 1);
            series[t0] = 1.0;
            var list = new FunctionBindingList(series);
            var columns = ((ITypedList) list).GetItemProperties(null);

            Assert.Equal(new[] { "Time", "q" }, columns.Cast<PropertyDescriptor>().Select(p => p.Name));
            columns[1].SetValue(list[0], 5.0);
            Assert.Equal(5.0, series[t0]);

            // A new row gets a time one day after the last.
            list.AddNew();
            Assert.Equal(new[] { t0, t0.AddDays(1) }, series.Time.Values);

            // Setting a new time in the series adds a third row to the list.
            series[t0.AddDays(5)] = 2.0;
            Assert.Equal(3, list.Count);
            Assert.Equal(2.0, columns[1].GetValue(list[2]));
        }

        /// <summary>
        /// Item has no ordering or equality override, so its argument values keep insertion order;
        /// ToString returns the name.
        /// </summary>
        private class Item
        {
            private readonly string name;

            public Item(string name)
            {
                this.name = name;
            }

            public override string ToString()
            {
                return name;
            }
        }
    }
}
