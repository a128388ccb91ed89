using System;
using ObraZo.Functions.Generic;

namespace ObraZo.Functions
{
    /// <summary>
    /// A function of time.
    /// </summary>
    public interface ITimeSeries : IFunction
    {
        IVariable<DateTime> Time { get; }
    }
}
