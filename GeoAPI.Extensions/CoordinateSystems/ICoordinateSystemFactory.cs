using System.Collections.Generic;
using GeoAPI.CoordinateSystems.Transformations;

namespace GeoAPI.Extensions.CoordinateSystems
{
    /// <summary>
    /// Creates coordinate systems and the transformations between them.
    /// </summary>
    public interface ICoordinateSystemFactory
    {
        ICoordinateSystem CreateFromEPSG(int code);

        ICoordinateTransformation CreateTransformation(ICoordinateSystem src, ICoordinateSystem dst);

        /// <summary>
        /// The systems a user can choose from.
        /// </summary>
        IList<ICoordinateSystem> SupportedCoordinateSystems { get; }
    }
}
