/*
 * Builds one time-dependent regular grid from a list of grid files with times, or from a single
 * file. The earliest file fixes the grid's size, cell size, origin and no-data value. Each file is
 * then checked against that geometry and, when it matches, its values become the time step of its
 * entry. Files that differ are skipped with an error, and cancelling stops early. In both cases
 * the grid built so far is returned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using log4net;
using DalreNix.Plugins.SharpMapGis.Properties;
using NetTopologySuite.Extensions.Coverages;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    /// <summary>
    /// Imports grid files, each the values at one time (<see cref="InputFilesAndTimes"/>), as a
    /// time-dependent regular grid coverage; all grids must have the size, cell size and origin of
    /// the first.
    /// </summary>
    public class TimeDependentGridFileImporter : RegularGridCoverageImporterBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(TimeDependentGridFileImporter));

        public TimeDependentGridFileImporter()
        {
            InputFilesAndTimes = new List<FileAndTimeEntry>();
        }

        public IList<FileAndTimeEntry> InputFilesAndTimes { get; set; }

        public override string Name
        {
            get { return Resources.TimeDependentGridFileImporter_Name_Time_Dependent_Grid; }
        }

        public override Bitmap Image
        {
            get { return Resources.TimeSeriesGrid2D; }
        }

        public override string FileFilter
        {
            get { return AsciiGridFile.FileFilter; }
        }

        /// <summary>
        /// Imports <see cref="InputFilesAndTimes"/> (or, when empty, the file at the path as the
        /// only time step, at the start of today) into the target grid or a new one.
        /// </summary>
        public override object ImportItem(string path, object target = null)
        {
            // Entries are sorted by time, so the earliest file defines the grid; e.g. entries at
            // 12:00 and 06:00 are read 06:00 first.
            var entries = InputFilesAndTimes != null && InputFilesAndTimes.Count > 0
                              ? InputFilesAndTimes.OrderBy(e => e.Time).ToList()
                              : new List<FileAndTimeEntry> { new FileAndTimeEntry { FilePath = path, Time = DateTime.Today } };

            // When GetTargetGrid gives no grid, a new grid is created and named after the first
            // file without its extension.
            var grid = GetTargetGrid(target)
                       ?? new RegularGridCoverage { Name = Path.GetFileNameWithoutExtension(entries[0].FilePath) };

            var first = AsciiGridFile.Read(entries[0].FilePath);
            // The grid is resized while it is not time-dependent, and only then switched to
            // time-dependent, before any time is added.
            grid.IsTimeDependent = false;
            grid.Resize(first.SizeX, first.SizeY, first.DeltaX, first.DeltaY, first.Origin);
            grid.IsTimeDependent = true;
            // Only the first file's no-data value is used for all time steps.
            grid.Components[0].NoDataValue = first.Components[0].NoDataValue;

            for (var i = 0; i < entries.Count; i++)
            {
                // Cancelling keeps the steps added so far and returns the partial grid.
                if (ShouldCancel)
                {
                    break;
                }
                var entry = entries[i];
                if (ProgressChanged != null)
                {
                    // Progress reports the zero-based step index out of the number of entries.
                    ProgressChanged(string.Format(Resources.TimeDependentGridFileImporter_ImportItem_Importing_1_time_step_from_grid__0_____, entry.FilePath), i, entries.Count);
                }
                // The first file was already read above and is not read again.
                var stepGrid = i == 0 ? first : AsciiGridFile.Read(entry.FilePath);
                // Every step must match the grid's size, cell size and origin exactly, compared as
                // stored values.
                if (stepGrid.SizeX != grid.SizeX || stepGrid.SizeY != grid.SizeY || stepGrid.DeltaX != grid.DeltaX ||
                    stepGrid.DeltaY != grid.DeltaY || !stepGrid.Origin.Equals(grid.Origin))
                {
                    Log.ErrorFormat(Resources.TimeDependentGridFileImporter_ImportItem_Invalid_grid_resolution___0___only_import_of_grids_with_the_same_resolution___origin_is_supported_for_now, entry.FilePath);
                    // A skipped file adds no time, so the grid can end up with fewer time steps
                    // than entries.
                    continue;
                }
                // The time is added first, and the step's values are then set at that time only,
                // through a filter on the time argument.
                grid.Time.Values.Add(entry.Time);
                grid.SetValues(stepGrid.Components[0].GetValues<double>(), new ObraZo.Functions.Filters.VariableValueFilter<DateTime>(grid.Time, entry.Time));
            }
            return grid;
        }
    }
}
