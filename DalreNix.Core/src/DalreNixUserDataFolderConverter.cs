/*
 * Acts as a log4net pattern converter that writes the local user settings directory into log
 * paths. It first takes the application name and version from the config file's appSettings when
 * the "applicationName" key exists. Each time it runs, it also deletes old .log files in that
 * directory.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using ObraZo.Utils;
using ObraZo.Utils.UnitTest;
using log4net.Util;

namespace DalreNix.Core
{
    public class DalreNixUserDataFolderConverter : PatternConverter
    {
        protected override void Convert(TextWriter writer, object state)
        {
            NameValueCollection settings = ConfigurationManager.AppSettings;
            if (settings.AllKeys.Contains("applicationName"))
            {
                // Set before the directory is requested. If "fullVersion" is missing, the indexer
                // yields null.
                SettingsHelper.ApplicationName = settings["applicationName"];
                SettingsHelper.ApplicationVersion = settings["fullVersion"];
            }

            string path = SettingsHelper.GetApplicationLocalUserSettingsDirectory();

            // Runs on every conversion, before the path is written, so old logs are removed before
            // the new log file appears.
            DeleteOldLogFiles(path);

            writer.Write(path);
        }

        private void DeleteOldLogFiles(string settingsDirectory)
        {
            
            // Example: a file created 31 days ago gives TotalDays 31, which is more than 30, so it
            // is deleted. Under NUnit the limit of 0 deletes any log with a positive age.
            int daysBeforeDeletion = 30;
            if (UnitTestDetector.IsRunningFromNUnit())
            {
                daysBeforeDeletion = 0;
            }

            foreach (string file in Directory.GetFiles(settingsDirectory, "*.log"))
            {
                if ((DateTime.Now - File.GetCreationTime(file)).TotalDays > daysBeforeDeletion)
                {
                    File.Delete(file);
                }
            }
        }
    }
}
