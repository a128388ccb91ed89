/*
 * Round-trip tests for saving and opening project files through the NHibernate repository, using
 * the inherited app and scratch directory. Each test builds items in the current project, saves
 * them with SaveProjectAs or SaveProject, reopens with OpenProject and compares what comes back.
 * After an open, app.Project is a new object graph that must be reached again from its root
 * folder. Other tests cover failed opens, the one-project rule of a repository, exporting and
 * importing project items, and a NetCDF grid whose values end up in the project file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao;
using DalreNix.Plugins.CommonTools;
using DalreNix.Plugins.NetCDF;
using DalreNix.Plugins.Scripting;
using NetTopologySuite.Extensions.Coverages;
using ObraZo.Functions;
using ObraZo.Functions.Generic;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils;
using ObraZo.Utils.NetCdf;
using Xunit;

namespace DalreNix.Plugins.Data.NHibernate.Tests
{
    public class ProjectFileTest : ApplicationTestBase
    {
        [Fact]
        public void SavedProjectOpensUnchanged()
        {
            // A read-only folder holding a time series with a unit, a 3 by 2 grid, a script and a
            // text document cover the item kinds whose values must survive the round trip.
            var folder = new Folder("measurements") { ReadOnly = true };
            app.Project.RootFolder.Add(folder);
            var levels = new TimeSeries { Name = "levels" };
            levels.Components.Add(new Variable<double>("level") { Unit = new global::ObraZo.Units.Unit("m") });
            levels[new DateTime(2020, 1, 1)] = 1.5;
            levels[new DateTime(2020, 1, 2)] = 2.5;
            folder.Add(new DataItem(levels));
            var grid = new RegularGridCoverage(3, 2, 10, 20) { Name = "depth" };
            grid.SetValues(new[] { 1.0, 2.0, 3.0, 4.0, 5.0, 6.0 });
            app.Project.RootFolder.Add(new DataItem(grid));
            app.Project.RootFolder.Add(new DataItem(new Script { Name = "calc", Code = "x = 1" }));
            app.Project.RootFolder.Add(new DataItem(new TextDocument { Name = "notes", Content = "dry summer" }));

            var path = Path.Combine(directory, "saved.dsproj");
            app.SaveProjectAs(path);
            var configurationProvider = ((NHibernateProjectRepositoryFactory) app.ProjectRepositoryFactory).SessionProvider.ConfigurationProvider;
            // A file just written by SaveProjectAs must already carry the current schema, so
            // opening it needs no upgrade.
            Assert.False(configurationProvider.GetConfigurationFor(path, false).IsSchemaUpgradeRequired);
            // Opening replaces app.Project, so every check below goes through the reopened root
            // and not through the objects built above.
            app.OpenProject(path);

            var root = app.Project.RootFolder;
            // The project name comes from the file name without its extension: "saved.dsproj"
            // gives "saved".
            Assert.Equal("saved", app.Project.Name);
            // Items keeps the order in which things were added, folders included.
            Assert.Equal(new[] { "measurements", "depth", "calc", "notes" }, root.Items.Select(i => i.Name));
            var openedFolder = (Folder) root.Items[0];
            // Parent links are rebuilt on open, so the folder points to the reopened root.
            Assert.Same(root, openedFolder.Parent);
            Assert.True(openedFolder.ReadOnly);
            var openedLevels = (TimeSeries) openedFolder.DataItems.Single().Value;
            Assert.Equal(new[] { new DateTime(2020, 1, 1), new DateTime(2020, 1, 2) }, openedLevels.Time.Values);
            Assert.Equal(new[] { 1.5, 2.5 }, openedLevels.Components[0].Values.Cast<double>());
            Assert.Equal("m", openedLevels.Components[0].Unit.Symbol);
            // DataItems holds only the data items of the root and not the folder, so index 0 is
            // the grid, 1 the script and 2 the text document.
            var openedGrid = (RegularGridCoverage) root.DataItems.First().Value;
            Assert.Equal(new[] { 3, 2 }, new[] { openedGrid.SizeX, openedGrid.SizeY });
            Assert.Equal(new[] { 1.0, 2.0, 3.0, 4.0, 5.0, 6.0 }, openedGrid.Components[0].Values.Cast<double>());
            Assert.Equal("x = 1", ((Script) root.DataItems.ElementAt(1).Value).Code);
            Assert.Equal("dry summer", ((TextDocument) root.DataItems.ElementAt(2).Value).Content);

            // a change is saved into the same file
            openedLevels[new DateTime(2020, 1, 3)] = 3.5;
            // Index 2 of Items is "calc", the script; SaveProject then writes into the file the
            // project was last opened from.
            root.Items.RemoveAt(2);
            app.SaveProject();
            app.OpenProject(path);
            // The two saved times plus the appended one give 3.
            Assert.Equal(3, ((TimeSeries) ((Folder) app.Project.RootFolder.Items[0]).DataItems.Single().Value).Time.Values.Count);
            Assert.Equal(new[] { "measurements", "depth", "notes" }, app.Project.RootFolder.Items.Select(i => i.Name));
        }
    
        [Fact]
        public void SaveAsMovesTheProjectToTheNewFile()
        {
            app.Project.RootFolder.Add(new Folder("a"));
            // Before the first SaveProjectAs the project lives in a temporary file; its path is
            // kept to check that this file is removed.
            var temporaryPath = app.ProjectFilePath;
            var first = Path.Combine(directory, "first.dsproj");
            var second = Path.Combine(directory, "second.dsproj");

            app.SaveProjectAs(first);
            // Saving under a chosen name deletes the temporary file, and the project is no longer
            // temporary.
            Assert.False(File.Exists(temporaryPath));
            Assert.False(app.IsProjectTemporary);

            // A file in the project data directory checks that SaveProjectAs carries the directory
            // along; for "second.dsproj" it lands in "second.dsproj_data".
            File.WriteAllText(Path.Combine(app.ProjectDataDirectory, "data.txt"), "kept");
            // The bytes of the first file are kept to prove that the second SaveProjectAs leaves
            // it untouched.
            var saved = File.ReadAllBytes(first);
            // an unsaved edit goes into the new file only
            ((Folder) app.Project.RootFolder.Items[0]).Name = "b";
            app.SaveProjectAs(second);
            Assert.Equal(saved, File.ReadAllBytes(first));
            // From here the app is bound to the second file, so SaveProject below writes there.
            Assert.Equal(second, app.ProjectFilePath);
            Assert.Equal("kept", File.ReadAllText(Path.Combine(second + "_data", "data.txt")));
            ((Folder) app.Project.RootFolder.Items[0]).Name = "c";
            app.SaveProject();

            // The first file still has "a", because the rename to "b" came after it was written;
            // the second has "c" from the last SaveProject.
            app.OpenProject(first);
            Assert.Equal(new[] { "first", "a" }, new[] { app.Project.Name, app.Project.RootFolder.Items[0].Name });
            app.OpenProject(second);
            Assert.Equal(new[] { "second", "c" }, new[] { app.Project.Name, app.Project.RootFolder.Items[0].Name });
        }

        [Fact]
        public void FileThatIsNoProjectIsNotOpened()
        {
            var textFile = Path.Combine(directory, "notes.dsproj");
            File.WriteAllText(textFile, "no project");

            // A missing file gives FileNotFoundException and a non-project file gives
            // InvalidOperationException; in both cases the temporary project stays open.
            Assert.Throws<FileNotFoundException>(() => app.OpenProject(Path.Combine(directory, "missing.dsproj")));
            Assert.Throws<InvalidOperationException>(() => app.OpenProject(textFile));
            Assert.True(app.IsProjectTemporary);
        }

        [Fact]
        public void RepositoryKeepsOneProject()
        {
            // A repository from CreateNew is bound to one file by Create and is disposed at the
            // end of the using block.
            using (var repository = new NHibernateProjectRepositoryFactory().CreateNew())
            {
                repository.Create(Path.Combine(directory, "one.dsproj"));
                repository.SaveOrUpdate(new Project("one"));
                // Once it holds one project, saving a different project throws ArgumentException,
                // and null throws ArgumentNullException.
                Assert.Throws<ArgumentException>(() => repository.SaveOrUpdate(new Project("other")));
                Assert.Throws<ArgumentNullException>(() => repository.SaveOrUpdate(null));
            }
        }

        [Fact]
        public void FolderExportedToProjectFileIsImportedBack()
        {
            var series = new TimeSeries { Name = "flow" };
            series.Components.Add(new Variable<double>("discharge"));
            series[new DateTime(2021, 5, 1)] = 12.0;
            var folder = new Folder("export");
            folder.Add(new DataItem(series));
            app.Project.RootFolder.Add(folder);
            var exportPath = Path.Combine(directory, "exported.dsproj");

            // The exporter writes a folder or a single item into a project file of its own;
            // exporting into the file the app has open throws InvalidOperationException.
            var exporter = app.FileExporters.OfType<ProjectItemExporter>().Single();
            Assert.True(exporter.Export(folder, exportPath));
            Assert.Throws<InvalidOperationException>(() => exporter.Export(folder, app.ProjectFilePath));
            Assert.True(exporter.Export(folder.Items[0], Path.Combine(directory, "item.dsproj")));
            // Exporting leaves the item where it was: its Owner is still the folder.
            Assert.Same(folder, ((IDataItem) folder.Items[0]).Owner);

            var importer = app.FileImporters.OfType<ProjectImporter>().Single();
            // The importer needs a target data directory before ImportItem; here it gets the app's
            // own data directory.
            importer.TargetDataDirectory = app.ProjectDataDirectory;
            // Importing the exported folder yields a single data item, the series that was in the
            // folder, as the cast below requires.
            var imported = ((IEnumerable<IProjectItem>) importer.ImportItem(exportPath)).Single();

            var importedSeries = (TimeSeries) ((IDataItem) imported).Value;
            // The imported series is a new object holding 12.0, not the one in the current
            // project.
            Assert.NotSame(series, importedSeries);
            Assert.Equal(12.0, importedSeries.Components[0].Values.Cast<double>().Single());
        }
    
        [Fact]
        public void GridImportedFromNetCdfFileIsKeptInTheProjectFile()
        {
            // The NetCDF file has a 2 by 2 depth variable over y and x, with coordinates 100, 150
            // and 10, 20 and values written row by row.
            var ncPath = Path.Combine(directory, "depth.nc");
            var file = NetCdfFile.CreateNew(ncPath);
            var y = file.AddDimension("y", 2);
            var x = file.AddDimension("x", 2);
            var yVariable = file.AddVariable("y", typeof(double), new[] { y });
            var xVariable = file.AddVariable("x", typeof(double), new[] { x });
            var depth = file.AddVariable("depth", typeof(double), new[] { y, x });
            file.Create();
            file.Write(yVariable, new[] { 0 }, new[] { 2 }, new[] { 100.0, 150.0 });
            file.Write(xVariable, new[] { 0 }, new[] { 2 }, new[] { 10.0, 20.0 });
            file.Write(depth, new[] { 0, 0 }, new[] { 2, 2 }, new[,] { { 1.0, 2.0 }, { 3.0, 4.0 } });
            file.Close();
            var grid = (RegularGridCoverage) app.FileImporters.OfType<NetCdfFileImporter>().Single().ImportItem(ncPath);
            app.Project.RootFolder.Add(new DataItem(grid, "depth"));

            var path = Path.Combine(directory, "grid.dsproj");
            app.SaveProjectAs(path);
            app.OpenProject(path);

            var openedGrid = (RegularGridCoverage) app.Project.RootFolder.DataItems.Single().Value;
            // After reopening, the values sit in a MemoryFunctionStore rather than a store tied to
            // the .nc file.
            Assert.IsType<MemoryFunctionStore>(openedGrid.Store);
            Assert.Equal(new[] { 10.0, 20.0 }, openedGrid.X.Values);
            Assert.Equal(new[] { 100.0, 150.0 }, openedGrid.Y.Values);
            // The values come back in y-then-x order: 1, 2 in the first row and 3, 4 in the
            // second.
            Assert.Equal(new[] { 1.0, 2.0, 3.0, 4.0 }, openedGrid.Components[0].Values.Cast<double>());
        }
    }
}
