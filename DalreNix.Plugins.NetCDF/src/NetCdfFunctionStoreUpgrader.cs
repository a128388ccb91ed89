/*
 * Rewrites an older NetCDF store file in the current format. The file is copied to a "_tmp" path,
 * and that copy is opened with legacy type converters swapped in. One function is picked from it,
 * the original file is deleted, and the function is written into a new store at the original path.
 * If a step fails after the delete, the finally block copies the temporary file back, and the
 * temporary file is removed in every case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Shell.Core;
using ObraZo.Units;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.NetCDF.Builders;
using NetTopologySuite.Extensions.Coverages;

namespace DalreNix.Plugins.NetCDF
{
    public static class NetCdfFunctionStoreUpgrader
    {
        /// <summary>
        /// version selects the legacy converters; featureSpecificType is set on the feature
        /// converter of both stores; variables named in namesOfEmptyVariables get FixedSize 0.
        /// </summary>
        public static void Upgrade(string path, Version version, IList<IFunctionBuilder> builders, Type featureSpecificType, IEnumerable<string> namesOfEmptyVariables)
        {
            var currentFileStore = new NetCdfFunctionStore
            {
                SkipUpgrade = true,
                FunctionBuilders = builders
            };

            var upgradedFileStore = new NetCdfFunctionStore
            {
                FunctionBuilders = builders
            };

            var upgradeStorePath = path + "_tmp";
            // Overwrite is true, so a leftover temporary file from an earlier run is replaced.
            File.Copy(path, upgradeStorePath, true);

            IEventedList<IFunction> functions;
            IFunction function;
            var restoreOriginal = false;

            try
            {
                // Converters are replaced before Open, so the old file is read through them.
                ReplaceTypeConverters(currentFileStore.TypeConverters, GetLegacyConverters(version));
                FixSpecificTypeForFeatureTypeConverter(currentFileStore.TypeConverters, featureSpecificType);

                currentFileStore.Open(upgradeStorePath);
                functions = currentFileStore.Functions;
                // Prefers the first function that is not a plain variable, else the first of any
                // kind; null when the store is empty.
                function = functions.FirstOrDefault(f => !(f is IVariable)) ?? functions.FirstOrDefault();

                FixFixedSizeForEmptyVariables(namesOfEmptyVariables, functions);

                File.Delete(path);
                // Set only after the delete, because before it the original is still intact.
                restoreOriginal = true;
                upgradedFileStore.CreateNew(path);
                FixSpecificTypeForFeatureTypeConverter(upgradedFileStore.TypeConverters, featureSpecificType);
                upgradedFileStore.Functions.Add(function);
                upgradedFileStore.Flush();
                // Cleared only once Flush has succeeded.
                restoreOriginal = false;
            }
            finally
            {
                // Both stores are closed before the copy and delete below.
                if (currentFileStore.IsOpen)
                    currentFileStore.Close();
                if (upgradedFileStore.IsOpen)
                    upgradedFileStore.Close();

                if (restoreOriginal)
                    File.Copy(upgradeStorePath, path, true);
                File.Delete(upgradeStorePath);
            }
        }

        /// <summary>
        /// Names with no matching variable are skipped; only the first variable with a name is
        /// changed.
        /// </summary>
        private static void FixFixedSizeForEmptyVariables(IEnumerable<string> namesOfEmptyVariables, IEventedList<IFunction> functions)
        {
            IVariable variable;
            foreach (var variableName in namesOfEmptyVariables)
            {
                variable = functions.OfType<IVariable>().FirstOrDefault(f => f.Name == variableName);
                if (variable != null)
                {
                    variable.FixedSize = 0;
                }
            }
        }

        private static void FixSpecificTypeForFeatureTypeConverter(IEnumerable<ITypeConverter> typeConverters, Type featureSpecificType)
        {
            // Only the first FeatureTypeConverter in the collection is changed.
            var featureTypeConverter = typeConverters.OfType<FeatureTypeConverter>().FirstOrDefault();
            if (featureTypeConverter != null)
            {
                featureTypeConverter.SpecificType = featureSpecificType;
            }
        }
        #region Version 1.1.0
        
        public static Version MinSupportedVersion
        {
            get { return new Version(1, 1, 0, 0); }
        }

        private static void ReplaceTypeConverters(ICollection<ITypeConverter> typeConverters, IEnumerable<ITypeConverter> legacyTypeConverters)
        {
            foreach (ITypeConverter legacyConverter in legacyTypeConverters)
            {
               // Every converter with the same ConvertedType is removed before the legacy one is
               // added, so each type ends with one converter.
               typeConverters.RemoveAllWhere(t => t.ConvertedType == legacyConverter.ConvertedType);
               typeConverters.Add(legacyConverter);
            }
        }

        private static IEnumerable<ITypeConverter> GetLegacyConverters(Version version)
        {
            if (version <= new Version(1, 1, 0, 0))
            {
                yield return new FeatureTypeConverter11();
                yield return new NetworkLocationTypeConverter11();
            }
        }

        #region old converters that used Integer

        /// <summary>
        /// Stores a feature as a single int variable named feature_index.
        /// </summary>
        private class FeatureTypeConverter11 : FeatureTypeConverter
        {
            public override Type[] StoreTypes
            {
                get { return new[] { typeof(int) }; }
            }

            public override string[] VariableNames
            {
                get { return new[] { "feature_index" }; }
            }
        }

        /// <summary>
        /// Stores a network location as an int branch_index and a double branch_offset.
        /// </summary>
        private class NetworkLocationTypeConverter11 : NetworkLocationTypeConverter
        {
            public override Type[] StoreTypes
            {
                get { return new[] { typeof(int), typeof(double) }; }
            }

            public override string[] VariableNames
            {
                get { return new[] { "branch_index", "branch_offset" }; }
            }
        }

        #endregion

        #endregion
    }
}
