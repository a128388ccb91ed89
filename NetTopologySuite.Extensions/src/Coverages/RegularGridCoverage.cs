using System.Linq;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Geometries;
using ObraZo.Functions;
using ObraZo.Functions.Generic;

namespace NetTopologySuite.Extensions.Coverages
{
    /// <summary>
    /// A coverage on a regular grid: arguments Y and X (after Time, when time-dependent) with
    /// SizeY and SizeX grid points DeltaY and DeltaX apart, the first at Origin, and one value
    /// per grid point. PointPosition tells where in its cell a grid point lies.
    /// </summary>
    public class RegularGridCoverage : Coverage, IRegularGridCoverage
    {
        private double deltaX = 1;
        private double deltaY = 1;
        private IPoint origin = new NetTopologySuite.Geometries.Point(0, 0);

        public RegularGridCoverage() : base("grid")
        {
            Arguments.Add(new Variable<double>("y"));
            Arguments.Add(new Variable<double>("x"));
            Components.Add(new Variable<double>("value") { NoDataValue = -999.0 });
        }

        public RegularGridCoverage(int sizeX, int sizeY, double deltaX, double deltaY) : this()
        {
            Resize(sizeX, sizeY, deltaX, deltaY, new NetTopologySuite.Geometries.Point(0, 0));
        }

        /// <summary>
        /// The last argument with double values.
        /// </summary>
        public virtual IVariable<double> X
        {
            get { return Arguments.OfType<IVariable<double>>().Last(); }
        }

        /// <summary>
        /// The argument with double values before X.
        /// </summary>
        public virtual IVariable<double> Y
        {
            get
            {
                var coordinates = Arguments.OfType<IVariable<double>>().ToList();
                return coordinates[coordinates.Count - 2];
            }
        }

        public virtual int SizeX
        {
            get { return X.Values.Count; }
        }

        public virtual int SizeY
        {
            get { return Y.Values.Count; }
        }

        /// <summary>
        /// The distance between the first two X values (as set by Resize for fewer values).
        /// </summary>
        public virtual double DeltaX
        {
            get { return X.Values.Count > 1 ? X.Values[1] - X.Values[0] : deltaX; }
        }

        public virtual double DeltaY
        {
            get { return Y.Values.Count > 1 ? Y.Values[1] - Y.Values[0] : deltaY; }
        }

        /// <summary>
        /// The first grid point (as set by Resize for a grid without points).
        /// </summary>
        public virtual IPoint Origin
        {
            get
            {
                return X.Values.Count > 0 && Y.Values.Count > 0
                           ? new NetTopologySuite.Geometries.Point(X.Values[0], Y.Values[0])
                           : origin;
            }
        }

        public virtual RegularGridPointPosition PointPosition { get; set; }

        /// <summary>
        /// The outline of the cells of the grid.
        /// </summary>
        public override IGeometry Geometry
        {
            get
            {
                // a grid point is the centre or the upper right corner of its cell
                var offset = PointPosition == RegularGridPointPosition.CellCenter ? 0.5 : 1.0;
                var minX = Origin.X - offset * DeltaX;
                var minY = Origin.Y - offset * DeltaY;
                var maxX = minX + SizeX * DeltaX;
                var maxY = minY + SizeY * DeltaY;
                return new NetTopologySuite.Geometries.Polygon(new NetTopologySuite.Geometries.LinearRing(new[]
                    {
                        new Coordinate(minX, minY), new Coordinate(maxX, minY), new Coordinate(maxX, maxY),
                        new Coordinate(minX, maxY), new Coordinate(minX, minY)
                    }), null);
            }
            set { }
        }

        public virtual void Resize(int sizeX, int sizeY, double deltaX, double deltaY, IPoint origin)
        {
            this.deltaX = deltaX;
            this.deltaY = deltaY;
            this.origin = origin;
            Clear();
            Y.SetValues(Enumerable.Range(0, sizeY).Select(i => origin.Y + i * deltaY));
            X.SetValues(Enumerable.Range(0, sizeX).Select(i => origin.X + i * deltaX));
        }
    }
}
