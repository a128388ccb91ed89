using System;
using DalreNix.Core;
using DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao;
using log4net;
using log4net.Config;

namespace DalreNix.Gui
{
    /// <summary>
    /// Starts the desktop program: configures the log from the program's .config file, runs the
    /// application and its gui and shows the main window until it is closed.
    /// </summary>
    public static class Program
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Program));

        [STAThread]
        public static void Main(string[] args)
        {
            XmlConfigurator.Configure();
            System.Windows.Forms.Application.EnableVisualStyles();

            using (var application = new DalreNixApplication { ProjectRepositoryFactory = new NHibernateProjectRepositoryFactory() })
            using (var gui = new DalreNixGui(application))
            {
                gui.Run();
                System.Windows.Forms.Application.Run(gui.MainWindow);
            }
            log.Info("DalreNix closed");
        }
    }
}
