/*
 * Checks that the time series navigator moves a function view's time selection through the times
 * of its time series. The series holds three times an hour apart. The view selects the first time
 * as soon as it gets the series as data.
 */
using System;
using System.Linq;
using DalreNix.Plugins.CommonTools.Gui.Forms.Functions;
using ObraZo.Functions;
using ObraZo.Functions.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalreNix.Plugins.CommonTools.Gui.Tests
{
    public class TimeSeriesNavigatorTest
    {
        [Fact]
        public void NavigatorStepsThroughTheTimesOfTheTimeSeriesView()
        {
            var series = new TimeSeries();
            series.Components.Add(new Variable<double>("value"));
            var times = Enumerable.Range(0, 3).Select(i => new DateTime(2020, 1, 1).AddHours(i)).ToArray();
            series.Time.SetValues(times);

            using (var view = new MultipleFunctionView { Data = series })
            using (var navigator = new TimeSeriesNavigator { Data = view })
            {
                Assert.Equal(times[0], view.TimeSelectionStart);

                navigator.SelectNextTime();
                Assert.Equal(times[1], view.TimeSelectionStart);

                navigator.SelectLastTime();
                navigator.SelectNextTime(); // past the last time it starts again at the first
                Assert.Equal(times[0], view.TimeSelectionStart);

                // Stepping back from the first time wraps around to the last one, the third time.
                navigator.SelectPreviousTime();
                Assert.Equal(times[2], view.TimeSelectionStart);
            }
        }
    }
}
