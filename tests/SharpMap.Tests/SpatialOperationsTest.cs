/*
 * Runs spatial operations inside operation sets on cell coverages, a regular grid, a grid point
 * coverage and point clouds built by TestData. Each operation receives its inputs through
 * SetInputData and is added to a set, and the set's Output provider is read after each
 * AddOperation. The tests show that each operation works on the result of the one before it, keeps
 * its own Output, and leaves the source data unchanged. Masks are built from two corners or from a
 * feature, and only the values inside a mask change.
 */
using System.IO;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Extensions.Features;
using NetTopologySuite.Geometries;
using SharpMap.Api.SpatialOperations;
using SharpMap.Data.Providers;
using SharpMap.Extensions.CoordinateSystems;
using SharpMap.SpatialOperations;
using Xunit;

namespace SharpMap.Tests
{
    public class SpatialOperationsTest
    {
        /// <summary>
        /// Cell coverage on the 2 by 2 cells (centres (5,5), (15,5), (5,15), (15,15)).
        /// </summary>
        private static UnstructuredGridCellCoverage CreateCellCoverage(params double[] values)
        {
            var coverage = new UnstructuredGridCellCoverage(TestData.CreateUnstructuredGrid(), false);
            // -999 is the value that a crop writes into cells outside its mask, as the crop test
            // expects.
            coverage.Components[0].NoDataValue = -999.0;
            coverage.SetValues(values);
            return coverage;
        }

        [Fact]
        public void ValueOperationsInASetChangeTheCellsInsideTheirMask()
        {
            var coverage = CreateCellCoverage(1, 2, 3, 4);
            var set = TestData.CreateSet(new CoverageFeatureProvider { Coverage = coverage });

            var setValue = new SetValueOperation { Name = "add", Value = 100, OperationType = PointwiseOperationType.Add };
            setValue.SetInputData("mask", TestData.CreateMask(0, 0, 20, 10));
            Assert.Same(setValue, set.AddOperation(setValue));
            // The mask from 0,0 to 20,10 holds only the centres (5,5) and (15,5), so 1, 2, 3, 4
            // becomes 101, 102, 3, 4.
            Assert.Equal(new[] { 101.0, 102, 3, 4 }, TestData.Values(set.Output.Provider));

            var gradient = new GradientOperation { Name = "gradient", StartValue = 0, StopValue = 20, Angle = 0, OperationType = PointwiseOperationType.Overwrite };
            gradient.SetInputData("mask", TestData.CreateMask(0, 0, 20, 20));
            set.AddOperation(gradient);
            // With angle 0, the gradient runs from 0 to 20 along x, so the centres at x 5 and x 15
            // are overwritten with 5 and 15 whatever they held before.
            Assert.Equal(new[] { 5.0, 15, 5, 15 }, TestData.Values(set.Output.Provider));

            var overwrite = new OverwriteValueOperation { Name = "overwrite", X = 14, Y = 16, Value = 7 };
            set.AddOperation(overwrite);
            // The point (14,16) falls in the cell centred at (15,15), the last one, which becomes
            // 7.
            Assert.Equal(new[] { 5.0, 15, 5, 7 }, TestData.Values(set.Output.Provider));

            // each operation keeps its own result and the input stays as it was
            Assert.Equal(new[] { 101.0, 102, 3, 4 }, TestData.Values(setValue.Output.Provider));
            // The source coverage still holds 1 to 4 after three operations.
            Assert.Equal(new[] { 1.0, 2, 3, 4 }, coverage.GetValues<double>().ToArray());

            // a disabled operation passes its input on
            setValue.Enabled = false;
            // Execute reruns the set; while disabled, the add operation's Output equals its input.
            set.Execute();
            Assert.Equal(new[] { 1.0, 2, 3, 4 }, TestData.Values(setValue.Output.Provider));
        }

        [Fact]
        public void ValueOperationsChangeTheGridPointsOfARegularGridInsideTheirMask()
        {
            // made as the program makes a new grid, without setting a no-data value
            var grid = TestData.CreateRegularGrid();
            var set = TestData.CreateSet(new CoverageFeatureProvider { Coverage = grid });

            var setValue = new SetValueOperation { Name = "add", Value = 100, OperationType = PointwiseOperationType.Add };
            setValue.SetInputData("mask", TestData.CreateMask(5, 5, 25, 15));
            set.AddOperation(setValue);

            // Three rows of four values. Only the two points inside the mask from 5,5 to 25,15
            // gain 100: 20 becomes 120 and 30 becomes 130.
            Assert.Equal(new[] { 0.0, 10, 20, 30, 10, 120, 130, 40, 20, 30, 40, 50 }, TestData.Values(set.Output.Provider));
        }

