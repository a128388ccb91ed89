using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ObraZo.Functions;
using ObraZo.Functions.Generic;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.Properties;
using NetTopologySuite.Extensions.Networks;

namespace DalreNix.Plugins.WFDExplorer.Services
{
    /// <summary>
    /// Class having extension methods for <see cref="XElement"/>
    /// </summary>
    public static class XhtmlGeneratorExtensions
    {
        #region Xhtml header

        /// <summary>
        /// Creates an XHTML document, with a head and a body based on the given report
        /// </summary>
        /// <param name="report">The report that contains the results of the calculation</param>
        /// <param name="cssFileName">The style sheet the document links to</param>
        /// <returns>An XHTML document</returns>
        public static XElement ToHtml(this EcologyModelReport report, string cssFileName)
        {
            XElement bodyContent;

            // A null report still yields a full document with the stylesheet link, just a title
            // and a "no data" paragraph.
            if (report == null)
            {
                bodyContent = new XElement("body", new List<XElement>
                {
                    new XElement("h1", Resources.XhtmlGeneratorExtensions_ToHtml_Report),
                    new XElement("p", Resources.XhtmlGeneratorExtensions_ToHtml_No_data_available)
                });
            }
            else
            {
                #region Create XHTML content tables
                
                XElement resultTable;
                XElement waterBodyTable = null;
                
                // Create table containing scores per surface water unit
                var surfaceWaterUnitTableData = GetSurfaceWaterUnitTableData(report);

                // Without surface water unit rows, neither table is built and a plain paragraph
                // stands in; the water body table is only attempted when unit rows exist.
                if (surfaceWaterUnitTableData == null || !surfaceWaterUnitTableData.Any())
                {
                    resultTable = new XElement("p", Resources.XhtmlGeneratorExtensions_ToHtml_No_data_available);
                }
                else
                {
                    // Create table containing scores per water body
                    var waterBodyTableData = GetWaterBodyTableData(report);
                    
                    // waterBodyTable stays null when there is no data; XElement ignores null
                    // content, so the body then simply holds no water body table.
                    if (waterBodyTableData != null && waterBodyTableData.Any())
                    {
                        waterBodyTable = CreateTable(waterBodyTableData,
                                                     Resources.XhtmlGeneratorExtensions_ToHtml_Ecological_scores_per_water_body,
                                                     GetTableColumnNames(report), report.ReportType);
                    }

                    resultTable = CreateTable(surfaceWaterUnitTableData,
                                              Resources.XhtmlGeneratorExtensions_ToHtml_Ecological_scores_per_surface_water_unit,
                                              GetTableColumnNames(report), report.ReportType);
                }

                #endregion

                // Create the XML layout to show the two tables in
                bodyContent = new XElement("body", new[]
                {
                    new XElement("h1", report.Title), // Report title
                    waterBodyTable,
                    new XElement("p", " "),
                    resultTable
                });
            }

            #region Create the XML layout to merge all elements together

            // NOTE: external css sheet source needs to be copied in main report folder
            return new XElement("html",
                                new XElement("head",
                                             new XElement("link",
                                                          new XAttribute("href", cssFileName),
                                                          new XAttribute("rel", "stylesheet"),
                                                          new XAttribute("type", "text/css"))),
                                bodyContent);

            #endregion
        }

        /// <summary>
        /// Creates an XHTML table based on the given data
        /// </summary>
        /// <param name="data">Should be a very wide table</param>
        /// <param name="caption">The caption to show above the table</param>
        /// <param name="headerNames">The names of the columns</param>
        /// <param name="reportType">The type of the report</param>
        /// <returns>An XHTML table</returns>
        public static XElement CreateTable(this IEnumerable<IEnumerable<string>> data, string caption,
                                           IEnumerable<string> headerNames,
                                           ReportType reportType = ReportType.Ecology)
        {
            // A table with captions and rows is built only when both headers and data are
            // non-empty; otherwise a table holding just the caption text is returned. The caption
            // cell spans all header columns, e.g. Name, ID and three coverages give colspan 5.
            return headerNames != null && headerNames.Any() && data != null && data.Any()
                       ? new XElement("table",
                                      new XElement("tr",
                                                   new XElement("td",
                                                                new XAttribute("colspan", headerNames.Count()),
                                                                caption)),
                                      headerNames.CreateTableHeader(),
                                      data.CreateTableRows(reportType).ToList())
                       : new XElement("table", caption);
        }

