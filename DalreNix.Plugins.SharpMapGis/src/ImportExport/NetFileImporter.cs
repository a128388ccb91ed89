/*
 * Builds an UnstructuredGrid from NetCDF net or map files. ImportGrid tries the map file first and
 * then the net file, each through TryReadGrid, which needs NetNode_x, NetNode_y and NetLink,
 * builds vertices and links, asks RemoteGeometryApi for cells and attaches the coordinate system
 * read by NetFile.ReadCoordinateSystem. ImportModelGrid reads vertices and links without cells,
 * then calls ReadFlowLinks, which sets cells from NetElemNode and flow links from FlowLink with
 * their FlowLink_xu and FlowLink_yu points. Failures come back as null or false, some with a
 * logged message.
 */
using System;
using System.IO;
using System.Linq;
using DalreNix.Plugins.SharpMapGis.Properties;
using GeoAPI.Geometries;
using log4net;
using NetTopologySuite.Extensions.Grids;
using SharpMap.Api;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    public static class NetFileImporter
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof (NetFileImporter));

        public static UnstructuredGrid ImportGrid(string ncNetPath, string ncMapFilePath = null)
        {
            var grid = new UnstructuredGrid();

            // An existing but zero-length net file gives an empty grid at once, even when a map
            // file path is given.
            if (File.Exists(ncNetPath) && new FileInfo(ncNetPath).Length == 0)
            {
                Log.WarnFormat(Resources.NetFileImporter_ImportGrid_Net_file__0__is_empty__will_create_an_empty_grid_, ncNetPath);
                return grid;
            }

            // A readable map file takes precedence over the net file.
            if (!string.IsNullOrEmpty(ncMapFilePath) && File.Exists(ncMapFilePath) && TryReadGrid(ncMapFilePath, grid))
            {
                return grid;
            }

            if (!string.IsNullOrEmpty(ncNetPath) && File.Exists(ncNetPath) && TryReadGrid(ncNetPath, grid))
            {
                return grid;
            }

            // Null rather than an empty grid when neither file exists or both lack the needed
            // variables.
            return null;
        }

        public static UnstructuredGrid ImportModelGrid(string ncMapPath)
        {
            if (string.IsNullOrEmpty(ncMapPath) || !File.Exists(ncMapPath))
            {
                return null;
            }

            var grid = new UnstructuredGrid();

            // Cells are not computed here, since ReadFlowLinks sets them from the file's
            // NetElemNode.
            if (!TryReadGrid(ncMapPath, grid, false))
            {
                Log.WarnFormat(Resources.NetFileImporter_ImportModelGrid_Unable_to_read_grid_from_Net_file__0___will_create_an_empty_grid_, ncMapPath);
                return null;
            }

            return !ReadFlowLinks(ncMapPath, grid) ? null : grid;
        }


        private static bool TryReadGrid(string ncPath, UnstructuredGrid grid, bool readCells = true)
        {
            using (var file = new NetCdfFileWrapper(ncPath))
            {
                var neededVariableNames = new[] {"NetNode_x", "NetNode_y", "NetLink"};
                var missingVariables = neededVariableNames.Except(file.VariableNames);

                // A file missing any of the three variables is rejected before reading, so
                // ImportGrid can move on to the other file.
                if (missingVariables.Any())
                {
                    return false;
                }

                //code below assumes grid var names! if more variable names are needed, add checks above
                var xs = file.GetValues1D<double>("NetNode_x");
                var ys = file.GetValues1D<double>("NetNode_y");
                var zs = file.GetValues1D<double>("NetNode_z");
                var numVertices = xs.Count;

                var vertices = new Coordinate[numVertices];
                for (var i = 0; i < numVertices; i++)
                {
                    // NetNode_z is optional; without it every vertex gets a z of -999.
                    vertices[i] = new Coordinate(xs[i], ys[i], zs != null ? zs[i] : -999);
                }

                var links = file.GetValues2D<int>("NetLink");

                int[,] cells = null;
                if (readCells)
                {
                    using (var api = new RemoteGeometryApi())
                    {
                        int numCells;
                        var cellData = api.FindCells(ncPath, out numCells);
                        if (numCells != 0)
                        {
                            // The flat cell list is split evenly by cell count: 12 values for 3
                            // cells give a 3 by 4 array, and BlockCopy copies 12 times 4 bytes row
                            // by row.
                            cells = new int[numCells, cellData.Length / numCells];
                            Buffer.BlockCopy(cellData, 0, cells, 0, cellData.Length * sizeof(int));
                        }
                    }
                }

                // The factory receives the passed grid to fill, and the coordinate system is then
                // set on the instance it returns.
                grid = UnstructuredGridFactory.CreateFromVertexAndEdgeList(vertices.ToList(), links, cells, grid);

                // set grid coordinate system
                grid.CoordinateSystem = NetFile.ReadCoordinateSystem(ncPath);

                return true;
            }
        }

        public static bool ReadFlowLinks(string ncMapPath, UnstructuredGrid grid)
        {
            using (var file = new NetCdfFileWrapper(ncMapPath))
            {
                // NetElemNode and FlowLink are both required; if either is missing an error is
                // logged and the grid is left unchanged.
                var cells = file.GetValues2D<int>("NetElemNode");
                if (cells == null)
                {
                    Log.ErrorFormat(Resources.NetFileImporter_TryReadGrid_No_cells_could_be_read_from_input_net_file__0_, ncMapPath);
                    return false;
                }

                var flowlinks = file.GetValues2D<int>("FlowLink");
                if (flowlinks == null)
                {
                    Log.ErrorFormat(Resources.NetFileImporter_ReadFlowLinks_No_flow_links_could_be_read_from_input_net_file__0_, ncMapPath);
                    return false;
                }

                var xuLinks = file.GetValues1D<double>("FlowLink_xu");
                var yuLinks = file.GetValues1D<double>("FlowLink_yu");
                // Flow link points pair FlowLink_xu with FlowLink_yu by index, taking the count
                // from the x values.
                var xuPts = new Coordinate[xuLinks.Count];
                for (var i = 0; i < xuLinks.Count; i++)
                {
                    xuPts[i] = new Coordinate(xuLinks[i], yuLinks[i]);
                }

                grid.Cells = UnstructuredGridFactory.ConstructCells(cells, grid);
                grid.FlowLinks = UnstructuredStaggeredGridFactory.ConstructFlowLinks(grid, flowlinks, xuPts);

                return true;
            }
        }
    }
}
