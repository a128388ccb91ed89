using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Functions.Filters;
using ObraZo.Functions.Generic;
using DalreNix.Plugins.CommonTools.Properties;

namespace DalreNix.Plugins.CommonTools.Functions 
{
    /// <summary>
    /// This class contains methods to create, expand or reduce (date)time values
    /// </summary>
    public class TimeSeriesGenerator
    {
        /// <summary>
        /// Removes old (date)time values and creates a set of new date timevalues from the given start until the given end with a given timestep.
        /// </summary>
        /// <param name="startTime">Start datetime</param>
        /// <param name="endTime">End datetime</param>
        /// <param name="timestep">Timestep </param>
        public void GenerateTimeSeries(IFunction function, DateTime startTime, DateTime endTime, TimeSpan timestep)
        {
            // Only the first DateTime argument is used; a function without one is left unchanged,
            // with no error.
            IVariable<DateTime> timeVariable = function.Arguments.OfType<IVariable<DateTime>>().FirstOrDefault();
            if (timeVariable != null) GenerateTimeSeries(timeVariable, startTime, endTime, timestep);
        }
        
        /// <summary>
        /// Removes old (date)time values and creates a set of new date timevalues from the given start until the given end with a given timestep.
        /// </summary>
        /// <param name="timeVariable">(date)time variable</param>
        /// <param name="startTime">Start datetime</param>
        /// <param name="endTime">End datetime</param>
        /// <param name="timestep">Timestep </param>
        public void GenerateTimeSeries(IVariable<DateTime> timeVariable, DateTime startTime, DateTime endTime, TimeSpan timestep)
        {
            ValidateStartEnd(endTime, startTime); 
            ValidateTimestep(timestep);
            
            // Start off with a clean slate, just the time (independent from values of the components)
            timeVariable.Clear();

            // Create date time values with the given end, start and timestep and store it into a list
            var newTimeValues = new List<DateTime>();
            // The end is included only when it falls on a step: from 00:00 to 01:00 with 25
            // minutes gives 00:00, 00:25 and 00:50.
            for (var timeToAdd = startTime; timeToAdd <= endTime; timeToAdd = timeToAdd.Add(timestep))
            {
                newTimeValues.Add(timeToAdd);
            }

            timeVariable.SetValues(newTimeValues);
        }

        /// <summary>
        /// Proportionally changes the (date)time values given a new start and end time
        /// </summary>
        /// <param name="function">About to be changed function with a (date)time series</param>
        /// <param name="startTime">Start DateTime</param>
        /// <param name="endTime">End DateTime</param>
        public void ResizeTimeSeries(IFunction function, DateTime startTime, DateTime endTime)
        {
            IVariable<DateTime> timeVariable = function.Arguments.OfType<IVariable<DateTime>>().FirstOrDefault();
            if (timeVariable != null) ResizeTimeSeries(timeVariable, startTime, endTime);
        }
        
        /// <summary>
        /// Proportionally changes the (date)time values given a new start and end time
        /// </summary>
        public void ResizeTimeSeries(IVariable<DateTime> timeVariable, DateTime startTime, DateTime endTime)
        {
            ValidateSeriesHasMultipleValues(timeVariable);
            ValidateStartEnd(endTime, startTime);
            
            // Trimming uses bounds moved one second inward, so a time exactly at the new start or
            // end is kept; times less than one second inside the old range are still removed.
            var oneSecond = new TimeSpan(0, 0, 0, 1); // constant used to determine overlap, strictly ordered ensures one second space between times

            // store slots and start/end times for easy inspection
            List<DateTime> timeslots = timeVariable.Values.ToList();
            var oldStart = timeslots[0];
            var oldEnd = timeslots[timeslots.Count - 1];
            // The step is taken from the first two times only, so uneven series extend with the
            // first gap.
            var timestep = timeslots[1] - oldStart; // substraction of two timeslots (datetimes) provides timestep (timespan)

            // remove times non-overlapping with new timespan
            ValidateTimesOverlap(oldStart, oldEnd, startTime, endTime);
            // The start side is handled before the end side; both use the old start, old end and
            // step read above.
            if (oldStart < startTime)
                RemoveTimesBetween(timeVariable, oldStart, startTime.Subtract(oneSecond)); // first non-overlapping timeslot should not be included
            else
                AddTimesTowardsGoal(timeVariable,oldStart, startTime, timestep);   
            
            if (oldEnd > endTime)
                RemoveTimesBetween(timeVariable, endTime.Add(oneSecond), oldEnd);
            else
                AddTimesTowardsGoal(timeVariable, oldEnd, endTime, timestep);
        }

