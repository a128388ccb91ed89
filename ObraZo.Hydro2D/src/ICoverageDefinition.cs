/*
 * Describes a coverage through a default value and an evented list of spatial operations applied
 * to it.
 */
using System.ComponentModel;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Hydro2D.Operations;

namespace ObraZo.Hydro2D
{
    public interface ICoverageDefinition
    {
        double DefaultValue { get; set; }

        IEventedList<SpatialOperationInfo> Operations { get; set; }
    }
}
