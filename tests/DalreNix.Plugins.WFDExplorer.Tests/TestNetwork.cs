using System;
using System.IO;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Importers;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using Xunit;

// The importers switch the event bubbling of all entities off while they read (a static setting).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalreNix.Plugins.WFDExplorer.Tests
{
    /// <summary>
    /// A small network in the CSV files of the network import view: a polder draining into two lakes of
    /// one water body, a treatment plant on the upper lake, emissions of phosphorus and nitrogen and the
    /// water (Q) flowing in from the polder, a shore class per lake; and the errors logged meanwhile.
    /// </summary>
    public sealed class TestNetwork : IDisposable
    {
        private readonly MemoryAppender errors = new MemoryAppender { Threshold = Level.Error };

        public TestNetwork()
        {
            Directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            System.IO.Directory.CreateDirectory(Directory);
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(TestNetwork).Assembly), errors);
        }

        public string Directory { get; private set; }

        public string[] Errors
        {
            get { return errors.GetEvents().Select(e => e.RenderedMessage).ToArray(); }
        }

        public string Write(string name, params string[] lines)
        {
            var path = Path.Combine(Directory, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>
        /// Imports the network into the project the way the network import view does.
        /// </summary>
        public void ImportInto(WFDProject project)
        {
            var network = project.WFDNetwork;
            NodeImporter.ImportData(Write("swu.csv",
                "NODEID;NAME;TAG;WFDTYPE;WATERBODID;WATERVOL;WATERHSURF;X;Y;MODELTYPE",
                "S1;Upper lake;lake;M14;WB1;1000000;400000;100;0;",
                "S2;Lower lake;lake;M14;WB1;2000000;800000;200;0;"), typeof(SurfaceWaterUnit), project, null);
            NodeImporter.ImportData(Write("basins.csv",
                "NODEID;NAME;TAG;WATERVOL;WATERHSURF;X;Y",
                "B1;Polder;basin;10000;5000;0;0"), typeof(DrainageBasin), project, null);
            NetworkImporter.ImportLinks(Write("links.csv",
                "LinkID;Tag;NodeFrom;NodeTo", "L1;main;B1;S1", "L2;main;S1;S2"), network, null);
            NetworkImporter.ImportInternalFlows(Write("flows.csv",
                "LinkID;FlowType;Value;Year;Period", "L1;R;100;2015;0", "L2;R;100;2015;0"), network, null);
            NetworkImporter.ImportPointSources(Write("pointsources.csv",
                "SourceId;Name;NodeId;DefaultEmissionTypeId", "P1;Treatment plant;S1;WWTP"), network, project.SourceEmissionTypes, null);
            NetworkImporter.ImportEmissionsPointSources(Write("pointemissions.csv",
                "SourceId;EmissionTypeId;VariableId;Value;RemEff;Year;Period",
                "P1;WWTP;P;500;0;2015;0", "P1;WWTP;N;5000;0;2015;0"), project, null);
            NetworkImporter.ImportEmissionsDiffuseSources(Write("diffuseemissions.csv",
                "NodeId;EmissionTypeId;VariableId;Value;Percentage;Year;Period",
                "B1;Agriculture;Q;2;0;2015;0", "B1;Agriculture;P;1000;0;2015;0", "B1;Agriculture;N;20000;0;2015;0"), project, null);
            NetworkImporter.ImportEcologicalVariables(Write("ecovars.csv",
                "NODEID;YEAR;Shore", "S1;2015;2", "S2;2015;1"), network, project.KnowledgeBaseModel, null);
        }

        public void Dispose()
        {
            LogManager.GetRepository(typeof(TestNetwork).Assembly).ResetConfiguration();
            System.IO.Directory.Delete(Directory, true);
        }
    }
}
