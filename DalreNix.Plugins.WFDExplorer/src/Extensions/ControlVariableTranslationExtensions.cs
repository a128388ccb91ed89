using System;

namespace DalreNix.Plugins.WFDExplorer.Extensions
{
	/// <summary>
	/// Extension methods related to translating from one representation to another
	/// </summary>
    public static class ControlVariableTranslationExtensions
    {
        /// <summary>
        /// Maximum length allowed for an attribute name in a dbase table.
        /// </summary>
        private const int DBaseMaxTableFieldNameLength = 10;

		/// <summary>
		/// Translates a control variable name into a DBase format - max 10 chars (=column name), no spaces.
		/// </summary>
		/// <param name="attributeName"></param>
		/// <returns></returns>
		public static string ToDBaseFormat(this string attributeName)
        {
            // Whitespace-only names are rejected, because trimming them to 10 characters and
            // replacing spaces would give a name of only underscores.
            if (string.IsNullOrEmpty(attributeName) || attributeName.Trim() == "")
            {
                throw new ArgumentException(attributeName);
            }

			// Names are cut to 10 characters before spaces are replaced, so "Water depth max"
			// becomes "Water_dept".
			int numberOfCharactersAllowed = attributeName.Length > DBaseMaxTableFieldNameLength ? DBaseMaxTableFieldNameLength : attributeName.Length;

			return attributeName.Substring(0, numberOfCharactersAllowed).Replace(" ", "_");
        }
    }
}
