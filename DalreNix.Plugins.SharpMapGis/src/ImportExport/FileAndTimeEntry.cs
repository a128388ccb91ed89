using System;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    /// <summary>
    /// A grid file and the time its values are for.
    /// </summary>
    public class FileAndTimeEntry
    {
        public string FilePath { get; set; }

        public DateTime Time { get; set; }
    }
}
