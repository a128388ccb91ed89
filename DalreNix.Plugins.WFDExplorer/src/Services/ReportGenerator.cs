/*
 * Writes an EcologyModelReport to an HTML file. It first creates report.css in the current
 * directory from an embedded resource if that file is missing, then passes the stylesheet name to
 * the report's ToHtml.
 */
using System;
using System.IO;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.Properties;
using log4net;

namespace DalreNix.Plugins.WFDExplorer.Services
{
    public static class ReportGenerator
    {
        private const string StyleFileName = "report.css";
        public static void GenerateHTMLFile(EcologyModelReport report, string fileName)
        {
            // A null, empty or whitespace-only name throws, while a null report silently writes
            // nothing.
            if(string.IsNullOrEmpty(fileName) || fileName.Trim() == "" )
                throw new ArgumentNullException("fileName");
            if(report == null)
                return;   

            // An existing stylesheet is kept as it is and never refreshed from the resource.
            if (!File.Exists(StyleFileName ))
            {
                using (
                var writer = new StreamWriter(StyleFileName, false))
                    writer.WriteLine(Resources.ReportStyle);
            }


            using (
                var writer = new StreamWriter(fileName, false))
                writer.WriteLine(report.ToHtml(StyleFileName));
        }
    }
    }
