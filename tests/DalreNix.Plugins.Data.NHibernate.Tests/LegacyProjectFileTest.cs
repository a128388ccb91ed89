/*
 * Checks that a project file written for an older version of a plugin is read through that
 * plugin's legacy loader. The test saves a project with one note, then edits the file's SQLite
 * database to record plugin version 1.0 and to hold the text in an extra title column. When the
 * file is opened again, the loader reads the title into the note's text and records the migrated
 * project. LegacyNotePersister passes that loader to LegacyLoaderInjector. LegacyTestPlugin
 * reports version 2.0 and offers this test assembly for persistence.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao;
using NHibernate.Cache;
using NHibernate.Engine;
using NHibernate.Mapping;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Dao;
using ObraZo.Shell.Core.Workflow.DataItems;
using Xunit;

namespace DalreNix.Plugins.Data.NHibernate.Tests
{
    public class LegacyProjectFileTest
    {
        [Fact]
        public void FileOfAnOlderPluginVersionIsLoadedThroughItsLegacyMappingAndLoader()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dsproj");
            var factory = new NHibernateProjectRepositoryFactory();
            factory.AddPlugin(new LegacyTestPlugin());
            using (var repository = factory.CreateNew())
            {
                // Creates the file at the path before the project is saved into it.
                repository.Create(path);
                var project = new Project("notes");
                project.RootFolder.Add(new DataItem(new LegacyNote { Text = "new" }));
                repository.SaveOrUpdate(project);
            }

            // as written by version 1.0 of the plugin, which kept the text in another column
            using (var connection = new System.Data.SQLite.SQLiteConnection(NHibernateProjectRepositoryHelper.GetConnectionString(path)))
            {
                connection.Open();
                Execute(connection, "UPDATE plugin_versions SET version = '1.0' WHERE name = 'LegacyTest'");
                Execute(connection, "ALTER TABLE legacy_note ADD COLUMN title TEXT");
                Execute(connection, "UPDATE legacy_note SET title = 'old title'");
            }

            using (var repository = factory.CreateNew())
            {
                // Opening runs the legacy loader for the note, so its text is the title set in the
                // database instead of "new".
                var project = repository.Open(path);
                Assert.Equal("old title", ((LegacyNote) project.RootFolder.DataItems.Single().Value).Text);
                Assert.Same(project, LegacyNoteLoader.MigratedProject);
            }
            // The file is deleted only when every assertion has passed.
            File.Delete(path);
        }

        /// <summary>
        /// Runs a statement that returns no rows on the open connection, then disposes the command.
        /// </summary>
        private static void Execute(IDbConnection connection, string sql)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }
    }

    public class LegacyNote
    {
        /// <summary>
        /// The members are virtual because NHibernate needs to create proxies of persistent
        /// classes.
        /// </summary>
        public virtual long Id { get; set; }

        public virtual string Text { get; set; }
    }

    public class LegacyTestPlugin : ApplicationPlugin
    {
        public override string Name { get { return "LegacyTest"; } }

        public override string DisplayName { get { return Name; } }

        public override string Description { get { return Name; } }

        public override string Version { get { return "2.0"; } }

        public override string FileFormatVersion { get { return "2.0"; } }

        /// <summary>
        /// Yields this test assembly so the repository knows its persistent types.
        /// </summary>
        public override IEnumerable<Assembly> GetPersistentAssemblies()
        {
            yield return GetType().Assembly;
        }
    }

    public class LegacyNotePersister : LegacyLoaderInjector
    {
        public LegacyNotePersister(PersistentClass persistentClass, ICacheConcurrencyStrategy cache, ISessionFactoryImplementor factory, IMapping mapping)
            : base(persistentClass, cache, factory, mapping, new LegacyNoteLoader())
        {
        }
    }

    /// <summary>
    /// Moves the title of a version 1.0 note into its text.
    /// </summary>
    public class LegacyNoteLoader : ILegacyLoader
    {
        /// <summary>
        /// Static so the test can read what the loader saw. It holds the last project migrated by
        /// any instance.
        /// </summary>
        public static Project MigratedProject;

        /// <summary>
        /// The caller sets this before OnAfterInitialize, which uses it to reach the real note
        /// behind a possible proxy.
        /// </summary>
        public Func<object, object> DeproxifyFunc { get; set; }

        /// <summary>
        /// Reads the title stored for the note's id with a parameterized query on the same
        /// connection and writes it into the note's text.
        /// </summary>
        public void OnAfterInitialize(object entity, IDbConnection dbConnection)
        {
            var note = (LegacyNote) DeproxifyFunc(entity);
            using (var command = dbConnection.CreateCommand())
            {
                command.CommandText = "SELECT title FROM legacy_note WHERE id = @id";
                var id = command.CreateParameter();
                id.ParameterName = "@id";
                id.Value = note.Id;
                command.Parameters.Add(id);
                note.Text = (string) command.ExecuteScalar();
            }
        }

        public void OnAfterProjectMigrated(Project project)
        {
            MigratedProject = project;
        }
    }
}
