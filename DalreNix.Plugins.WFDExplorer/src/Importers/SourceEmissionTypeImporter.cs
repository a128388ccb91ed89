/*
 * Turns CSV rows of emission type names and descriptions into SourceEmissionType objects added to
 * a caller-supplied collection. Rows come either from a file on disk or from embedded resources
 * through ImporterHelper, with AddImportedSourceEmissionTypes as the row callback that builds
 * intermediate ImportedSourceEmissionType records. Those records are then filtered: rows without a
 * name, and names already present in the collection compared case-insensitively, are logged and
 * skipped. Existing entries in the target collection are never removed or changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.Importers.DataObjects;
using DalreNix.Plugins.WFDExplorer.Properties;
using log4net;

namespace DalreNix.Plugins.WFDExplorer.Importers
{
    public class SourceEmissionTypeImporter
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(SourceEmissionTypeImporter));
        /// <summary>
        /// The member values are the field indexes used when reading a row, so the name must be the
        /// first column and the description the second. The enum type is also passed to
        /// CheckEnumLength to validate the field count.
        /// </summary>
        private enum SourceEmissionTypeImportConstants
        {
            NameNo,
            DescriptionNo,
        }

        /// <summary>
        /// Delegates to the shared ImporterHelper.ImportData, passing this class's logger so its
        /// messages are attributed to this importer.
        /// </summary>
        public static void ImportData(string filename, ImporterHelper.FileType fileType, System.Action action, string logInfoMessage)
        {
            ImporterHelper.ImportData(filename, fileType, action, logInfoMessage, Log);
        }

        public static void ImportSourceEmissionTypes(string fileName, ICollection<SourceEmissionType> sourceEmissionTypes)
        {
            if (sourceEmissionTypes == null)
            {
                throw new System.ArgumentNullException("sourceEmissionTypes");
            }

            var importedSourceEmissionTypes = ImporterHelper.ReadCsvFile<ImportedSourceEmissionType>(fileName, AddImportedSourceEmissionTypes, Log, false);
            AddImportedSourceEmissionTypesToList(importedSourceEmissionTypes, sourceEmissionTypes);
        }

        public static void ImportSourceEmissionTypesFromResources(string fileName, ICollection<SourceEmissionType> sourceEmissionTypes)
        {
            if (sourceEmissionTypes == null)
            {
                throw new System.ArgumentNullException("sourceEmissionTypes");
            }

            var importedSourceEmissionTypes = ImporterHelper.ReadCsvFileFromResources<ImportedSourceEmissionType>(fileName, AddImportedSourceEmissionTypes);
            AddImportedSourceEmissionTypesToList(importedSourceEmissionTypes, sourceEmissionTypes);
        }

        /// <summary>
        /// Each accepted type is added to the target before the next record is checked, so a
        /// repeated name within the same file is also rejected. For example, rows 'Industry' then
        /// 'INDUSTRY' keep only the first row.
        /// </summary>
        private static void AddImportedSourceEmissionTypesToList(IEnumerable<ImportedSourceEmissionType> importedSourceEmissionTypes, ICollection<SourceEmissionType> sourceEmissionTypes)
        {
            foreach (var importedSourceEmissionType in importedSourceEmissionTypes)
            {
                // An unnamed row is logged and skipped rather than aborting the import, so the
                // remaining rows are still processed.
                if (String.IsNullOrEmpty(importedSourceEmissionType.Name))
                {
                    Log.ErrorFormat(Resources.SourceEmissionTypeImporter_AddImportedSourceEmissionTypesToList_Emission_type_name_null_or_empty);
                    continue;
                }

                if (sourceEmissionTypes.Any(set => set.Name.Equals(importedSourceEmissionType.Name, StringComparison.InvariantCultureIgnoreCase)))
                {
                    Log.ErrorFormat(Resources.SourceEmissionTypeImporter_AddImportedSourceEmissionTypesToList_Emission_type_name_already_exists, importedSourceEmissionType.Name);
                    continue;
                }

                sourceEmissionTypes.Add(new SourceEmissionType
                {
                    Name = importedSourceEmissionType.Name,
                    Description = importedSourceEmissionType.Description
                });
            }
        }

        private static void AddImportedSourceEmissionTypes(IList list, string[] args)
        {
            // Rows with the wrong field count add nothing, so they never reach the validation in
            // AddImportedSourceEmissionTypesToList.
            if (!ImporterHelper.CheckEnumLength(args.Length, typeof(SourceEmissionTypeImportConstants), Log))
            {
                return;
            }

            list.Add(new ImportedSourceEmissionType
            {
                Name = args[(int)SourceEmissionTypeImportConstants.NameNo],
                Description = args[(int)SourceEmissionTypeImportConstants.DescriptionNo]
            });
        }
    }
}
