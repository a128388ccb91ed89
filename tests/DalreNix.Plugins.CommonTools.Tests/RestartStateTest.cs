/*
 * Round-trips a restart state held in a file. Importing a file makes a state named after the file
 * without its extension, exporting writes the state's file to another path, and importing that
 * path gives the same bytes. Each test instance works in its own temporary folder, made unique by
 * a GUID and deleted with its contents in Dispose.
 */
using System;
using System.IO;
using ObraZo.Shell.Core.Workflow;
using Xunit;

namespace DalreNix.Plugins.CommonTools.Tests
{
    public class RestartStateTest : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "restart" + Guid.NewGuid().ToString("N"));

        public RestartStateTest()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ExportAndImportRestartFile()
        {
            var statePath = Path.Combine(folder, "day1.zip");
            File.WriteAllBytes(statePath, new byte[] { 80, 75, 5, 6 });

            var state = (FileBasedRestartState) new FileBasedRestartStateImporter().ImportItem(statePath);
            var exportPath = Path.Combine(folder, "copy.zip");
            Assert.True(new FileBasedRestartStateExporter().Export(state, exportPath));
            var reimported = (FileBasedRestartState) new FileBasedRestartStateImporter().ImportItem(exportPath);

            Assert.Equal("day1", state.Name);
            Assert.Equal("copy", reimported.Name);
            Assert.Equal(File.ReadAllBytes(statePath), File.ReadAllBytes(reimported.Path));
        }

        [Fact]
        public void EmptyStateWritesNoFile()
        {
            var exportPath = Path.Combine(folder, "empty.zip");

            // The state points at a file that was never written, so Export returns false and
            // creates nothing.
            Assert.False(new FileBasedRestartStateExporter().Export(new FileBasedRestartState("empty", Path.Combine(folder, "none.zip")), exportPath));
            Assert.False(File.Exists(exportPath));
        }
    }
}
