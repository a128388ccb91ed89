/*
 * Reads semicolon-separated metric class rows from a file and merges them into a metric
 * collection. ImportMetrics has ImporterHelper.ReadCsvFile turn each row after the first into an
 * ImportedMetric through AddImportedMetrics. It then finds the node and the ecological variable by
 * case-insensitive name, builds a MetricClass, and attaches it to the metric for that node and
 * variable, creating the metric when none exists. A row that fails a check is logged and skipped
 * without stopping the import. All changes happen between BeginEdit and EndEdit on the collection,
 * and a final pass removes every metric that reports itself invalid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.Importers.DataObjects;
using DalreNix.Plugins.WFDExplorer.Properties;
using ObraZo.Utils.Data;
using ObraZo.Utils.Editing;
using log4net;
using ImporterHelper = DalreNix.Plugins.WFDExplorer.Importers.ImporterHelper;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using WFDExplorer.EcologyKnowledgeBase;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Metrics;

namespace DalreNix.Plugins.WFDExplorer.Importers
{
    /// <summary>
    /// Provides logic for importing <see cref="Metric"/>-instances to
    /// the application.
    /// </summary>
    public class MetricImporter
    {
        /// <summary>
        /// Member order gives each field's column index, and the member count (five) is the exact
        /// number of fields CheckEnumLength accepts per row, so adding, removing or reordering
        /// members changes the expected file layout.
        /// </summary>
        private enum MetricImportConstants
        {
            NodeIdNo,
            VariableNo,
            ClassNumberNo,
            LowerLimitNo,
            UpperLimitNo,
        }

        private static readonly ILog Log = LogManager.GetLogger(typeof(MetricImporter));

        /// <summary>
        /// The action runs only when the name ends in the extension for fileType and the file
        /// exists; otherwise an error is logged to this class's logger and nothing runs.
        /// </summary>
        public static void ImportData(string filename, ImporterHelper.FileType fileType, Action action, string logInfoMessage)
        {
            ImporterHelper.ImportData(filename, fileType, action, logInfoMessage, Log);
        }

        /// <summary>
        /// Imports the <see cref="Metric"/> from the specified <paramref name="fileName"/> into the
        /// supplied <paramref name="metricCollection"/>.
        /// </summary>
        /// <param name="fileName">The file to import <see cref="Metric"/>s from.</param>
        /// <param name="network">The network to get the <see cref="SurfaceWaterUnit"/>-instances from.</param>
        /// <param name="ecologicalVariables">The ecological variables to get the <see cref="IEcologicalVariable"/> from.</param>
        /// <param name="metricCollection">The metric collection to store the imported items into.</param>
        public static void ImportMetrics(string fileName, IWFDNetwork network, IEnumerable<IEcologicalVariable> ecologicalVariables, MetricCollection metricCollection)
        {
            if (network == null)
            {
                throw new ArgumentNullException("network");
            }
            if (ecologicalVariables == null)
            {
                throw new ArgumentNullException("ecologicalVariables");
            }
            if (metricCollection == null)
            {
                throw new ArgumentNullException("metricCollection");
            }

            // Imported metrics are added to this collection and invalid ones are removed from it,
            // so new rows merge with metrics already present.
            ICollection<Metric> initialMetrics = metricCollection.Metrics;

            try
            {
                // The EndEdit in the finally block pairs with this call even when reading or
                // validation throws.
                metricCollection.BeginEdit(new DefaultEditAction("Adding metrics"));

                // Passing false makes the reader drop the first line unchecked as a header. If the
                // file cannot be opened or read, ReadCsvFile logs the error and returns an empty
                // list, so no rows are handled but the invalid-metric pass still runs.
                IList<ImportedMetric> readMetrics = ImporterHelper.ReadCsvFile<ImportedMetric>(fileName,
                                                                                  AddImportedMetrics, Log, false);
                foreach (ImportedMetric importedMetric in readMetrics)
                {
                    #region Validation checks
                    if(string.IsNullOrEmpty(importedMetric.NodeId))
                    {
                        Log.ErrorFormat(Resources.MetricImporter_ImportMetrics_Node_null_or_empty);
                        continue;
                    }
                    // Node ids are matched against SurfaceWaterUnit names, ignoring case, and only
                    // the first match is used.
                    SurfaceWaterUnit node = network.SurfaceWaterUnits.FirstOrDefault(n => n.Name.Equals(importedMetric.NodeId, StringComparison.InvariantCultureIgnoreCase));
                    if (node == null)
                    {
                        Log.ErrorFormat(Resources.MetricImporter_ImportMetrics_Node_not_found_in_network, importedMetric.NodeId);
                        continue;
                    }

                    if(string.IsNullOrEmpty(importedMetric.Variable))
                    {
                        Log.ErrorFormat(Resources.MetricImporter_ImportMetrics_Variable_null_or_empty);
                        continue;
                    }
                    IEcologicalVariable ecologicalVariable =
                        ecologicalVariables.FirstOrDefault(s => s.Name.Equals(importedMetric.Variable,StringComparison.InvariantCultureIgnoreCase));
                    if (ecologicalVariable == null)
                    {
                        Log.ErrorFormat(Resources.MetricImporter_ImportMetrics_Variable_does_not_exist, importedMetric.Variable);
                        continue;
                    }

                    // int.MinValue is the value StringToInteger returns for an empty or
                    // unparseable class number.
                    if(importedMetric.ClassNumber == int.MinValue)
                    {
                        Log.ErrorFormat(Resources.MetricImporter_ImportMetrics_Invalid_class_number);
                        continue;
                    }
                    #endregion

                    // AddImportedMetrics has already turned an empty or unparseable lower limit
                    // into 0, so only an explicitly negative number is rejected here.
                    if (importedMetric.LowerLimit < 0)
                    {
                        Log.ErrorFormat(Resources.MetricImporter_ImportMetrics_Lower_limit_negative);
                        continue;
                    }

                    MetricClass metricClass;
                    // Any further limit rules are left to the MetricClass constructor; its
                    // ArgumentException message is lowercased and logged, and the row is skipped.
                    try
                    {
                        metricClass = new MetricClass(importedMetric.ClassNumber, importedMetric.LowerLimit, importedMetric.UpperLimit);
                    }
                    catch(ArgumentException e)
                    {
                        Log.ErrorFormat(Resources.MetricImporter_ImportMetrics_A_metric_is_ignored_because__0_, e.Message.ToLower());
                        continue;
                    }

                    // A metric is identified by reference equality of node and variable; a pair
                    // seen for the first time gets a new Metric, and later rows add classes to it.
                    Metric metric = initialMetrics.FirstOrDefault(m => m.Node == node && m.Variable == ecologicalVariable);
                    if (metric == null)
                    {
                        metric = new Metric { Node = node, Variable = ecologicalVariable };

                        initialMetrics.Add(metric);
                    }
                    else
                    {
                        // A class number already on the metric, whether from an earlier row or
                        // from before the import, is rejected rather than replaced.
                        if (metric.Classes.Any(mc => mc.ClassNumber == importedMetric.ClassNumber))
                        {
                            Log.ErrorFormat(Resources.MetricImporter_ImportMetrics_Duplicate_metric_classes, importedMetric.ClassNumber, node.Name, ecologicalVariable.Name);
                            continue;
                        }
                    }
                    metric.Classes.Add(metricClass);
                }

                // ToList takes a snapshot, so removing from initialMetrics does not disturb the
                // lazy Where being enumerated. The check covers every metric in the collection,
                // not only the ones this file touched.
                var importedInvalidMetrics = initialMetrics.ToList().Where(metric => !metric.IsValid());
                foreach (var invalidMetric in importedInvalidMetrics)
                {
                    initialMetrics.Remove(invalidMetric);
                    Log.ErrorFormat(Resources.MetricImporter_ImportMetrics_Invalid_metric_classes, invalidMetric.Node.Name, invalidMetric.Variable.Name);
                }
            }
            finally
            {
                metricCollection.EndEdit();
            }
        }

        /// <summary>
        /// Adds the imported metrics.
        /// </summary>
        /// <param name="list">The list to check.</param>
        /// <param name="args">The array of arguments as value to an <see cref="ImportedMetric"/> instance.</param>
        private static void AddImportedMetrics(IList list, string[] args)
        {
            // A row with other than five fields is logged by CheckEnumLength and produces no item.
            if (!ImporterHelper.CheckEnumLength(args.Length, typeof(MetricImportConstants), Log))
                return;

            // Parsing uses the en-US number format, so '.' is the decimal separator. Example: the
            // row 'a;b;2;;10' gives class 2, lower limit 0 (empty becomes NaN, then 0) and upper
            // limit 10; an empty last field would give an upper limit of float.MaxValue.
            float tempLowerLimit = ImporterHelper.StringToFloat(args[(int)MetricImportConstants.LowerLimitNo]);
            float tempUpperLimit = ImporterHelper.StringToFloat(args[(int)MetricImportConstants.UpperLimitNo]);
            list.Add(
                new ImportedMetric
                {
                    NodeId = args[(int)MetricImportConstants.NodeIdNo],
                    Variable = args[(int)MetricImportConstants.VariableNo],
                    ClassNumber = ImporterHelper.StringToInteger(args[(int)MetricImportConstants.ClassNumberNo]),
                    LowerLimit = float.IsNaN(tempLowerLimit) ? 0 : tempLowerLimit,
                    UpperLimit = float.IsNaN(tempUpperLimit) ? float.MaxValue : tempUpperLimit,
                });
        }
    }
}
