using System;
using System.Collections.Generic;
using DalreNix.Plugins.SharpMapGis.Gui.Commands.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.Gui
{
    /// <summary>
    /// Implemented by plugins that need to keep layers holding certain data types out of a given
    /// spatial operation.
    /// </summary>
    public interface ISpatialOperationProviderPlugin
    {
        /// <summary>
        /// Returns the layer data types that may not be used for the given spatial operation
        /// </summary>
        /// <param name="operationCommand">Spatial operation command</param>
        IEnumerable<Type> GetExcludedLayerDataTypesForSpatialOperation(SpatialOperationCommandBase operationCommand);
    }
}
