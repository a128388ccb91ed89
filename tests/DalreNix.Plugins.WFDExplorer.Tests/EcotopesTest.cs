/*
 * Checks the ecotope route of ecology and several importers together with their row checks. The
 * first test imports a pond scored by ecotopes, its ecotope areas and its ecotope data, and sees
 * one row rejected by the rules file. It then runs an ecology-only case whose Qbwat scores must
 * fall in range, with a given EQR passed straight through. The second test imports phytoplankton,
 * temperatures, emission types, sub area relations and sub area emissions, and counts the rejected
 * rows through the errors that TestNetwork collects.
 */
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Forms.CaseWizard;
using DalreNix.Plugins.WFDExplorer.Importers;
using DalreNix.Plugins.WFDExplorer.Models;
using DalreNix.Plugins.WFDExplorer.Models.QbwatRunner;
using ObraZo.Shell.Core.Workflow;
using Xunit;

namespace DalreNix.Plugins.WFDExplorer.Tests
{
    public class EcotopesTest
    {
        [Fact]
        public void EcotopeDataCheckedAgainstTheRulesFileIsScoredByQbwat()
        {
            using (var files = new TestNetwork())
            {
                var project = new WFDProject { WorkingDirectory = files.Directory };
                var network = project.WFDNetwork;
                // The MODELTYPE column chooses the unit's ecology calculation method, and this
                // pond is the only unit in the project.
                NodeImporter.ImportData(files.Write("swu.csv", "NODEID;NAME;TAG;WFDTYPE;WATERBODID;WATERVOL;WATERHSURF;X;Y;MODELTYPE",
                    "S3;Pond;lake;M14;WB3;50000;20000;0;0;Ecotopes"), typeof(SurfaceWaterUnit), project, null);
                var pond = network.SurfaceWaterUnits.Single();
                Assert.Equal(EcologyCalculationMethod.Ecotopes, pond.EcologyCalculationMethod);

                EcotopeAreaImporter.ImportEcotopeAreas(files.Write("areas.csv", "NODEID;ECOTOPEID;ECOTOPE;AREA;YEAR",
                    "S3;E1;Open water;300;2015", "S3;E2;Shore;100;2015"), network, project.Ecotopes);
                // Ecotopes are named by their ECOTOPEID in file order, not by the ECOTOPE
                // description.
                Assert.Equal(new[] { "E1", "E2" }, project.Ecotopes.Select(e => e.Name));

                // Each metric keeps the TYPE of its rows: fish is given as species counts, and
                // benthic invertebrates directly as an EQR of 0.7.
                EcotopeDataImporter.ImportEcotopeData(files.Write("ecotopedata.csv", "NODEID;ECOTOPEID;METRIC;SUBMETRIC;TYPE;SPECIES;VALUE",
                    "S3;E1;Fish;;Species;roach;10", "S3;E1;Fish;;Species;perch;5",
                    "S3;E2;Aquatic Flora;Macrophytes;Species;reed;20",
                    "S3;E2;Aquatic Flora;Abundance;Value;ge2;5", "S3;E2;Aquatic Flora;Abundance;Value;ge3;2",
                    "S3;E1;Benthic Invertebrates;;EQR;;0.7",
                    "S3;E2;Aquatic Flora;Abundance;Value;lily;3"), network, project.Ecotopes, project.WorkingDirectory);
                // the rules file allows only given abundance parameters
                Assert.Single(files.Errors);
                Assert.Contains("lily", files.Errors[0]);
                var ecotopeData = (EcotopeData) pond.EcologicalData;
                Assert.Equal(EcotopeDataDefinitionDataType.Species, ecotopeData.DataTypeFish);
                Assert.Equal(EcotopeDataDefinitionDataType.EQR, ecotopeData.DataTypeBenthicInvertebrates);

                // This is an ecology-only case for 2015, scored with the Metrics2012 ecotopes
                // method.
                var options = new CaseBuildOptions { Name = "Ecotopes", CaseType = CaseType.Ecology, Years = { [0] = 2015 }, EcotopesMethodType = EcotopesMethodType.Metrics2012 };
                var wfdCase = new CaseFactory().CreateCase(options, project);
                wfdCase.Initialize();
                wfdCase.Execute();

                // There is still exactly one error, the lily row, so the run itself reports
                // nothing.
                Assert.True(files.Errors.Length == 1, string.Join("\n", files.Errors));
                Assert.Equal(ActivityStatus.Done, wfdCase.Status);
                var scores = wfdCase.Models.OfType<EcologyModel>().Single().OutputCoverages.Cast<WFDNetworkCoverage>().ToDictionary(c => c.WFDVariable.Name);
                Assert.InRange((double) scores["FISH"][pond], 0, 1);
                // The given EQR of 0.7 passes straight into the BENTINV score, to five decimals.
                Assert.Equal(0.7, (double) scores["BENTINV"][pond], 5);
            }
        }

