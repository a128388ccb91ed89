/*
 * Checks that the data generator fills a function's argument with evenly spaced values from a
 * start and an interval, and sets the component to the given value on each new row. A second run
 * must append its rows after those already present. The second test expects an interval whose type
 * does not match the argument to be rejected.
 */
using System;
using System.Linq;
using DalreNix.Plugins.CommonTools.Functions;
using ObraZo.Functions;
using ObraZo.Functions.Generic;
using Xunit;

namespace DalreNix.Plugins.CommonTools.Tests
{
    public class GenerateDataServiceTest
    {
        [Fact]
        public void GenerateTenValuesFromStartAndInterval()
        {
            var series = new TimeSeries();
            series.Components.Add(new Variable<double>("value"));
            var start = new DateTime(2020, 1, 1);

            // Ten rows are made from the start, 10 minutes apart. The times fall at 0, 10, …, 90
            // minutes and each row's value is 4.2.
            new GenerateDataService(series, series.Time, start, TimeSpan.FromMinutes(10), new object[] { 4.2 }, 10).GenerateData();

            Assert.Equal(Enumerable.Range(0, 10).Select(i => start.AddMinutes(10 * i)), series.Time.Values);
            Assert.Equal(Enumerable.Repeat(4.2, 10), series.Components[0].Values.Cast<double>());

            // a second generation keeps the values already there and adds its rows after them
            new GenerateDataService(series, series.Time, start.AddHours(2), TimeSpan.FromMinutes(10), new object[] { 5.0 }, 3).GenerateData();
            Assert.Equal(13, series.Time.Values.Count);
            Assert.Equal(Enumerable.Repeat(4.2, 10).Concat(Enumerable.Repeat(5.0, 3)), series.Components[0].Values.Cast<double>());
        }

        [Fact]
        public void IntervalOfAnotherTypeThanTheArgumentIsRejected()
        {
            var function = new Function();
            var x = new Variable<double>("x");
            function.Arguments.Add(x);
            function.Components.Add(new Variable<double>("y"));

            // The argument holds doubles but the interval is the int 1, so GenerateData is
            // expected to throw ArgumentException.
            Assert.Throws<ArgumentException>(() => new GenerateDataService(function, x, 0.0, 1, new object[] { 1.0 }, 3).GenerateData());
        }
    }
}
