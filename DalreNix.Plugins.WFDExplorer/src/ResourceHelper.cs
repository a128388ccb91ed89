/*
 * Opens an embedded resource of this assembly by file name, matched case-insensitively under the
 * Resources namespace.
 */
using System.IO;
using System.Linq;
using System.Reflection;

namespace DalreNix.Plugins.WFDExplorer
{
    public static class ResourceHelper
    {
        /// <summary>
        /// Builds "&lt;namespace&gt;.Resources.&lt;fileName&gt;" and matches it ignoring case, e.g.
        /// "Icon.PNG" finds "DalreNix.Plugins.WFDExplorer.Resources.icon.png". Returns null when
        /// nothing matches.
        /// </summary>
        private static string GetResourceName(Assembly assembly, string fileName)
        {
            var resourceFileName = typeof (ResourceHelper).Namespace + ".Resources." + fileName;
            return assembly.GetManifestResourceNames().FirstOrDefault(
                resource => resource.Equals(resourceFileName, System.StringComparison.InvariantCultureIgnoreCase));
        }

        public static Stream LoadData(string fileName)
        {
            // GetExecutingAssembly is the assembly holding this code, so only its resources are
            // searched. When no name matches, resourceName is null and GetManifestResourceStream
            // throws ArgumentNullException instead of returning null.
            var assembly = Assembly.GetExecutingAssembly();
            string resourceName = GetResourceName(assembly, fileName);
            return assembly.GetManifestResourceStream(resourceName);
        }
    }
}