        /// <summary>
        /// Add a range of times to a timesries starting with the initial value and continuing with steps of the given value, up to and including the given end time.
        /// </summary>
        /// <param name="timeVariable">Variable that has a timeseriesvalue as it's type.</param>
        /// <param name="existing">Existing time, the time from which time values should progress</param>
        /// <param name="goal">New time, should the goal for the datetime progression</param>
        /// <param name="timestep">Timestep, the steps with which old and goal should be connected.</param>
        private static void AddTimesTowardsGoal(IVariable<DateTime> timeVariable, DateTime existing, DateTime goal, TimeSpan timestep)
        {
            // The existing time itself is skipped, so only new times are added. Backward steps are
            // sorted ascending before adding.
            var moveForward = existing < goal; // moving forward or backwards in time?
            var timeslots = new List<DateTime>();

            var skipFirst = true;
            // Times are added only up to the goal, so from 10:00 back to 08:30 with a 1-hour step
            // adds only 09:00.
            for (var timeslot = existing;
                moveForward && timeslot <= goal || // continue moving forward UNTIL time is past end
                !moveForward && timeslot >= goal; // continue moving backward UNTIL time is below end
                timeslot = moveForward
                    ? timeslot.Add(timestep)
                    : timeslot.Subtract(timestep))
            {
                // skip last one of previous
                if (skipFirst)
                    skipFirst = false;
                else
                    timeslots.Add(timeslot);
            }

            timeVariable.AddValues(timeslots.OrderBy(t => t).ToList());
        }

        /// <summary>
        /// Removes time values inside function which are in between a given range of dates
        /// </summary>
        /// <param name="timeVariable">(date)time variable with values</param>
        /// <param name="from">from this DateTime, onwards</param>
        /// <param name="to">untill and including this DateTime</param>
        private static void RemoveTimesBetween(IVariable<DateTime> timeVariable, DateTime from, DateTime to)
        {
            // create filter to apply to function values:
            // given (date)time variable, and from times in that variable had start and end
            IEnumerable<DateTime> vfilter = timeVariable.Values.Where(t => t >= @from && t <= to);
            // The filter takes the matching values themselves, so every entry in the range is
            // removed.
            timeVariable.RemoveValues(new VariableValueFilter<DateTime>(timeVariable, vfilter)); 
        }

        /// <summary>
        /// Checks for feasable timesteps
        /// </summary>
        /// <param name="timestep">Difference in time between two (date)times</param>
        /// <exception cref="ArgumentException">Timestep does not have a duration</exception>
        private static void ValidateTimestep(TimeSpan timestep)
        {
            // A zero step would make the generate loop endless, and a negative one would never
            // reach the end. Sub-second positive steps also pass this check.
            if (timestep.TotalSeconds <= 0)
                throw new ArgumentException(Resources.TimeSeriesGenerator_ValidateTimestep_Timestep_has_no_duration);
        }
        
        /// <summary>
        /// Checks whether the range of dates overlap with an old (date)time series
        /// </summary>
        /// <param name="existingStart">Current start of the method-wide date (datetimes) (variable-wide) collection</param>
        /// <param name="existingEnd">Current end of the method-wide date (datetimes) (variable-wide) collection</param>
        /// <param name="newStart">New end of the date (datetimes) used (to adjust)</param>
        /// <param name="newEnd">New start of the date (datetimes) used (to adjust)</param>
        /// <exception cref="ArgumentException">If date times range from [earliesttime .. oldStart .. newEnd .. lattertime] or date times range from [earliesttime .. newStart .. oldEnd .. lattertime]</exception>
        private static void ValidateTimesOverlap(DateTime existingStart, DateTime existingEnd, DateTime newStart, DateTime newEnd)
        {
            // Touching ranges count as overlapping: a new end equal to the old start passes this
            // check.
            bool endsBeforeStart = existingStart > newEnd;
            bool startsAfterEnd = newStart > existingEnd;
            if (endsBeforeStart || startsAfterEnd) 
                throw new ArgumentException( Resources.TimeSeriesGenerator_ValidateTimesOverlap_The_old_time_interval_and_the_new_time_interval_do_not_overlap);
        }
        
        /// <summary>
        /// Checks that the dates given have a start earlier than the end date
        /// </summary>
        /// <exception cref="ArgumentException">Time evolves the wrong way around or is at the same time</exception>
        private static void ValidateStartEnd(DateTime endTime, DateTime startTime)
        {
            // Equal start and end are rejected too, so at least two distinct times are always in
            // range.
            if (endTime <= startTime)
                throw new ArgumentException(Resources.TimeSeriesGenerator_ValidateStartEnd_End_time_must_be_later_than_start_time);
        }

        /// <summary>
        /// Checks whether or not at least two date time values are given in the function
        /// </summary>
        /// <exception cref="ArgumentException">When time about to be expanded is already containing 0 or 1 value</exception>
        private static void ValidateSeriesHasMultipleValues(IVariable<DateTime> timeVariable)
        {
            // Two values are needed to derive the timestep in ResizeTimeSeries.
            if (timeVariable.Values.Count <2)
                throw new ArgumentException(Resources.TimeSeriesGenerator_ValidateSeriesHasMultipleValues_Timeseries_must_contain_2_or_more_values_in_order_to_be_expanded);
        }
    }
}