        [Fact]
        public void ValueOperationsChangeThePointsOfAGridPointCoverageInsideTheirMask()
        {
            // 2 rows of 3 points: x = 0, 10, 20 at y = 0 and y = 10
            var grid = new DiscreteGridPointCoverage(2, 3, new double[] { 0, 10, 20, 0, 10, 20 }, new double[] { 0, 0, 0, 10, 10, 10 });
            grid.SetValues(new double[] { 1, 2, 3, 4, 5, 6 });
            var set = TestData.CreateSet(new CoverageFeatureProvider { Coverage = grid });

            var setValue = new SetValueOperation { Name = "add", Value = 100, OperationType = PointwiseOperationType.Add };
            setValue.SetInputData("mask", TestData.CreateMask(5, -5, 25, 15));
            set.AddOperation(setValue);

            // The mask spans x 5 to 25 and y -5 to 15, so it covers the points at x 10 and x 20 in
            // both rows: values 2, 3, 5 and 6 gain 100, while the x 0 points 1 and 4 stay.
            Assert.Equal(new[] { 1.0, 102, 103, 4, 105, 106 }, TestData.Values(set.Output.Provider));
        }

        [Fact]
        public void CropKeepsAndEraseRemovesThePointsInsideTheMask()
        {
            var cropSet = TestData.CreateSet(TestData.CreatePointCloud(0, 0, 1, 5, 5, 2, 20, 20, 3));
            var crop = new CropOperation { Name = "crop" };
            crop.SetInputData("mask", TestData.CreateMask(1, 1, 10, 10));
            cropSet.AddOperation(crop);
            // Of the points (0,0), (5,5) and (20,20), only (5,5) lies inside 1,1 to 10,10. Crop
            // keeps its value 2; erase keeps 1 and 3.
            Assert.Equal(new[] { 2.0 }, TestData.PointValues(cropSet.Output.Provider));

            var eraseSet = TestData.CreateSet(TestData.CreatePointCloud(0, 0, 1, 5, 5, 2, 20, 20, 3));
            var erase = new EraseOperation { Name = "erase" };
            erase.SetInputData("mask", TestData.CreateMask(1, 1, 10, 10));
            eraseSet.AddOperation(erase);
            Assert.Equal(new[] { 1.0, 3.0 }, TestData.PointValues(eraseSet.Output.Provider));

            // the coverage cells outside the crop mask become no-data
            var coverageSet = TestData.CreateSet(new CoverageFeatureProvider { Coverage = CreateCellCoverage(1, 2, 3, 4) });
            var coverageCrop = new CropOperation { Name = "crop" };
            coverageCrop.SetInputData("mask", TestData.CreateMask(0, 0, 10, 20));
            coverageSet.AddOperation(coverageCrop);
            // The mask's x range 0 to 10 holds the left centres (5,5) and (5,15), values 1 and 3.
            // The other two cells become -999.
            Assert.Equal(new[] { 1.0, -999, 3, -999 }, TestData.Values(coverageSet.Output.Provider));
        }

        [Fact]
        public void SmoothingAveragesEachPointWithItsNeighbours()
        {
            var set = TestData.CreateSet(TestData.CreatePointCloud(0, 0, 0, 10, 0, 0, 0, 10, 0, 10, 10, 0, 5, 5, 10));
            var smoothing = new SmoothingOperation
                                {
                                    Name = "smooth",
                                    IterationCount = 1,
                                    InverseDistanceWeightExponent = 1,
                                    OperationType = SmoothingOperation.OverwriteType.All
                                };
            smoothing.SetInputData("mask", TestData.CreateMask(-1, -1, 11, 11));
            set.AddOperation(smoothing);

            // The points are the four corners of a 10 by 10 square, each holding 0, and the centre
            // (5,5), holding 10. Worked corner: the weights are 1/10, 1/10 and 1/7.07, so the
            // neighbour mean is 1.414 / 0.3414 = 4.142, and half of that is 2.0711.
            var values = TestData.PointValues(set.Output.Provider);
            // centre: its four neighbours hold 0, so (10 + 0) / 2; a corner: inverse distance
            // weighted 0, 0 (10 m) and 10 (7.07 m) gives 4.14, averaged with its own 0
            Assert.Equal(5.0, values[4], 6);
            Assert.Equal(2.0711, values[0], 4);
        }

