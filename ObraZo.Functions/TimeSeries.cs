using System;
using ObraZo.Functions.Generic;
using ObraZo.Utils.Aop;

namespace ObraZo.Functions
{
    /// <summary>
    /// A function with time as its (first) argument; components are added by the user of it.
    /// </summary>
    [Entity]
    [Serializable]
    public class TimeSeries : Function, ITimeSeries
    {
        public TimeSeries() : base("time series")
        {
            Arguments.Add(new Variable<DateTime>("Time"));
        }

        public virtual IVariable<DateTime> Time
        {
            get { return (IVariable<DateTime>) Arguments[0]; }
        }
    }
}
