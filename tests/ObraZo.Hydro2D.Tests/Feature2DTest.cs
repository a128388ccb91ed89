/*
 * Checks that cloning a polygon operation keeps its name, operator, numbers and enabled flag while
 * copying the geometry. Cloning a samples operation rebuilds its points, so edits to the clone
 * leave the original.
 */
using GeoAPI.Geometries;
using NetTopologySuite.Geometries;
using ObraZo.Hydro2D.Operations;
using Xunit;

namespace ObraZo.Hydro2D.Tests
{
    public class Feature2DTest
    {
        [Fact]
        public void CloneOfAnOperationKeepsItsSettingsAndCopiesTheGeometry()
        {
            // The ring repeats its first coordinate at the end, as a closed ring needs.
            var polygon = new Polygon(new LinearRing(new[] {new Coordinate(0, 0), new Coordinate(1, 0), new Coordinate(1, 1), new Coordinate(0, 0)}), null);
            var operation = new PolygonOperationInfo {Name = "raise", Operator = Operator.Add, Value = 2, Offset = 1, Factor = 3, Enabled = false, Geometry = polygon};

            var clone = (PolygonOperationInfo) operation.Clone();
            clone.Geometry.Coordinates[1].X = 5;

            Assert.Equal("raise", clone.Name);
            Assert.Equal(Operator.Add, clone.Operator);
            Assert.Equal(new[] {2.0, 1.0, 3.0}, new[] {clone.Value, clone.Offset, clone.Factor});
            Assert.False(clone.Enabled);
            Assert.Equal(1, operation.Geometry.Coordinates[1].X);
        }

        [Fact]
        public void SamplesAreRebuiltInTheCloneAndMovedThroughXAndY()
        {
            var samples = new SamplesOperationInfo();
            samples.AddPointValue(1, 2, 3);

            var clone = (SamplesOperationInfo) samples.Clone();
            clone.Points[0].X = 10;

            Assert.Equal(1, samples.Points[0].X);
            // Setting X on the cloned point moves its geometry; Y 2 and value 3 come through the
            // clone unchanged.
            Assert.Equal(new[] {10.0, 2.0, 3.0}, new[] {clone.Points[0].Geometry.Coordinate.X, clone.Points[0].Y, clone.Points[0].Value});
        }
    }
}