        #endregion

        #region Create table properties

        /// <summary>
        /// Creates <see cref="XElement"/>s representing the rows for the table
        /// </summary>
        /// <param name="data">The table that needs to transferred to a collection of rows</param>
        /// <param name="reportType">The type of the report</param>
        /// <returns>An collection of <see cref="XElement"/>s representing the table&apos;s rows</returns>
        public static IEnumerable<XElement> CreateTableRows(this IEnumerable<IEnumerable<string>> data,
                                                            ReportType reportType = ReportType.Ecology)
        {
            // Rows are produced lazily; nothing is read from data until the caller enumerates.
            if (data == null)
            {
                yield break;
            }

            foreach (var rowValues in data)
            {
                // Null rows are skipped, so such a row adds no tr and the table has fewer rows
                // than the data.
                if (rowValues == null) continue;

                var xElements = new List<XElement>();
                foreach (var value in rowValues)
                {
                    // Every cell, including name and ID cells, gets a bgcolor; only assessment
                    // letters get a colour other than white.
                    var scoreColor = GetBackgroundColor(value, reportType);
                    xElements.Add(new XElement("td", new XAttribute("bgcolor", scoreColor), value));
                }
                yield return new XElement("tr", xElements);
            }
        }

        /// <summary>
        /// Creates an element that represents the header of a table
        /// </summary>
        /// <param name="columnNames">The names of the columns that should be shown in the table&apos;s header</param>
        /// <returns>The header of an action table</returns>
        public static XElement CreateTableHeader(this IEnumerable<string> columnNames)
        {
            // Returning null lets CreateTable pass the result straight into XElement, which
            // ignores null content, so no header row is written.
            if (columnNames == null)
            {
                return null;
            }

            return new XElement("tr",
                                from name in columnNames
                                select new XElement("th", name));
        }

        /// <summary>
        /// Gets the names of the columns that should be shown in the generated table
        /// </summary>
        /// <param name="report">The report to use to extract the names from</param>
        /// <returns>The names of the columns that should be shown in the table</returns>
        private static IEnumerable<string> GetTableColumnNames(EcologyModelReport report)
        {
            yield return Resources.Report_WaterBodyTableColumnNames_Name;
            yield return Resources.Report_WaterBodyTableColumnNames_ID;

            // After the fixed Name and ID columns, one column per coverage, in the same order the
            // row builders read the coverages.
            foreach (IWFDNetworkCoverage ecologyFeatureCoverage in report.EcologyFeatureCoverages)
            {
                yield return ecologyFeatureCoverage.Name;
            }
        }

        /// <summary>
        /// Gets the collection of rows that represents the table containing the surface water unit ecological scores data
        /// </summary>
        /// <param name="report">The report that contains the data to use in the table</param>
        /// <returns>The collection of rows that represent the table</returns>
        private static IEnumerable<IEnumerable<string>> GetSurfaceWaterUnitTableData(EcologyModelReport report)
        {
            var rowValues = new List<IEnumerable<string>>();

            // An empty list rather than null is returned, so ToHtml's Any check shows the "no
            // data" paragraph.
            if (report.EcologyFeatureCoverages == null || !report.EcologyFeatureCoverages.Any())
            {
                return rowValues;
            }

            // Rows come from the features of the first coverage only; a unit missing there gets no
            // row even if other coverages hold it. Sorting by LongName fixes the row order between
            // runs.
            var surfaceWaterUnitsInOrder = report.EcologyFeatureCoverages.ElementAt(0).Features.OfType<SurfaceWaterUnit>().OrderBy(unit => unit.LongName);
            foreach (var unit in surfaceWaterUnitsInOrder)
            {
                var rowValue = new List<string>() { unit.LongName, unit.Name};

                // One cell per coverage, in the same order as the column names from
                // GetTableColumnNames, so each score lines up under its coverage's header. A null
                // value becomes the -999.9 sentinel and later shows as "-".
                List<string> waterBodyValues = report.EcologyFeatureCoverages.Select(coverage =>
                GetScoreAsText(coverage[unit] != null ? Convert.ToSingle(coverage[unit]) : -999.9f, report.ReportType)).ToList();

                rowValue.AddRange(waterBodyValues);
                rowValues.Add(rowValue);
            }

            return rowValues;
        }

