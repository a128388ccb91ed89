/*
 * Reads files embedded in this assembly as manifest resources stored under this namespace plus
 * ".Resources.". Names are matched ignoring case, and a missing resource gives an empty line list
 * or a null image instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Drawing;

namespace WFDExplorer.EcologyKnowledgeBase.DecisionTrees
{
    public static class ResourceHelper
    {
        /// <summary>
        /// Returns the resource filename with namespace info
        /// </summary>
        private static string GetResourceName(Assembly assembly, string fileName)
        {
            // For example, "EKR.csv" becomes
            // "WFDExplorer.EcologyKnowledgeBase.DecisionTrees.Resources.EKR.csv". The stored name
            // is returned in its own casing, or null if there is no match.
            var resourceFileName = typeof (ResourceHelper).Namespace + ".Resources." + fileName;
            return assembly.GetManifestResourceNames().FirstOrDefault(resource => resource.Equals(resourceFileName, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Loads data from file into lines (enumerable list is returned).
        /// </summary>
        public static List<string> LoadData(string fileName)
        {
            // Only resources of the assembly containing this code are searched.
            var assembly = Assembly.GetExecutingAssembly();
            var resourceFileName = GetResourceName(assembly, fileName);

            var lines = new List<string>();
            // When there is no name, the stream is null, and using skips Dispose for a null
            // resource.
            using (Stream stream = resourceFileName != null ? assembly.GetManifestResourceStream(resourceFileName) : null)
            {
                if (stream != null)
                {
                    using (var reader = new StreamReader(stream))
                    {
                        var line = reader.ReadLine();

                        // Lines are stored without their terminators, and all of them are kept,
                        // including empty ones.
                        while (line != null)
                        {
                            lines.Add(line);
                            line = reader.ReadLine();
                        }
                    }
                }
            }
            return lines;
        }

        public static bool ResourceExists(string fileName)
        {
            var assembly = Assembly.GetExecutingAssembly();
            var resourceFileName = GetResourceName(assembly, fileName);

            // GetResourceName already returns a matching name or null, so this is true exactly
            // when the resource was found.
            return assembly.GetManifestResourceNames().Any(resource => resource.Equals(resourceFileName, StringComparison.InvariantCultureIgnoreCase));
        }

        public static Image LoadImage(string fileName)
        {
            // Stays null when the resource is missing.
            Bitmap image = null;
            var assembly = Assembly.GetExecutingAssembly();
            var resourceFileName = GetResourceName(assembly, fileName);

            using (Stream stream = resourceFileName != null ? assembly.GetManifestResourceStream(resourceFileName) : null)
            {
                if (stream != null)
                {
                    // The image is copied into a new Bitmap so it stays usable after the stream is
                    // disposed, since a Bitmap built on a stream needs that stream while it is in
                    // use.
                    using (var loaded = new Bitmap(stream))
                        image = new Bitmap(loaded);
                }
            }
            return image;
        }
    }
}
