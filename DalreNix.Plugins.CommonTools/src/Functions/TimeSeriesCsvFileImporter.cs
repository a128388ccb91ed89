/*
 * Imports a CSV file as time series. CsvImporter and the CsvMappingData turn the file into a
 * DataTable. The first column must hold strictly increasing DateTime values, and each further
 * column holds double values. Depending on CsvImporterMode, the columns become components of one
 * TimeSeries or become one TimeSeries each. Matching entries of FunctionAttributeRows are then
 * applied to them, and ImportItem wraps the result in a DataItem or a Folder of DataItems.
 * FilePath, CsvMappingData and CsvImporterMode have to be set beforehand, because ImportFunctions
 * reads them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Functions.Generic;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils.Csv;
using ObraZo.Utils.Csv.Importer;
using ObraZo.Utils.Reflection;
using log4net;

namespace DalreNix.Plugins.CommonTools.Functions
{
    public class TimeSeriesCsvFileImporter : IFileImporter
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof (TimeSeriesCsvFileImporter));

        #region IFileImporter Members

        /// <summary>
        /// Display name for this FileImporter
        /// </summary>
        public string Name
        {
            get { return "Time Series (*.csv)"; }
        }

        public string Category { get; set; }

        public System.Drawing.Bitmap Image
        {
            get { return Properties.Resources.TimeSeries; }
        }
        
        public System.Collections.Generic.IEnumerable<Type> SupportedItemTypes
        {
            get
            {
                yield return typeof(Folder); // tells application that it's appropriate to let new timeseries 
                //be imported in this container.
                yield return typeof(Project);
            }
        }

        public bool OpenViewAfterImport
        {
            get { return false; }
        }

        public bool CanImportOn(object targetObject)
        {
            return true;
        }

        public bool CanImportOnRootLevel
        {
            get { return true; }
        }

        public string FileFilter
        {
            get { return "CSV Files (*.csv)|*.csv"; }
        }

        public string TargetDataDirectory { get; set; }
        public bool ShouldCancel { get; set; }
        public ImportProgressChangedDelegate ProgressChanged { get; set; }

        /// <summary>
        /// imports csv file with given mapping
        /// </summary>
        /// <param name="target">ignored</param>
        public virtual object ImportItem(string path, object target = null)
        {
            // The mode decides the shape of the result: one DataItem, or a folder holding one
            // DataItem per imported column.
            switch (this.CsvImporterMode)
            {
                case CsvImporterMode.OneFunction:
                    // Only the first function yielded is used, and the item is named after the
                    // file given here, or after FilePath when none is given.
                    var item = new ObraZo.Shell.Core.Workflow.DataItems.DataItem(ImportFunctions(path).FirstOrDefault()) 
                        { Name = Path.GetFileNameWithoutExtension(path ?? FilePath) };
                    return item;
                case CsvImporterMode.SeveralFunctionsBasedOnColumns:
                    return new ObraZo.Shell.Core.Folder()
                               {
                                   Name = Path.GetFileNameWithoutExtension(path ?? FilePath),
                                   Items = new ObraZo.Utils.Collections.Generic.EventedList<IProjectItem>(
                                       ImportFunctions(path).Select(ts => new ObraZo.Shell.Core.Workflow.DataItems.DataItem(ts)))
                               };
            }
            // Any mode other than the two handled above is reported with this exception.
            throw new NotImplementedException("Time series importer does not support importer mode " + this.CsvImporterMode);
        }

        /// <summary>
        /// Builds a strongly typed List&lt;T&gt; of attribute objects, one per name, each prefilled
        /// through SetName. For example, the name "WL_Bridge" gives a TimeSeriesAttributes row with
        /// Parameter "WL" and Location "Bridge". A type that does not implement IFunctionAttributes
        /// yields null. The type needs a public parameterless constructor for
        /// Activator.CreateInstance.
        /// </summary>
        public static System.Collections.IList CreateFunctionAttributeRows(IEnumerable<string> names, Type attributeType = null) // used by view, so not private
        {
            if (attributeType != null && !attributeType.Implements(typeof (IFunctionAttributes)))
                return null;

            var type = attributeType ?? typeof (TimeSeriesAttributes);

            var rows = (System.Collections.IList)typeof(List<>).CreateGeneric(new[] { type });
            
            foreach (var name in names)
            {
                var attributeRow = Activator.CreateInstance(type);
                var functionAttribute = (IFunctionAttributes) attributeRow;
                functionAttribute.SetName(name);

                rows.Add(attributeRow);
            }

            return rows;
        }
        
        /// <summary>
        /// List of functions and their attributes to set in the end
        /// </summary>
        public System.Collections.IList FunctionAttributeRows
        {
            // Callers outside the class hierarchy can assign the rows but cannot read them back.
            protected get; set;
        }
        
        #endregion

        #region Helpers
        
        /// <summary>
        /// Imports one or more functions from a .csv file location
        /// </summary>
        /// <param name="path">Path to import</param>
        /// <returns>Returns imported functions, or throws exception to signify what went wrong</returns>
        public virtual IEnumerable<IFunction> ImportFunctions(string path = null)
        {
            // As this method is an iterator, the CSV is read only when enumeration starts, not
            // when ImportFunctions is called.
            var timeseriesTable = new CsvImporter().ImportCsv(
                path ?? FilePath, CsvMappingData);
            
            // early escapes
            if (ShouldCancel) // import loop
                yield break;
            // At least a time column plus one value column is needed.
            if (timeseriesTable.Columns.Count < 2) // folk did something wrong with settings, settings could have inspired a file check
            {
                Log.ErrorFormat("Csv import failed, please check the file layout");
                yield break;
            }
            if (timeseriesTable.Columns[0].DataType != typeof(DateTime)) // a time series must always start with the time, seems redundant
            {
                Log.ErrorFormat("Csv import failed, time column format not recognized");
                yield break;
            }

            // This is a deferred query over the table, so it is evaluated again by ToList below
            // and by each SetValues call.
            var timeValues = timeseriesTable.AsEnumerable().Select(row => (DateTime) row[0]);

            // check time ordered by date
            if (!TimesAreStrictlyOrdered(timeValues.ToList()))
            {
                Log.ErrorFormat("Csv import failed, time values not strictly ordered");
                yield break;
            }
            
            // check data
            if (timeseriesTable.HasErrors) // in case importing other types of data than time and variable, broken everything up until then
            {
                // The log gives a 1-based row number and 0-based column indexes. For example, a
                // first bad row at table index 4 in column 2 logs row 5, column(s) 2.
                var errors = timeseriesTable.GetErrors();
                var errorCount = errors.Count();
                var firstErrorRow = errors.First();
                var firstErrorColumns = firstErrorRow.GetColumnsInError().Select(c => timeseriesTable.Columns.IndexOf(c));

                Log.ErrorFormat("Csv import failed: errors in row {0}, column(s) {1} ({2} rows with errors in total)", timeseriesTable.Rows.IndexOf(firstErrorRow) + 1, string.Join(", ", firstErrorColumns), errorCount);
                yield break;
            }
            
            // reading values, build result
            var nrOfColumns = timeseriesTable.Columns.Count;
            
            if (CsvImporterMode == CsvImporterMode.OneFunction) // import columns into one timeseries
            {
                var timeSeries = new TimeSeries();
                // The series starts with one component, so a file with a time column and three
                // value columns gives difference 3 - 1 - 1 = 1 and one more component is added.
                timeSeries.Components.Add(new Variable<double>());
                var function = (ITimeSeries)timeSeries;
                // resize values, if necessary
                int difference = nrOfColumns - 1 - function.Components.Count;
                if (difference > 0)
                    function.Components.AddRange(Enumerable.Range(0, difference).Select(i => new Variable<double>()));
                if (difference < 0)
                {
                    int max = function.Components.Count - 1; // has to be evaluated once, to remove the correct amount of items
                    for (int i = max; i > max + difference; i--)
                        function.Components.RemoveAt(i);
                }

                // create new function with variables per column 
                function.Time.SetValues(timeValues);
                // Value column c (from 1) fills component c - 1.
                int componentIndex = 0;
                for (int columnIndex = 1; columnIndex < nrOfColumns; columnIndex++)
                {
                    // Cancellation is checked before each column, so a cancelled import yields
                    // nothing in this mode.
                    if (ShouldCancel) // import loop
                        yield break;

                    // Each cell is unboxed as double, so a column that was not mapped to double
                    // makes the cast throw InvalidCastException.
                    var data = timeseriesTable.AsEnumerable().Select(row => (double)row[columnIndex]);
                    function.Components[componentIndex++].SetValues(data); 
                }

                // set function properties
                if (FunctionAttributeRows != null && FunctionAttributeRows.Count > 0)
                {
                    // In this mode only the first attribute row applies, and it only has an effect
                    // if it implements IFunctionAttributes.
                    var attributeRow = FunctionAttributeRows[0] as IFunctionAttributes;
                    if (attributeRow != null)
                        attributeRow.SetToFunction(function);
                }

                yield return function;
            }
            else // import columns as individual functions
            {
                // Each value column becomes its own single-component series, and every series
                // shares the same time values.
                for (int columnIndex = 1; columnIndex < nrOfColumns; columnIndex++)
                {
                    // Series already yielded stay with the caller; cancelling stops only the
                    // remaining columns.
                    if (ShouldCancel) // import loop
                        yield break;

                    var timeSeries = new TimeSeries();
                    timeSeries.Components.Add(new Variable<double>());
                    var function = (ITimeSeries)timeSeries;

                    // create new function
                    function.Time.SetValues(timeValues);
                    var data = timeseriesTable.AsEnumerable().Select(row => (double)row[columnIndex]);
                    function.Components[0].SetValues(data);
                    
                    // set function properties, if set
                    if (FunctionAttributeRows != null)
                    {
                        // Attribute row i belongs to value column i + 1. For example, column 3
                        // uses row 2, and columns beyond the list get no attributes.
                        int rowIndex = columnIndex - 1;
                        if (rowIndex < FunctionAttributeRows.Count)
                        {
                            var attributeRow = FunctionAttributeRows[rowIndex] as IFunctionAttributes;
                            if (attributeRow != null)
                                attributeRow.SetToFunction(function);
                        }
                    }

                    yield return function;
                }
            }
        }

        /// <summary>
        /// See if times in the file are in a strict ordered state
        /// </summary>
        private bool TimesAreStrictlyOrdered(IList<DateTime> timeValues)
        {
            // An empty time column counts as ordered; the error checks that follow decide whether
            // the table can still be imported.
            if (!timeValues.Any())
                return true;
            
            var previousTime = timeValues.First();
            foreach (var time in timeValues.Skip(1))
            {
                // Equal times also fail, so two rows with the same timestamp stop the import.
                if (time <= previousTime)
                    return false;
                previousTime = time;
            }
            return true;
        }

        private string filePath;
        private CsvMappingData csvMappingData;

        public string FilePath
        {
            protected get { return filePath; }
            set
            {
                filePath = value;
            }
        }

        public CsvMappingData CsvMappingData
        {
            protected get
            {
                return csvMappingData;
            }
            set
            {
                csvMappingData = value;
            }
        }

        /// <summary>
        /// As with FilePath and CsvMappingData, the mode can be read only by this class and derived
        /// classes.
        /// </summary>
        public CsvImporterMode CsvImporterMode { protected get; set; }

        #endregion
    }
}
