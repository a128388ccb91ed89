/*
 * A point feature that exposes its name and the coordinates of its geometry as feature attributes.
 */
using ObraZo.Utils;
using GeoAPI.Extensions.Feature;

namespace ObraZo.Hydro2D.Features
{
    public class Feature2DPoint : Feature2D
    {
        [FeatureAttribute]
        public override string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        [FeatureAttribute]
        public double X
        {
            // Any geometry that is not a point, including null, yields NaN instead of throwing.
            get { return Geometry is GeoAPI.Geometries.IPoint ? Geometry.Coordinate.X : double.NaN; }
        }

        [FeatureAttribute]
        public double Y
        {
            get { return Geometry is GeoAPI.Geometries.IPoint ? Geometry.Coordinate.Y : double.NaN; }
        }
    }
}