        [Fact]
        public void InterpolationPutsTheSamplesOnTheCells()
        {
            // Nine samples on a 3 by 3 lattice with x and y in 0, 10, 20 and value x + y; for
            // example, i = 5 gives (20, 10, 30).
            var samples = TestData.CreatePointCloud(Enumerable.Range(0, 9).SelectMany(i => new double[] { i % 3 * 10, i / 3 * 10, i % 3 * 10 + i / 3 * 10 }).ToArray());
            var set = TestData.CreateSet(new CoverageFeatureProvider { Coverage = CreateCellCoverage(0, 0, 0, 0) });
            var triangulation = new InterpolateOperation { Name = "triangulation", OperationType = PointwiseOperationType.Overwrite };
            triangulation.SetInputData(InterpolateOperation.InputSamplesName, samples);
            set.AddOperation(triangulation);
            // On the plane x + y, the centres (5,5), (15,5), (5,15) and (15,15) give 10, 20, 20
            // and 30.
            Assert.Equal(new[] { 10.0, 20, 20, 30 }, TestData.Values(set.Output.Provider));

            // averaging: the two samples in the first cell give their mean; cells without samples
            // keep their value
            var averagingSet = TestData.CreateSet(new CoverageFeatureProvider { Coverage = CreateCellCoverage(0, 0, 0, 0) });
            var averaging = new InterpolateOperation
                                {
                                    Name = "averaging",
                                    OperationType = PointwiseOperationType.Overwrite,
                                    InterpolationMethod = SpatialInterpolationMethod.Averaging,
                                    GridCellAveragingMethod = GridCellAveragingMethod.SimpleAveraging
                                };
            averaging.SetInputData(InterpolateOperation.InputSamplesName, TestData.CreatePointCloud(4, 4, 1, 6, 6, 3));
            averagingSet.AddOperation(averaging);
            // The samples (4,4,1) and (6,6,3) both lie in the cell centred at (5,5), so their mean
            // is 2.
            Assert.Equal(new[] { 2.0, 0, 0, 0 }, TestData.Values(averagingSet.Output.Provider));
        }

        [Fact]
        public void MergeCombinesTheValuesOfTwoCoverages()
        {
            var set = TestData.CreateSet(new CoverageFeatureProvider { Coverage = CreateCellCoverage(1, 2, 3, 4) });
            var merge = new MergeSpatialDataOperation { Name = "merge", OperationType = PointwiseOperationType.Add };
            merge.SetInputData(MergeSpatialDataOperation.InputCoverageName, new CoverageFeatureProvider { Coverage = CreateCellCoverage(10, 20, 30, 40) });
            set.AddOperation(merge);
            // Adds cell by cell: 1 + 10, 2 + 20, 3 + 30, 4 + 40.
            Assert.Equal(new[] { 11.0, 22, 33, 44 }, TestData.Values(set.Output.Provider));
        }

