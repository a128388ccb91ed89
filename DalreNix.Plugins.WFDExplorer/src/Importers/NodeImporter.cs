/*
 * Creates network nodes of a requested kind from a semicolon-separated file with a header row.
 * ImportData checks the header, then passes each data row to AddNodeToNetworkForRowValues. That
 * method turns the row into a feature through CreateFeature and hands it to NetworkNodeGenerator
 * as a surface water unit or a drainage basin. All additions happen inside one BeginEdit/EndEdit
 * on the project's network, and progress is reported as a percentage through an optional callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.EditActions;
using DalreNix.Plugins.WFDExplorer.Properties;
using GeoAPI.Extensions.Feature;
using log4net;
using NetTopologySuite.Extensions.Features;
using NetTopologySuite.Geometries;
using System.IO;

namespace DalreNix.Plugins.WFDExplorer.Importers
{
    public class NodeImporter
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(NodeImporter));

        private const char Delimiter = ';';

        /// <summary>
        /// Imports into the provided project the nodes, which have membership of the given type, in the specified
        /// file. 
        /// </summary>
        public static void ImportData(string fileName, Type type, IWFDProject wfdProject, Action<int> setProgress)
        {
            if (!File.Exists(fileName))
            {
                Log.ErrorFormat(Resources.Importer_File_does_not_exist, fileName);
                return;
            }

            string[] headerValues = null;
            // The header must contain both x and y and at least one of id or nodeid, compared
            // after each header value is lowercased and trimmed.
            var requiredHeaders = new[] {"x", "y"};
            var validnameHeaders = new[] {"id", "nodeid"};

            // The names are collected once, before any row is imported, and the same list is
            // passed to the generator for every row.
            var existingNodeNames = wfdProject.WFDNetwork.Nodes.Select(n => n.Name).ToList();

            int caclulateProgress = 0;
            try
            {
                wfdProject.WFDNetwork.BeginEdit(new WFDNetworkEditAction("Adding wfd nodes",
                                                                         WFDNetworkEditActionType.Nodes));
                using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (var streamReader = new StreamReader(fileStream))
                    {
                        while (!streamReader.EndOfStream)
                        {
                            string readLine = streamReader.ReadLine();
                            string[] values = readLine.Split(Delimiter);
                            // headerValues stays null until the first line is read, so the first
                            // line is always treated as the header, even when it is blank.
                            if (headerValues == null)
                            {
                                headerValues = values.Select(v => v.ToLower().Trim()).ToArray();

                                if (requiredHeaders.Any(h => !headerValues.Contains(h)) ||
                                    !validnameHeaders.Any(h => headerValues.Contains(h)))
                                {
                                    Log.ErrorFormat(
                                        Resources.
                                            NodeImporter_File_does_not_contain_the_right_headers,
                                        fileName);
                                    // Returning inside the try still runs the finally block, so
                                    // EndEdit is called and no rows are handled.
                                    return;
                                }

                                continue;
                            }
                            AddNodeToNetworkForRowValues(type,
                                                         wfdProject,
                                                         wfdProject.WFDNetwork.WaterBodies,
                                                         existingNodeNames,
                                                         headerValues,
                                                         values
                                );

                            //calculate progress, report when changed
                            var newPercentage = (int)(100 * ((float)streamReader.BaseStream.Position / (float)streamReader.BaseStream.Length));
                            // Position counts the bytes the StreamReader has buffered, not the
                            // lines handled, so the percentage can run ahead of the work; for
                            // example, 2500 of 10000 bytes gives 25. Only an increase is reported,
                            // so each value reaches the callback at most once, and setProgress may
                            // be null.
                            if (newPercentage > caclulateProgress)
                            {
                                if (setProgress != null)
                                {
                                    setProgress(newPercentage);
                                }
                                caclulateProgress = newPercentage;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from a single malformed row, stops reading the rest
                // of the file after this error is logged.
                Log.ErrorFormat(Resources.Importer_ReadFile_An_error_has_occured_while_attempting_to_read_file,
                                fileName, e.Message);
            }
            finally
            {
                wfdProject.WFDNetwork.EndEdit();
            }
        }

        /// <summary>
        /// Adds the node to network for row values.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="wfdProject">The WFD project.</param>
        /// <param name="waterBodies">The water bodies.</param>
        /// <param name="existingNodeNames">The existing nodes.</param>
        /// <param name="headerValues">The header values.</param>
        /// <param name="values">The values.</param>
        private static void AddNodeToNetworkForRowValues(Type type, IWFDProject wfdProject,
                                                         IEnumerable<WaterBody> waterBodies,
                                                         IEnumerable<string> existingNodeNames,
                                                         string[] headerValues, string[] values)
        {
            string message = "";
            IFeature feature = CreateFeature(headerValues, values);

            // Only SurfaceWaterUnit and DrainageBasin are handled; any other type leaves the
            // message empty, so the row adds nothing and logs nothing.
            if (type == typeof(SurfaceWaterUnit))
            {
                message = NetworkNodeGenerator.AddSurfaceWaterUnitToNetwork(wfdProject, feature, waterBodies, existingNodeNames, null);
            }
            else if (type == typeof(DrainageBasin))
            {
                message = NetworkNodeGenerator.AddDraingageBasinToNetwork(wfdProject.WFDNetwork, feature,
                                                                          existingNodeNames, null);
            }

            // A non-empty text returned by the generator is logged as an error, and the import
            // continues with the next row.
            if (message != "")
            {
                Log.Error(message);
            }
        }

        /// <summary>
        /// Creates the feature using the <paramref name="headers"/> and <paramref name="values"/>.
        /// </summary>
        /// <param name="headers">The headers.</param>
        /// <param name="values">The values.</param>
        private static IFeature CreateFeature(IList<string> headers, IList<string> values)
        {
            var attributes = new DictionaryFeatureAttributeCollection();

            // Attributes are keyed by the uppercased, interned header name; for example, header
            // 'nodeid' becomes 'NODEID'. A row with fewer fields than the header throws when
            // indexing values, which ImportData's catch logs before it stops; extra fields are
            // ignored.
            for (var i = 0; i < headers.Count; i++)
            {
                attributes[string.Intern(headers[i].ToUpper())] = values[i];
            }

            // The x and y columns reach the generator only as attributes; the geometry itself is
            // always a point at (0, 0).
            return new Feature
                       {
                           Attributes = attributes,
                           Geometry = new Point(0, 0)
                       };
        }
    }
}
