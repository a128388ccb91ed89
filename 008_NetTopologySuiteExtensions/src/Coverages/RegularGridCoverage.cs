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
            Components.Add(new Variable<double>("value"));
        }

        public RegularGridCoverage(int sizeX, int sizeY, double deltaX, double deltaY) : this()
        {
            Resize(sizeX, sizeY, deltaX, deltaY, new NetTopologySuite.Geometries.Point(0, 0));
        }

        public virtual IVariable<double> X
        {
            get { return (IVariable<double>) Arguments.First(a => a.Name == "x"); }
        }

        public virtual IVariable<double> Y
        {
            get { return (IVariable<double>) Arguments.First(a => a.Name == "y"); }
        }

        public virtual int SizeX
        {
            get { return X.Values.Count; }
        }

        public virtual int SizeY
        {
            get { return Y.Values.Count; }
        }

        public virtual double DeltaX
        {
            get { return deltaX; }
        }

        public virtual double DeltaY
        {
            get { return deltaY; }
        }

        public virtual IPoint Origin
        {
            get { return origin; }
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
                var minX = origin.X - offset * deltaX;
                var minY = origin.Y - offset * deltaY;
                var maxX = minX + SizeX * deltaX;
                var maxY = minY + SizeY * deltaY;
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
