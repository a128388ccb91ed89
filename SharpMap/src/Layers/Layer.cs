using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Geometries;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using SharpMap.Api;
using SharpMap.Api.Editors;
using SharpMap.Api.Layers;
using SharpMap.CoordinateSystems.Transformations;
using SharpMap.Rendering.Thematics;
using SharpMap.Utilities;

namespace SharpMap.Layers
{
    /// <summary>
    /// Base of the map layers. A layer draws itself (<see cref="OnRender"/>) into its own image
    /// (<see cref="Render"/>), which the map puts together with the images of the other layers;
    /// it is drawn anew when <see cref="RenderRequired"/>.
    /// </summary>
    [Entity]
    public abstract class Layer : ILayer
    {
        private string name;
        private IFeatureProvider dataSource;
        private Image image;
        private bool renderRequired;
        private ICoordinateTransformation coordinateTransformation;

        /// <summary>
        /// The theme of the layer (derived layers build and rescale it).
        /// </summary>
        protected ITheme theme;

        protected Layer()
        {
            Visible = true;
            Selectable = true;
            ShowInTreeView = true;
            Opacity = 1f;
            CustomRenderers = new List<IFeatureRenderer>();
            renderRequired = true;
        }

        protected Layer(string name) : this()
        {
            this.name = name;
        }

        // The change events of the layer (raised by the entity aspect: its own property changes
        // and those of its sub-layers and theme), declared so views can subscribe to a layer.
        public virtual event PropertyChangingEventHandler PropertyChanging;

        public virtual event PropertyChangedEventHandler PropertyChanged;

        public virtual event NotifyCollectionChangingEventHandler CollectionChanging;

        public virtual event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// A read-only name (<see cref="NameIsReadOnly"/>) is not changed.
        /// </summary>
        public virtual string Name
        {
            get { return name; }
            set
            {
                if (NameIsReadOnly)
                {
                    return;
                }
                name = value;
            }
        }

        public virtual bool NameIsReadOnly { get; set; }

        public virtual bool Visible { get; set; }

        public virtual bool Selectable { get; set; }

        public virtual bool ReadOnly { get; set; }

        public virtual bool ShowInTreeView { get; set; }

        public virtual bool ExcludeFromMapExtent { get; set; }

        [Aggregation]
        public virtual IMap Map { get; set; }

        /// <summary>
        /// A changed data source asks for a new drawing, and for a theme update when the theme
        /// follows the data.
        /// </summary>
        [Aggregation]
        public virtual IFeatureProvider DataSource
        {
            get { return dataSource; }
            set
            {
                if (dataSource != null)
                {
                    dataSource.FeaturesChanged -= DataSourceFeaturesChanged;
                }
                dataSource = value;
                if (dataSource != null)
                {
                    dataSource.FeaturesChanged += DataSourceFeaturesChanged;
                }
                OnDataChanged();
            }
        }

        public virtual ITheme Theme
        {
            get { return theme; }
            set
            {
                theme = value;
                RenderRequired = true;
            }
        }

        public virtual string ThemeGroup { get; set; }

        public virtual bool ThemeIsDirty { get; set; }

        public virtual bool AutoUpdateThemeOnDataSourceChanged { get; set; }

        public virtual ICoordinateTransformation CoordinateTransformation
        {
            get { return coordinateTransformation; }
            set
            {
                coordinateTransformation = value;
                RenderRequired = true;
            }
        }

        public virtual ICoordinateSystem CoordinateSystem
        {
            get { return DataSource != null ? DataSource.CoordinateSystem : null; }
        }

        /// <summary>
        /// The extent of the data in map coordinates; null without data.
        /// </summary>
        public virtual Envelope Envelope
        {
            get
            {
                var extents = DataSource != null ? DataSource.GetExtents() : null;
                if (extents == null || extents.IsNull || CoordinateTransformation == null)
                {
                    return extents;
                }
                return GeometryTransform.TransformBox(extents, CoordinateTransformation.MathTransform);
            }
        }

        [NoNotifyPropertyChange]
        public virtual bool RenderRequired
        {
            get { return renderRequired; }
            set { renderRequired = value; }
        }