        /// <summary>
        /// Gets the collection of rows that represents the table containing the water body ecological scores data
        /// </summary>
        /// <param name="report">The report that contains the data to use in the table</param>
        /// <returns>The collection of rows that represent the table</returns>
        private static IEnumerable<IEnumerable<string>> GetWaterBodyTableData(EcologyModelReport report)
        {
            var rowValues = new List<IEnumerable<string>>();

            if (report.EcologyFeatureCoverages == null || !report.EcologyFeatureCoverages.Any())
            {
                return rowValues;
            }

            // Water bodies with an empty name are left out, and rows are sorted by Name. As with
            // units, only features of the first coverage are listed.
            var waterBodiesInOrder = report.EcologyFeatureCoverages.ElementAt(0).Features.OfType<WaterBody>().Where(wb => wb.Name != "").OrderBy(wb => wb.Name);
            foreach (var unit in waterBodiesInOrder)
            {
                // Water bodies have no long name, so "-" fills the first column to keep the cell
                // count equal to the header count.
                var rowValue = new List<string>() { "-", unit.Name};

                List<string> waterBodyValues = report.EcologyFeatureCoverages.Select(coverage =>
                GetScoreAsText(coverage[unit] != null ? Convert.ToSingle(coverage[unit]) : -999.9f, report.ReportType)).ToList();

                rowValue.AddRange(waterBodyValues);
                rowValues.Add(rowValue);
            }
            return rowValues;
        }

        #endregion

        #region Arrange cell content

        /// <summary>
        /// Gets the representation of the score as text. For the &apos;assessment&apos; reports it will
        /// convert the score to a letter representation.
        /// </summary>
        /// <param name="scoreValue">The value to convert</param>
        /// <param name="reportType">The type of the report</param>
        /// <returns>A respresentation of the score as text</returns>
        private static string GetScoreAsText(float scoreValue, ReportType reportType)
        {
            // -999.9 is the sentinel for "no value" set by the table builders, so it shows as "-"
            // rather than a number. Comparison is exact float equality, so only that exact
            // sentinel maps to "-".
            var scoreDisplayString = -999.9f != scoreValue ? string.Format("{0:F2}", scoreValue) : "-";

            if (reportType == ReportType.Assessment)
            {
                // Letters are matched on the F2 text, not the float, so any score that rounds to
                // the class number at two decimals gets a letter, e.g. 1.004 formats as "1.00" and
                // shows "H", while 1.5 stays "1.50". Both sides use the same current culture, so
                // the match holds whatever the decimal separator.
                if (scoreDisplayString == string.Format("{0:F2}", 1.00f)) scoreDisplayString = "H";
                if (scoreDisplayString == string.Format("{0:F2}", 2.00f)) scoreDisplayString = "G";
                if (scoreDisplayString == string.Format("{0:F2}", 3.00f)) scoreDisplayString = "M";
                if (scoreDisplayString == string.Format("{0:F2}", 4.00f)) scoreDisplayString = "P";
                if (scoreDisplayString == string.Format("{0:F2}", 5.00f)) scoreDisplayString = "B";
            }

            return scoreDisplayString;
        }

        /// <summary>
        /// Gets the background color string
        /// </summary>
        /// <param name="scoreValue">The ecological score value</param>
        /// <param name="reportType">The type of the report</param>
        /// <returns>The color as string</returns>
        private static string GetBackgroundColor(string scoreValue, ReportType reportType)
        {
            var scoreColor = "white";

            if (reportType == ReportType.Assessment)
            {
                // These letters must match the ones written by GetScoreAsText; cells holding
                // names, IDs, numbers or "-" fall through to white.
                if (scoreValue == "H") scoreColor = "blue";
                if (scoreValue == "G") scoreColor = "green";
                if (scoreValue == "M") scoreColor = "yellow";
                if (scoreValue == "P") scoreColor = "orange";
                if (scoreValue == "B") scoreColor = "red";
            }

            return scoreColor;
        }

        #endregion
    }
}
