using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.DecisionTrees;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using GeoAPI.Geometries;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Exporters
{
    /// <summary>
    /// <see cref="WFDNetworkExporter"/> exports <see cref="WFDNetwork"/> features to pi-db tables.
    /// </summary>
    public static class WFDNetworkExporter
    {
        #region Network Feature Exporters

        /// <summary>
        /// NODEID;NAME;TAG;WFDTYPE;WATERBODID;WATERVOL;WATERHSURF;X;Y;MODELTYPE
        /// </summary>
        public static readonly string[] SurfaceWaterUnitHeaders = new[]
                        {
                            "NODEID", "NAME", "TAG", "WFDTYPE", "WATERBODID", "WATERVOL", "WATERHSURF", "X", "Y", "MODELTYPE"
                        };

        /// <summary>
        /// Exports <paramref name="surfaceWaterUnits"/> to a semi-colon separated
        /// text file.
        /// </summary>
        /// <param name="surfaceWaterUnits"><see cref="IEnumerable{SurfaceWaterUnit}"/> of <see cref="SurfaceWaterUnit"/> instances.</param>
        /// <param name="filePath">Output file name (gets overwritten if it already exists).</param>
        /// <returns>The number of exported objects.</returns>
        public static int ExportSurfaceWaterUnits(IEnumerable<SurfaceWaterUnit> surfaceWaterUnits, string filePath)
        {
            return Export(surfaceWaterUnits, SurfaceWaterUnitHeaders, CreateSurfaceWaterUnitLine, filePath);
        }

        /// <summary>
        /// Creates a semi-colon separated line.
        /// </summary>
        /// <param name="surfaceWaterUnit">The surface water unit.</param>
        /// <returns>Semi colon separated string.</returns>
        private static string CreateSurfaceWaterUnitLine(SurfaceWaterUnit surfaceWaterUnit)
        {
            // The geometry is cast to IPoint, so a unit with any other geometry throws
            // InvalidCastException. Numbers use the invariant culture, so decimals always use '.'
            // whatever the machine locale. Text fields are written as they are, so the column
            // layout relies on names containing no ';'.
            return string.Concat(surfaceWaterUnit.Name, ";", surfaceWaterUnit.LongName, ";", surfaceWaterUnit.Tag, ";", surfaceWaterUnit.WFDType.Name,
                                 ";", surfaceWaterUnit.WaterBodyName, ";",
                                 surfaceWaterUnit.Volume.ToString(CultureInfo.InvariantCulture), ";",
                                 surfaceWaterUnit.HorizontalSurface.ToString(CultureInfo.InvariantCulture), ";",
                                 ((IPoint)surfaceWaterUnit.Geometry).X.ToString(CultureInfo.InvariantCulture), ";",
                                 ((IPoint)surfaceWaterUnit.Geometry).Y.ToString(CultureInfo.InvariantCulture),";",
                                 surfaceWaterUnit.EcologyCalculationMethod
                                 );
        }


        /// <summary>
        /// NODEID;NAME;TAG;WATERVOL;WATERHSURF;X;Y
        /// </summary>
        public static readonly string[] DrainageBasinHeaders = new[]
                { 
                    "NODEID", "NAME", "TAG", "WATERVOL", "WATERHSURF", "X", "Y"
                };

        /// <summary>
        /// Exports <paramref name="drainageBasins"/> to a semi-colon separated
        /// text file.
        /// </summary>
        /// <param name="drainageBasins"><see cref="IEnumerable{DrainageBasin}"/> of <see cref="DrainageBasin"/> instances.</param>
        /// <param name="filePath">Output file name (gets overwritten if it already exists).</param>
        /// <returns>The number of exported objects.</returns>
        public static int ExportDrainageBasins(IEnumerable<DrainageBasin> drainageBasins, string filePath)
        {
            return Export(drainageBasins, DrainageBasinHeaders, CreateDrainageBasinLine, filePath);
        }

        /// <summary>
        /// Creates a semi-colon separated line.
        /// </summary>
        /// <param name="drainageBasin">The drainageBasin.</param>
        /// <returns>Semi colon separated string.</returns>
        private static string CreateDrainageBasinLine(DrainageBasin drainageBasin)
        {
            // Same layout rules as the surface water unit line: the geometry must be an IPoint,
            // numbers are written invariant, and text is written without escaping.
            return drainageBasin.Name + ";" + drainageBasin.LongName + ";" + drainageBasin.Tag + ";"
                                              + drainageBasin.Volume.ToString(CultureInfo.InvariantCulture) + ";"
                                              + drainageBasin.HorizontalSurface.ToString(CultureInfo.InvariantCulture) + ";"
                                              + ((IPoint)drainageBasin.Geometry).X.ToString(CultureInfo.InvariantCulture) + ";"
                                              + ((IPoint)drainageBasin.Geometry).Y.ToString(CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// NODEID;VOLUME;SURF;YEAR;PERIOD
        /// </summary>
        public static readonly string[] DimensionalDataDefinitionHeaders = new[]
                { 
                    "NODEID", "VOLUME", "SURF", "YEAR", "PERIOD"
                };

        /// <summary>
        /// Exports the dimensional data definitions of <paramref name="sourceNodes"/> to a semi-colon separated
        /// text file.
        /// </summary>
        /// <param name="sourceNodes"><see cref="IEnumerable{ISourceNode}"/> of <see cref="ISourceNode"/> instances.</param>
        /// <param name="filePath">Output file name (gets overwritten if it already exists).</param>
        /// <returns>The number of exported objects.</returns>
        public static int ExportDimensionalDataDefinitions(IEnumerable<ISourceNode> sourceNodes, string filePath)
        {
            // One row is written per dimensional data definition. A node without definitions
            // writes nothing.
            return ExportEmbeddedData(sourceNodes, DimensionalDataDefinitionHeaders, sourceNode => sourceNode.DimensionalDataDefinitions, CreateDimensionalDataDefinitionLine, filePath);
        }

        /// <summary>
        /// Creates a semi-colon separated line.
        /// </summary>
        /// <param name="sourceNode">The source node.</param>
        /// <param name="dimensionalDataDefinition">The dimensional data definition.</param>
        /// <returns>Semi colon separated string.</returns>
        private static string CreateDimensionalDataDefinitionLine(ISourceNode sourceNode, DimensionalDataDefinition dimensionalDataDefinition)
        {
            // Year and period are written through plain concatenation, so they are not formatted
            // with the invariant culture the way volume and surface are.
            return sourceNode.Name + ";" + dimensionalDataDefinition.Volume.ToString(CultureInfo.InvariantCulture) + ";" + dimensionalDataDefinition.HorizontalSurface.ToString(CultureInfo.InvariantCulture)
                   + ";" + dimensionalDataDefinition.Year + ";" + dimensionalDataDefinition.Period;
        }


        /// <summary>
        /// LinkID;Tag;NodeFrom;NodeTo
        /// </summary>
        public static readonly string[] WFDLinkHeaders = new[]
                { 
                    "LinkID", "Tag", "NodeFrom", "NodeTo"
                };

        /// <summary>
        /// Exports <paramref name="wfdLinks"/> to a semi-colon separated
        /// text file.
        /// </summary>
        /// <param name="wfdLinks"><see cref="IEnumerable{IWFDLink}"/> of <see cref="IWFDLink"/> instances.</param>
        /// <param name="filePath">Output file name (gets overwritten if it already exists).</param>
        /// <returns>The number of exported objects.</returns>
        public static int ExportWFDLinks(IEnumerable<IWFDLink> wfdLinks, string filePath)
        {
            return Export(wfdLinks, WFDLinkHeaders, CreateWFDLinkLine, filePath);
        }

        /// <summary>
        /// Creates a semi-colon separated line.
        /// </summary>
        /// <param name="wfdLink">The wfdLink.</param>
        /// <returns>Semi colon separated string.</returns>
        private static string CreateWFDLinkLine(IWFDLink wfdLink)
        {
            // Each link writes the names of its Source and Target nodes as NodeFrom and NodeTo.
            return wfdLink.Name + ";" + wfdLink.Tag + ";" + wfdLink.Source.Name + ";" + wfdLink.Target.Name;
        }


        /// <summary>
        /// LinkID;FlowType;Value;Year;Period
        /// </summary>
        public static readonly string[] FlowHeaders = new[]
                { 
                    "LinkID", "FlowType", "Value", "Year", "Period"
                };

        /// <summary>
        /// Exports <paramref name="wfdLinks"/> to a semi-colon separated
        /// text file.
        /// </summary>
        /// <param name="wfdLinks"><see cref="IEnumerable{IWFDLink}"/> of <see cref="IWFDLink"/> instances.</param>
        /// <param name="filePath">Output file name (gets overwritten if it already exists).</param>
        /// <returns>The number of exported objects.</returns>
        public static int ExportFlows(IEnumerable<IWFDLink> wfdLinks, string filePath)
        {
            // One row is written per flow, so a link with no flows does not appear in the table.
            return ExportEmbeddedData(wfdLinks, FlowHeaders, wfdLink => wfdLink.Flows, CreateFlowLine, filePath);
        }

        /// <summary>
        /// Creates a semi-colon separated line.
        /// </summary>
        /// <param name="wfdLink">The wfdLink.</param>
        /// <param name="flow">The flow.</param>
        /// <returns>Semi colon separated string.</returns>
        private static string CreateFlowLine(IWFDLink wfdLink, Flow flow)
        {
            // FlowType is "R" when the flow is a percentage and "A" otherwise. Year and period use
            // invariant formatting like the value.
            return wfdLink.Name + ";" + (flow.IsPercentage ? "R" : "A") + ";" + flow.Value.ToString(CultureInfo.InvariantCulture) + ";" + flow.Year.ToString(CultureInfo.InvariantCulture) + ";" + flow.Period.ToString(CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// SourceId;Name;NodeId;DefaultEmissionTypeId
        /// </summary>
        public static readonly string[] PointSourceHeaders = new[]
                { 
                    "SourceId", "Name", "NodeId", "DefaultEmissionTypeId"
                };

        /// <summary>
        /// Exports the point sources of <paramref name="surfaceWaterUnits"/> to a semi-colon separated
        /// text file.
        /// </summary>
        /// <param name="surfaceWaterUnits"><see cref="IEnumerable{ISourceNode}"/> of <see cref="ISourceNode"/> instances.</param>
        /// <param name="filePath">Output file name (gets overwritten if it already exists).</param>
        /// <returns>The number of exported objects.</returns>
        public static int ExportPointSources(IEnumerable<ISourceNode> surfaceWaterUnits, string filePath)
        {
            // One row is written per point source, keyed by its node. The parameter may hold any
            // source nodes, not only surface water units.
            return ExportEmbeddedData(surfaceWaterUnits, PointSourceHeaders, surfaceWaterUnit => surfaceWaterUnit.PointSources, CreatePointSourceLine, filePath);
        }

        /// <summary>
        /// Creates a semi-colon separated line.
        /// </summary>
        /// <param name="surfaceWaterUnit">The surface water unit.</param>
        /// <param name="pointSource">The point sources.</param>
        /// <returns>Semi colon separated string.</returns>
        private static string CreatePointSourceLine(ISourceNode surfaceWaterUnit, PointSource pointSource)
        {
            // A point source without an emission type writes an empty last field rather than
            // failing.
            return pointSource.Name + ";" + pointSource.LongName + ";" + surfaceWaterUnit.Name + ";" +
                   (pointSource.SourceEmissionType != null ? pointSource.SourceEmissionType.Name : "");
        }


        /// <summary>
        /// SourceId;EmissionTypeId;VariableId;Value;RemEff;Year;Period
        /// </summary>
        public static readonly string[] PointSourceEmissionHeaders = new[]
                { 
                    "SourceId", "EmissionTypeId", "VariableId", "Value", "RemEff", "Year", "Period"
                };

        /// <summary>
        /// Exports point source emissions to a semi-colon separated
        /// text file (with <see cref="PointSourceEmissionHeaders"/> headers).
        /// </summary>
        /// <param name="pointSources"><see cref="IEnumerable{PointSource}"/> of <see cref="PointSource"/> instances.</param>
        /// <param name="filePath">Output file name (gets overwritten if it already exists).</param>
        /// <returns>The number of exported objects.</returns>
        public static int ExportPointSourceEmissions(IEnumerable<PointSource> pointSources, string filePath)
        {
            // One row is written per emission of each point source.
            return ExportEmbeddedData(pointSources, PointSourceEmissionHeaders, pointSource => pointSource.Emissions, CreatePointSourceEmissionLine, filePath);
        }

        /// <summary>
        /// Creates a semi-colon separated line.
        /// </summary>
        /// <param name="emission">The emission.</param>
        /// <param name="pointSource">The point source.</param>
        /// <returns>Semi colon separated string.</returns>
        private static string CreatePointSourceEmissionLine(PointSource pointSource, Emission emission)
        {
            // A missing emission type becomes an empty EmissionTypeId field, as in the point
            // source table.
            var typeName = pointSource.SourceEmissionType != null ? pointSource.SourceEmissionType.Name : "";
            return CreateEmissionLine(pointSource.Name, typeName, emission);
        }


        /// <summary>
        /// NodeId;EmissionTypeId;VariableId;Value;Percentage;Year;Period
        /// </summary>
        public static readonly string[] DiffuseSourceEmissionHeaders = new[]
                { 
                    "NodeId", "EmissionTypeId", "VariableId", "Value", "Percentage", "Year", "Period"
                };

        /// <summary>
        /// Exports diffuse source emissions to a semi-colon separated
        /// text file (with <see cref="DiffuseSourceEmissionHeaders"/> headers).
        /// </summary>
        /// <param name="nodes"><see cref="IEnumerable{ISourceNode}"/> of <see cref="ISourceNode"/> instances.</param>
        /// <param name="filePath">Output file name (gets overwritten if it already exists).</param>
        /// <returns>The number of exported objects.</returns>
        public static int ExportDiffuseSourceEmissions(IEnumerable<ISourceNode> nodes, string filePath)
        {
            var exportedObjects = 0;
            // FileMode.Create truncates an existing file. FileShare.ReadWrite lets other readers
            // and writers open the file while it is being written. Disposing the writer flushes
            // and closes it.
            using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                using (var sw = new StreamWriter(fs))
                {
                    // The header is built by appending ";" after every name and then trimming the
                    // trailing separators, so {"A","B"} gives "A;B;" and then "A;B". An empty
                    // header list writes an empty first line.
                    sw.WriteLine(DiffuseSourceEmissionHeaders.Aggregate("", (current, header) => current + (header + ";")).TrimEnd(';'));

                    foreach (var node in nodes)
                    {
                        foreach (var diffuseSource in node.DiffuseSources)
                        {
                            // The type name is resolved once per diffuse source and shared by all
                            // its emission lines. A missing type gives an empty field.
                            var typeName = diffuseSource.SourceEmissionType != null ? diffuseSource.SourceEmissionType.Name : "";

                            foreach (var emission in diffuseSource.Emissions)
                            {
                                sw.WriteLine(CreateEmissionLine(node.Name, typeName, emission));
                                exportedObjects++;
                            }
                        }
                    }
                }
            }
            return exportedObjects;
        }

        /// <summary>
        /// Writes seven fields, matching both the point and diffuse emission headers. The fifth
        /// field is always RemovalEfficiency, including in the diffuse table, whose header names
        /// that column Percentage.
        /// </summary>
        private static string CreateEmissionLine(string name, string typeName, Emission emission)
        {
            // A null or empty substance becomes an empty VariableId field.
            return name + ";" + typeName + ";" + (!string.IsNullOrEmpty(emission.Substance) ? emission.Substance : "") + ";" + emission.Value.ToString(CultureInfo.InvariantCulture)
                   + ";" + emission.RemovalEfficiency.ToString(CultureInfo.InvariantCulture) + ";" + emission.Year.ToString(CultureInfo.InvariantCulture) + ";"
                   + emission.Period.ToString(CultureInfo.InvariantCulture);
        }

        #endregion

        #region Ecology Exporters

        /// <summary>
        /// Exports ecological data to a semi-colon separated
        /// text file.
        /// </summary>
        /// <param name="surfaceWaterUnits"><see cref="IEnumerable{SurfaceWaterUnit}"/> of <see cref="SurfaceWaterUnit"/> instances.</param>
        /// <param name="filePath">Output file name (gets overwritten if it already exists).</param>
        /// <returns>The number of exported objects.</returns>
        public static int ExportEcologicalData(IEnumerable<SurfaceWaterUnit> surfaceWaterUnits, string filePath)
        {
            var exportedObjects = 0;

            // This query is lazy. It is enumerated once for the variables and once for the years,
            // and surfaceWaterUnits is enumerated again in the loop below. The source must
            // therefore give the same units in the same order each time it is read.
            var ecologicalFunctions =
                surfaceWaterUnits.Select(swu => swu.EcologicalData).OfType<DecisionTreeData>().Select(dtd => dtd.EcologicalFunction);


            // The variable list fixes the column order. The header and every data line both
            // iterate this same list, so values stay under the right column names. Distinct uses
            // the variables' own equality.
            var allEcologicalVariables = ecologicalFunctions.SelectMany(f => f.EcologicalVariables).Distinct().ToList();
            // Years are pooled over all units. Every unit with decision-tree data gets one row per
            // pooled year, even a year its own function does not list. Two such units and years
            // {2015, 2021} give four rows.
            var allYears = ecologicalFunctions.SelectMany(f => f.Years).Distinct().ToList();

            using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                using (var sw = new StreamWriter(fs))
                {
                    // This header has a variable number of columns: "NODEID;YEAR" followed by one
                    // column per distinct variable name, e.g. "NODEID;YEAR;V1;V2".
                    sw.WriteLine(allEcologicalVariables.Aggregate("NODEID;YEAR", (current, ecologicalVariable) => current + (";" + ecologicalVariable.Name)));
                    foreach (var surfaceWaterUnit in surfaceWaterUnits)
                    {
                        // Units whose ecological data is not DecisionTreeData write no rows and
                        // are not counted.
                        var dtData = surfaceWaterUnit.EcologicalData as DecisionTreeData;
                        if (dtData == null)
                        {
                            continue;
                        }

                        foreach (var year in allYears)
                        {
                            sw.WriteLine(CreateEcologicalDataLine(surfaceWaterUnit, dtData, year, allEcologicalVariables));
                            exportedObjects++;
                        }
                    }
                }
            }
            return exportedObjects;
        }

        /// <summary>
        /// Creates a semi-colon separated line.
        /// </summary>
        /// <param name="surfaceWaterUnit">The surface water unit.</param>
        /// <param name="decisionTreeData">The decision tree data.</param>
        /// <param name="year">The year.</param>
        /// <param name="allEcologicalVariables">All ecological variables.</param>
        /// <returns>Semi colon separated string.</returns>
        private static string CreateEcologicalDataLine(SurfaceWaterUnit surfaceWaterUnit, DecisionTreeData decisionTreeData, int year, IEnumerable<IEcologicalVariable> allEcologicalVariables)
        {
            var ecologicalDataLine = surfaceWaterUnit.Name + ";" + year.ToString(CultureInfo.InvariantCulture);

            // Each value is read from the function at (year, variable), cast to float and written
            // with invariant formatting. Variables follow the same order as the header, so a line
            // looks like "N1;2015;0.5;0.75".
            ecologicalDataLine = allEcologicalVariables.Aggregate(ecologicalDataLine,
                                                                  (current, ecologialVariable)
                                                                  => current + ";" + ((float)decisionTreeData.EcologicalFunction[year, ecologialVariable]).ToString(CultureInfo.InvariantCulture));

            return ecologicalDataLine;
        }


        /// <summary>
        /// Exports ecotope area data to a semi-colon separated
        /// text file.
        /// </summary>
        /// <param name="surfaceWaterUnits"><see cref="IEnumerable{SurfaceWaterUnit}"/> of <see cref="SurfaceWaterUnit"/> instances.</param>
        /// <param name="filePath">Output file name (gets overwritten if it already exists).</param>
        /// <returns>The number of exported objects.</returns>
        public static int ExportEcotopeAreas(IEnumerable<SurfaceWaterUnit> surfaceWaterUnits, string filePath)
        {
            var exportedObjects = 0;

            using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                using (var sw = new StreamWriter(fs))
                {
                    sw.WriteLine("NODEID;ECOTOPEID;ECOTOPE;AREA;YEAR;METRICTYPE;ATYPE;ZONE");

                    var filteredSurfaceWaterUnits =
                        surfaceWaterUnits.Where(swu => swu.EcologyCalculationMethod == EcologyCalculationMethod.Ecotopes);

                    foreach (var filteredSurfaceWaterUnit in filteredSurfaceWaterUnits)
                    {
                        var ecotopeData = (EcotopeData)filteredSurfaceWaterUnit.EcologicalData;
                        var ecotopeAreaDefinitions = ecotopeData.EcotopeAreaDefinitions;
                        foreach (var ecotopeAreaDefinition in ecotopeAreaDefinitions)
                        {
                            sw.WriteLine(CreateEcotopeAreaLine(filteredSurfaceWaterUnit, ecotopeAreaDefinition));
                            exportedObjects++;
                        }
                    }
                }
            }
            return exportedObjects;
        }

        /// <summary>
        /// Creates a semi-colon separated line.
        /// </summary>
        /// <param name="surfaceWaterUnit">The surface water unit.</param>
        /// <param name="ecotopeAreaDefinition">The ecotope area definition.</param>
        /// <returns>Semi colon separated string.</returns>
        private static string CreateEcotopeAreaLine(SurfaceWaterUnit surfaceWaterUnit, EcotopeAreaDefinition ecotopeAreaDefinition)
        {
            // Area and year are written invariant. MetricType, AType and Zone use their default
            // string form.
            var ecotopeAreaDataLine = surfaceWaterUnit.Name + ";" + ecotopeAreaDefinition.Ecotope.Name + ";" + ecotopeAreaDefinition.Ecotope.LongName + ";" + ecotopeAreaDefinition.Area.ToString(CultureInfo.InvariantCulture) +
                               ";" + ecotopeAreaDefinition.Year.ToString(CultureInfo.InvariantCulture) + ";" + ecotopeAreaDefinition.MetricType + ";" + ecotopeAreaDefinition.AType + ";" + ecotopeAreaDefinition.Zone;
            return ecotopeAreaDataLine;
        }


        /// <summary>
        /// Exports ecotope data to a semi-colon separated
        /// text file.
        /// </summary>
        /// <param name="surfaceWaterUnits"><see cref="IEnumerable{SurfaceWaterUnit}"/> of <see cref="SurfaceWaterUnit"/> instances.</param>
        /// <param name="filePath">Output file name (gets overwritten if it already exists).</param>
        /// <returns>The number of exported objects.</returns>
        public static int ExportEcotopeData(IEnumerable<SurfaceWaterUnit> surfaceWaterUnits, string filePath)
        {
            var exportedObjects = 0;

            using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                using (var sw = new StreamWriter(fs))
                {
                    sw.WriteLine("NODEID;ECOTOPEID;METRIC;SUBMETRIC;TYPE;SPECIES;VALUE;CODE;CODEVALUE");

                    var filteredSurfaceWaterUnits =
                        surfaceWaterUnits.Where(swu => swu.EcologyCalculationMethod == EcologyCalculationMethod.Ecotopes);

                    foreach (var filteredSurfaceWaterUnit in filteredSurfaceWaterUnits)
                    {
                        var ecotopeData = (EcotopeData)filteredSurfaceWaterUnit.EcologicalData;
                        var ecotopeDataDefinitions = ecotopeData.EcotopeDataDefinitions;
                        foreach (var ecotopeDataDefinition in ecotopeDataDefinitions)
                        {
                            // Each ecotope data definition yields five groups. Every group writes
                            // at least one line, so one definition gives five lines or more.
                            var dataDefinitions = new Dictionary<string, EcotopeDataDefinitionData>
                                                      {
                                                          {"Fish", ecotopeDataDefinition.Fish},
                                                          {"BenthicInvertebrates", ecotopeDataDefinition.BenthicInvertebrates},
                                                          {"Macrophytes", ecotopeDataDefinition.Macrophytes},
                                                          {"Abundance", ecotopeDataDefinition.Abundance},
                                                          {"Phytobenthos", ecotopeDataDefinition.Phytobenthos}
                                                      };

                            foreach (var ecotopeDataDefinitionData in dataDefinitions.Values)
                            {
                                var data = ecotopeDataDefinitionData.Data;
                                // The first argument of the group's function holds the species.
                                // With no species, one line is still written, with no species data
                                // and an empty species name.
                                if (data.Arguments[0].Values.Count == 0)
                                {
                                    sw.WriteLine(CreateEcotopeDataLine(filteredSurfaceWaterUnit, ecotopeDataDefinition.Ecotope, ecotopeDataDefinitionData, null, ""));
                                    exportedObjects++;
                                }
                                else
                                {
                                    // for each applicable species.
                                    for (int i = 0; i < data.Arguments[0].Values.Count; i++)
                                    {
                                        var species = data.Arguments[0].Values[i].ToString();
                                        sw.WriteLine(CreateEcotopeDataLine(filteredSurfaceWaterUnit, ecotopeDataDefinition.Ecotope, ecotopeDataDefinitionData, data, species));
                                        exportedObjects++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return exportedObjects;
        }

        /// <summary>
        /// Creates a semi-colon separated line.
        /// </summary>
        /// <param name="surfaceWaterUnit">The surface water unit.</param>
        /// <param name="ecotope">The ecotope.</param>
        /// <param name="ecotopeDataDefinitionData">The ecotope data definition data.</param>
        /// <param name="speciesData">The species data.</param>
        /// <param name="species">The species.</param>
        /// <returns>Semi colon separated string.</returns>
        private static string CreateEcotopeDataLine(SurfaceWaterUnit surfaceWaterUnit, Ecotope ecotope, EcotopeDataDefinitionData ecotopeDataDefinitionData, Function speciesData, string species)
        {
            var gradeInformation = ";;;";
            // The four fields after TYPE (SPECIES;VALUE;CODE;CODEVALUE) are filled here. The
            // prefix already ends in ';', so each case supplies exactly four fields. For EQR with
            // value 0.8 this gives ";0.8;;", meaning an empty species, 0.8, and two empty codes.
            switch (ecotopeDataDefinitionData.Type)
            {
                case EcotopeDataDefinitionDataType.EQR:
                    gradeInformation = ";" + ecotopeDataDefinitionData.Value.ToString(CultureInfo.InvariantCulture) + ";;";
                    break;
                case EcotopeDataDefinitionDataType.None:
                    // With no type, all four trailing fields are empty.
                    gradeInformation = ";;;";
                    break;
                case EcotopeDataDefinitionDataType.Value:
                    if (speciesData != null)
                    {
                        // Component 0 holds the numeric value per species and is read at the
                        // species key.
                        var value = (float)(((IFunction)speciesData.Components[0])[species]);
                        var valueString = "";
                        // NaN marks a missing value. It is written as an empty field, not as the
                        // text "NaN".
                        if (!float.IsNaN(value))
                        {
                            valueString = value.ToString(CultureInfo.InvariantCulture);
                        }
                        gradeInformation = species + ";" + valueString + ";;";
                    }
                    break;
                case EcotopeDataDefinitionDataType.Species:
                    if (speciesData != null)
                    {
                        var value = (float)(((IFunction)speciesData.Components[0])[species]);
                        var valueString = "";
                        if (!float.IsNaN(value))
                        {
                            valueString = value.ToString(CultureInfo.InvariantCulture);
                        }

                        // For the Species type, the first field comes from component 1, not from
                        // the species key. Components 2 and 3 fill the CODE and CODEVALUE columns.
                        // All three are read at the same species key as the value.
                        gradeInformation = ((IFunction)speciesData.Components[1])[species] + ";" + valueString + ";" + ((IFunction)speciesData.Components[2])[species] + ";" + ((IFunction)speciesData.Components[3])[species];
                    }
                    break;
            }

            // Metric, submetric and type are written through their enum description attributes,
            // not their member names.
            var ecotopeDataLine = surfaceWaterUnit.Name + ";" + ecotope.Name + ";" +
                                  EnumDescriptionAttributeTypeConverter.GetEnumDescription(ecotopeDataDefinitionData.MetricType) + ";" +
                                  EnumDescriptionAttributeTypeConverter.GetEnumDescription(ecotopeDataDefinitionData.SubMetricType) + ";" +
                                  EnumDescriptionAttributeTypeConverter.GetEnumDescription(ecotopeDataDefinitionData.Type) + ";" + gradeInformation;

            return ecotopeDataLine;
        }


        /// <summary>
        /// Exports phytoplankton data to a semi-colon separated
        /// text file.
        /// </summary>
        /// <param name="surfaceWaterUnits"><see cref="IEnumerable{SurfaceWaterUnit}"/> of <see cref="SurfaceWaterUnit"/> instances.</param>
        /// <param name="filePath">Output file name (gets overwritten if it already exists).</param>
        /// <returns>The number of exported objects.</returns>
        public static int ExportPhytoplankton(IEnumerable<SurfaceWaterUnit> surfaceWaterUnits, string filePath)
        {
            var exportedObjects = 0;

            using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                using (var sw = new StreamWriter(fs))
                {
                    sw.WriteLine("NODEID;TRANSP;QUANTILE;N;P;YEAR");

                    var filteredSurfaceWaterUnits =
                        surfaceWaterUnits.Where(swu => swu.EcologyCalculationMethod == EcologyCalculationMethod.Ecotopes);

                    foreach (var filteredSurfaceWaterUnit in filteredSurfaceWaterUnits)
                    {
                        var ecotopeData = (EcotopeData)filteredSurfaceWaterUnit.EcologicalData;
                        var phytoPlanktonDefinitions = ecotopeData.PhytoPlanktonDefinitions;
                        foreach (var phytoPlanktonDefinition in phytoPlanktonDefinitions)
                        {
                            sw.WriteLine(CreatePhytoplanktonLine(filteredSurfaceWaterUnit, phytoPlanktonDefinition, ecotopeData.PhytoPlanktonQuantileType));
                            exportedObjects++;
                        }

                    }
                }
            }
            return exportedObjects;
        }

        /// <summary>
        /// Creates a semi-colon separated line.
        /// </summary>
        /// <param name="surfaceWaterUnit">The surface water unit.</param>
        /// <param name="phytoPlanktonDefinition">The phyto plankton definition.</param>
        /// <param name="phytoPlanktonQuantileType">The phyto plankton quantile type.</param>
        /// <returns>Semi colon separated string.</returns>
        private static string CreatePhytoplanktonLine(SurfaceWaterUnit surfaceWaterUnit, PhytoPlanktonDefinition phytoPlanktonDefinition, PhytoPlanktonQuantileType phytoPlanktonQuantileType)
        {
            var transparencyType = "";
            // Only transparency definitions have a transparency type. For other definitions the
            // TRANSP column is left empty.
            if (phytoPlanktonDefinition is PhytoPlanktonDefinitionTransparency)
            {
                transparencyType = EnumDescriptionAttributeTypeConverter.GetEnumDescription(((PhytoPlanktonDefinitionTransparency)phytoPlanktonDefinition).TransparencyType);
            }

            var phytoPlanktonQuantileTypeString = EnumDescriptionAttributeTypeConverter.GetEnumDescription(phytoPlanktonQuantileType);

            // N, P and year are written with invariant formatting.
            var ecotopeDataLine = surfaceWaterUnit.Name + ";" + transparencyType + ";" + phytoPlanktonQuantileTypeString + ";" +
                                  phytoPlanktonDefinition.N.ToString(CultureInfo.InvariantCulture) + ";" + phytoPlanktonDefinition.P.ToString(CultureInfo.InvariantCulture) + ";" +
                                  phytoPlanktonDefinition.Year.ToString(CultureInfo.InvariantCulture);

            return ecotopeDataLine;
        }

        #endregion

        #region General functions

        /// <summary>
        /// Exports objects of type <typeparamref name="T"/> to semi-colon separated file {<paramref name="filePath"/>}.
        /// Each line of the exported file is constructed using <paramref name="createLine"/> function.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <param name="objectList">The object list.</param>
        /// <param name="headerList">The header list.</param>
        /// <param name="createLine">The create line function.</param>
        /// <param name="filePath">The file path.</param>
        /// <returns>The exported objects.</returns>
        private static int Export<T>(IEnumerable<T> objectList, IEnumerable<string> headerList, Func<T, string> createLine, string filePath)
        {
            // The input is enumerated once. The return value counts data lines only, not the
            // header, so an empty input still writes a header and returns 0.
            var exportedObjects = 0;
            using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                using (var sw = new StreamWriter(fs))
                {
                    // The header is built by appending ";" after every name and then trimming the
                    // trailing separators, so {"NODEID","NAME"} gives "NODEID;NAME". TrimEnd
                    // removes every trailing ';', so trailing empty header names disappear from
                    // the line.
                    sw.WriteLine(headerList.Aggregate("", (current, header) => current + (header + ";")).TrimEnd(';'));

                    foreach (var t in objectList)
                    {
                        sw.WriteLine(createLine(t));
                        exportedObjects++;
                    }
                }
            }
            return exportedObjects;
        }

        /// <summary>
        /// Exports objects of type <typeparamref name="TParent"/> to semi-colon separated file {<paramref name="filePath"/>}.
        /// Children of a parent are fetched using <paramref name="getChilderen"/> function. For each parent a number of lines will
        /// be written equal to the number of children for that parent using <paramref name="createLine"/> function.
        /// </summary>
        /// <typeparam name="TParent">The type of parent.</typeparam>
        /// <typeparam name="TChild">The type of child.</typeparam>
        /// <param name="objectList">List of parent objects.</param>
        /// <param name="headerList">List of headers.</param>
        /// <param name="getChilderen">Function to obtain the children of a parent object.</param>
        /// <param name="createLine">Function to create a line in the export files.</param>
        /// <param name="filePath">The file path.</param>
        /// <returns>The exported objects.</returns>
        private static int ExportEmbeddedData<TParent, TChild>(IEnumerable<TParent> objectList, IEnumerable<string> headerList, Func<TParent, IEnumerable<TChild>> getChilderen, Func<TParent, TChild, string> createLine, string filePath)
        {
            // Rows are written per child, not per parent. A parent with no children writes
            // nothing, and the returned count is the total number of children written.
            var exportedObjects = 0;
            using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                using (var sw = new StreamWriter(fs))
                {
                    // Same header join as in Export, so the layout matches the single-level
                    // tables.
                    sw.WriteLine(headerList.Aggregate("", (current, header) => current + (header + ";")).TrimEnd(';'));

                    foreach (var t in objectList)
                    {
                        // Children are fetched once per parent and enumerated once. Lines appear
                        // in parent order, then in the order of each parent's children.
                        var children = getChilderen(t);
                        foreach (var child in children)
                        {
                            sw.WriteLine(createLine(t, child));
                            exportedObjects++;
                        }
                    }
                }
            }
            return exportedObjects;
        }

        #endregion
    }
}
