/*
 * Registers a GIS plugin that supplies map data items, file importers and exporters, a data access
 * listener and the assemblies whose types get persisted. Constructing the plugin sets a shared
 * coordinate system factory on Map. Assigning Application moves an activity status handler onto
 * the new application's activity runner. That handler gives each point cloud import a way to find
 * its owning region while the import runs, and removes it once the import is cleaned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BruTile.Web;
using ObraZo.Functions.Filters;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Dao;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Utils;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Networks;
using log4net;
using Mono.Addins;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Extensions.NHibernate;
using DalreNix.Plugins.SharpMapGis.ImportExport;
using DalreNix.Plugins.SharpMapGis.Properties;
using DalreNix.Plugins.SharpMapGis.SpatialOperations;
using GeoAPI.Extensions.Feature;
using SharpMap;
using SharpMap.Extensions.CoordinateSystems;
using SharpMap.Extensions.Layers;
using SharpMap.Layers;

namespace DalreNix.Plugins.SharpMapGis
{
    [Extension(typeof (IPlugin))]
    public class SharpMapGisApplicationPlugin : ApplicationPlugin, IDataAccessListenersProvider
    {
        /// <summary>
        /// Backing field for Application; the setter keeps the activity runner subscription in step
        /// with this value.
        /// </summary>
        private IApplication application;
        
        public SharpMapGisApplicationPlugin()
        {
            // Set through the type rather than an instance, so every constructed plugin overwrites
            // the same shared factory and the last one wins.
            Map.CoordinateSystemFactory = new OgrCoordinateSystemFactory();
        }

        public override string Name
        {
            get { return "GIS"; }
        }

        public override string DisplayName
        {
            get { return Properties.Resources.SharpMapGisApplicationPlugin_DisplayName_SharpMap_GIS_Plugin; }
        }

        public override string Description
        {
            get { return Resources.SharpMapGisApplicationPlugin_Description; }
        }

        public override string Version
        {
            // Taken from this plugin's assembly version, so it changes with each build of the
            // assembly.
            get { return GetType().Assembly.GetName().Version.ToString(); }
        }

        public override string FileFormatVersion
        {
            // Fixed string that is independent of Version, so a new build does not change the
            // stated file format.
            get { return "1.2.0.0"; }
        }

        public override IEnumerable<DataItemInfo> GetDataItemInfos()
        {
            yield return new DataItemInfo<Map>
                             {
                                 Name = Resources.SharpMapGisApplicationPlugin_GetDataItemInfos_Map,
                                 Category = Resources.SharpMapGisApplicationPlugin_GetDataItemInfos_General,
                                 Image = Resources.Map,
                                 CreateData = owner => new Map { Name = "Map" },
                             };

            // The 'World' map (Bing Maps + Open StreetMap)
            yield return new DataItemInfo<Map>
            {
                Name = Resources.SharpMapGisApplicationPlugin_GetDataItemInfos_Map__World_,
                Category = Resources.SharpMapGisApplicationPlugin_GetDataItemInfos_General,
                Image = Resources.Map,
                CreateData = owner =>
                {
                    // The name given here differs from the plain map item above, which names its
                    // map "Map".
                    var map = new Map { Name = "map1" };

                    // The aerial layer is added hidden, so only the OpenStreetMap layer shows
                    // until a user turns this one on.
                    map.Layers.Add(new BingLayer
                    {
                        Name = BingMapsArealDisplayName,
                        MapType = BingMapType.Aerial.ToString(),
                        Visible = false
                    });
                    map.Layers.Add(new OpenStreetMapLayer { Name = Resources.SharpMapGisApplicationPlugin_GetDataItemInfos_Open_Street_Map });

                    return map;
                }
            };
        }

        public override IApplication Application
        {
            get { return application; }
            set
            {
                // Unsubscribe from the old runner before replacing the field; otherwise the
                // handler would stay attached to a previous application and fire for it.
                if (application != null && Application.ActivityRunner != null)
                {
                    Application.ActivityRunner.ActivityStatusChanged -= ActivityRunnerOnActivityStatusChanged;
                }

                application = value;

                // Assigning null, or an application without an activity runner, leaves the plugin
                // with no subscription.
                if (application != null && Application.ActivityRunner != null)
                {
                    Application.ActivityRunner.ActivityStatusChanged += ActivityRunnerOnActivityStatusChanged;
                }
            }
        }

        /// <summary>
        /// Reacts only when the sender is a file import activity whose importer is a
        /// PointCloudImporter; every other activity returns early.
        /// </summary>
        private void ActivityRunnerOnActivityStatusChanged(object sender, ActivityStatusChangedEventArgs activityStatusChangedEventArgs)
        {
            var activity = sender as FileImportActivity;
            if (activity == null)
            {
                return;
            }
            var pointCloudImporter = activity.FileImporter as PointCloudImporter;
            if (pointCloudImporter == null)
            {
                return;
            }
            if (activityStatusChangedEventArgs.NewStatus == ActivityStatus.Initializing)
            {
                // The lambda reads Application when it runs, not when it is assigned, so it
                // searches the project current at lookup time. It returns the first region among
                // all project items whose direct children include the given point list, or null if
                // no region holds it.
                pointCloudImporter.GetRegion = pointList => Application.Project.GetAllItemsRecursive()
                    .OfType<IRegion>()
                    .FirstOrDefault(r =>
                        r.GetDirectChildren().Contains(pointList));
            }
            if (activityStatusChangedEventArgs.NewStatus == ActivityStatus.Cleaned)
            {
                // Clearing the delegate after cleanup stops the importer from keeping a reference
                // into the project. Statuses other than Initializing and Cleaned leave GetRegion
                // unchanged.
                pointCloudImporter.GetRegion = null;
            }
        }

        /// <summary>
        /// Each enumeration creates new importer instances, so callers get fresh objects every
        /// time.
        /// </summary>
        public override IEnumerable<IFileImporter> GetFileImporters()
        {
            yield return new NetworkCoverageCsvFileImporter();
            yield return new GdalFileImporter();
            yield return new ThemeFileImporter();
            yield return new TimeDependentGridFileImporter();
            yield return new PointCloudImporter();

            yield return new IdfImporter();
        }

        public override IEnumerable<IFileExporter> GetFileExporters()
        {
            yield return new CoverageFileExporter();
            yield return new GdalFileExporter();
            yield return new ShapeFileExporter();
            yield return new ThemeFileExporter();
            yield return new PointCloudExporter();
            yield return new CoveragePointsExporter();
            
            // These two exporters differ only in Output: one writes grid vertices, the other cell
            // centres.
            yield return new GridPointsExporter()
            {
                Output = GridPointsExporter.OutputMode.Vertices
            };
            yield return new GridPointsExporter()
                             {
                                 Output = GridPointsExporter.OutputMode.CellCenters
                             };
        }

        /// <summary>
        /// Part of IDataAccessListenersProvider; like the other providers, each enumeration yields
        /// a new listener.
        /// </summary>
        public IEnumerable<IDataAccessListener> CreateDataAccessListeners()
        {
            yield return new ImportSamplesOperationDataAccessListener();
        }
        
        /// <summary>
        /// image of the plugin.
        /// </summary>
        public override System.Drawing.Image Image
        {
            get
            {
                // Each read creates a new blank 32 by 32 bitmap rather than returning a stored
                // image.
                return new System.Drawing.Bitmap(32, 32);
            }
        }

        public override IEnumerable<Assembly> GetPersistentAssemblies()
        {
            yield return typeof (INetwork).Assembly; //to persist network.Layer
            yield return typeof (NetworkCoverage).Assembly; //to persist network-coverages
            yield return typeof (GeometryUserType).Assembly;
            yield return typeof (Map).Assembly; //to persist maps
            // Yields the plugin's own assembly last, so its types are persisted along with those
            // of the library assemblies above.
            yield return GetType().Assembly;
        }

        /// <summary>
        /// Joins two resource strings with " - ", for example "Bing Maps" and "Aerial" give "Bing
        /// Maps - Aerial". The World map uses this name for its aerial layer.
        /// </summary>
        public static string BingMapsArealDisplayName
        {
            get { return string.Format("{0} - {1}", Resources.MapLegendView_ButtonAddWmsLayerClick_Bing_Maps, Resources.MapLegendView_ButtonAddWmsLayerClick_Aerial); }
        }
        public static string BingMapsHybrid
        {
            get { return string.Format("{0} - {1}", Resources.MapLegendView_ButtonAddWmsLayerClick_Bing_Maps, Resources.MapLegendView_ButtonAddWmsLayerClick_Hybrid); }
        }
        public static string BingMapsRoads
        {
            get { return string.Format("{0} - {1}", Resources.MapLegendView_ButtonAddWmsLayerClick_Bing_Maps, Resources.MapLegendView_ButtonAddWmsLayerClick_Roads); }
        }
    }
}
