/*
 * Writes two small ASCII grid files into a fresh temporary folder and checks them in the wizard's
 * file tree. The importer then reads the checked files into one time-dependent grid.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalreNix.Plugins.SharpMapGis.Forms;
using DalreNix.Plugins.SharpMapGis.ImportExport;
using NetTopologySuite.Extensions.Coverages;
using ObraZo.Controls.Swf;
using Xunit;

namespace DalreNix.Plugins.SharpMapGis.Gui.Tests
{
    public class TimeDependentGridImportWizardTest
    {
        [Fact]
        public void GridFilesCheckedInTheWizardAreImportedAsTimeStepsOneHourApart()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                // Both files have the same two-cell layout and differ only in their values, 1 2
                // and 3 4.
                File.WriteAllText(Path.Combine(folder, "a.asc"), "ncols 2\nnrows 1\nxllcorner 0\nyllcorner 0\ncellsize 10\nNODATA_value -999\n1 2\n");
                File.WriteAllText(Path.Combine(folder, "b.asc"), "ncols 2\nnrows 1\nxllcorner 0\nyllcorner 0\ncellsize 10\nNODATA_value -999\n3 4\n");
                var importer = new TimeDependentGridFileImporter();

                using (var wizard = new ImportMultipleFilesIntoTimeDependentGridWizardDialog { Data = importer })
                {
                    wizard.Show();
                    Controls.Click(wizard, "Next >");
                    var filesTree = Controls.Find<FileSystemTreeView>(wizard, t => true);
                    Assert.True(((TreeView) filesTree).CheckBoxes);
                    // ExpandTo leaves the folder's node selected, and its child nodes are the two
                    // files that get checked.
                    filesTree.ExpandTo(folder);
                    foreach (var node in ((TreeView) filesTree).SelectedNode.Nodes.Cast<TreeNode>())
                    {
                        node.Checked = true;
                    }
                }

                // The wizard is disposed without Finish, yet the checked files reach the importer.
                // It gives one time step per file, an hour apart, with the values stacked in file
                // order.
                var grid = (RegularGridCoverage) importer.ImportItem(null);
                Assert.Equal(new[] { new DateTime(2009, 1, 1, 0, 0, 0), new DateTime(2009, 1, 1, 1, 0, 0) }, grid.Time.Values.Cast<DateTime>());
                Assert.Equal(new[] { 1.0, 2.0, 3.0, 4.0 }, grid.Components[0].Values.Cast<double>());
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