        [Fact]
        public void SampleOperationsAddImportedDrawnAndContourSamples()
        {
            var file = Path.GetTempFileName() + ".xyz";
            // A header line, then one row split by spaces and one by tabs. The expected output
            // shows that both rows are read and the header is not.
            File.WriteAllLines(file, new[] { "x y z", "1 1 11", "2.5\t2\t12" });
            try
            {
                var set = TestData.CreateSet(TestData.CreatePointCloud(0, 0, 1));
                set.AddOperation(new ImportSamplesOperation(true) { Name = "import", FilePath = file });
                var addSamples = new AddSamplesOperation(true) { Name = "add" };
                addSamples.SetInputData(AddSamplesOperation.SamplesInputName, TestData.CreatePointCloud(3, 3, 13), false);
                set.AddOperation(addSamples);
                var contour = new ContourOperation(true) { Name = "contour", DefaultValue = 7, DesiredSampleSpacing = 5 };
                contour.SetInputData("mask", TestData.CreateMask(new Feature { Geometry = new LineString(new[] { new Coordinate(0, 0), new Coordinate(12, 0) }) }));
                set.AddOperation(contour);

                // Output order: the input sample 1, the imported 11 and 12, the added 13, then
                // four contour samples holding the default 7.
                Assert.Equal(new[] { 1.0, 11, 12, 13, 7, 7, 7, 7 }, TestData.PointValues(set.Output.Provider));
                // Spacing 5 along the line from 0 to 12 places samples at 0, 5 and 10, plus the
                // end point at 12.
                Assert.Equal(new[] { 0.0, 5, 10, 12 }, set.Output.Provider.Features.Cast<IPointValue>().Skip(4).Select(p => p.X).ToArray());
                // A spacing of 0.0005 on this 12-long line is rejected.
                Assert.False(ContourOperation.ValidateSampleDistance(0.0005, new[] { new Feature { Geometry = new LineString(new[] { new Coordinate(0, 0), new Coordinate(12, 0) }) } }));

                // imported samples are taken into the system of the data (here from WGS 84 to RD)
                Map.CoordinateSystemFactory = new OgrCoordinateSystemFactory();
                File.WriteAllLines(file, new[] { "5 52 1" });
                var import = new ImportSamplesOperation(false)
                                 {
                                     Name = "import",
                                     FilePath = file,
                                     SourceCoordinateSystem = Map.CoordinateSystemFactory.CreateFromEPSG(4326),
                                     TargetCoordinateSystem = Map.CoordinateSystemFactory.CreateFromEPSG(28992)
                                 };
                import.Execute();
                var point = import.Output.Provider.Features.Cast<IPointValue>().Single();
                // Precision 0 compares to whole metres.
                Assert.Equal(128410, point.X, 0);
                Assert.Equal(445807, point.Y, 0);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CopyOperationsStartANewSetWithSamplesOrACoverage()
        {
            var coverage = CreateCellCoverage(1, 2, 3, 4);
            var set = TestData.CreateSet(new CoverageFeatureProvider { Coverage = coverage });

            var copyToSamples = new CopyToSamplesOperation { Name = "samples" };
            copyToSamples.SetInputData("mask", TestData.CreateMask(0, 0, 20, 10));
            // For a copy operation, AddOperation returns a new set.
            var samplesSet = set.AddOperation(copyToSamples) as ISpatialOperationSet;
            Assert.NotNull(samplesSet);
            // Only the cells centred at (5,5) and (15,5) lie inside the mask; they become samples
            // at their centres with values 1 and 2.
            Assert.Equal(new[] { 1.0, 2.0 }, TestData.PointValues(copyToSamples.Output.Provider));
            Assert.Equal(new[] { 5.0, 15.0 }, copyToSamples.Output.Provider.Features.Cast<IPointValue>().Select(p => p.X).ToArray());

            var copyToData = new CopyToSpatialDataOperation { Name = "copy" };
            Assert.IsAssignableFrom<ISpatialOperationSet>(set.AddOperation(copyToData));
            var copy = (ICoverage) copyToData.Output.Provider.GetFeature(0);
            // The copy is a separate coverage carrying the same values.
            Assert.NotSame(coverage, copy);
            Assert.Equal(new[] { 1.0, 2, 3, 4 }, copy.GetValues<double>().ToArray());
        }

        [Fact]
        public void RemovingAnOperationUpdatesTheOperationsAfterIt()
        {
            var set = TestData.CreateSet(new CoverageFeatureProvider { Coverage = CreateCellCoverage(1, 2, 3, 4) });
            var first = new SetValueOperation { Name = "first", Value = 100, OperationType = PointwiseOperationType.Add };
            first.SetInputData("mask", TestData.CreateMask(0, 0, 20, 20));
            set.AddOperation(first);
            var second = new SetValueOperation { Name = "second", Value = 1, OperationType = PointwiseOperationType.Add };
            second.SetInputData("mask", TestData.CreateMask(0, 0, 20, 20));
            set.AddOperation(second);
            // Each value is its source value plus 100 plus 1.
            Assert.Equal(new[] { 102.0, 103, 104, 105 }, TestData.Values(set.Output.Provider));

            Assert.True(set.RemoveOperation(first));
            // With the first operation removed, the second now reads the source: 1 to 4 plus 1.
            Assert.Equal(new[] { 2.0, 3, 4, 5 }, TestData.Values(set.Output.Provider));
        }

        [Fact]
        public void AddingNoSamplesKeepsTheSamplesOfTheInput()
        {
            var set = TestData.CreateSet(TestData.CreatePointCloud(0, 0, 1, 10, 0, 2));
            var addSamples = new AddSamplesOperation(true) { Name = "add" };
            addSamples.SetInputData(AddSamplesOperation.SamplesInputName, TestData.CreatePointCloud(), false);
            set.AddOperation(addSamples);
            // Adding an empty point cloud leaves the two input samples, 1 and 2.
            Assert.Equal(new[] { 1.0, 2 }, TestData.PointValues(set.Output.Provider));
        }
    }
}