        public virtual int RenderOrder { get; set; }

        public virtual float Opacity { get; set; }

        public virtual IFeatureEditor FeatureEditor { get; set; }

        public virtual IList<IFeatureRenderer> CustomRenderers { get; set; }

        /// <summary>
        /// The smallest value of the coverage of a coverage layer, else of the theme attribute
        /// over the features (0 without values).
        /// </summary>
        public virtual double MinDataValue
        {
            get
            {
                var values = GetDataValues().ToList();
                return values.Count > 0 ? values.Min() : 0.0;
            }
        }

        public virtual double MaxDataValue
        {
            get
            {
                var values = GetDataValues().ToList();
                return values.Count > 0 ? values.Max() : 0.0;
            }
        }

        [NoNotifyPropertyChange]
        public virtual Image Image
        {
            get { return image; }
        }

        /// <summary>
        /// Draws the layer into its image, of the size of the map.
        /// </summary>
        public virtual void Render()
        {
            if (Map == null || Map.Size.Width <= 0 || Map.Size.Height <= 0)
            {
                return;
            }

            if (ThemeIsDirty)
            {
                UpdateCurrentTheme();
            }

            var size = Map.Size;
            if (image == null || image.Size != size)
            {
                if (image != null)
                {
                    image.Dispose();
                }
                image = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
            }

            // Cleared before drawing: a layer drawn in the background asks for the rendering
            // that shows its image when it is done, which may be before OnRender returns.
            RenderRequired = false;
            using (var g = Graphics.FromImage(image))
            {
                g.Clear(Color.Transparent);
                OnRender(g, Map);
            }
        }

        public abstract void OnRender(Graphics g, IMap map);

        /// <summary>
        /// The features whose geometry (as drawn) intersects the geometry (map coordinates).
        /// </summary>
        public virtual IEnumerable<IFeature> GetFeatures(IGeometry geometry, bool useCustomRenderers = true)
        {
            if (DataSource == null || geometry == null)
            {
                return Enumerable.Empty<IFeature>();
            }
            if (useCustomRenderers && CustomRenderers.Count > 0)
            {
                return CustomRenderers.SelectMany(r => r.GetFeatures(geometry, this)).Distinct();
            }
            var envelope = geometry.EnvelopeInternal;
            return DataSource.Features.OfType<IFeature>()
                             .Where(f =>
                                        {
                                            var featureGeometry = GetMapGeometry(f);
                                            return featureGeometry != null &&
                                                   featureGeometry.EnvelopeInternal.Intersects(envelope) &&
                                                   (geometry is IPoint || featureGeometry.Intersects(geometry));
                                        }).ToList();
        }

        public virtual IEnumerable<IFeature> GetFeatures(Envelope box, bool useCustomRenderers = true)
        {
            if (box == null)
            {
                return Enumerable.Empty<IFeature>();
            }
            if (useCustomRenderers && CustomRenderers.Count > 0)
            {
                return CustomRenderers.SelectMany(r => r.GetFeatures(box, this)).Distinct();
            }
            return DataSource == null
                       ? Enumerable.Empty<IFeature>()
                       : DataSource.Features.OfType<IFeature>().Where(f =>
                                                                         {
                                                                             var featureGeometry = GetMapGeometry(f);
                                                                             return featureGeometry != null && box.Intersects(featureGeometry.EnvelopeInternal);
                                                                         }).ToList();
        }

        /// <summary>
        /// The geometry of the feature in map coordinates.
        /// </summary>
        public virtual IGeometry GetMapGeometry(IFeature feature)
        {
            if (feature.Geometry == null || CoordinateTransformation == null)
            {
                return feature.Geometry;
            }
            return GeometryTransform.TransformGeometry(new GeometryFactory(), feature.Geometry, CoordinateTransformation.MathTransform);
        }

