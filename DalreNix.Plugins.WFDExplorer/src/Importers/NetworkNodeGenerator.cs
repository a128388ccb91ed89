/*
 * Turns the features of a feature provider into drainage basin or surface water unit nodes and
 * adds them to the project's network, with one edit action per import. Each Generate method first
 * takes a snapshot of the existing node names. It gives the network the provider's coordinate
 * system when the network has none. It then hands every feature to the matching Add method, which
 * returns an empty string on success or an error message otherwise. The Add methods build a map
 * over the feature, reject duplicate node ids, build a transformation when the coordinate systems
 * differ, and fill the node through the shared property helpers. Errors are logged only after the
 * edit is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils.Editing;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.EditActions;
using DalreNix.Plugins.WFDExplorer.Extensions;
using DalreNix.Plugins.WFDExplorer.Importers.FeatureAttributes;
using DalreNix.Plugins.WFDExplorer.Properties;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using log4net;
using NetTopologySuite.Geometries;
using SharpMap.Api;
using SharpMap.CoordinateSystems.Transformations;

namespace DalreNix.Plugins.WFDExplorer.Importers
{
    public static class NetworkNodeGenerator
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(NetworkNodeGenerator));

        public static void GenerateDrainageBasins(IFeatureProvider provider, IWFDProject wfdProject, Action<int> setProgress)
        {
            if (provider == null) throw new ArgumentNullException("provider");

            var addedDraiangeBasins = 0;

            // Names are read once before the loop and are not extended as nodes are added, so each
            // feature is checked only against nodes that existed before this import.
            var nodeNames = wfdProject.WFDNetwork.Nodes.Select(n => n.Name).ToList();

            // With 100 features each step adds 1 percent. With no features the increment is
            // infinite, but the loop never runs, so that value never reaches setProgress.
            var increment = 100d / provider.Features.Count;
            var progress = 0d;
            var errors = new List<string>();

            var featureCoordinateSystem = provider.CoordinateSystem;

            // Every node added in the loop falls between this BeginEdit and the EndEdit after the
            // loop.
            wfdProject.WFDNetwork.BeginEdit(new WFDNetworkEditAction("Adding drainage basins", WFDNetworkEditActionType.Nodes));
            
            // Taking the provider's system here means the first import into a network without a
            // system needs no transformation, because both authority codes then match.
            if (wfdProject.WFDNetwork.CoordinateSystem == null)
            {
                wfdProject.WFDNetwork.CoordinateSystem = featureCoordinateSystem;
            }
            
            foreach (IFeature feature in provider.Features)
            {
                // Progress is reported before the feature is processed, so the last value sent for
                // 100 features is 99.
                if(setProgress != null) setProgress(Convert.ToInt32(progress));
                progress += increment;

                var result = AddDraingageBasinToNetwork(wfdProject.WFDNetwork, feature,  nodeNames, featureCoordinateSystem);

                // An empty string means the node was added; any other text is an error message,
                // which is logged after EndEdit.
                if (result != "")
                {
                    errors.Add(result);
                }
                else
                {
                    addedDraiangeBasins++;
                }
            }

            wfdProject.WFDNetwork.EndEdit();

            foreach (var error in errors)
            {
                Log.Error(error);
            }

            Log.InfoFormat(Resources.NetworkNodeGenerator_GenerateDrainageBasins_Finished , addedDraiangeBasins);
        }

        /// <summary>
        /// Returns the duplicate-id message without touching the network when the id is already
        /// taken; otherwise it adds the basin and returns an empty string.
        /// </summary>
        public static string AddDraingageBasinToNetwork(IWFDNetwork network, IFeature feature, IEnumerable<string> nodeNames, ICoordinateSystem featureCoordinateSystem)
        {
            var drainageBasin = new DrainageBasin();
            var drainageBasinMap = new DrainageBasinMap(feature);

            var result = CheckNodeDoesNotExist(nodeNames, drainageBasinMap.NodeId);
            if (result != "") return result;
            
            // A transformation is built only when both systems are known and their authority codes
            // differ; if either system is null, coordinates are used as read.
            var transform = ((network.CoordinateSystem != null) && (featureCoordinateSystem != null) && 
                            featureCoordinateSystem.AuthorityCode != network.CoordinateSystem.AuthorityCode) ?
                                    SharpMap.Map.CoordinateSystemFactory.CreateTransformation(featureCoordinateSystem, network.CoordinateSystem)
                                    : null;

            AddWFDNodeProperties(feature, drainageBasinMap, drainageBasin, typeof(DrainageBasin), transform);
            AddSourceNodeProperties(drainageBasinMap, drainageBasin);

            network.Add(drainageBasin);
            return "";
        }

        /// <summary>
        /// Runs the same loop as GenerateDrainageBasins but builds surface water units, matching
        /// water bodies against the network's current list.
        /// </summary>
        public static void GenerateSurfaceWaterUnits(IFeatureProvider provider, IWFDProject wfdProject, Action<int> setProgress)
        {
            if (provider == null) throw new ArgumentNullException("provider");
            var addedSurfaceWaterUnits = 0;

            var nodeNames = wfdProject.WFDNetwork.Nodes.Select(n => n.Name).ToList();

            var increment = 100d / provider.Features.Count;
            var progress = 0d;
            var errors = new List<string>();
            var featureCoordinateSystem = provider.CoordinateSystem;

            wfdProject.WFDNetwork.BeginEdit(new WFDNetworkEditAction("Adding surface water units", WFDNetworkEditActionType.Nodes));

            if (wfdProject.WFDNetwork.CoordinateSystem == null)
            {
                wfdProject.WFDNetwork.CoordinateSystem = featureCoordinateSystem;
            }
            
            foreach (IFeature feature in provider.Features)
            {
                if (setProgress != null) setProgress(Convert.ToInt32(progress));
                progress += increment;

                var result = AddSurfaceWaterUnitToNetwork(wfdProject, feature, wfdProject.WFDNetwork.WaterBodies, nodeNames, featureCoordinateSystem);

                if (result != "")
                {
                    errors.Add(result);
                }
                else
                {
                    addedSurfaceWaterUnits++;
                }
            }

            wfdProject.WFDNetwork.EndEdit();

            foreach (var error in errors)
            {
                Log.Error(error);
            }

            Log.InfoFormat(Resources.NetworkNodeGenerator_GenerateSurfaceWaterUnits_Finished, addedSurfaceWaterUnits);
        }

        /// <summary>
        /// Works like AddDraingageBasinToNetwork, but also sets the WFD type, the calculation
        /// method, the water body and, for polygon features, a polygon geometry.
        /// </summary>
        public static string AddSurfaceWaterUnitToNetwork(IWFDProject wfdproject, IFeature sourceFeature, IEnumerable<WaterBody> waterBodyList, IEnumerable<string> nodeNamesToCheckWith, ICoordinateSystem featureCoordinateSystem)
        {
            var surfaceWaterUnit = new SurfaceWaterUnit();
            var surfaceWaterUnitMap = new SurfaceWaterUnitMap(sourceFeature, wfdproject);

            var checkResult = CheckNodeDoesNotExist(nodeNamesToCheckWith, surfaceWaterUnitMap.NodeId);
            if (checkResult != "") return checkResult;

            var transform = ((wfdproject.WFDNetwork.CoordinateSystem != null) && (featureCoordinateSystem != null) &&
                            featureCoordinateSystem.AuthorityCode != wfdproject.WFDNetwork.CoordinateSystem.AuthorityCode) ?
                                    SharpMap.Map.CoordinateSystemFactory.CreateTransformation(featureCoordinateSystem, wfdproject.WFDNetwork.CoordinateSystem)
                                    : null;


            AddWFDNodeProperties(sourceFeature, surfaceWaterUnitMap, surfaceWaterUnit, typeof(SurfaceWaterUnit), transform);
            AddSourceNodeProperties(surfaceWaterUnitMap, surfaceWaterUnit);
            AddSurfaceWaterUnitProperties(sourceFeature, surfaceWaterUnitMap, surfaceWaterUnit, waterBodyList);
            // This step must follow AddSurfaceWaterUnitProperties, which sets the cloned polygon;
            // the point was already transformed in AddWFDNodeProperties, so both geometries end up
            // in the network's system.
            if (transform != null && surfaceWaterUnit.PolygonGeometry != null)
            {
                surfaceWaterUnit.PolygonGeometry = GeometryTransform.TransformGeometry(surfaceWaterUnit.PolygonGeometry, transform.MathTransform);
            }

            wfdproject.WFDNetwork.Add(surfaceWaterUnit);
            return "";
        }

        public static string CheckNodeDoesNotExist(IEnumerable<string> nodeNames, string nodeId)
        {
            // Matching uses the default string equality, which is exact and case-sensitive.
            var nodeExists = nodeNames.Contains(nodeId);

            if (!nodeExists) return "";

            return string.Format(Resources.NetworkNodeGenerator_CheckNodeNameDoesNotExist_Duplicate_node_id, nodeId);
        }

        /// <summary>
        /// Copies the name, long name, optional tag, location and attributes from the map and
        /// feature onto the node. A null or empty tag leaves the node's existing tag untouched.
        /// </summary>
        public static void AddWFDNodeProperties(IFeature feature, WFDNodeMap map, IWFDNode node, Type nodeType, ICoordinateTransformation transformation)
        {
            node.Name = map.NodeId;
            node.LongName = map.Name;
            if (!string.IsNullOrEmpty(map.Tag)) node.Tag = map.Tag;

            // Map coordinates are used only when both are non-zero; with X = 120000 and Y = 0 the
            // centroid of the feature geometry is used instead.
            var x = map.X != 0 && map.Y != 0 ? new Point(map.X, map.Y) : (Point)feature.Geometry.Centroid;
            var point = transformation != null ? SharpMap.CoordinateSystems.Transformations.GeometryTransform.TransformPoint(x, transformation.MathTransform) : x;
            // Z is set to NaN whether or not a transformation was applied.
            point.Z = Double.NaN;
            
            node.Geometry = point;
  
            // The attribute holds the Type object itself, not its name.
            node.Attributes.Add("Type", nodeType);
            feature.CopyAttributes(node);
        }

        private static void AddSourceNodeProperties(SourceNodeMap map, ISourceNode node)
        {
            node.Volume = map.Volume;
            node.HorizontalSurface = map.HorizontalSurface;
        }

        private static void AddSurfaceWaterUnitProperties(IFeature feature, SurfaceWaterUnitMap map, SurfaceWaterUnit surfaceWaterUnit, IEnumerable<WaterBody> waterBodyList)
        {
            surfaceWaterUnit.WFDType = new global::WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects.WaterType {Name = map.WFDTypeName};
            surfaceWaterUnit.EcologyCalculationMethod = map.EcologyCalculationMethod;

            // When no listed water body has the name, a new unlisted one is created for a
            // non-empty name, while a null or empty name leaves WaterBody null.
            var waterBody = waterBodyList.FirstOrDefault(wb => wb.Name == map.WaterBodyName);
            if (waterBody == null && !string.IsNullOrEmpty(map.WaterBodyName)) waterBody = new WaterBody {Name = map.WaterBodyName};
            surfaceWaterUnit.WaterBody = waterBody;

            // Any geometry other than a polygon or multipolygon leaves PolygonGeometry unset.
            if (!(feature.Geometry is IPolygon) && !(feature.Geometry is IMultiPolygon))
            {
                return;
            }
            
            // The geometry is cloned so the node does not share the feature's geometry instance,
            // and the caller then applies the same coordinate transformation used for the point.
            surfaceWaterUnit.PolygonGeometry = feature.Geometry.Clone() as IGeometry;
        }
    }
}
