using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using NetTopologySuite.Extensions.Coverages;
using ObraZo.Shell.Core;
using DalreNix.Plugins.NetCDF.Properties;
using Mono.Addins;

namespace DalreNix.Plugins.NetCDF
{
    /// <summary>
    /// The NetCDF plugin: offers the importer of regular grids from NetCDF files. Mono.Addins finds
    /// it through the IPlugin extension attribute.
    /// </summary>
    [Extension(typeof (IPlugin))]
    public class NetCdfApplicationPlugin : ApplicationPlugin
    {
        public override string Name
        {
            get { return "NetCDF"; }
        }

        public override string DisplayName
        {
            get { return Resources.NetCdfApplicationPlugin_DisplayName_NetCDF_Plugin; }
        }

        public override string Description
        {
            get { return Resources.NetCdfApplicationPlugin_Description; }
        }

        public override string FileFormatVersion
        {
            get { return NetCdfFunctionStore.DalreNixNetCdfFileVersion.ToString(); }
        }

        public override Image Image
        {
            get { return Resources.NetCDF; }
        }

        public override IEnumerable<IFileImporter> GetFileImporters()
        {
            yield return new NetCdfFileImporter();
        }

        /// <summary>
        /// The imported grid coverages are saved with the project (their values in the project file).
        /// </summary>
        public override IEnumerable<Assembly> GetPersistentAssemblies()
        {
            yield return typeof(RegularGridCoverage).Assembly;
        }
    }
}
