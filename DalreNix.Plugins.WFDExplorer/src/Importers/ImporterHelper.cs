using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.Properties;
using ObraZo.Utils;
using log4net;

namespace DalreNix.Plugins.WFDExplorer.Importers
{
    /// <summary>
    /// Provides helper methods for importing different data object into their used formats.
    /// </summary>
    public static class ImporterHelper
    {
        /// <summary>
        /// Parsing uses fixed en-US number rules, so "1.5" is one and a half on every machine
        /// regardless of the user's regional settings; a comma is not read as a decimal separator.
        /// </summary>
        private static readonly NumberFormatInfo NumberFormatInfo = new CultureInfo("en-US", false).NumberFormat;
        /// <summary>
        /// Caches the number of values per enum type so Enum.GetValues runs once per type. The
        /// dictionary is not locked, so concurrent first calls for a type both compute and store
        /// the same count.
        /// </summary>
        private static readonly IDictionary<Type, int> EnumLengths = new Dictionary<Type, int>();

        /// <summary>
        /// The file type that should be checked by the <see cref="ImportData"/>-method.
        /// </summary>
        public enum FileType
        {
            ShapeFile, 
            CsvFile
        }

        public delegate void AddListItemFunction(IList list, string[] args);
        public delegate bool CheckHeader(string header);

        /// <summary>
        /// Imports data with the specified filename and if the file format is valid
        /// the <paramref name="action"/>-parameter will be executed to process the
        /// file itself.
        /// </summary>
        /// <param name="filename">The file to import.</param>
        /// <param name="fileType">The format of the file.</param>
        /// <param name="action">The action to execute on the file.</param>
        /// <param name="logInfoMessage">The log info written when finished successfully</param>
        /// <param name="log">The logger to write errors/info to.</param>
        public static void ImportData(string filename, FileType fileType, Action action, string logInfoMessage, ILog log)
        {
            // On an invalid name or type the action is never run and no info message is written;
            // the only trace is the error log.
            if (!IsFileNameValid(filename, fileType))
            {
                var errorMessageFormat = "";
                switch (fileType)
                {
                    case FileType.ShapeFile:
                        errorMessageFormat = Resources.ImporterHelper_ImportData_Not_a_valid_shapefile;
                        break;
                    case FileType.CsvFile:
                        errorMessageFormat = Resources.ImporterHelper_ImportData_Not_a_valid_comma_separated_file;
                        break;
                }

                // Any file type without a case here logs the error with an empty reason.
                log.ErrorFormat(Resources.ImporterHelper_ImportData_Couldnt_import_the_file_Reason_0_ErrorMessage, errorMessageFormat);

                return;
            }

            action();

            // A null or empty message means a successful import logs nothing.
            if (string.IsNullOrEmpty(logInfoMessage))
            {
                return;
            }

            log.Info(logInfoMessage);
        }

        /// <summary>
        /// Process the specified file using the supplied <paramref name="processAction"/>-delegate.
        /// </summary>
        /// <param name="fileName">The file to read from.</param>
        /// <param name="processAction">The item add function to call when processing a single line.</param>
        /// <param name="log">The logger to log to.</param>
        /// <param name="readWithHeader">Indicator whether the first line contains header information that shouldn't be processed.</param>
        public static void ProcessCsvFile(string fileName, Action<string[], float> processAction, ILog log, bool readWithHeader = false)
        {
            try
            {
                // FileShare.ReadWrite lets the file be read while another program still has it
                // open for writing.
                using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    ProcessCsvStream(fileStream, processAction, readWithHeader);
                }
            }
            catch (Exception e)
            {
                // Every failure, including one thrown by processAction, is logged and swallowed;
                // lines processed before the failure keep their effect.
                log.Error(string.Format(Resources.Importer_ReadFile_An_error_has_occured_while_attempting_to_read_file, fileName, e.Message));
            }
        }

        /// <summary>
        /// Process the <see cref="Stream"/> using the supplied <paramref name="processAction"/>-delegate.
        /// </summary>
        /// <param name="stream">The stream to read from.</param>
        /// <param name="processAction">The item add function to call when processing a single line.</param>
        /// <param name="readWithHeader">Indicator whether the first line contains header information that shouldn't be processed.</param>
        private static void ProcessCsvStream(Stream stream, Action<string[], float> processAction, bool readWithHeader)
        {
            using (var streamReader = new StreamReader(stream))
            {
                while (!streamReader.EndOfStream)
                {
                    string readLine = streamReader.ReadLine();

                    // Despite the parameter name, a false value is what skips the first line: the
                    // flag starts false, the first line is dropped and the flag flips to true.
                    // Passing true processes every line, the first included.
                    if (!readWithHeader)
                    {
                        readWithHeader = true;
                        continue;
                    }

                    // Progress is the fraction of bytes read so far, from 0 to 1. The reader
                    // buffers ahead, so Position can run ahead of the line just read; for a small
                    // file it reads 1.0 from the first line. A stream without a known Length
                    // throws here.
                    var progress = (float)streamReader.BaseStream.Position / (float)streamReader.BaseStream.Length;

                    // Fields are split on ';' only, with no quoting, so a value containing ';' is
                    // split into two fields.
                    processAction(readLine.Split(';'), progress);
                }
            }
        }

