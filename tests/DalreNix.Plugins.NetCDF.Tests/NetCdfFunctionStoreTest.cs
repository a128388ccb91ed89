/*
 * Exercises the NetCDF function store end to end. Functions added to a newly created store are
 * written by the time it is closed, and a new store opened on the same path must rebuild them with
 * their names, arguments and values. The tests cover a time series appended to across reopenings,
 * string arguments, a regular grid read lazily and through value and index filters, and writing in
 * chunks under a settable static size. They also cover a grid written in the CF style with a fill
 * value, and a store written in version 1.1 that is upgraded when opened. Each test instance works
 * in its own temporary directory, created in the constructor and removed with all its files in
 * Dispose.
 */
using System;
using System.IO;
using System.Linq;
using DalreNix.Plugins.NetCDF.Builders;
using GeoAPI.Extensions.Coverages;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Extensions.Networks;
using ObraZo.Functions;
using ObraZo.Functions.Filters;
using ObraZo.Functions.Generic;
using ObraZo.Utils.NetCdf;
using Xunit;

namespace DalreNix.Plugins.NetCDF.Tests
{
    public class NetCdfFunctionStoreTest : IDisposable
    {
        private readonly string directory;

        public NetCdfFunctionStoreTest()
        {
            // xUnit makes one instance per test, so each test gets its own directory; the GUID
            // keeps the names apart.
            directory = Path.Combine(Path.GetTempPath(), "netcdf-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
        }

        public void Dispose()
        {
            // The recursive delete also removes every file the test wrote into the directory.
            Directory.Delete(directory, true);
        }

        [Fact]
        public void ChunksNeverExceedTheMaximumChunkSize()
        {
            // 2000 values over dimensions 100 by 20 are split with at most 39 values per chunk.
            // Flattened, the chunks must give back all values in their order, so chunking may
            // neither drop nor reorder any.
            var chunks = Chunker.GetChunks(new[] { 100, 20 }, Enumerable.Range(0, 2000), 39).ToList();
            Assert.All(chunks, c => Assert.True(c.Array.Length <= 39));
            Assert.Equal(Enumerable.Range(0, 2000), chunks.SelectMany(c => c.Array));
        }

        [Fact]
        public void TimeSeriesIsReadBackAndAppendedAfterReopening()
        {
            var path = Path.Combine(directory, "series.nc");
            var t0 = new DateTime(2010, 1, 1);

            var store = new NetCdfFunctionStore();
            // CreateNew starts an empty file. Functions added to Functions afterwards, with the
            // values set on them, must be in the file once Close returns, as the reopening below
            // checks.
            store.CreateNew(path);
            var series = new TimeSeries { Name = "discharge" };
            series.Components.Add(new Variable<double>("value"));
            store.Functions.Add(series);
            // The values are set after the series joins the store, so the store must take up
            // values written into a function it already holds.
            series[t0] = 1.5;
            series[t0.AddHours(1)] = 2.5;
            store.Close();

            store = new NetCdfFunctionStore();
            store.Open(path);
            // The reopened store has its own function objects, so the series is looked up by its
            // name.
            var function = store.Functions.Single(f => f.Name == "discharge");
            Assert.Equal(new[] { t0, t0.AddHours(1) }, function.Arguments[0].Values.Cast<DateTime>());
            // A third time is appended after reopening, so a store opened on an existing file must
            // still accept new argument values.
            function[t0.AddHours(2)] = 3.5;
            store.Close();

            store = new NetCdfFunctionStore();
            store.Open(path);
            function = store.Functions.Single(f => f.Name == "discharge");
            Assert.Equal(new[] { 1.5, 2.5, 3.5 }, function.Components[0].Values.Cast<double>());
            // Lookup through the indexer by the new time must find the appended row, not only the
            // raw component values.
            Assert.Equal(3.5, function[t0.AddHours(2)]);
            store.Close();

            // a store that failed to open a file that is no NetCDF file opens the next one
            var notNetCdf = Path.Combine(directory, "notes.nc");
            // The file has an .nc name but plain text in it, and Open is expected to fail on it
            // with an exception of any type.
            File.WriteAllText(notNetCdf, "no netcdf");
            store = new NetCdfFunctionStore();
            Assert.ThrowsAny<Exception>(() => store.Open(notNetCdf));
            // The same store object must still be usable after the failed Open and read the series
            // written earlier.
            store.Open(path);
            Assert.Equal(new[] { 1.5, 2.5, 3.5 }, store.Functions.Single(f => f.Name == "discharge").Components[0].Values.Cast<double>());
            store.Close();
        }

        [Fact]
        public void StringArgumentValuesAreReadBack()
        {
            var path = Path.Combine(directory, "names.nc");
            var store = new NetCdfFunctionStore();
            store.CreateNew(path);
            var function = new Function("loads");
            function.Arguments.Add(new Variable<string>("substance"));
            function.Components.Add(new Variable<double>("load"));
            store.Functions.Add(function);
            // String argument values must come back in the order they were added.
            function["nitrogen"] = 1.0;
            function["phosphorus"] = 2.0;
            store.Close();

            store = new NetCdfFunctionStore();
            store.Open(path);
            function = (Function) store.Functions.Single(f => f.Name == "loads");
            Assert.Equal(new[] { "nitrogen", "phosphorus" }, function.Arguments[0].Values.Cast<string>());
            Assert.Equal(2.0, function["phosphorus"]);
            store.Close();
        }

        [Fact]
        public void GridCoverageIsReadBackLazilyAndThroughFilters()
        {
            var path = Path.Combine(directory, "grid.nc");
            var store = new NetCdfFunctionStore();
            store.CreateNew(path);
            store.Functions.Add(CreateGrid(4, 3));
            store.Close();

            store = new NetCdfFunctionStore();
            store.Open(path);
            var grid = store.Functions.OfType<IRegularGridCoverage>().Single();
            Assert.Equal("bed level", grid.Name);
            // The component values are expected to be a lazy array, read from the file on demand
            // rather than loaded at Open.
            Assert.IsType<LazyMultiDimensionalArray<double>>(grid.Components[0].Values);
            // CreateGrid(4, 3) filled the values 0 to 11 row by row.
            Assert.Equal(Enumerable.Range(0, 12).Select(i => (double) i), grid.Components[0].Values.Cast<double>());

            // one column, then two columns apart in the last two rows
            var column = grid.GetValues<double>(new VariableValueFilter<double>(grid.X, 20.0));
            Assert.Equal(new[] { 2.0, 6.0, 10.0 }, column);
            // X values 0 and 30 are columns 0 and 3, and the index range 1 to 2 picks rows 1 and
            // 2. Row by row this gives 4, 7 and then 8, 11.
            var corners = grid.GetValues<double>(new VariableValueFilter<double>(grid.X, new[] { 0.0, 30.0 }),
                                                 new VariableIndexRangeFilter(grid.Y, 1, 2));
            Assert.Equal(new[] { 4.0, 7.0, 8.0, 11.0 }, corners);
            // MaxValue covers all twelve values read from the file, the largest being 11.
            Assert.Equal(11.0, grid.Components[0].MaxValue);
            store.Close();
        }

        [Fact]
        public void LargeValueArraysAreWrittenInChunks()
        {
            var path = Path.Combine(directory, "chunks.nc");
            // ChunkSize is static and shared by every store. The old value is kept here and
            // restored in finally, so other tests write with their usual size.
            var chunkSize = NetCdfFunctionStore.ChunkSize;
            NetCdfFunctionStore.ChunkSize = 10;
            try
            {
                var store = new NetCdfFunctionStore();
                store.CreateNew(path);
                // 7 by 5 gives 35 values, more than a chunk size of 10 holds, so the values must
                // span several chunks and still read back whole.
                store.Functions.Add(CreateGrid(7, 5));
                store.Close();

                store = new NetCdfFunctionStore();
                store.Open(path);
                var grid = store.Functions.OfType<IRegularGridCoverage>().Single();
                Assert.Equal(Enumerable.Range(0, 35).Select(i => (double) i), grid.Components[0].Values.Cast<double>());
                Assert.Equal(34.0, grid.Components[0].MaxValue);
                store.Close();
            }
            finally
            {
                NetCdfFunctionStore.ChunkSize = chunkSize;
            }
        }

        [Fact]
        public void RegularGridIsImportedFromNetCdfFile()
        {
            // a grid as other programs write it (CF conventions): whole days since a date
            var path = Path.Combine(directory, "depth.nc");
            var file = NetCdfFile.CreateNew(path);
            // Time is the unlimited dimension and comes first in the depth variable's shape (time,
            // y, x).
            var time = file.AddUnlimitedDimension("time");
            var y = file.AddDimension("y", 2);
            var x = file.AddDimension("x", 3);
            var timeVariable = file.AddVariable("time", typeof (int), new[] { time });
            // Time values are whole days counted from the reference in this units text, and the
            // importer must turn them into dates.
            file.AddAttribute(timeVariable, new NetCdfAttribute("units", "days since 2000-01-01 00:00:00"));
            var yVariable = file.AddVariable("y", typeof (double), new[] { y });
            var xVariable = file.AddVariable("x", typeof (double), new[] { x });
            var depth = file.AddVariable("depth", typeof (double), new[] { time, y, x });
            // _FillValue marks -999 as no data; the last cell written below uses it.
            file.AddAttribute(depth, new NetCdfAttribute("_FillValue", -999.0));
            file.Create();
            // Write takes an origin, a shape and the data: one time step holding the day count 31.
            file.Write(timeVariable, new[] { 0 }, new[] { 1 }, new[] { 31 });
            file.Write(yVariable, new[] { 0 }, new[] { 2 }, new[] { 100.0, 150.0 });
            file.Write(xVariable, new[] { 0 }, new[] { 3 }, new[] { 10.0, 20.0, 30.0 });
            // The 2 by 3 block of the single time step; its second row ends with the fill value.
            file.Write(depth, new[] { 0, 0, 0 }, new[] { 1, 2, 3 }, new[,] { { 1.0, 2.0, 3.0 }, { 4.0, 5.0, -999.0 } });
            file.Close();

            // Single requires the plugin to offer exactly one file importer.
            var importer = new NetCdfApplicationPlugin().GetFileImporters().Single();
            var grid = (IRegularGridCoverage) importer.ImportItem(path);

            // 31 days after the reference in the units text gives the first day of the month that
            // follows it.
            Assert.Equal(new DateTime(2000, 2, 1), grid.Time.Values.Single());
            Assert.Equal(3, grid.SizeX);
            Assert.Equal(2, grid.SizeY);
            // The spacing follows from the coordinates: x 10, 20, 30 gives 10, y 100, 150 gives
            // 50, and the first y, 100, is the origin.
            Assert.Equal(10.0, grid.DeltaX);
            Assert.Equal(50.0, grid.DeltaY);
            Assert.Equal(100.0, grid.Origin.Y);
            // The fill value stays among the values as read; only the statistics below skip it.
            Assert.Equal(new[] { 1.0, 2.0, 3.0, 4.0, 5.0, -999.0 }, grid.Components[0].Values.Cast<double>());
            Assert.Equal(1.0, grid.Components[0].MinValue); // the fill value is no data
        }

        [Fact]
        public void VersionOneOneStoreIsUpgradedOnFirstAccess()
        {
            var path = Path.Combine(directory, "old.nc");
            var network = new Network();
            var branch = new Branch("b1", new Node("n1"), new Node("n2"), 100.0);
            network.Nodes.Add(branch.Source);
            network.Nodes.Add(branch.Target);
            network.Branches.Add(branch);

            // written as version 1.1 wrote network locations: branch index and offset
            var store = new NetCdfFunctionStore();
            // Swapping the network location converter for one that reports the old variable names
            // makes this store write locations in the layout the test treats as version 1.1.
            store.TypeConverters.Remove(store.TypeConverters.OfType<NetworkLocationTypeConverter>().Single());
            store.TypeConverters.Add(new NetworkLocationTypeConverter11());
            store.CreateNew(path);
            var coverage = new NetworkCoverage { Name = "levels", Network = network };
            coverage[new NetworkLocation(branch, 10.0)] = 1.0;
            coverage[new NetworkLocation(branch, 60.0)] = 2.0;
            store.Functions.Add(coverage);
            store.Close();
            var file = NetCdfFile.OpenExisting(path);
            // ReDefine puts the existing NetCDF file back into define mode, which NetCDF requires
            // before an attribute can be added.
            file.ReDefine();
            file.AddGlobalAttribute(new NetCdfAttribute(NetCdfFunctionStore.DalreNixNetCdfFileVersionAttributeName, "1.1.0.0"));
            file.Close();

            store = new NetCdfFunctionStore();
            // The builder is given the network, so the locations read back can be tied to its
            // branch objects; Assert.Same below checks that it is the same branch instance.
            store.FunctionBuilders.Add(new NetworkCoverageBuilder(network));
            store.Open(path);
            var upgraded = store.Functions.OfType<NetworkCoverage>().Single();
            // The chainages read back equal the offsets written, 10 and 60 along the branch of
            // length 100.
            Assert.Equal(new[] { 10.0, 60.0 }, upgraded.Locations.Values.Select(l => l.Chainage));
            Assert.Same(branch, upgraded.Locations.Values[0].Branch);
            Assert.Equal(new[] { 1.0, 2.0 }, upgraded.Components[0].Values.Cast<double>());
            store.Close();

            // The file is read directly to show the upgrade was written back to disk, with the new
            // version, a chainage variable and no offset variable.
            file = NetCdfFile.OpenExisting(path, false);
            Assert.Equal("1.2.0.0", file.GetGlobalAttribute(NetCdfFunctionStore.DalreNixNetCdfFileVersionAttributeName).Value);
            Assert.NotNull(file.GetVariableByName("branch_chainage"));
            Assert.Null(file.GetVariableByName("branch_offset"));
            file.Close();
        }

        /// <summary>
        /// A grid of sizeX by sizeY points 10 apart with the values 0, 1, 2, ... row by row; the
        /// coordinates have a fixed size, the dimensions of a NetCDF file.
        /// </summary>
        private static RegularGridCoverage CreateGrid(int sizeX, int sizeY)
        {
            var grid = new RegularGridCoverage(sizeX, sizeY, 10.0, 10.0) { Name = "bed level" };
            grid.X.FixedSize = sizeX;
            grid.Y.FixedSize = sizeY;
            // The values 0 to sizeX*sizeY-1 are assigned in order, for example 0 to 11 for a 4 by
            // 3 grid.
            grid.SetValues(Enumerable.Range(0, sizeX*sizeY).Select(i => (double) i));
            return grid;
        }

        /// <summary>
        /// Differs from its base only in the variable names it reports, which are the ones the
        /// upgrade test treats as the old layout.
        /// </summary>
        private class NetworkLocationTypeConverter11 : NetworkLocationTypeConverter
        {
            public override string[] VariableNames
            {
                get { return new[] { "branch_index", "branch_offset" }; }
            }
        }
    }
}
