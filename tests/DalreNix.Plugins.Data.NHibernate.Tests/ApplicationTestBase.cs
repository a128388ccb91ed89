/*
 * Base class for tests that need a running application which saves projects as project files
 * through the NHibernate repository, plus a temporary directory of their own. The directory path
 * includes the derived test class's name and a random name. The script runner options are set
 * before Run so they apply when the application starts. Dispose disposes the application first and
 * then deletes the directory with everything in it.
 */
using System;
using System.IO;
using DalreNix.Core;
using DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao;

namespace DalreNix.Plugins.Data.NHibernate.Tests
{
    /// <summary>
    /// A running application that saves projects in project files, and a folder of its own for them.
    /// </summary>
    public abstract class ApplicationTestBase : IDisposable
    {
        protected readonly string directory;
        protected readonly DalreNixApplication app;

        protected ApplicationTestBase()
        {
            directory = Path.Combine(Path.GetTempPath(), GetType().Name, Path.GetRandomFileName());
            Directory.CreateDirectory(directory);
            app = new DalreNixApplication { ProjectRepositoryFactory = new NHibernateProjectRepositoryFactory() };
            app.ScriptRunner.SkipDefaultLibraries = true;
            app.ScriptRunner.SkipStartUpSpeedUpUsingSeparateThread = true;
            app.Run();
        }

        public void Dispose()
        {
            app.Dispose();
            Directory.Delete(directory, true);
        }
    }
}