        /// <summary>
        /// A new layer of the same type with the same settings, data and (a copy of the) theme.
        /// </summary>
        public virtual object Clone()
        {
            var clone = (Layer) Activator.CreateInstance(GetType(), true);
            clone.name = name;
            clone.NameIsReadOnly = NameIsReadOnly;
            clone.Visible = Visible;
            clone.Selectable = Selectable;
            clone.ShowInTreeView = ShowInTreeView;
            clone.ExcludeFromMapExtent = ExcludeFromMapExtent;
            clone.Opacity = Opacity;
            clone.ThemeGroup = ThemeGroup;
            clone.AutoUpdateThemeOnDataSourceChanged = AutoUpdateThemeOnDataSourceChanged;
            clone.RenderOrder = RenderOrder;
            clone.coordinateTransformation = coordinateTransformation;
            clone.FeatureEditor = FeatureEditor;
            clone.CustomRenderers = new List<IFeatureRenderer>(CustomRenderers);
            if (dataSource != null)
            {
                clone.DataSource = dataSource;
            }
            if (theme != null)
            {
                clone.theme = (ITheme) theme.Clone();
            }
            return clone;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public virtual void Dispose(bool disposeDataSource)
        {
            if (dataSource != null)
            {
                dataSource.FeaturesChanged -= DataSourceFeaturesChanged;
                if (disposeDataSource)
                {
                    dataSource.Dispose();
                }
            }
            if (image != null)
            {
                image.Dispose();
                image = null;
            }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Brings the theme up to date with the data: a gradient theme that follows the data is
        /// stretched over the value range (of the theme group, when the layer is in one).
        /// </summary>
        protected virtual void UpdateCurrentTheme()
        {
            ThemeIsDirty = false;
            var gradientTheme = Theme as GradientTheme;
            if (!AutoUpdateThemeOnDataSourceChanged || gradientTheme == null)
            {
                return;
            }

            double min, max;
            var map = Map as Map;
            if (!string.IsNullOrEmpty(ThemeGroup) && map != null)
            {
                if (!map.GetDataMinMaxForThemeGroup(ThemeGroup, gradientTheme.AttributeName, out min, out max))
                {
                    return;
                }
            }
            else
            {
                min = MinDataValue;
                max = MaxDataValue;
            }
            gradientTheme.ScaleTo(min, max);
        }

        /// <summary>
        /// Gives the layer the transformation from its coordinate system to that of its map (when
        /// both are known).
        /// </summary>
        protected virtual void UpdateCoordinateTransformation()
        {
            if (Map != null && Map.CoordinateSystem != null && CoordinateSystem != null && SharpMap.Map.CoordinateSystemFactory != null)
            {
                CoordinateTransformation = SharpMap.Map.GetTransformation(CoordinateSystem, Map.CoordinateSystem);
            }
        }

        protected virtual void OnDataChanged()
        {
            if (AutoUpdateThemeOnDataSourceChanged)
            {
                ThemeIsDirty = true;
            }
            RenderRequired = true;
        }

        private void DataSourceFeaturesChanged(object sender, EventArgs e)
        {
            OnDataChanged();
        }

        private IEnumerable<double> GetDataValues()
        {
            var coverageLayer = this as ICoverageLayer;
            if (coverageLayer != null)
            {
                var coverage = coverageLayer.Coverage;
                if (coverage == null || coverage.Components.Count == 0)
                {
                    return Enumerable.Empty<double>();
                }
                var component = coverage.Components[0];
                return new[] { component.MinValue, component.MaxValue }.Where(v => v != null).Select(Convert.ToDouble);
            }

            if (DataSource == null || Theme == null || string.IsNullOrEmpty(Theme.AttributeName))
            {
                return Enumerable.Empty<double>();
            }
            var attributeName = Theme.AttributeName;
            var noDataValues = Theme is Theme && ((Theme) Theme).NoDataValues != null
                                   ? ((Theme) Theme).NoDataValues.Cast<object>().Select(Convert.ToDouble).ToList()
                                   : new List<double>();
            return DataSource.Features.OfType<IFeature>()
                             .Select(f => FeatureAttributes.GetNumericalValue(f, attributeName))
                             .Where(v => !double.IsNaN(v) && !noDataValues.Contains(v));
        }
    }
}
