/*
 * Reads two CSV layouts through ImporterHelper into imported records and applies them to an
 * AreaDivision. One layout links sub areas to network nodes with a fraction, and the other adds
 * emissions per sub area into subsets. The parse callbacks take columns by position using the
 * private enums, whose member count is passed with the row length to CheckEnumLength. Each record
 * is then checked in turn, and a failing record is logged and skipped while the rest still import.
 * Relations create missing sub areas, but emissions need the sub area to exist, so relations must
 * be imported first.
 */
using System;
using System.Collections;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Importers.DataObjects;
using DalreNix.Plugins.WFDExplorer.Properties;
using log4net;

namespace DalreNix.Plugins.WFDExplorer.Importers
{
    /// <summary>
    /// Imports the sub areas of an area division with the share of each that drains to a node
    /// (SubAreaId;NodeId;Fraction), and the emissions per sub area
    /// (SubAreaId;EmissionType;SubSetId;Variable;Emission;RemovalEfficiency;Year;Period), from CSV files
    /// with a header line. Rows that fail a check are logged and skipped.
    /// </summary>
    public static class AreaDivisionImporter
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(AreaDivisionImporter));

        /// <summary>
        /// Members are the column positions 0, 1 and 2 of a relation row.
        /// </summary>
        private enum SubAreaNodeRelationImportConstants
        {
            SubAreaIdNo,
            NodeIdNo,
            FractionNo
        }

        /// <summary>
        /// Column positions 0 to 7 of an emission row.
        /// </summary>
        private enum EmissionPerSubAreaImportConstants
        {
            SubAreaIdNo,
            EmissionTypeNo,
            SubSetIdNo,
            VariableNameNo,
            EmissionNo,
            RemovalEfficiencyNo,
            YearNo,
            PeriodNo
        }

        public static void ImportData(string filename, ImporterHelper.FileType fileType, Action action, string logInfoMessage)
        {
            ImporterHelper.ImportData(filename, fileType, action, logInfoMessage, Log);
        }

        /// <summary>
        /// Adds the relations to the sub areas of the division (made when new). The fractions of the
        /// relations of one sub area add up to 1 at most.
        /// </summary>
        public static void ImportSubAreaNodeRelations(string fileName, AreaDivision areaDivision, IWFDNetwork network)
        {
            // The callback adds one ImportedSubAreaNodeRelation per accepted row.
            var relations = ImporterHelper.ReadCsvFile<ImportedSubAreaNodeRelation>(fileName, AddImportedSubAreaNodeRelation, Log);
            foreach (var relation in relations)
            {
                if (string.IsNullOrEmpty(relation.NodeId))
                {
                    Log.ErrorFormat(Resources.AreaDivisionImporter_ImportSubAreaNodeRelations_Node_NodeId_not_specified);
                    continue;
                }
                // The node id is matched against WFDNode names, ignoring case; the first match is
                // used.
                var node = network.WFDNodes.OfType<WFDNode>().FirstOrDefault(n => n.Name.Equals(relation.NodeId, StringComparison.InvariantCultureIgnoreCase));
                if (node == null)
                {
                    Log.ErrorFormat(Resources.AreaDivisionImporter_ImportSubAreaNodeRelations_Node_NodeId_not_found_in_network, relation.NodeId);
                    continue;
                }
                // NaN is rejected before the range checks because every comparison with NaN is
                // false, so NaN would pass both of them.
                if (float.IsNaN(relation.Fraction))
                {
                    Log.ErrorFormat(Resources.AreaDivisionImporter_ImportSubAreaNodeRelations_SubAreaId_NodeId_pair_invalid_fraction, relation.NodeId, relation.SubAreaId);
                    continue;
                }
                if (relation.Fraction < 0)
                {
                    Log.ErrorFormat(Resources.AreaDivisionImporter_ImportSubAreaNodeRelations_SubAreaId_NodeId_pair_negative_fraction, relation.NodeId, relation.SubAreaId);
                    continue;
                }
                // Accepted fractions lie in the range 0 to 1, inclusive.
                if (relation.Fraction > 1)
                {
                    Log.ErrorFormat(Resources.AreaDivisionImporter_ImportSubAreaNodeRelations_SubAreaId_NodeId_pair_fraction_exceeds_1, relation.NodeId, relation.SubAreaId);
                    continue;
                }

                // Sub area names match exactly, case-sensitive unlike node ids. A new sub area is
                // added before the checks below, so it stays even when its row is then rejected.
                var subArea = areaDivision.SubAreas.FirstOrDefault(sa => sa.Name == relation.SubAreaId);
                if (subArea == null)
                {
                    subArea = new SubArea { Name = relation.SubAreaId };
                    areaDivision.SubAreas.Add(subArea);
                }
                // A sub area may link to each node only once.
                if (subArea.SubAreaNodeRelations.Any(r => r.Node == node))
                {
                    Log.ErrorFormat(Resources.AreaDivisionImporter_ImportSubAreaNodeRelations_Duplicate_SubAreaId_NodeId_pair, relation.NodeId, relation.SubAreaId);
                    continue;
                }
                // The sum includes the new fraction. With 0.5 and 0.25 already present, a new 0.5
                // gives 1.25 and is rejected, while 0.25 gives exactly 1 and is accepted.
                if (subArea.SubAreaNodeRelations.Sum(r => r.Fraction) + relation.Fraction > 1)
                {
                    Log.ErrorFormat(Resources.AreaDivisionImporter_ImportSubAreaNodeRelations_SubAreaId_NodeId_pair_fraction_would_exceed_1, relation.NodeId, relation.SubAreaId);
                    continue;
                }
                subArea.SubAreaNodeRelations.Add(new SubAreaNodeRelation { Node = node, Fraction = relation.Fraction });
            }
        }

        /// <summary>
        /// Adds the emissions to the sources of the sub areas in the subset of the row (the base
        /// subset when none is given; a new subset when it is not in the division yet), one source
        /// per sub area and emission type. Emission types not in the project are added to it.
        /// </summary>
        public static void ImportEmissionsPerSubArea(string fileName, AreaDivision areaDivision, IWFDProject wfdProject)
        {
            var emissions = ImporterHelper.ReadCsvFile<ImportedEmissionPerSubArea>(fileName, AddImportedEmissionPerSubArea, Log);
            foreach (var importedEmission in emissions)
            {
                if (string.IsNullOrEmpty(importedEmission.EmissionType))
                {
                    Log.ErrorFormat(Resources.AreaDivisionImporter_ImportEmissionsPerSubArea_Emission_type_null_or_empty);
                    continue;
                }
                // Sub areas are not created here; the sub area must already be in the division.
                var subArea = areaDivision.SubAreas.FirstOrDefault(sa => sa.Name == importedEmission.SubAreaId);
                if (subArea == null)
                {
                    Log.ErrorFormat(Resources.AreaDivisionImporter_ImportEmissionsPerSubArea_SubArea_not_found);
                    continue;
                }

                // The subset is resolved, and created if needed, before the duplicate check, so a
                // row rejected below can still leave a new subset or emission type behind.
                var subSet = GetSubSet(areaDivision, importedEmission.SubSetId);
                // The emission type is matched by name, ignoring case; a new type uses its name as
                // its description too.
                var emissionType = wfdProject.SourceEmissionTypes.FirstOrDefault(set => set.Name.Equals(importedEmission.EmissionType, StringComparison.InvariantCultureIgnoreCase));
                if (emissionType == null)
                {
                    emissionType = new SourceEmissionType { Name = importedEmission.EmissionType, Description = importedEmission.EmissionType };
                    wfdProject.SourceEmissionTypes.Add(emissionType);
                }

                // Within a subset there is one source per pair of sub area and emission type.
                var source = subSet.SubAreaSources.FirstOrDefault(s => s.SubArea == subArea && s.SourceEmissionType == emissionType);
                if (source == null)
                {
                    source = new SubAreaSource { SubArea = subArea, SourceEmissionType = emissionType };
                    subSet.SubAreaSources.Add(source);
                }
                else if (source.Emissions.Any(e => e.Substance == importedEmission.VariableName && e.Year == importedEmission.Year && e.Period == importedEmission.Period))
                {
                    Log.ErrorFormat(Resources.AreaDivisionImporter_ImportEmissionsPerSubArea_Emission_on_SubArea_already_exists);
                    continue;
                }

                source.Add(new Emission
                               {
                                   Substance = importedEmission.VariableName,
                                   Value = importedEmission.Emission,
                                   RemovalEfficiency = float.IsNaN(importedEmission.RemovalEfficiency) ? 0 : importedEmission.RemovalEfficiency,
                                   Year = importedEmission.Year,
                                   Period = importedEmission.Period
                               });
            }
        }

        private static SubSet GetSubSet(AreaDivision areaDivision, string subSetId)
        {
            // An empty subset id, or the base subset's name, selects the base subset. Other names
            // match exactly, and unknown names become a new subset of the division.
            if (string.IsNullOrEmpty(subSetId) || subSetId == areaDivision.BaseSubSet.Name)
            {
                return areaDivision.BaseSubSet;
            }
            var subSet = areaDivision.SubSets.FirstOrDefault(ss => ss.Name == subSetId);
            if (subSet == null)
            {
                subSet = new SubSet { Name = subSetId };
                areaDivision.SubSets.Add(subSet);
            }
            return subSet;
        }

        private static void AddImportedSubAreaNodeRelation(IList list, string[] args)
        {
            // Rows failing the column count check add no record and are left out of the import.
            if (!ImporterHelper.CheckEnumLength(args.Length, typeof(SubAreaNodeRelationImportConstants), Log))
            {
                return;
            }
            list.Add(new ImportedSubAreaNodeRelation
                         {
                             SubAreaId = args[(int) SubAreaNodeRelationImportConstants.SubAreaIdNo],
                             NodeId = args[(int) SubAreaNodeRelationImportConstants.NodeIdNo],
                             Fraction = ImporterHelper.StringToFloat(args[(int) SubAreaNodeRelationImportConstants.FractionNo])
                         });
        }

        private static void AddImportedEmissionPerSubArea(IList list, string[] args)
        {
            // Same column count check, against the eight emission columns.
            if (!ImporterHelper.CheckEnumLength(args.Length, typeof(EmissionPerSubAreaImportConstants), Log))
            {
                return;
            }
            list.Add(new ImportedEmissionPerSubArea
                         {
                             SubAreaId = args[(int) EmissionPerSubAreaImportConstants.SubAreaIdNo],
                             EmissionType = args[(int) EmissionPerSubAreaImportConstants.EmissionTypeNo],
                             SubSetId = args[(int) EmissionPerSubAreaImportConstants.SubSetIdNo],
                             VariableName = args[(int) EmissionPerSubAreaImportConstants.VariableNameNo],
                             Emission = ImporterHelper.StringToFloat(args[(int) EmissionPerSubAreaImportConstants.EmissionNo]),
                             RemovalEfficiency = ImporterHelper.StringToFloat(args[(int) EmissionPerSubAreaImportConstants.RemovalEfficiencyNo]),
                             Year = ImporterHelper.StringToInteger(args[(int) EmissionPerSubAreaImportConstants.YearNo]),
                             Period = ImporterHelper.StringToInteger(args[(int) EmissionPerSubAreaImportConstants.PeriodNo])
                         });
        }
    }
}
