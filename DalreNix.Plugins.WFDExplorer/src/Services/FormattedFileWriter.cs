/*
 * Formats text with a fixed en-US culture that ignores user overrides, so numbers written to
 * strings and files use the same separators on any machine.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace DalreNix.Plugins.WFDExplorer.Services
{
    public class FormattedStringBuilder
    {
        public static readonly CultureInfo CultureFormat = new CultureInfo("en-US", false);
        private readonly StringBuilder builder;

        public FormattedStringBuilder()
        {
            builder = new StringBuilder();
        }

        public void Append(string text)
        {
            builder.Append(text);
        }

        public void AppendFormat(string format, params object[] args)
        {
            // Arguments are formatted with CultureFormat, so 1.5 renders as "1.5" rather than a
            // culture-specific "1,5".
            builder.AppendFormat(CultureFormat, format, args);
        }

        public override string ToString()
        {
            return builder.ToString();
        }
    }

    public class TextFileWriter
    {
        private static readonly CultureInfo CultureFormat = new CultureInfo("en-US", false);

        public static void Write(string path, object contents)
        {
            // Formatting through "{0}" lets IFormattable contents such as numbers use
            // CultureFormat; File.WriteAllText overwrites an existing file.
            File.WriteAllText(path, String.Format(CultureFormat, "{0}", contents));
        }
    }
}