        [Fact]
        public void PhytoplanktonTemperaturesEmissionTypesAndAreaDivisionsImportedWithTheirChecks()
        {
            using (var files = new TestNetwork())
            {
                var project = new WFDProject();
                files.ImportInto(project);
                // The pond is added after the test network, so it is the last unit.
                NodeImporter.ImportData(files.Write("swu.csv", "NODEID;NAME;TAG;WFDTYPE;WATERBODID;WATERVOL;WATERHSURF;X;Y;MODELTYPE",
                    "S3;Pond;lake;M14;WB3;50000;20000;0;0;Ecotopes"), typeof(SurfaceWaterUnit), project, null);
                var pond = project.WFDNetwork.SurfaceWaterUnits.Last();

                // Only the S3 row is kept; the S1 row is one of the rejected rows counted at the
                // end.
                PhytoPlanktonImporter.Import(files.Write("phytoplankton.csv", "NODEID;TRANSPARENCY;QUANTILE;N;P;YEAR",
                    "S3;Low;75;1.2;0.08;2015", "S1;Low;75;1.2;0.08;2015"), project.WFDNetwork);
                var ecotopeData = (EcotopeData) pond.EcologicalData;
                Assert.Equal(PhytoPlanktonQuantileType.Q75, ecotopeData.PhytoPlanktonQuantileType);
                Assert.Equal(2015, ecotopeData.PhytoPlanktonDefinitions.Single().Year);

                // Of the three rows, only the value 12 for period 0 is kept. The value 60 is above
                // 50, and 14 repeats period 0 of 2015, so the first value given for a period wins.
                TemperatureImporter.ImportTemperatures(files.Write("temperatures.csv", "VALUE;YEAR;PERIOD", "12;2015;0", "60;2015;1", "14;2015;0"), project.Temperatures);
                Assert.Equal(12f, project.Temperatures.Single().Value);

                SourceEmissionTypeImporter.ImportSourceEmissionTypes(files.Write("types.csv", "NAME;DESCRIPTION", "Shipping;Ships", "agriculture;Farms"), project.SourceEmissionTypes);
                Assert.Equal("Ships", project.SourceEmissionTypes.Single(t => t.Name == "Shipping").Description);
                // The name comparison ignores case, so only one agriculture type may exist,
                // whatever case the imported name has.
                Assert.Single(project.SourceEmissionTypes, t => t.Name.ToLower() == "agriculture");

                var division = new AreaDivision { Name = "Land use" };
                project.AreaDivisions.Add(division);
                // For A1 the fractions 0.75 and 0.25 already reach 1, so the B1 row of 0.1 would
                // raise the sum to 1.1 and is left out. A2's row for X9 names an unknown node.
                AreaDivisionImporter.ImportSubAreaNodeRelations(files.Write("relations.csv", "SubAreaId;NodeId;Fraction",
                    "A1;S1;0.75", "A1;S2;0.25", "A1;B1;0.1", "A2;S2;1", "A2;X9;1"), division, project.WFDNetwork);
                Assert.Equal(new[] { "S1", "S2" }, division.SubAreas.First().SubAreaNodeRelations.Select(r => r.Node.Name));
                // Rows without a SubSetId go to the base subset, and a SubSetId creates a named
                // subset. A3 is not a sub area of the division.
                AreaDivisionImporter.ImportEmissionsPerSubArea(files.Write("subareaemissions.csv", "SubAreaId;EmissionType;SubSetId;Variable;Emission;RemovalEfficiency;Year;Period",
                    "A1;Agriculture;;P;100;0;2015;0", "A2;Agriculture;Organic farming;P;40;0;2015;0", "A3;Agriculture;;P;1;0;2015;0"), division, project);
                Assert.Equal(100f, division.BaseSubSet.SubAreaSources.Single().Emissions.Single().Value);
                Assert.Equal("Organic farming", division.SubSets.Single().Name);

                // the errors of the rows left out: phytoplankton of a unit not scored by ecotopes, a
                // temperature above 50 and one of a period already given, an emission type twice,
                // fractions above 1 in all, an unknown node and an unknown sub area
                Assert.True(files.Errors.Length == 7, string.Join("\n", files.Errors));
            }
        }
    }
}
