/*
 * Checks that cloning a point cloud yields an object whose point values and attribute collection
 * are separate from the original's, and that setting a property raises PropertyChanged once with
 * that property's name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GeoAPI.Extensions.Coverages;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Extensions.Features;
using Xunit;

namespace NetTopologySuite.Extensions.Tests
{
    public class PointCloudTest
    {
        [Fact]
        public void CloneCopiesPointsAndAttributesApartFromTheOriginal()
        {
            var attributes = new DictionaryFeatureAttributeCollection();
            attributes["source"] = "survey";
            var pointCloud = new PointCloud
                {
                    Id = 7,
                    Name = "bed level",
                    Attributes = attributes,
                    PointValues = new List<IPointValue> {new PointValue {X = 1, Y = 2, Value = 3}}
                };

            // The clone keeps the name but not the Id, which reads 0; editing its point X, value
            // and attribute leaves the original at X 1, value 3 and source survey.
            var clone = (PointCloud) pointCloud.Clone();
            clone.PointValues[0].X = 10;
            clone.PointValues[0].Value = 30;
            clone.Attributes["source"] = "model";

            Assert.Equal("bed level", clone.Name);
            Assert.Equal(0, clone.Id);
            Assert.Equal(1, pointCloud.PointValues[0].X);
            Assert.Equal(3, pointCloud.PointValues[0].Value);
            Assert.Equal("survey", pointCloud.Attributes["source"]);
            // Setting X on a point value also moves its geometry, so the coordinate reads 10.
            Assert.Equal(10, clone.PointValues[0].Geometry.Coordinate.X);
        }

        [Fact]
        public void ChangingAPropertyRaisesPropertyChanged()
        {
            var pointCloud = new PointCloud();
            var changed = new List<string>();
            ((INotifyPropertyChanged) pointCloud).PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            pointCloud.Name = "samples";

            Assert.Equal(new[] {"Name"}, changed);
        }
    }
}
