using System;
using System.Xml;

namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao
{
    /// <summary>
    /// One NHibernate mapping (hbm.xml) of a persistent assembly. The current mapping of a class is
    /// named Name.hbm.xml; a legacy mapping, used for files written by plugin versions up to its
    /// version, is named Name.hbm.1.2.xml.
    /// </summary>
    public class MappingDocument
    {
        public MappingDocument(XmlDocument xmlDocument, string rootName, Version version)
        {
            XmlDocument = xmlDocument;
            RootName = rootName;
            Version = version;
        }

        public XmlDocument XmlDocument { get; private set; }

        /// <summary>
        /// Name of the mapping without its extension and version.
        /// </summary>
        public string RootName { get; private set; }

        /// <summary>
        /// Version of a legacy mapping; null for the current one.
        /// </summary>
        public Version Version { get; private set; }

        public override string ToString()
        {
            return Version == null ? RootName : RootName + " " + Version;
        }
    }
}
