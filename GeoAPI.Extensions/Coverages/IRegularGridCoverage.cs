using GeoAPI.Geometries;
using ObraZo.Functions.Generic;

namespace GeoAPI.Extensions.Coverages
{
    /// <summary>
    /// A coverage on a regular grid of SizeX by SizeY cells of DeltaX by DeltaY starting at Origin.
    /// </summary>
    public interface IRegularGridCoverage : ICoverage
    {
        IVariable<double> X { get; }

        IVariable<double> Y { get; }

        int SizeX { get; }

        int SizeY { get; }

        double DeltaX { get; }

        double DeltaY { get; }

        IPoint Origin { get; }

        /// <summary>
        /// Where in its cell a grid point lies.
        /// </summary>
        RegularGridPointPosition PointPosition { get; set; }

        /// <summary>
        /// Makes the grid sizeX by sizeY cells of deltaX by deltaY from origin; the values are set
        /// to the default value.
        /// </summary>
        void Resize(int sizeX, int sizeY, double deltaX, double deltaY, IPoint origin);
    }
}
