/*
 * Builds an EcologyKnowledgeModelData from six semicolon-separated text resources loaded through
 * ResourceHelper. The generic ReadCsvFile drops each file's first line as a header and passes
 * every other line, split on ';', to a per-file add function. That function ignores rows whose
 * field count differs from its ArgCount constant and maps the rest by column index. Numbers are
 * parsed with en-US formatting whatever the current culture, while ecological variable texts are
 * taken in Dutch or English from the current thread culture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using ObraZo.Utils.Collections.Extensions;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects;

namespace WFDExplorer.EcologyKnowledgeBase.DecisionTrees.Importer
{
    public static class EcologyModelImporter
    {
        /// <summary>
        /// All six files are read before the result is built. A resource that cannot be found
        /// yields an empty list, not an error.
        /// </summary>
        public static EcologyKnowledgeModelData Import(string fileNameWaterType, string fileNameEcoRules, string fileNameEkr,
                                                       string fileNameControlVar, string fileNameMetrics, 
                                                       string fileNameSupControlVar)
        {
            var watertypes = ReadCsvFile<IWaterType>(fileNameWaterType, AddImportedWaterType);
            var knowledgeRules = ReadCsvFile<KnowledgeRule>(fileNameEcoRules, AddImportedKnowledgeRule);
            var endNodeRules = ReadCsvFile<EndNodeRule>(fileNameEkr, AddImportedEndNodeRule);
            // Control variables and metrics use the same add function but separate lists. A name
            // present in both files therefore gives two distinct objects.
            var controlVariables = ReadCsvFile<IEcologicalVariable>(fileNameControlVar, AddEcologicalVariable );
            var metrics = ReadCsvFile<IEcologicalVariable>(fileNameMetrics, AddEcologicalVariable );
            var supportedControlVariables = ReadCsvFile<ControlVariableClusterCombination>(fileNameSupControlVar, AddSupportedControlVariable);

            // The flag is set here because AddEcologicalVariable cannot tell which file it is
            // reading.
            foreach (var ecoVar in metrics)
            {
                ecoVar.IsMetric = true;
            }

            // The water substance is fixed in code (flow, m3/s) and not read from any file.
            var ecologyKnowledgeModelData = new EcologyKnowledgeModelData()
                       {
                           WaterSubstance = 
                               new EcologicalSubstanceVariable()
                                   {
                                       Name = "Q",
                                       Unit = "m3/s",
                                       Description = "Flow",
                                       ReferenceConcentration = 0f
                                   }
                       };
            ecologyKnowledgeModelData.KnowledgeRules.AddRange(knowledgeRules);
            ecologyKnowledgeModelData.EndNodeRules.AddRange(endNodeRules);
            ecologyKnowledgeModelData.WaterTypes.AddRange(watertypes);
            ecologyKnowledgeModelData.Metrics.AddRange(metrics);
            ecologyKnowledgeModelData.ControlVariables.AddRange(controlVariables);
            ecologyKnowledgeModelData.ControlVariablesPerCluster.AddRange(supportedControlVariables);
            return ecologyKnowledgeModelData;
        }

        /// <summary>
        /// The add function receives the list as an untyped IList and appends zero or one item per
        /// row. An empty file gives an empty list.
        /// </summary>
        private static IList<T> ReadCsvFile<T>(string fileName, AddListItemFunction addListItemFunction)
        {
            bool headerLine = true;
            var records = ReadCsvFile(fileName);
            var itemList = new List<T>();

            foreach (var record in records)
            {
                // There is no quoting, so a field containing ';' shifts the columns, fails the
                // count check, and the row is dropped.
                var args = record.Split(';');
                if (headerLine)
                {
                    // Only the very first line is skipped, whatever it contains.
                    headerLine = false;
                }
                else
                {
                    addListItemFunction(itemList, args);
                }
            }
            return itemList;
        }

        /// <summary>
        /// Each row describes one legend class. The first row for a name creates the variable;
        /// later rows with that name only add a legend item, and their other columns are ignored. A
        /// row must have exactly 26 fields.
        /// </summary>
        private static void AddEcologicalVariable(IList list, string[] args)
        {
            if (args.Length != (int)VariableImportConstants.ArgCount)
            {
                return;
            }

            // The whole list built so far is searched, so rows of one variable do not need to be
            // adjacent.
            var ecologicalVariable = list.OfType<IEcologicalVariable>().FirstOrDefault(v => v.Name == args[(int)VariableImportConstants.VariableArgNo]);

            if (ecologicalVariable != null)
            {
                ecologicalVariable.EcoLegend.Add(
                    CreateEcoLegendItem(args));
            }
            else
            {
                var referenceConcentration = args[(int)VariableImportConstants.ReferenceConcentration];
                var useDecay = args[(int)VariableImportConstants.UseDecay];
                // Only the exact culture name "nl-NL" selects the Dutch columns; every other
                // culture gets English.
                var isDutch = Thread.CurrentThread.CurrentCulture.ToString() == "nl-NL";
                // A non-empty reference concentration makes the variable a substance, with decay 0
                // and temperature coefficient 1.047. Otherwise a plain EcologicalVariable is
                // created.
                var newEcologicalVariable = !string.IsNullOrEmpty(referenceConcentration)
                                         ? (EcologicalVariable)
                                           new EcologicalSubstanceVariable()
                                           {
                                               // Only "true", in any letter case, enables decay;
                                               // any other text disables it.
                                               UseDecay = useDecay.Equals("true", StringComparison.InvariantCultureIgnoreCase),
                                               Decay = (float)0,
                                               TemperatureCoefficient = (float)1.047,
                                               ReferenceConcentration = StringToFloat(referenceConcentration),
                                               WasteLoadUnit = isDutch ? args[(int)VariableImportConstants.WasteLoadUnitNLArgNo] : args[(int)VariableImportConstants.WasteLoadUnitENArgNo]
                                           }
                                         : new EcologicalVariable();

                newEcologicalVariable.Name = args[(int)VariableImportConstants.VariableArgNo];
                newEcologicalVariable.Group = args[(int)VariableImportConstants.GroupArgNo];
                newEcologicalVariable.AttributeName = args[(int)VariableImportConstants.AttributeNameArgNo];
                newEcologicalVariable.Format = args[(int)VariableImportConstants.FormatArgNo];
                newEcologicalVariable.DisplayName = isDutch ? args[(int)VariableImportConstants.NameNLArgNo] : args[(int)VariableImportConstants.NameENArgNo];
                newEcologicalVariable.Description = isDutch ? args[(int)VariableImportConstants.DescriptionNLArgNo] : args[(int)VariableImportConstants.DescriptionENArgNo];
                newEcologicalVariable.GroupName = isDutch ? args[(int)VariableImportConstants.GroupNameNLArgNo] : args[(int)VariableImportConstants.GroupNameENArgNo];
                newEcologicalVariable.Unit = isDutch ? args[(int)VariableImportConstants.UnitNLArgNo] : args[(int)VariableImportConstants.UnitENArgNo];

                newEcologicalVariable.EcoLegend.Add(
                    CreateEcoLegendItem(args));

                list.Add(newEcologicalVariable);
            }
        }

        /// <summary>
        /// The legend name is the English class label and first English description joined by a
        /// space, so label "A" and description "good" give "A good", even under nl-NL. An empty
        /// limit becomes NaN.
        /// </summary>
        private static EcoLegendItem CreateEcoLegendItem(string[] args)
        {
            var min = StringToFloat(args[(int)VariableImportConstants.LowerLimitArgNo]);
            var max = StringToFloat(args[(int)VariableImportConstants.UpperLimitArgNo]);
            return new EcoLegendItem
            {
                Name = args[(int)VariableImportConstants.ClassLabelENArgNo] + " " + args[(int)VariableImportConstants.ClassDescription1ENArgNo],
                Color = ConvertColor(args[(int)VariableImportConstants.ClassColorArgNo]),
                Min = min,
                Max = max
            };
        }

        /// <summary>
        /// Needs exactly 7 fields. Only the English description and cluster name are stored.
        /// </summary>
        private static void AddImportedWaterType(IList list, string[] args)
        {
            if (args.Length != (int)WatertypeImportConstants.ArgCount)
            {
                return;
            }
            list.Add(new WaterType()
                         {
                             Name = args[(int)WatertypeImportConstants.NameArgNo],
                             Cluster = args[(int)WatertypeImportConstants.ClusterArgNo],
                             Description = args[(int)WatertypeImportConstants.DescriptionENArgNo],
                             ClusterName = args[(int)WatertypeImportConstants.ClusterNameENArgNo],
                             ClusterLink = args[(int)WatertypeImportConstants.ClusterLinkArgNo],
                         });
        }

        /// <summary>
        /// Needs exactly 7 fields. Note that the lower branch comes before the higher one in the
        /// column order.
        /// </summary>
        private static void AddImportedKnowledgeRule(IList list, string[] args)
        {
            if (args.Length != (int)KnowledgeRuleImportConstants.ArgCount)
            {
                return;
            }
            list.Add(new KnowledgeRule()
                         {
                             ClusterName = args[(int)KnowledgeRuleImportConstants.ClusterNameArgNo],
                             MetricName = args[(int)KnowledgeRuleImportConstants.MetricNameArgNo],
                             DecisionNode = args[(int)KnowledgeRuleImportConstants.DecisionNodeArgNo],
                             ControlVariable = args[(int)KnowledgeRuleImportConstants.ControlVariableArgNo],
                             ControlValue = StringToFloat(args[(int)KnowledgeRuleImportConstants.ControlValueArgNo]),
                             LowerNode = args[(int)KnowledgeRuleImportConstants.LowerNodeArgNo],
                             HigherNode = args[(int)KnowledgeRuleImportConstants.HigherNodeArgNo],
                         });
        }

        /// <summary>
        /// Needs exactly 4 fields. An empty Ekr or Dev becomes NaN, and an empty count becomes 0.
        /// </summary>
        private static void AddImportedEndNodeRule(IList list, string[] args)
        {
            if (args.Length != (int)EndNodeImportConstants.ArgCount)
            {
                return;
            }
            list.Add(new EndNodeRule()
                         {
                             NodeId = args[(int)EndNodeImportConstants.IdArgNo],
                             Ekr = StringToFloat(args[(int)EndNodeImportConstants.EkrArgNo]),
                             N = StringToInteger(args[(int)EndNodeImportConstants.NumberArgNo]),
                             Dev = StringToFloat(args[(int)EndNodeImportConstants.DevArgNo]),
                         });
        }

        /// <summary>
        /// One row pairs a cluster with one control variable name allowed for it.
        /// </summary>
        private static void AddSupportedControlVariable(IList list, string[] args)
        {
            if (args.Length != (int)SupportedControlVariableImportConstants.ArgCount)
            {
                return;
            }
            list.Add(new ControlVariableClusterCombination()
                         {
                             ClusterName = args[(int)SupportedControlVariableImportConstants.ClusterNameArgNo],
                             ControlVariableName = args[(int)SupportedControlVariableImportConstants.ControlVariableArgNo],
                         });
        }

        /// <summary>
        /// Because en-US rules are used, "0.5" reads as 0.5 even under nl-NL, and a comma counts as
        /// a group separator, so "1,5" reads as 15. Empty or null gives NaN, and non-numeric text
        /// throws out of Import.
        /// </summary>
        private static float StringToFloat(string stringValue)
        {
            return !string.IsNullOrEmpty(stringValue)
                ? float.Parse(
                    stringValue,
                    new CultureInfo("en-US", false).NumberFormat)
                : float.NaN;
        }

        /// <summary>
        /// Empty or null gives 0, and non-numeric text throws.
        /// </summary>
        private static int StringToInteger(string stringValue)
        {
            return !string.IsNullOrEmpty(stringValue)
                ? int.Parse(
                    stringValue,
                    new CultureInfo("en-US", false).NumberFormat)
                : 0;
        }

        /// <summary>
        /// A missing resource gives no lines, so the caller sees an empty file.
        /// </summary>
        private static IEnumerable<string> ReadCsvFile(string fileName)
        {
            return ResourceHelper.LoadData(fileName);
        }

        /// <summary>
        /// Color.FromName accepts known color names. An unknown name gives a color whose alpha,
        /// red, green and blue are all 0.
        /// </summary>
        private static Color ConvertColor(string colorName)
        {
            return Color.FromName(colorName.Trim().ToLower());
        }

        private delegate void AddListItemFunction(IList list, string[] args);

        /// <summary>
        /// Column indices per file. ArgCount is the exact field count a row must have.
        /// </summary>
        private static class EndNodeImportConstants
        {
            public const int IdArgNo = 0;
            public const int EkrArgNo = 1;
            public const int NumberArgNo = 2;
            public const int DevArgNo = 3;
            public const int ArgCount = 4;
        }

        /// <summary>
        /// Column layout of rule rows, 7 fields.
        /// </summary>
        private static class KnowledgeRuleImportConstants
        {
            public const int ClusterNameArgNo = 0;
            public const int MetricNameArgNo = 1;
            public const int DecisionNodeArgNo = 2;
            public const int ControlVariableArgNo = 3;
            public const int ControlValueArgNo = 4;
            public const int LowerNodeArgNo = 5;
            public const int HigherNodeArgNo = 6;
            public const int ArgCount = 7;
        }

        /// <summary>
        /// Column layout of cluster-variable rows, 2 fields.
        /// </summary>
        private static class SupportedControlVariableImportConstants
        {
            public const int ClusterNameArgNo = 0;
            public const int ControlVariableArgNo = 1;
            public const int ArgCount = 2;
        }

        /// <summary>
        /// Column layout of variable rows, 26 fields; English and Dutch texts sit in adjacent
        /// columns.
        /// </summary>
        private static class VariableImportConstants
        {
            public const int VariableArgNo = 0;
            public const int NameENArgNo = 1;
            public const int NameNLArgNo = 2;
            public const int DescriptionENArgNo = 3;
            public const int DescriptionNLArgNo = 4;
            public const int GroupArgNo = 5;
            public const int GroupNameENArgNo = 6;
            public const int GroupNameNLArgNo = 7;
            public const int UnitENArgNo = 8;
            public const int UnitNLArgNo = 9;
            public const int WasteLoadUnitENArgNo = 10;
            public const int WasteLoadUnitNLArgNo = 11;
            public const int AttributeNameArgNo = 12;
            public const int FormatArgNo = 13;
            public const int ClassNumberArgNo = 14;
            public const int ClassColorArgNo = 15;
            public const int ClassDescription1ENArgNo = 16;
            public const int ClassDescription1NLArgNo = 17;
            public const int ClassDescription2ENArgNo = 18;
            public const int ClassDescription2NLArgNo = 19;
            public const int ClassLabelENArgNo = 20;
            public const int ClassLabelNLArgNo = 21;
            public const int LowerLimitArgNo = 22;
            public const int UpperLimitArgNo = 23;
            public const int ReferenceConcentration = 24;
            public const int UseDecay = 25;
            public const int ArgCount = 26;
        }

        /// <summary>
        /// Column layout of water type rows, 7 fields.
        /// </summary>
        private static class WatertypeImportConstants
        {
            public const int NameArgNo = 0;
            public const int ClusterArgNo = 1;
            public const int DescriptionENArgNo = 2;
            public const int DescriptionNLArgNo = 3;
            public const int ClusterNameENArgNo = 4;
            public const int ClusterNameNLArgNo = 5;
            public const int ClusterLinkArgNo = 6;
            public const int ArgCount = 7;
        }
    }
}
