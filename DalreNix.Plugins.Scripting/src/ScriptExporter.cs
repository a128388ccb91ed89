using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DalreNix.Plugins.Scripting.Properties;
using ObraZo.Shell.Core;

namespace DalreNix.Plugins.Scripting
{
    /// <summary>
    /// Exports a script's code to a Python file.
    /// </summary>
    public class ScriptExporter : IFileExporter
    {
        public string Name
        {
            get { return "Python script"; }
        }

        public string Category
        {
            get { return Resources.Category_General; }
        }

        /// <summary>
        /// Writes the code of the script (a <see cref="Script"/>) to path; false for any other item.
        /// </summary>
        public bool Export(object item, string path)
        {
            var script = item as Script;
            if (script == null)
            {
                return false;
            }

            File.WriteAllText(path, script.Code);
            return true;
        }

        public IEnumerable<Type> SourceTypes()
        {
            yield return typeof(Script);
        }

        public string FileFilter
        {
            get { return "Python script (*.py)|*.py"; }
        }

        public Bitmap Icon
        {
            get { return Resources.script_code; }
        }

        public bool CanExportFor(object item)
        {
            return true;
        }
    }
}
