/*
 * Writes an unstructured grid to a NetCDF net file and reads its coordinate system back. Write
 * creates a new file: it defines node and link dimensions and variables, lets
 * SetCoordinateAttributes add axis metadata and CRS variables, then fills node coordinates, link
 * types and 1-based link vertex pairs. WriteToExisting and RewriteGridCoordinates overwrite values
 * in place and fall back to Write on any exception. WriteZValues and WriteCoordinateSystem add
 * data to an existing file, and ReadCoordinateSystem recovers a coordinate system from whichever
 * of the written CRS variables is present. Each method that opens a file closes it in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObraZo.Utils.Collections;
using ObraZo.Utils.NetCdf;
using GeoAPI.Extensions.CoordinateSystems;
using log4net;
using NetTopologySuite.Extensions.Grids;
using SharpMap.Extensions.CoordinateSystems;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    /// <summary>
    /// Net file (read / write).
    /// </summary>
    public static class NetFile
    {
        /// <summary>
        /// The NetCDF file extension.
        /// </summary>
        public const string Extension = ".nc";

        /// <summary>
        /// The NetCDF file extension, used by Tordanex Dashboard.
        /// </summary>
        public const string FullExtension = "_net.nc";

        /// <summary>
        /// Supported coordinate styles
        /// </summary>
        public enum CoordinateVariableStyle
        {
            /// <summary>
            /// No CRS variable is written, but the node coordinate variables still get their axis
            /// attributes.
            /// </summary>
            None,
            /// <summary>
            /// Writes only the projected_coordinate_system variable.
            /// </summary>
            DFLowFMStyle,
            /// <summary>
            /// Writes only the crs variable with spatial_ref and EPSG attributes plus the global
            /// Spherical flag.
            /// </summary>
            RgfGridStyle,
            /// <summary>
            /// Writes both CRS variables; this is the default style of Write and WriteToExisting.
            /// </summary>
            Both
        }

        /// <summary>
        /// Write the specified grid as a NetCDF file to the specified path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="grid">The grid.</param>
        /// <param name="coordinateVariableStyle">Style to use when writing coordinate variables (RGF Grid-style or DFlow-FM style)
        ///                                       Defaults to 'Both'</param>
        public static void Write(string path, UnstructuredGrid grid, CoordinateVariableStyle coordinateVariableStyle = CoordinateVariableStyle.Both)
        {
            // Declared outside the try so that finally can close the file even when a later step
            // throws.
            NetCdfFile ncFile = null;
            try
            {
                ncFile = NetCdfFile.CreateNew(path);

                // An empty grid still leaves the newly created file behind; finally closes it with
                // no dimensions or variables defined.
                if (grid.IsEmpty)
                {
                    return;
                }

                // Dimensions
                NetCdfDimension dimNodes = ncFile.AddDimension("nNetNode", grid.Vertices.Count);
                // Dimension lengths are fixed here, which is why WriteToExisting cannot take a
                // grid with a different vertex or edge count.
                NetCdfDimension dimLinks = ncFile.AddDimension("nNetLink", grid.Edges.Count);
                // Each link row holds exactly two vertex indices, from and to, matching the second
                // dimension of the array from CreateLinkData.
                NetCdfDimension dimPoints = ncFile.AddDimension("nNetLinkPts", 2);

                // Variables
                NetCdfVariable netNodeXVar = ncFile.AddVariable("NetNode_x", NetCdfDataType.NC_DOUBLE,
                    new[] { dimNodes });
                NetCdfVariable netNodeYVar = ncFile.AddVariable("NetNode_y", NetCdfDataType.NC_DOUBLE,
                    new[] { dimNodes });
                NetCdfVariable netLinkTypeVar = ncFile.AddVariable("NetLinkType", NetCdfDataType.NC_INT,
                    new[] { dimLinks });
                // NetLink is two-dimensional, nNetLink by nNetLinkPts, so its data must be an
                // edges.Count by 2 array.
                NetCdfVariable netLinkVar = ncFile.AddVariable("NetLink", NetCdfDataType.NC_INT,
                    new[] { dimLinks, dimPoints });

                // Define mode ends before SetCoordinateAttributes, which re-enters it with
                // ReDefine and ends it again, so the data writes below run in data mode.
                ncFile.EndDefine();

                // Attributes and CRS variables are added before any values are written.
                SetCoordinateAttributes(grid, ncFile, netNodeXVar, netNodeYVar, coordinateVariableStyle);

                // Write variable values
                ncFile.Write(netNodeXVar, grid.Vertices.Select(c => c.X).ToArray());
                ncFile.Write(netNodeYVar, grid.Vertices.Select(c => c.Y).ToArray());
                // Link types are written per edge in edge order, the same row order used for
                // NetLink.
                ncFile.Write(netLinkTypeVar, grid.Edges.Select(e => e.NetLinkType).ToArray());
                ncFile.Write(netLinkVar, CreateLinkData(grid.Edges));

                // Commit the data to disk
                ncFile.Flush();
            }
            finally
            {
                // Null only when CreateNew threw, in which case there is nothing to close.
                if (ncFile != null)
                {
                    ncFile.Close();
                }
            }
        }

        /// <summary>
        /// Write the specified grid as a NetCDF file to an existing file. If
        /// the grid has changed much, do not use it! Either create a new file with
        /// <c>NetFile.Write</c>, overwriting the old file, or delete the existing
        /// file before invoking this call.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="grid">The grid.</param>
        /// <param name="coordinateVariableStyle">Style to use when writing coordinate variables (RGF Grid-style or DFlow-FM style)
        ///                                       Defaults to 'Both'</param>
        public static void WriteToExisting(string path, UnstructuredGrid grid, CoordinateVariableStyle coordinateVariableStyle = CoordinateVariableStyle.Both)
        {
            NetCdfFile ncFile = null;
            try
            {
                // Any exception from here on, including the NotSupportedException thrown below,
                // lands in the catch block, which rebuilds the whole file with Write.
                ncFile = NetCdfFile.OpenExisting(path, true);

                // Dimensions
                NetCdfDimension dimNodes = ncFile.GetDimension("nNetNode");
                // Values can only be overwritten in place when the stored node count equals
                // grid.Vertices.Count; for example a file with 100 nodes and a grid with 101
                // vertices throws here and is then recreated by the catch block.
                if (dimNodes == null || ncFile.GetDimensionLength(dimNodes) != grid.Vertices.Count)
                {
                    // Resizing is not supported
                    throw new NotSupportedException("Resizing netcdf dimensions is not supported");
                }
                NetCdfDimension dimLinks = ncFile.GetDimension("nNetLink");
                // Same check for links against grid.Edges.Count; nNetLinkPts is not checked.
                if (dimLinks == null || ncFile.GetDimensionLength(dimLinks) != grid.Edges.Count)
                {
                    // Resizing is not supported
                    throw new NotSupportedException("Resizing netcdf dimensions is not supported");
                }

                // Variables
                NetCdfVariable netNodeXVar = ncFile.GetVariableByName("NetNode_x");
                NetCdfVariable netNodeYVar = ncFile.GetVariableByName("NetNode_y");
                NetCdfVariable netLinkTypeVar = ncFile.GetVariableByName("NetLinkType");
                NetCdfVariable netLinkVar = ncFile.GetVariableByName("NetLink");

                // Attributes are added on top of those already stored, and CRS variables are
                // reused when present because the write helpers look them up by name before
                // adding.
                SetCoordinateAttributes(grid, ncFile, netNodeXVar, netNodeYVar, coordinateVariableStyle);

                // Write variable values
                ncFile.Write(netNodeXVar, grid.Vertices.Select(c => c.X).ToArray());
                ncFile.Write(netNodeYVar, grid.Vertices.Select(c => c.Y).ToArray());
                ncFile.Write(netLinkTypeVar, grid.Edges.Select(e => e.NetLinkType).ToArray());
                ncFile.Write(netLinkVar, CreateLinkData(grid.Edges));

                // Commit the data to disk
                ncFile.Flush();
            }
            catch (Exception)
            {
                // The file is closed before Write recreates the same path; Write is called without
                // the caller's coordinateVariableStyle, so its default Both applies.
                if (ncFile != null)
                {
                    ncFile.Close();
                    // Clearing the reference keeps finally from closing the file a second time.
                    ncFile = null;
                }
                // failed probably because grid is different: write new file
                Write(path, grid);
            }
            finally
            {
                if (ncFile != null)
                {
                    ncFile.Close();
                }
            }
        }

        /// <summary>
        /// Update existing grid coordinates in a previously exported netfile
        /// This is necessary to e.g. reflect coordinate system transformations
        /// in the underlying grid without recreating the entire grid
        /// This method assumes the underlying grid has the same generic grid properties
        /// (#netnodes, #netlinkes, #netlinktype), but only updates the grid coordinates
        /// </summary>
        /// <param name="path"></param>
        /// <param name="grid"></param>
        public static void RewriteGridCoordinates(string path, UnstructuredGrid grid)
        {
            NetCdfFile ncFile = null;
            try
            {
                // Only NetNode_x and NetNode_y are replaced; dimensions, links, link types and
                // attributes stay as stored, and no node count check is made before writing.
                ncFile = NetCdfFile.OpenExisting(path, true);

                // Variables
                NetCdfVariable netNodeXVar = ncFile.GetVariableByName("NetNode_x");
                NetCdfVariable netNodeYVar = ncFile.GetVariableByName("NetNode_y");

                // Write variable values
                ncFile.Write(netNodeXVar, grid.Vertices.Select(v => v.X).ToArray());
                ncFile.Write(netNodeYVar, grid.Vertices.Select(v => v.Y).ToArray());

                // Commit the data to disk
                ncFile.Flush();
            }
            catch (Exception)
            {
                // On any failure the whole file is rebuilt from the grid by Write with its default
                // style, so links, link types and attributes are replaced too.
                if (ncFile != null)
                {
                    ncFile.Close();
                    ncFile = null;
                }
                // failed probably because grid is different: write new file
                Write(path, grid);
            }
            finally
            {
                if (ncFile != null)
                {
                    ncFile.Close();
                }
            }
        }

        /// <summary>
        /// Writes one bottom level per net node into NetNode_z, creating the variable and its
        /// attributes on first use. There is no catch, so a failure reaches the caller after
        /// finally closes the file. The values are written along nNetNode, so zs is expected to
        /// hold one value per node in vertex order.
        /// </summary>
        public static void WriteZValues(string path, double[] zs)
        {
            NetCdfFile ncFile = null;
            try
            {
                ncFile = NetCdfFile.OpenExisting(path, true);

                var vz = ncFile.GetVariableByName("NetNode_z");
                // When the variable is missing, the file goes back into define mode, the variable
                // is added on the existing nNetNode dimension with its attributes, and define mode
                // ends before the write.
                if (vz == null)
                {
                    ncFile.ReDefine();
                    var dimNodes = ncFile.GetDimension("nNetNode");
                    vz = ncFile.AddVariable("NetNode_z", typeof(double), new[] { dimNodes });
                    ncFile.AddAttribute(vz, new NetCdfAttribute("units", "m"));
                    ncFile.AddAttribute(vz, new NetCdfAttribute("positive", "up"));
                    ncFile.AddAttribute(vz, new NetCdfAttribute("standard_name", "sea_floor_depth"));
                    ncFile.AddAttribute(vz, new NetCdfAttribute("coordinates", "NetNode_x NetNode_y"));
                    ncFile.AddAttribute(vz, new NetCdfAttribute("long_name", "Bottom level at net nodes (flow element's corners)"));
                    ncFile.EndDefine();
                }
                // On later calls the existing variable is reused and its values are overwritten.
                ncFile.Write(vz, zs);

                // Commit the data to disk
                ncFile.Flush();
            }
            finally
            {
                if (ncFile != null)
                {
                    ncFile.Close();
                }
            }
        }

        /// <summary>
        /// Adds axis metadata to the node coordinate variables and, depending on the style, CRS
        /// variables. Callers invoke it after EndDefine or on a freshly opened file; it enters
        /// define mode itself and leaves the file in data mode, flushed, ready for value writes.
        /// </summary>
        private static void SetCoordinateAttributes(UnstructuredGrid grid,
            NetCdfFile file, NetCdfVariable netNodeXVar, NetCdfVariable netNodeYVar, CoordinateVariableStyle coordinateVariableStyle)
        {
            // Attributes can only be defined/changed in ReDefine mode
            file.ReDefine();

            // A null coordinate system falls into the Cartesian branch, so a grid without a CRS is
            // labelled in metres with X and Y axes.
            if ((grid.CoordinateSystem != null) && (grid.CoordinateSystem.IsGeographic))
            {
                file.AddAttribute(netNodeXVar, new NetCdfAttribute("axis", "theta"));
                file.AddAttribute(netNodeXVar, new NetCdfAttribute("long_name", "longitude of vertex"));
                file.AddAttribute(netNodeXVar, new NetCdfAttribute("units", "degrees_east"));
                file.AddAttribute(netNodeXVar, new NetCdfAttribute("standard_name", "longitude"));

                file.AddAttribute(netNodeYVar, new NetCdfAttribute("axis", "phi"));
                file.AddAttribute(netNodeYVar, new NetCdfAttribute("long_name", "latitude of vertex"));
                file.AddAttribute(netNodeYVar, new NetCdfAttribute("units", "degrees_north"));
                file.AddAttribute(netNodeYVar, new NetCdfAttribute("standard_name", "latitude"));
            }
            else
            {
                file.AddAttribute(netNodeXVar, new NetCdfAttribute("axis", "X"));
                file.AddAttribute(netNodeXVar, new NetCdfAttribute("long_name", "x-coordinate in Cartesian system"));
                file.AddAttribute(netNodeXVar, new NetCdfAttribute("units", "metre"));
                file.AddAttribute(netNodeXVar, new NetCdfAttribute("standard_name", "projection_x_coordinate"));

                file.AddAttribute(netNodeYVar, new NetCdfAttribute("axis", "Y"));
                file.AddAttribute(netNodeYVar, new NetCdfAttribute("long_name", "y-coordinate in Cartesian system"));
                file.AddAttribute(netNodeYVar, new NetCdfAttribute("units", "metre"));
                file.AddAttribute(netNodeYVar, new NetCdfAttribute("standard_name", "projection_y_coordinate"));
            }

            // Without a coordinate system no CRS variable is written whatever the style; with one,
            // Both writes crs and projected_coordinate_system, and None writes neither.
            if (grid.CoordinateSystem != null)
            {
                // Write coordinate variables
                if (coordinateVariableStyle == CoordinateVariableStyle.RgfGridStyle ||
                    coordinateVariableStyle == CoordinateVariableStyle.Both)
                {
                    WriteCrsCoordinateSystemVariable(file, grid.CoordinateSystem);
                }

                if (coordinateVariableStyle == CoordinateVariableStyle.DFLowFMStyle ||
                    coordinateVariableStyle == CoordinateVariableStyle.Both)
                {
                    WriteProjectedCoordinateSystemVariable(file, grid.CoordinateSystem);
                }
            }

            // Done defining attributes:
            file.EndDefine();

            // Commit the data to disk
            file.Flush();
        }

        /// <summary>
        /// Writes the gridfile coordinate system.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="coordinateSystem">The coordinate system.</param>
        public static void WriteCoordinateSystem(string path, ICoordinateSystem coordinateSystem)
        {
            NetCdfFile ncFile = null;
            try
            {
                // Only the projected_coordinate_system variable is written, which
                // ReadCoordinateSystem checks first; no crs variable or axis attributes are
                // touched.
                ncFile = NetCdfFile.OpenExisting(path, true);
                // Adding a variable and its attributes needs define mode, so ReDefine comes
                // directly after opening.
                ncFile.ReDefine();

                // Write variable
                WriteProjectedCoordinateSystemVariable(ncFile, coordinateSystem);

                // Done defining variables and attributes:
                ncFile.EndDefine();

                // Commit the data to disk
                ncFile.Flush();
            }
            finally
            {
                if (ncFile != null)
                {
                    ncFile.Close();
                }
            }
        }

        /// <summary>
        /// Reads the gridfile coordinate system.
        /// </summary>
        /// <param name="path">The path.</param>
        public static ICoordinateSystem ReadCoordinateSystem(string path)
        {
            // A missing or zero-length file yields null without being opened.
            if (!File.Exists(path) || new FileInfo(path).Length == 0)
            {
                return null;
            }

            NetCdfFile ncFile = null;
            try
            {
                ncFile = NetCdfFile.OpenExisting(path, false);

                // Lookup order is the epsg attribute of projected_coordinate_system, then a wgs84
                // variable, then the EPSG attribute of crs; the first match wins, otherwise null.
                var epsgVariable = ncFile.GetVariableByName("projected_coordinate_system");
                string epsg;
                int epsgCode;
                if (epsgVariable != null)
                {
                    epsg = ncFile.GetAttributeValue(epsgVariable, "epsg");
                    // A missing or non-numeric epsg value falls through to the next checks instead
                    // of failing.
                    if ((epsg != null) && int.TryParse(epsg, out epsgCode))
                    {
                        // value is retrieved from epsg attribute
                        return new OgrCoordinateSystemFactory().CreateFromEPSG(epsgCode);
                    }
                }

                // workaround for files without projection system -> use old wgs84 specification
                var wgs84Variable = ncFile.GetVariableByName("wgs84");
                // Only the variable's presence matters; code 4326 is used without reading any of
                // its attributes.
                if (wgs84Variable != null)
                {
                    // value was hardcoded
                    return new OgrCoordinateSystemFactory().CreateFromEPSG(4326);
                }

                // support GDAL style crs variable from tiff files
                var crsVariable = ncFile.GetVariableByName("crs");
                // Reads the EPSG attribute, the same name WriteCrsCoordinateSystemVariable stores.
                if (crsVariable != null)
                {
                    string epsgProjectedNet = ncFile.GetAttributeValue(crsVariable, "EPSG");
                    if (epsgProjectedNet != null)
                    {
                        return new OgrCoordinateSystemFactory().CreateFromEPSG(int.Parse(epsgProjectedNet));
                    }
                }

                return null;
            }
            finally
            {
                if (ncFile != null)
                {
                    ncFile.Close();
                }
            }
        }

        /// <summary>
        /// Stores the coordinate system in a scalar int variable named crs, whose attributes hold
        /// the WKT and the EPSG code, and sets a global Spherical flag of 1 for geographic systems
        /// and 0 otherwise. Needs define mode, which its only caller provides.
        /// </summary>
        private static void WriteCrsCoordinateSystemVariable(NetCdfFile file, ICoordinateSystem coordinateSystem)
        {
            const string netCdfVariable = "crs";

            // An existing variable is reused, so repeated writes to the same file do not add a
            // second crs variable.
            NetCdfVariable netCdfCoordVar = file.GetVariableByName(netCdfVariable) ??
                                            file.AddVariable(netCdfVariable, NetCdfDataType.NC_INT);

            file.AddAttribute(netCdfCoordVar, new NetCdfAttribute("spatial_ref", coordinateSystem.WKT));
            // AuthorityCode is cast to int for the attribute; ReadCoordinateSystem later reads it
            // back as a string and parses it.
            file.AddAttribute(netCdfCoordVar, new NetCdfAttribute("EPSG", (int) coordinateSystem.AuthorityCode));
            file.AddGlobalAttribute(new NetCdfAttribute("Spherical", coordinateSystem.IsGeographic ? 1 : 0));
        }

        /// <summary>
        /// Stores the coordinate system as attributes on a scalar int variable named
        /// projected_coordinate_system, reusing the variable if it exists. Needs define mode, which
        /// both callers set up.
        /// </summary>
        private static void WriteProjectedCoordinateSystemVariable(NetCdfFile file, ICoordinateSystem coordinateSystem)
        {
            const string netCdfVariable = "projected_coordinate_system";

            NetCdfVariable netCdfCoordVar = file.GetVariableByName(netCdfVariable) ??
                                            file.AddVariable(netCdfVariable, NetCdfDataType.NC_INT);

            // Docs: http://www.unidata.ucar.edu/software/netcdf/docs/build/attribute_conventions.html
            file.AddAttribute(netCdfCoordVar, new NetCdfAttribute("name", coordinateSystem.Name));
            // This lowercase epsg attribute is the one ReadCoordinateSystem parses first.
            file.AddAttribute(netCdfCoordVar, new NetCdfAttribute("epsg", (int) coordinateSystem.AuthorityCode));
            // Geographic systems get latitude_longitude; every other system gets the fixed text
            // Unknown projected.
            file.AddAttribute(netCdfCoordVar,
                              new NetCdfAttribute("grid_mapping_name",
                                                     (coordinateSystem.IsGeographic)
                                                         ? "latitude_longitude"
                                                         : "Unknown projected"));
            // The prime meridian is written as 0.0 whatever the coordinate system.
            file.AddAttribute(netCdfCoordVar,
                              new NetCdfAttribute("longitude_of_prime_meridian",
                                                     0.0));
            file.AddAttribute(netCdfCoordVar,
                              new NetCdfAttribute("semi_major_axis",
                                                     coordinateSystem.GetSemiMajor()));
            file.AddAttribute(netCdfCoordVar,
                              new NetCdfAttribute("semi_minor_axis",
                                                     coordinateSystem.GetSemiMinor()));
            file.AddAttribute(netCdfCoordVar,
                              new NetCdfAttribute("inverse_flattening",
                                                     coordinateSystem.GetInverseFlattening()));
            file.AddAttribute(netCdfCoordVar,
                              new NetCdfAttribute("proj4_params", coordinateSystem.PROJ4));
            // Example: an AuthorityCode of 1234 is stored as the text EPSG:1234.
            file.AddAttribute(netCdfCoordVar,
                              new NetCdfAttribute("EPSG_code",
                                                     string.Format("EPSG:{0}", coordinateSystem.AuthorityCode)));
            file.AddAttribute(netCdfCoordVar,
                              new NetCdfAttribute("projection_name", "unknown"));
            file.AddAttribute(netCdfCoordVar,
                              new NetCdfAttribute("wkt", coordinateSystem.WKT));
        }

        /// <summary>
        /// Builds the edges.Count by 2 NetLink array with 1-based vertex indices, while the grid's
        /// edges hold 0-based ones; for example an edge from vertex 0 to vertex 3 becomes the row
        /// 1, 4. An empty list gives a 0 by 2 array.
        /// </summary>
        private static Array CreateLinkData(IList<Edge> edges)
        {
            var array = new int[edges.Count,2];
            // Row counter shared with the lambda and advanced once per edge.
            int edgeCount = 0;
            edges.ForEach(e =>
                              {
                                  array[edgeCount, 0] = e.VertexFromIndex + 1;
                                  array[edgeCount, 1] = e.VertexToIndex + 1;
                                  edgeCount++;
                              });
            return array;
        }
    }
}
