/*
 * Checks how the CSV time series importer turns a file with a time column and two value columns
 * into time series. Every test writes its own file through CreateImporter, with a fixed header,
 * and maps each field to its column by index. The mode then decides whether each value column
 * becomes a series of its own or a component of one series. The file path is unique per test
 * instance and deleted in Dispose, and File.Delete does not fail when the file is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalreNix.Plugins.CommonTools.Functions;
using ObraZo.Functions;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils.Csv.Importer;
using Xunit;

namespace DalreNix.Plugins.CommonTools.Tests
{
    public class TimeSeriesCsvFileImporterTest : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), "series" + Guid.NewGuid().ToString("N") + ".csv");

        public void Dispose()
        {
            File.Delete(path);
        }

        private TimeSeriesCsvFileImporter CreateImporter(CsvImporterMode mode, params string[] lines)
        {
            // The header names the columns, and the lines passed in follow it as data rows.
            File.WriteAllLines(path, new[] { "time,Q_Loc1_St1,H_Loc2" }.Concat(lines));
            var mapping = new CsvMappingData();
            mapping.FieldToColumnMapping.Add(new CsvRequiredField("time", typeof(DateTime)), new CsvColumnInfo(0, null));
            mapping.FieldToColumnMapping.Add(new CsvRequiredField("Q_Loc1_St1", typeof(double)), new CsvColumnInfo(1, null));
            mapping.FieldToColumnMapping.Add(new CsvRequiredField("H_Loc2", typeof(double)), new CsvColumnInfo(2, null));
            // The attribute rows are built from the two value column names. The first test shows
            // that a Location attribute is derived from such a name.
            return new TimeSeriesCsvFileImporter
                       {
                           CsvImporterMode = mode,
                           CsvMappingData = mapping,
                           FunctionAttributeRows = TimeSeriesCsvFileImporter.CreateFunctionAttributeRows(new[] { "Q_Loc1_St1", "H_Loc2" })
                       };
        }

        [Fact]
        public void ImportTwoSeriesFromColumns()
        {
            var importer = CreateImporter(CsvImporterMode.SeveralFunctionsBasedOnColumns,
                                          "2020-01-01 00:00,1.5,10", "2020-01-01 01:00,2.5,11", "2020-01-01 02:00,3.5,12");

            // In this mode the result is a folder with one data item per value column, in column
            // order, and all series share the same times.
            var folder = (Folder) importer.ImportItem(path);

            var series = folder.Items.Cast<IDataItem>().Select(di => (ITimeSeries) di.Value).ToList();
            Assert.Equal(new[] { "Q_Loc1_St1", "H_Loc2" }, series.Select(s => s.Name));
            Assert.Equal(new DateTime(2020, 1, 1, 2, 0, 0), series[1].Time.Values[2]);
            Assert.Equal(new[] { 1.5, 2.5, 3.5 }, series[0].Components[0].Values.Cast<double>());
            Assert.Equal(new[] { 10.0, 11.0, 12.0 }, series[1].Components[0].Values.Cast<double>());
            // The location comes from the column name: "Loc1" out of "Q_Loc1_St1".
            Assert.Equal("Loc1", series[0].Attributes["Location"]);
        }

        [Fact]
        public void ImportOneSeriesWithAComponentPerColumn()
        {
            var importer = CreateImporter(CsvImporterMode.OneFunction, "2020-01-01 00:00,1.5,10", "2020-01-02 00:00,2.5,11");

            // In this mode the import yields a single data item whose series has one component per
            // value column.
            var series = (ITimeSeries) ((IDataItem) importer.ImportItem(path)).Value;

            Assert.Equal(2, series.Components.Count);
            Assert.Equal(new[] { 10.0, 11.0 }, series.Components[1].Values.Cast<double>());
        }

        /// <summary>
        /// Each case has one faulty row out of two, and the import then returns no functions at
        /// all, not even for the row before the fault.
        /// </summary>
        [Theory]
        [InlineData("2020-01-02 00:00,1,2", "2020-01-01 00:00,1,2")] // times not strictly ordered
        [InlineData("2020-01-01 00:00,1,2", "2020-01-02 00:00,x,2")] // a value that is no number
        public void FaultyFileImportsNothing(string line1, string line2)
        {
            var importer = CreateImporter(CsvImporterMode.SeveralFunctionsBasedOnColumns, line1, line2);

            Assert.Empty(importer.ImportFunctions(path));
        }
    }
}
