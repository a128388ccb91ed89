/*
 * Tests for application startup, using a test plugin that contributes one folder data item. The
 * first test checks that Run activates the plugin, attaches it to the application, opens a new
 * project through ProjectOpened with a data directory on disk, and rejects a second call. Other
 * tests show that a plugin can be disabled by name through user settings, that CreateNewProject
 * needs Run first, and that duplicate plugin names are refused.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using DalreNix.Core;
using Mono.Addins;
using ObraZo.Shell.Core;
using Xunit;

namespace DalreNix.Core.Tests
{
    /// <summary>
    /// The Extension attribute marks this class as a Mono.Addins extension of IPlugin, and the
    /// first test expects Run to discover it.
    /// </summary>
    [Extension(typeof(IPlugin))]
    public class TestApplicationPlugin : ApplicationPlugin
    {
        /// <summary>
        /// This Name is the key matched against the disabledPlugins setting and compared by the
        /// uniqueness check in the last test.
        /// </summary>
        public override string Name { get { return "Core test plugin"; } }
        public override string DisplayName { get { return Name; } }
        public override string Description { get { return ""; } }
        public override string Version { get { return "1.0"; } }
        public override string FileFormatVersion { get { return "1.0"; } }

        public override IEnumerable<DataItemInfo> GetDataItemInfos()
        {
            // The first test asserts that app.DataItemInfos holds exactly this one entry, so
            // adding items here breaks it.
            yield return new DataItemInfo<Folder> { Name = "Test folder", CreateData = owner => new Folder("new") };
        }
    }

    public class DalreNixApplicationTest
    {
        [Fact]
        public void RunFindsPluginsInOutputFolderAndEndsWithNewProject()
        {
            using (var app = new DalreNixApplication())
            {
                Project opened = null;
                // Captures the project passed to the event, which is later compared by reference
                // with app.Project.
                app.ProjectOpened += p => opened = p;

                app.Run();

                var plugin = app.Plugins.OfType<TestApplicationPlugin>().Single();
                Assert.True(plugin.IsActive);
                Assert.Same(app, plugin.Application);
                Assert.Equal("Test folder", app.DataItemInfos.Single().Name);
                Assert.NotNull(app.Project);
                Assert.Same(app.Project, opened);
                Assert.True(System.IO.Directory.Exists(app.ProjectDataDirectory));
                Assert.Throws<InvalidOperationException>(() => app.Run());
            }
        }

        [Fact]
        public void PluginDisabledInSettingsIsNotActivated()
        {
            using (var app = new DalreNixApplication())
            {
                // The previous value is kept and written back in finally, even when Run or the
                // assertion throws.
                var disabled = app.UserSettings["disabledPlugins"];
                app.UserSettings["disabledPlugins"] = new StringCollection { "Core test plugin" };
                try
                {
                    app.Run();
                    Assert.False(app.Plugins.OfType<TestApplicationPlugin>().Single().IsActive);
                }
                finally
                {
                    app.UserSettings["disabledPlugins"] = disabled;
                }
            }
        }

        [Fact]
        public void CreateNewProjectBeforeRunThrows()
        {
            using (var app = new DalreNixApplication())
            {
                Assert.Throws<InvalidOperationException>(() => app.CreateNewProject());
            }
        }

        [Fact]
        public void PluginsWithTheSameNameAreRefused()
        {
            // Two instances of one class report the same Name, which is enough to make the check
            // throw.
            var plugins = new IPlugin[] { new TestApplicationPlugin(), new TestApplicationPlugin() };
            Assert.Throws<InvalidOperationException>(() => PluginManager.ThrowOnNonUniquePluginNames(plugins));
        }
    }
}
