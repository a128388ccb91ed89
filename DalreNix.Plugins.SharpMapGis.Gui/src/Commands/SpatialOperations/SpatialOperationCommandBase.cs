/*
 * Base for map commands that append a subclass-built spatial operation to the operation set of a
 * source layer, and that tell the GUI when such a command can run. OnExecute picks a target layer,
 * asks the subclass for an operation, makes sure an operation set exists, gives the operation a
 * unique name, adds it to the set selected in the tree view, and then switches the map back to the
 * select tool. Getting a set may wrap the source layer in a SpatialOperationSetLayer, replace it
 * in the map and reassign SourceLayer, so later calls reuse that wrapper. Enabled combines the
 * layer's feature type, its data and a selection hook. Features drawn with the map's line and
 * sample-point tools are also exposed, converted into the source layer's coordinate system and
 * renamed, for subclasses to use as operation inputs.
 */
namespace DalreNix.Plugins.SharpMapGis.Gui.Commands.SpatialOperations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ObraZo.Controls.Swf;
    using ObraZo.Functions.Filters;
    using ObraZo.Shell.Core.Workflow.DataItems;
    using ObraZo.Utils;
    using ObraZo.Utils.Aop;
    using ObraZo.Utils.Data;
    using DalreNix.Plugins.SharpMapGis.Gui.Properties;
    using DalreNix.Plugins.SharpMapGis.SpatialOperations;
    using GeoAPI.CoordinateSystems.Transformations;
    using GeoAPI.Extensions.CoordinateSystems;
    using GeoAPI.Extensions.Coverages;
    using GeoAPI.Extensions.Feature;
    using GeoAPI.Geometries;
    using log4net;
    using NetTopologySuite.Extensions.Features;
    using ObraZo.Hydro2D.Features;
    using NetTopologySuite.Geometries;
    using SharpMap;
    using SharpMap.Api;
    using SharpMap.Api.Layers;
    using SharpMap.Api.SpatialOperations;
    using SharpMap.CoordinateSystems.Transformations;
    using SharpMap.Data.Providers;
    using SharpMap.Layers;
    using SharpMap.SpatialOperations;
    using SharpMap.UI.Mapping;
    using SharpMap.UI.Tools;
    using SharpMap.UI.Tools.SpatialOperations;

    /// <summary>
    /// Provides support for performing spatial operations.
    /// </summary>
    public abstract class SpatialOperationCommandBase : MapViewCommand
    {
        /// <summary>
        /// Gets or sets the source layer.
        /// </summary>
        /// <value>The source layer.</value>
        public ILayer SourceLayer { protected get; set; }

        /// <summary>
        /// Excluded types of layers.
        /// </summary>
        public IList<Type> ExcludedLayerTypes { private get; set; }

        protected SpatialOperationCommandBase()
        {
            // Starts empty, so FeatureTypeIsSupported accepts every type until a caller assigns
            // exclusions.
            ExcludedLayerTypes = new List<Type>();
        }

        /// <summary>
        /// Creates the spatial operation for the specified target layer.
        /// </summary>
        /// <param name="targetLayer">The target layer.</param>
        /// <returns>The created spatial operation, or null.</returns>
        protected abstract ISpatialOperation CreateSpatialOperation(ILayer targetLayer);

        /// <summary>
        /// Gets the operation prefix.
        /// </summary>
        /// <returns>The operation prefix.</returns>
        protected virtual string GetOperationPrefix()
        {
            // Default base name for new operations; subclasses override it to get names such as
            // "<prefix> 1".
            return Resources.SpatialOperationCommandBase_GetOperationPrefix_operationSet;
        }

        /// <summary>
        /// Called when this command is executed. Override this method for handling command execution.
        /// </summary>
        protected override void OnExecute(params object[] arguments)
        {
            // The plugin instance can be null, so every use of it below is guarded.
            SharpMapGisGuiPlugin plugin = SharpMapGisGuiPlugin.Instance;

            if (plugin != null)
            {
                plugin.FocusSpatialOperationView();
            }

            // This is the layer of the nearest operation set selected in the tree view, or
            // SourceLayer when none is selected.
            ILayer targetLayer = GetTargetLayer();
            // A null result ends the command with no changes to the map; the select tool is still
            // restored.
            ISpatialOperation operation = CreateSpatialOperation(targetLayer);

            if (operation == null)
            {
                FinishExecute();
                return;
            }

            // This is fetched before the call on the next line. When no set is selected, it
            // creates the set itself, and any new wrapper layer is stored in SourceLayer. The next
            // call therefore receives that wrapper and returns its existing set instead of
            // wrapping again.
            ISpatialOperationSet selectedOperationSet = GetSelectedOperationSet();

            var operationSet = GetOrCreateSpatialOperationSet(SourceLayer);
            // All operations in the set, nested ones included, are passed as the names already
            // taken.
            var names = operationSet.GetOperationsRecursive().ToList();

            // The doubled braces escape the placeholder, so a prefix "P" yields the template "P
            // {0}", which GetUniqueName fills in against the existing operations.
            operation.Name = NamingHelper.GetUniqueName(String.Format("{0} {{0}}", GetOperationPrefix()),
                                                               names);

            try
            {
                if (plugin != null)
                {
                    // The finally block turns the wait cursor off again even if AddOperation
                    // throws.
                    plugin.Gui.MainWindow.SetWaitCursorOn();
                }

                // The set selected in the tree view can differ from operationSet. The returned
                // object may be a new set rather than the operation passed in, and null means the
                // add failed.
                ISpatialOperation addedOperation = selectedOperationSet.AddOperation(operation);

                if (addedOperation == null)
                {
                    // Execution continues after the message; the steps below skip a null result.
                    MessageBox.Show(Resources.SpatialOperationCommandBase_OnExecute_Could_not_add_operationSet__check_log);
                }

                if (addedOperation is ISpatialOperationSet)
                {
                    // A set returned by the add is renamed with the set prefix, checked against
                    // the names gathered before the add.
                    addedOperation.Name = NamingHelper.GetUniqueName(String.Format("{0} {{0}}", Resources.SpatialOperationCommandBase_OnExecute_set),
                                                               names);
                }
                if (plugin != null && addedOperation != null)
                {
                    // The view is focused again only after a successful add.
                    plugin.FocusSpatialOperationView();
                }
            }
            finally
            {
                if(plugin != null)
                {
                    plugin.Gui.MainWindow.SetWaitCursorOff();
                }
            }

            // This is reached after both a successful and a failed add, but not when AddOperation
            // throws, because the exception propagates after the finally block.
            FinishExecute();
        }

        /// <summary>
        /// Runs on every normal exit of OnExecute, making the select tool current again and
        /// refreshing its selection highlight.
        /// </summary>
        private void FinishExecute()
        {
            MapView.MapControl.ActivateTool(MapView.MapControl.SelectTool);
            MapView.MapControl.SelectTool.RefreshSelection();
        }

        /// <summary>
        /// Gets the target layer.
        /// </summary>
        /// <returns>The target layer.</returns>
        protected virtual ILayer GetTargetLayer()
        {
            // GetSelectedOperationLayer already falls back to SourceLayer, so it returns null only
            // when no plugin instance exists; the fallback below covers that case.
            ILayer selectedOpetationLayer = GetSelectedOperationLayer();

            if (selectedOpetationLayer != null)
            {
                return selectedOpetationLayer;
            }

            return SourceLayer;
        }

        public override bool Enabled
        {
            get
            {
                // The selection hook receives the features currently drawn with the map tools, in
                // map coordinates.
                return base.Enabled && IsEnabledForLayer(GetTargetLayer()) && ValidSelectedFeatures;
            }
        }

        /// <summary>
        /// Evaluates an explicit selection instead of the drawn features. Closed line strings count
        /// as polygons, open ones as polylines, and point geometries as points; features with any
        /// other geometry are not passed to the hook.
        /// </summary>
        public bool EnabledForSelection(IEnumerable<IFeature> selection)
        {
            // The list is taken first so the three filters below do not enumerate the caller's
            // sequence three times.
            var selectedFeatures = selection.ToList();
            var polygons = selectedFeatures.Where(f => IsLineString(f, true));
            var polyLines = selectedFeatures.Where(f => IsLineString(f, false));
            var points = selectedFeatures.Where(f => f.Geometry is IPoint);

            return base.Enabled && IsEnabledForLayer(GetTargetLayer()) && EnabledSelectedFeatures(polygons, polyLines, points);
        }

        protected virtual bool IsEnabledForLayer(ILayer layer)
        {
            // A layer qualifies when it is non-null, its feature type is not excluded, and it
            // holds at least one feature or coverage value.
            return layer != null && 
                CouldSupportSpatialOperationIfData(layer) && 
                HasNonEmptyDataSource(layer);
        }

        protected bool ValidSelectedFeatures 
        { 
            get { return EnabledSelectedFeatures(PolygonsInMap, PolyLinesInMap, PointsInMap); }
        }

        /// <summary>
        /// The default accepts any selection, including an empty one; subclasses override it to
        /// require particular geometries.
        /// </summary>
        protected virtual bool EnabledSelectedFeatures(IEnumerable<IFeature> polygons, IEnumerable<IFeature> polyLines, IEnumerable<IFeature> points)
        {
            return true;
        }

        /// <summary>
        /// Returns the type of what the layer currently produces, or null when it cannot be told.
        /// </summary>
        protected static Type GetFeatureTypeForLayer(ILayer layer)
        {
            if (layer == null)
            {
                return null;
            }

            var spatialOperationSetLayer = layer as SpatialOperationSetLayer;

            if (spatialOperationSetLayer != null)
            {
                var operationSet = spatialOperationSetLayer.SpatialOperationSet;
                // OfType skips nested sets, so only plain operations of this set decide the
                // result.
                var spatialOperations = operationSet.Operations.OfType<SpatialOperation>().ToList();
                if (spatialOperations.Any())
                {
                    // The last operation's output is what the next operation would consume.
                    return spatialOperations.Last().Output.FeatureType;
                }

                // A set with no plain operations yet reports the feature type of its "input" data
                // provider, or null if that input is missing.
                ISpatialOperationData data = operationSet.GetInput("input");
                return data != null ? data.Provider.FeatureType : null;
            }

            var coverageLayer = layer as ICoverageLayer;
            if (coverageLayer != null)
            {
                // For coverages, the runtime type of the coverage object is used rather than a
                // data source feature type.
                return coverageLayer.Coverage != null ? coverageLayer.Coverage.GetType() : null;
            }

            return layer.DataSource != null ? layer.DataSource.FeatureType : null;
        }

        /// <summary>
        /// Follows the same chain as GetFeatureTypeForLayer to decide whether the layer currently
        /// produced has any data.
        /// </summary>
        private bool HasNonEmptyDataSource(ILayer layer)
        {
            if(layer == null)
            {
                return false;
            }

            var spatialOperationSetLayer = layer as SpatialOperationSetLayer;

            if (spatialOperationSetLayer != null)
            {
                List<SpatialOperationLayer> spatialOperationLayers = spatialOperationSetLayer.Layers.OfType<SpatialOperationLayer>().ToList();

                // A set layer is judged by its last operation layer, or by its input layer when it
                // has no operation layers yet.
                return spatialOperationLayers.Any() 
                    ? HasNonEmptyDataSource(spatialOperationLayers.Last()) 
                    : HasNonEmptyDataSource(spatialOperationSetLayer.InputLayer);
            }

            var spatialOperationLayer = layer as SpatialOperationLayer;
            if (spatialOperationLayer != null)
            {
                // An operation layer is judged by its last child layer; having no children yields
                // null, and null returns false.
                return HasNonEmptyDataSource(spatialOperationLayer.Layers.LastOrDefault());
            }
            
            var coverageLayer = layer as ICoverageLayer;
            if (coverageLayer != null)
            {
                // An empty filter array requests all values, so a coverage with zero values counts
                // as empty.
                return coverageLayer.Coverage != null && coverageLayer.Coverage.GetValues(new IVariableFilter[] { }).Count != 0;
            }

            // A layer without a data source, or one reporting zero features, counts as empty.
            return layer.DataSource != null && layer.DataSource.GetFeatureCount() != 0;
        }

        protected virtual bool FeatureTypeIsSupported(Type type)
        {
            // Excluding a base type or interface also excludes every type derived from it.
            // Type.IsAssignableFrom(null) returns false, so a null feature type is never excluded.
            return !ExcludedLayerTypes.Any(excludedLayerType => excludedLayerType.IsAssignableFrom(type));
        }

        /// <summary>
        /// Only enabled
        /// </summary>
        public override bool Checked
        {
            get
            {
                // Always false, so the command never shows as checked.
                return false;
            }
        }

        protected ICoordinateSystem SourceCoordinateSystem
        {
            get
            {
                if (SourceLayer == null)
                {
                    return null;
                }
                var spatialOperationSetLayer = SourceLayer as SpatialOperationSetLayer;
                if (spatialOperationSetLayer != null)
                {
                    // Set layers are read through their own CoordinateSystem member rather than
                    // the ILayer one.
                    return spatialOperationSetLayer.CoordinateSystem;
                }
                return SourceLayer.CoordinateSystem;
            }
        }

        private ICoordinateTransformation MapToWorldTransform
        {
            get
            {
                ICoordinateSystem destinationSystem = MapView.Map.CoordinateSystem;
                // Converts from the map's coordinate system to the source layer's. The != on
                // interfaces compares references, so two distinct but equal systems still produce
                // a transformation; null means the coordinates are used unchanged.
                return SourceCoordinateSystem != null && destinationSystem != null &&
                       SourceCoordinateSystem != destinationSystem
                           ? Map.CoordinateSystemFactory.CreateTransformation(destinationSystem, SourceCoordinateSystem)
                           : null;
            }
        }

        private IEnumerable<IFeature> PolygonsInMap
        {
            get
            {
                if (MapView == null || MapView.MapControl == null)
                {
                    return Enumerable.Empty<IFeature>();
                }

                // The first line tool that closes its lines is the polygon-drawing tool; when it
                // is missing or inactive, there are no polygons.
                var lineTool = MapView.MapControl.Tools.OfType<StatefulNewLineTool>().FirstOrDefault(t => t.CloseLine);

                if (lineTool == null || !lineTool.IsActive)
                {
                    return Enumerable.Empty<IFeature>();
                }

                return lineTool.Lines;
            }
        }

        private static IPolygon MakePolygon(IGeometry lineString)
        {
            // The drawn line's coordinates become a shell ring, giving a polygon without holes.
            return new Polygon(new LinearRing(lineString.Coordinates));
        }

        protected IEnumerable<IFeature> Polygons
        {
            get
            {
                // Iterator bodies run lazily, so the tools and the transformation are read anew
                // each time the sequence is enumerated.
                ICoordinateTransformation worldToMapTransform = MapToWorldTransform;

                if (worldToMapTransform != null)
                {
                    IMathTransform mapTransform = worldToMapTransform.MathTransform;
                    // Numbering restarts at 1 for each enumeration, giving polygon_1, polygon_2
                    // and so on.
                    int polygonCount = 1;

                    foreach (IFeature polyLine in PolygonsInMap)
                    {
                        // The drawn line is transformed into source coordinates first and then
                        // closed into a polygon.
                        yield return new Feature2DPolygon
                        {
                            Geometry = MakePolygon(GeometryTransform.TransformLineString((polyLine.Geometry as ILineString), mapTransform)),
                            Name = "polygon_" + (polygonCount++)
                        };
                    }
                }
                else
                {
                    int polygonCount = 1;

                    foreach (IFeature polyLine in PolygonsInMap)
                    {
                        yield return new Feature2DPolygon
                        {
                            Geometry = MakePolygon(polyLine.Geometry),
                            Name = "polygon_" + (polygonCount++)
                        };
                    }
                }
            }
        }

        private IEnumerable<IFeature> PolyLinesInMap
        {
            get
            {
                if (MapView == null || MapView.MapControl == null)
                {
                    return Enumerable.Empty<IFeature>();
                }

                // The open-line tool supplies polylines, in contrast to the closed-line tool used
                // by PolygonsInMap.
                var lineTool = MapView.MapControl.Tools.OfType<StatefulNewLineTool>().FirstOrDefault(t => !t.CloseLine);

                if (lineTool == null || !lineTool.IsActive)
                {
                    return Enumerable.Empty<IFeature>();
                }

                return lineTool.Lines;
            }
        }

        protected IEnumerable<IFeature> PolyLines
        {
            get
            {
                ICoordinateTransformation worldToMapTransform = MapToWorldTransform;

                if (worldToMapTransform != null)
                {
                    IMathTransform mapTransform = worldToMapTransform.MathTransform;
                    int polyLineCount = 1;

                    foreach (IFeature polyLine in PolyLinesInMap)
                    {
                        // Open lines stay line strings; only their coordinates are transformed.
                        yield return new Feature2D
                        {
                            Geometry = GeometryTransform.TransformLineString((polyLine.Geometry as ILineString), mapTransform),
                            Name = "polyline_" + (polyLineCount++)
                        };
                    }
                }
                else
                {
                    int polyLineCount = 1;

                    foreach (IFeature polyLine in PolyLinesInMap)
                    {
                        // Without a transformation, the drawn geometry object itself is reused
                        // rather than copied.
                        yield return new Feature2D
                        {
                            Geometry = polyLine.Geometry,
                            Name = "polyline_" + (polyLineCount++)
                        };
                    }
                }
            }
        }

        private IEnumerable<IFeature> PointsInMap
        {
            get
            {
                if (MapView == null || MapView.MapControl == null)
                {
                    return Enumerable.Empty<IFeature>();
                }

                // The first SamplePointTool supplies points only while it is active.
                var t = MapView.MapControl.Tools.OfType<SamplePointTool>().FirstOrDefault();

                if (t == null || !t.IsActive)
                {
                    return Enumerable.Empty<IFeature>();
                }

                return t.Points;
            }
        }

        protected IEnumerable<IFeature> Points
        {
            get
            {
                ICoordinateTransformation worldToMapTransform = MapToWorldTransform;

                if (worldToMapTransform != null)
                {
                    var mapTransform = worldToMapTransform.MathTransform;
                    var pointCount = 1;

                    foreach(IFeature point in PointsInMap)
                    {
                        // Each point is transformed individually and named point_1, point_2 and so
                        // on.
                        yield return new Feature2D
                        {
                            Geometry = GeometryTransform.TransformPoint(point.Geometry as IPoint, mapTransform),
                            Name = "point_" + (pointCount++)
                        };
                    }
                }
                else
                {
                    int pointCount = 1;

                    foreach (IFeature point in PointsInMap)
                    {
                        yield return new Feature2D
                        {
                            Geometry = point.Geometry,
                            Name = "point_" + (pointCount++)
                        };
                    }
                }
            }
        }

        private IEnumerable<IFeature> ContoursInMap
        {
            get
            {
                if (MapView == null || MapView.MapControl == null)
                {
                    return Enumerable.Empty<IFeature>();
                }

                // An active open-line tool wins over the closed-line tool.
                var lineTool = MapView.MapControl.Tools.OfType<StatefulNewLineTool>().FirstOrDefault(t => !t.CloseLine);
                if (lineTool != null && lineTool.IsActive) return lineTool.Lines;

                lineTool = MapView.MapControl.Tools.OfType<StatefulNewLineTool>().FirstOrDefault(t => t.CloseLine);
                // When neither line tool is active, contours come from the map's selected features
                // below.
                if (lineTool != null && lineTool.IsActive) return lineTool.Lines;

                // When neither drawing tool is active, selected features with line-string geometry
                // are used.
                return MapView.MapControl.SelectedFeatures.Where(f => f.Geometry is ILineString);
            }
        }

        protected IEnumerable<IFeature> Contours
        {
            get
            {
                ICoordinateTransformation worldToMapTransform = MapToWorldTransform;

                if (worldToMapTransform != null)
                {
                    IMathTransform mapTransform = worldToMapTransform.MathTransform;
                    int contourCount = 1;

                    // Contours are taken from whichever source ContoursInMap chose, and each is
                    // renamed contour_N.
                    foreach (IFeature contour in ContoursInMap)
                    {
                        yield return new Feature2D
                        {
                            Geometry = GeometryTransform.TransformLineString((contour.Geometry as ILineString), mapTransform),
                            Name = "contour_" + (contourCount++)
                        };
                    }
                }
                else
                {
                    int contourCount = 1;

                    foreach (IFeature contour in ContoursInMap)
                    {
                        yield return new Feature2D
                        {
                            Geometry = contour.Geometry,
                            Name = "contour_" + (contourCount++)
                        };
                    }
                }
            }
        }

        public IEnumerable<IFeature> SelectedFeaturesInMap
        {
            get
            {
                // The raw tool features are returned in map coordinates, without renaming or
                // transformation.
                return PolygonsInMap.Concat(PolyLinesInMap).Concat(PointsInMap);
            }
        }

        private static bool IsLineString(IFeature feature, bool isClosed)
        {
            var lineString = feature.Geometry as ILineString;
            // A feature whose geometry is not a line string, or is null, matches neither case.
            return lineString != null && lineString.IsClosed == isClosed;
        }

        /// <summary>
        /// Gets or creates a spatial operation set.
        /// </summary>
        /// <param name="layer">Specified layer</param>
        /// <returns>A spatial operation set.</returns>
        protected ISpatialOperationSet GetOrCreateSpatialOperationSet(ILayer layer)
        {
            // Without a layer there is no set, and nothing in the map changes.
            if (layer == null)
            {
                return null;
            }

            IMap map = layer.Map;

            var spatialOperationSetLayer = layer as SpatialOperationSetLayer;
            if (spatialOperationSetLayer != null)
            {
                // An already-wrapped layer returns its existing set without touching the map.
                return spatialOperationSetLayer.SpatialOperationSet;
            }

            SharpMapGisGuiPlugin spatialOperationsPlugin = SharpMapGisGuiPlugin.Instance;

            if (spatialOperationsPlugin == null)
            {
                // Without the plugin, no project lookup or wrapping is possible, so null is
                // returned.
                return null;
            }

            var rootFolder = spatialOperationsPlugin.Gui.Application.Project.RootFolder;
            
            if (rootFolder != null)
            {
                // Only project items holding coverages or point clouds can back a stored operation
                // set.
                var dataItems = rootFolder.GetAllItemsRecursive().OfType<IDataItem>()
                    .Where(di => di.Value is ICoverage || di.Value is IPointCloud);
                
                // The first item whose value is the layer's own coverage or point cloud is chosen.
                IDataItem item = dataItems.FirstOrDefault(di => MatchDataSource(di.Value, layer));

                if(item!=null)
                {
                    var coverageLayer = layer as ICoverageLayer;
                    var coverage = coverageLayer != null ? coverageLayer.Coverage : null;
                    string coverageName = coverage != null ? coverage.Name : null;
                    // The set comes from a converter tied to the project item, keyed also by the
                    // coverage name, which is null for non-coverage layers.
                    var spatialOperationSetConverter = SpatialOperationValueConverterFactory.GetOrCreateSpatialOperationValueConverter(item, coverageName);
                    
                    // A wrapper is added only when no set layer in the map already takes this
                    // layer as its input, so one data layer never gets two wrappers.
                    if(!map.GetAllLayers(true).OfType<SpatialOperationSetLayer>().Any(l => Equals(l.InputLayer, layer)))
                    {
                        var proxy = new SpatialOperationSetProxy
                                          {
                                              Source = spatialOperationSetConverter.SpatialOperationSet
                                          };
                        // The proxy exposes the converter's set, so the new layer shows the
                        // operations stored with the project item.
                        var newSpatialOperationSetLayer = new SpatialOperationSetLayer(proxy, layer);

                        map.ReplaceLayer(layer, newSpatialOperationSetLayer);
                        // SourceLayer now points at the wrapper, so later calls take the early
                        // return above.
                        SourceLayer = newSpatialOperationSetLayer;
                    }
                    
                    // This is returned even when an existing wrapper was found and the map was
                    // left alone.
                    return spatialOperationSetConverter.SpatialOperationSet;
                }
            }

            // This is the fallback when there is no project root folder or no matching item; it
            // creates a standalone set named after the layer.
            var result = new SpatialOperationSetLayer(layer.Name, layer);

            map.ReplaceLayer(layer, result);
            SourceLayer = result;

            return result.SpatialOperationSet;
        }

        private static bool MatchDataSource(object value, ILayer layer)
        {
            var spatialOperationSetLayer = layer as SpatialOperationSetLayer;
            if (spatialOperationSetLayer != null)
            {
                // Set layers are unwrapped to their input layer, recursively, before comparing.
                return MatchDataSource(value, spatialOperationSetLayer.InputLayer);
            }
            
            if (value is ICoverage)
            {
                // A coverage matches only when Equals holds against the coverage shown by a
                // coverage layer.
                return layer is ICoverageLayer && Equals(value, ((ICoverageLayer)layer).Coverage);
            }

            if (value is IPointCloud)
            {
                // A point cloud matches only when it equals the point cloud behind the layer's
                // PointCloudFeatureProvider.
                return layer.DataSource is PointCloudFeatureProvider &&
                    Equals(value, ((PointCloudFeatureProvider)layer.DataSource).PointCloud);
            }

            // Values of any other kind never match.
            return false;
        }

        /// <summary>
        /// Gets the selected operation
        /// </summary>
        /// <returns>selected operation</returns>
        protected virtual ISpatialOperation GetSelectedOperation()
        {
            // The default picks the nearest plain operation, skipping sets.
            return GetSelectedOperation(so => so is SpatialOperation);
        }

        /// <summary>
        /// Gets or creates the selected spatial operation set.
        /// </summary>
        /// <returns>a spatial operation set</returns>
        protected virtual ISpatialOperationSet GetSelectedOperationSet()
        {
            var selectedSos = GetSelectedOperation(sos => sos is ISpatialOperationSet);
            var so = selectedSos as ISpatialOperationSet;
            
            // When no set is selected in the tree view, the set of SourceLayer is used, and it is
            // created and wrapped in the map if needed.
            return so ?? GetOrCreateSpatialOperationSet(SourceLayer);
        }

        private ILayer GetSelectedOperationLayer()
        {
            return GetSelectedLayer(sos => sos is ISpatialOperationSet);
        }

        private ILayer GetSelectedLayer(Func<ISpatialOperation, bool> filter)
        {
            SharpMapGisGuiPlugin spatialOperationsPlugin = SharpMapGisGuiPlugin.Instance;
            if (spatialOperationsPlugin != null)
            {
                var selectedItem = spatialOperationsPlugin.SpatialOperationSetLayerTreeView.FindNearestSpatialOperationLayer(filter);
                // With the plugin present, a null search result falls back to SourceLayer, so this
                // returns null only when there is no plugin.
                return selectedItem ?? SourceLayer;
            }
            return null;
        }

        protected ISpatialOperation GetSelectedOperation(Func<ISpatialOperation, bool> filter)
        {
            SharpMapGisGuiPlugin spatialOperationsPlugin = SharpMapGisGuiPlugin.Instance;
            // Without the plugin, no selection exists and null is returned.
            return spatialOperationsPlugin != null ? spatialOperationsPlugin.SpatialOperationSetLayerTreeView.FindNearestSpatialOperation(filter) : (ISpatialOperation)null;
        }

        /// <summary>
        /// Tells whether the layer's current output can be used as the given type, following the
        /// same chain as GetFeatureTypeForLayer.
        /// </summary>
        protected static bool DetermineOutputType(ILayer layer, Type type)
        {
            var spatialOperationSetLayer = layer as SpatialOperationSetLayer;
            if (spatialOperationSetLayer != null)
            {
                ISpatialOperation operation =
                    spatialOperationSetLayer.SpatialOperationSet.Operations.LastOrDefault(
                        op => op is SpatialOperation);
                if (operation != null)
                {
                    return type.IsAssignableFrom(operation.Output.FeatureType);
                }

                // A set with no plain operations is judged by the feature type of its "input".
                return type.IsAssignableFrom(spatialOperationSetLayer.SpatialOperationSet.GetInput("input").FeatureType);
            }

            var coverageLayer = layer as ICoverageLayer;
            if (coverageLayer != null)
            {
                // This is an instance test on the coverage object, so a layer with a null coverage
                // gives false.
                return type.IsInstanceOfType(coverageLayer.Coverage);
            }

            // A missing data source or feature type gives false.
            return layer.DataSource != null && layer.DataSource.FeatureType != null && type.IsAssignableFrom(layer.DataSource.FeatureType);
        }

        /// <summary>
        /// Try to parse the given value to double value
        /// </summary>
        /// <param name="valueToParse">value</param>
        /// <param name="result">result value</param>
        /// <returns>false - if NaN or Infinity</returns>
        protected static bool TryParseDouble(string valueToParse, out double result)
        {
            //When a double value exceeds the min or max value it could be that the s values is inifity but the return was true
            if (double.TryParse(valueToParse, out result) && !double.IsNaN(result) && !double.IsInfinity(result))
            {
                // Only finite numbers are accepted; for example, the text "NaN" may parse but is
                // rejected here.
                return true;
            }
            // On failure the result is NaN rather than the 0 or infinity that double.TryParse
            // leaves, so callers that ignore the return value still see an invalid number.
            result = double.NaN;
            return false;
        }

        public bool CouldSupportSpatialOperationIfData(ILayer layer)
        {
            // Only the feature type is checked here; whether the layer holds data is left to
            // IsEnabledForLayer.
            return FeatureTypeIsSupported(GetFeatureTypeForLayer(layer));
        }
    }
}