        /// <summary>
        /// Reads the supplied csv file and invokes the <paramref name="addListItemFunction"/> with the
        /// args of every row.
        /// </summary>
        /// <param name="fileName">The file to read.</param>
        /// <param name="addListItemFunction">The function to invoke with lines in the file.</param>
        /// <param name="log">The logger to log to.</param>
        /// <param name="readWithHeader">Indicator whether the first line contains header information that shouldn't be processed.</param>
        /// <param name="header">Validator for the header.</param>
        public static IList<T> ReadCsvFile<T>(string fileName, AddListItemFunction addListItemFunction, ILog log, bool readWithHeader = false, CheckHeader header = null)
        {
            try
            {
                using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // Returning inside the using still disposes the stream, and the list is fully
                    // built before that happens.
                    return ReadCsvStream<T>(fileStream, addListItemFunction, readWithHeader, header);
                }
            }
            catch (Exception e)
            {
                log.Error(string.Format(Resources.Importer_ReadFile_An_error_has_occured_while_attempting_to_read_file, fileName, e.Message));
                // A read error yields an empty list rather than an exception, so callers cannot
                // tell a failed read from an empty file. Rows added before the error are
                // discarded.
                return new List<T>();
            }
        }

        /// <summary>
        /// Reads the supplied <see cref="Stream"/> and invokes the <paramref name="addListItemFunction"/> with the
        /// args of every row.
        /// </summary>
        /// <param name="stream">The stream to read from.</param>
        /// <param name="addListItemFunction">The function to invoke with lines in the stream.</param>
        /// <param name="readWithHeader">Indicator whether the first line contains header information that shouldn't be processed.</param>
        /// <param name="checkHeaderFunction">Validator for the suppled header</param>
        private static IList<T> ReadCsvStream<T>(Stream stream, AddListItemFunction addListItemFunction, bool readWithHeader, CheckHeader checkHeaderFunction)
        {
            var list = new List<T>();

            bool isFirstLine = true;
            using (var streamReader = new StreamReader(stream))
            {
                while (!streamReader.EndOfStream)
                {
                    string readLine = streamReader.ReadLine();

                    // Only the first line gets special handling. When readWithHeader is false it
                    // is skipped unchecked; when true it is validated if a checker is given, and
                    // otherwise falls through and is treated as a data row.
                    if (isFirstLine)
                    {
                        isFirstLine = false;

                        if (!readWithHeader)
                        {
                            continue;
                        }

                        if (checkHeaderFunction != null)
                        {
                            bool headerCorrect = checkHeaderFunction(readLine);

                            // A rejected header stops reading at once, leaving the list empty
                            // since no row has been read yet.
                            if (!headerCorrect)
                            {
                                return list;
                            }
                            continue;
                        }
                    }

                    string[] args = readLine.Split(';');

                    // The callback decides whether a row becomes an item; it may add nothing for a
                    // malformed row.
                    addListItemFunction(list, args);
                }
            }
            return list;
        }

        /// <summary>
        /// Reads the first row of the supplied csv file.
        /// </summary>
        /// <param name="fileName">The file to read.</param>
        /// <param name="log">The logger to log to.</param>
        public static string[] ReadHeaderFromCsvFile(string fileName, ILog log)
        {
            try
            {
                var header = new string[0];
                using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (var streamReader = new StreamReader(fileStream))
                    {
                        // The loop runs at most once: it returns the first line split on ';', or
                        // falls through to an empty array for an empty file.
                        while (!streamReader.EndOfStream)
                        {
                            string readLine = streamReader.ReadLine();

                            header = readLine.Split(';');
                            return header;
                        }
                    }
                }
                return new string[0];
            }
            catch (Exception e)
            {
                log.Error(string.Format(Resources.Importer_ReadFile_An_error_has_occured_while_attempting_to_read_file, fileName, e.Message));
                return new string[0];
            }
        }

        /// <summary>
        /// Reads the supplied internal csv file and invokes the <paramref name="addListItemFunction"/> with the
        /// args of every row.
        /// </summary>
        /// <param name="fileName">The file to read.</param>
        /// <param name="addListItemFunction">The function to invoke with lines in the file.</param>
        public static IList<T> ReadCsvFileFromResources<T>(string fileName, AddListItemFunction addListItemFunction)
        {
            using (Stream stream = ResourceHelper.LoadData(fileName))
            {
                // Passing false here drops the first line of the resource file unchecked.
                return ReadCsvStream<T>(stream, addListItemFunction, false, null);
            }
        }

        /// <summary>
        /// Converts the supplied string value to float value.
        /// </summary>
        /// <param name="stringValue">The string value to convert.</param>
        /// <returns><see cref="float.NaN"/> if conversion was unsuccessful otherwise the
        /// converted float value.</returns>
        public static float StringToFloat(string stringValue)
        {
            try
            {
                // Null, empty or unparsable text all give NaN, so callers must test with
                // float.IsNaN rather than ==. Values beyond float range also fail and give NaN.
                return string.IsNullOrEmpty(stringValue) ? float.NaN : float.Parse(stringValue, NumberFormatInfo);
            }
            catch (Exception)
            {
                return float.NaN;
            }
        }

        /// <summary>
        /// Converts the supplied string value to int value.
        /// </summary>
        /// <param name="stringValue">The string value to convert.</param>
        /// <returns><see cref="int.MinValue"/> if conversion was unsuccessful otherwise the
        /// converted integer value.</returns>
        public static int StringToInteger(string stringValue)
        {
            try
            {
                // int.MinValue marks failure, so a genuine value of -2147483648 in the file cannot
                // be told apart from a bad one.
                return string.IsNullOrEmpty(stringValue) ? int.MinValue : int.Parse(stringValue, NumberFormatInfo);
            }
            catch (Exception)
            {
                return int.MinValue;
            }
        }

        /// <summary>
        /// Checks whether the supplied number it equal to the number of
        /// values in a specific enumeration.
        /// </summary>
        /// <param name="length">The number to check.</param>
        /// <param name="type">The enumeration type.</param>
        /// <param name="log">The log to write errors to.</param>
        public static bool CheckEnumLength(int length, Type type, ILog log)
        {
            int expectedNumber;
            // Enum.GetValues throws for a non-enum type before the IsEnum test below is reached,
            // so that test never rejects anything.
            if (!EnumLengths.TryGetValue(type, out expectedNumber))
            {
                expectedNumber = Enum.GetValues(type).Length;
                EnumLengths[type] = expectedNumber;
            }

            // A row is accepted only when its field count equals the enum's member count exactly;
            // a trailing ';' adds an empty field and makes the row fail.
            if (type.IsEnum && length == expectedNumber)
            {
                return true;
            }

            log.ErrorFormat(Resources.ImporterHelper_CheckLength_Number_of_arguments_0_is_incorrect_Expected_1_arguments, length, expectedNumber);
            return false;
        }

        /// <summary>
        /// Gets the corresponding <see cref="ImportType" /> for the supplied file header.
        /// A match is considered positive when the supplied <paramref name="fileHeadersLower"/>
        /// match the first (n) values of the header of any import kind.
        /// </summary>
        /// <param name="headerDictionary">The header dictionary.</param>
        /// <param name="fileHeadersLower">The file headers lower.</param>
        private static IEnumerable<KeyValuePair<ImportType, IEnumerable<string>>> GetPossibleHeaderMatches(Dictionary<ImportType, IEnumerable<string>> headerDictionary, string[] fileHeadersLower)
        {
            var resultingHeaders = new Dictionary<ImportType, IEnumerable<string>>();
            
            foreach (KeyValuePair<ImportType, IEnumerable<string>> importTypePair in headerDictionary)
            {
                string[] checkHelper = importTypePair.Value.ToArray();
                // A file with fewer columns than a header definition cannot match that definition.
                // Extra trailing file columns are allowed, so this is a prefix match.
                if (checkHelper.Length > fileHeadersLower.Length)
                {
                    continue;
                }

                bool headersMatched = true;
                for (var i = 0; i < checkHelper.Length; i++)
                {
                    // The comparison is ordinal and case-sensitive, so both sides must already be
                    // lowercase and trimmed.
                    if (!checkHelper[i].Equals(fileHeadersLower[i]))
                    {
                        headersMatched = false;
                        break;
                    }
                }
                if (headersMatched)
                {
                    resultingHeaders.Add(importTypePair.Key, importTypePair.Value);
                }
            }
            return resultingHeaders;
        }

        /// <summary>
        /// Checks whether the supplied file name is valid.
        /// </summary>
        /// <param name="filename">The file name to check.</param>
        /// <param name="fileType">The extension of the file that is expected.</param>
        /// <returns>True when the mode exists and the file has the correct extension;
        /// otherwise false.</returns>
        private static bool IsFileNameValid(string filename, FileType fileType)
        {
            if (string.IsNullOrEmpty(filename))
            {
                return false;
            }
            string fileExtension = "";
            switch (fileType)
            {
                case FileType.ShapeFile:
                    fileExtension = ".shp";
                    break;
                case FileType.CsvFile:
                    fileExtension = ".csv";
                    break;
            }
            // The extension test is case-sensitive and ordinal-by-culture, so "DATA.CSV" is
            // rejected, and a file type without a case here accepts any existing file.
            return !(string.IsNullOrEmpty(filename)) && !(filename.Trim() == "") && filename.EndsWith(fileExtension) && File.Exists(filename);
        }

        /// <summary>
        /// Converts the supplied lines to a list of objects by invoking the
        /// <paramref name="addListItemFunction"/> with the values of every line.
        /// </summary>
        /// <typeparam name="T">The type to return.</typeparam>
        /// <param name="lines">The lines to parse.</param>
        /// <param name="addListItemFunction">The add list item function to use.</param>
        /// <param name="readWithHeader">Indicator whether to read the first line with a header.</param>
        private static List<T> LinesToObjectList<T>(IEnumerable<string> lines, AddListItemFunction addListItemFunction, bool readWithHeader)
        {
            var objectList = new List<T>();

            var lineValues = lines.Select(line => line.Split(';'));
            foreach (var lineValue in lineValues)
            {
                // The same inverted flag as ProcessCsvStream: false drops the first line, true
                // keeps all lines.
                if (!readWithHeader)
                {
                    readWithHeader = true;
                }
                else
                {
                    addListItemFunction(objectList, lineValue);
                }
            }

            return objectList;
        }

        /// <summary>
        /// The first columns of the header of each network file (as the exporter writes them).
        /// </summary>
        private static readonly Dictionary<ImportType, string[]> HeaderStarts = new Dictionary<ImportType, string[]>
            {
                { ImportType.SurfaceWaterUnits, new[] { "nodeid", "name", "tag", "wfdtype" } },
                { ImportType.Basins, new[] { "nodeid", "name", "tag", "watervol" } },
                { ImportType.DimensionalDataDefinitions, new[] { "nodeid", "volume", "surf", "year", "period" } },
                { ImportType.Links, new[] { "linkid", "tag", "nodefrom", "nodeto" } },
                { ImportType.InternalFlows, new[] { "linkid", "flowtype", "value", "year", "period" } },
                { ImportType.PointSources, new[] { "sourceid", "name", "nodeid", "defaultemissiontypeid" } },
                { ImportType.EmissionsPointSources, new[] { "sourceid", "emissiontypeid", "variableid", "value" } },
                { ImportType.EmissionsDiffuseSources, new[] { "nodeid", "emissiontypeid", "variableid", "value" } },
                { ImportType.EcologicalData, new[] { "nodeid", "year" } },
                { ImportType.EcotopeAreas, new[] { "nodeid", "ecotopeid", "ecotope", "area", "year" } },
                { ImportType.EcotopeData, new[] { "nodeid", "ecotopeid", "metric", "submetric", "type", "species", "value" } },
                { ImportType.Phytoplankton, new[] { "nodeid", "transp", "quantile", "n", "p", "year" } }
            };

        /// <summary>
        /// The kinds of network file whose header starts with the columns of the header line
        /// (split on ';'); none for an unknown header.
        /// </summary>
        public static IEnumerable<ImportType> DetectFileType(string[] headerArray)
        {
            var header = ToLowerTrimedArray(headerArray);
            return HeaderStarts.Where(hs => header.Length >= hs.Value.Length && hs.Value.SequenceEqual(header.Take(hs.Value.Length)))
                               .Select(hs => hs.Key).ToList();
        }

        /// <summary>
        /// Converts each string in the supplied array to a lower trimmed array.
        /// </summary>
        /// <param name="headerArray">The array of string values.</param>
        private static string[] ToLowerTrimedArray(IEnumerable<string> headerArray)
        {
            // Only spaces are trimmed; tabs and other whitespace stay. ToLower uses the current
            // culture.
            return headerArray.Select(h => h.ToLower().Trim(' ')).ToArray();
        }
    }
}
