/*
 * Draws a read-only picture of one geometry. It shows the outline, a gray dot on every coordinate,
 * red dots on the coordinates listed by index in DataPoints, and blue rings on those in
 * SelectedPoints. Each input is turned into point geometries and wrapped in a new
 * DataTableFeatureProvider. That provider is assigned to one of four vector layers of a private
 * Map, which is zoomed to extents and rendered into the picture box. Both index lists point into
 * the geometry's Coordinates, so FeatureGeometry should be set before DataPoints and
 * SelectedPoints, whose setters read it while redrawing. Events from the feature only toggle a
 * flag that holds back data-point redraws while the feature is changing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Geometries;
using SharpMap;
using SharpMap.Api.Layers;
using SharpMap.Data.Providers;
using SharpMap.Layers;
using SharpMap.Styles;
using Point = NetTopologySuite.Geometries.Point;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms
{
    public partial class BoundaryGeometryPreview : UserControl
    {
        /// <summary>
        /// Layers are never changed in place: each one gets a new provider whenever its input
        /// changes.
        /// </summary>
        private readonly ILayer boundaryLayer;
        private readonly ILayer supportPointsLayer;
        private readonly ILayer dataPointsLayer;
        private readonly ILayer selectionLayer;

        private readonly Map map;
        /// <summary>
        /// Indices into featureGeometry.Coordinates; changes to this list redraw the red points.
        /// </summary>
        private IEventedList<int> dataPoints;
        private IGeometry featureGeometry;
        private IList<int> selectedPoints;
        private IFeature feature;
        /// <summary>
        /// True between the feature's PropertyChanging and the following PropertyChanged; while
        /// set, changes to DataPoints do not redraw.
        /// </summary>
        private bool featureChanging;

        public BoundaryGeometryPreview()
        {
            InitializeComponent();
            
            boundaryLayer = new VectorLayer
                                    {
                                        Name = Resources.BoundaryGeometryPreview_BoundaryGeometryPreview_boundary,
                                        DataSource = new DataTableFeatureProvider()
                                    };
            supportPointsLayer = new VectorLayer
                                    {
                                        Name = Resources.BoundaryGeometryPreview_BoundaryGeometryPreview_support_points,
                                        DataSource = new DataTableFeatureProvider(),
                                        Style = new VectorStyle(Brushes.Gray, Pens.Black, true, null, 1f, typeof(Point), ShapeType.Ellipse, 10)
                                    };
            dataPointsLayer = new VectorLayer
                                    {
                                        Name = Resources.BoundaryGeometryPreview_BoundaryGeometryPreview_data_points,
                                        DataSource = new DataTableFeatureProvider(),
                                        Style = new VectorStyle(Brushes.Red, Pens.Black, true, null, 1f, typeof(Point), ShapeType.Ellipse, 10)
                                    };

            // Transparent fill, a 4-pixel blue outline and size 15 against size 10 for the other
            // dots, so the ring stays visible around a gray or red dot at the same spot.
            selectionLayer = new VectorLayer
                                    {
                                        Name = Resources.BoundaryGeometryPreview_BoundaryGeometryPreview_selected_points,
                                        DataSource = new DataTableFeatureProvider(),
                                        Style = new VectorStyle(Brushes.Transparent, new Pen(Color.Blue, 4), true, null, 1f, typeof(Point), ShapeType.Ellipse, 15)
                                    };

            // The map size matches the control size here and again on every resize, so the
            // rendered image covers the control.
            map = new Map
                      {
                          Layers =
                              {
                                  selectionLayer,
                                  dataPointsLayer,
                                  supportPointsLayer,
                                  boundaryLayer
                              },
                          Size = new Size(Width, Height)
                      };
            
            Resize += OnResize;

        }

        private void OnResize(object sender, EventArgs eventArgs)
        {
            map.Size = new Size(Width, Height);
            RefreshView();
        }

        public IFeature Feature
        {
            set
            {
                // Unhooks the old feature before storing the new one, so a replaced feature no
                // longer toggles featureChanging. A feature that lacks INotifyPropertyChanging or
                // INotifyPropertyChanged makes these casts throw InvalidCastException.
                if (feature != null)
                {
                    ((INotifyPropertyChanging) feature).PropertyChanging -= OnFeaturePropertyChanging;
                    ((INotifyPropertyChanged) feature).PropertyChanged -= OnFeaturePropertyChanged;
                }
                
                feature = value;
                
                if (feature != null)
                {
                    ((INotifyPropertyChanging) feature).PropertyChanging += OnFeaturePropertyChanging;
                    ((INotifyPropertyChanged) feature).PropertyChanged += OnFeaturePropertyChanged;
                }
            }
        }

        public IGeometry FeatureGeometry
        {
            set
            {
                // Only the outline and support-point layers are rebuilt here, and nothing is
                // rendered until a later refresh such as a resize or a new DataPoints or
                // SelectedPoints.
                featureGeometry = value;
                if (featureGeometry == null)
                {
                    boundaryLayer.DataSource = new DataTableFeatureProvider();
                    supportPointsLayer.DataSource = new DataTableFeatureProvider();
                }
                else
                {
                    // One Point per coordinate. For example, a closed ring with four corners has
                    // five coordinates, which gives five points, two of them on the same spot.
                    boundaryLayer.DataSource = new DataTableFeatureProvider(new GeometryCollection(new [] { featureGeometry }));
                    supportPointsLayer.DataSource =
                        new DataTableFeatureProvider(
                            new GeometryCollection(
                                (from c in featureGeometry.Coordinates select new Point(c)).Cast<IGeometry>().ToArray()));
                }
            }
        }

        private void OnFeaturePropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            featureChanging = true;
        }

        private void OnFeaturePropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            featureChanging = false;
        }

        public IEventedList<int> DataPoints
        {
            get 
            {
                return dataPoints;
            } 
            set
            {
                // Unhooks the old list so its later changes no longer redraw this control.
                if (dataPoints != null)
                {
                    dataPoints.CollectionChanged -= DataPointsCollectionChanged;
                }
                dataPoints = value;
                if (dataPoints != null)
                {
                    dataPoints.CollectionChanged += DataPointsCollectionChanged;
                }
                // Redraws even when the same list is set again; setting null clears the red
                // points.
                RefreshDataPoints();
            }
        }

        private void DataPointsCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            // Collection changes that arrive while the feature is mid-change are skipped.
            if (featureChanging)
            {
                return;
            }
            RefreshDataPoints();
        }

        private IGeometry[] MakeArrayFromIndices(IEnumerable<int> indices)
        {
            // Each index picks one coordinate of featureGeometry; for example, indices {0, 2} give
            // points at the first and third coordinate. A repeated index gives two points at the
            // same spot, and an index outside the coordinate array throws. Callers check
            // featureGeometry for null first.
            return (from i in indices select new Point(featureGeometry.Coordinates[i])).Cast<IGeometry>().ToArray();
        }

        private void RefreshDataPoints()
        {
            // With no geometry or no index list, the layer gets an empty provider, which clears
            // the red points.
            if (featureGeometry == null || dataPoints == null)
            {
                dataPointsLayer.DataSource = new DataTableFeatureProvider();
            }
            else
            {
                dataPointsLayer.DataSource =
                    new DataTableFeatureProvider(
                        new GeometryCollection(MakeArrayFromIndices(dataPoints)));
            }
            RefreshView();
        }

        public IList<int> SelectedPoints
        {
            set
            {
                selectedPoints = value;
                RefreshSelectedPoints();
            }
        }

        private void RefreshSelectedPoints()
        {
            // Same rule as for data points: a missing geometry or a missing list clears the blue
            // rings.
            if (featureGeometry == null || selectedPoints == null)
            {
                selectionLayer.DataSource = new DataTableFeatureProvider();
            }
            else
            {
                selectionLayer.DataSource =
                    new DataTableFeatureProvider(
                        new GeometryCollection(MakeArrayFromIndices(selectedPoints)));
            }
            RefreshView();
        }

        private void RefreshView()
        {
            // Re-fits the view to all layers before every render, so the picture re-centres
            // whenever any input changes.
            map.ZoomToExtents();
            pictureBox1.Image = map.Render();
        }
    }
}
