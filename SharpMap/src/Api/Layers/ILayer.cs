using System;
using System.Collections.Generic;
using System.Drawing;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using ObraZo.Utils;
using SharpMap.Api.Editors;

namespace SharpMap.Api.Layers
{
    /// <summary>
    /// A layer of a map: draws its data (<see cref="DataSource"/>) in the map with its theme.
    /// </summary>
    public interface ILayer : INameable, ICloneable, IDisposable
    {
        bool NameIsReadOnly { get; set; }

        bool Visible { get; set; }

        /// <summary>
        /// Features of the layer can be selected in the map.
        /// </summary>
        bool Selectable { get; set; }

        bool ReadOnly { get; set; }

        /// <summary>
        /// The layer is listed in the layer tree of the map.
        /// </summary>
        bool ShowInTreeView { get; set; }

        /// <summary>
        /// The layer is left out of the extent of the map (zoom to extents).
        /// </summary>
        bool ExcludeFromMapExtent { get; set; }

        IMap Map { get; set; }

        IFeatureProvider DataSource { get; set; }

        ITheme Theme { get; set; }

        /// <summary>
        /// Layers of one theme group share the value range of their themes.
        /// </summary>
        string ThemeGroup { get; set; }

        /// <summary>
        /// The theme is brought up to date with the data before the next drawing.
        /// </summary>
        bool ThemeIsDirty { get; set; }

        /// <summary>
        /// A changed data source rescales the theme to the new values.
        /// </summary>
        bool AutoUpdateThemeOnDataSourceChanged { get; set; }

        /// <summary>
        /// From the system of the layer to that of the map; null when they are the same.
        /// </summary>
        ICoordinateTransformation CoordinateTransformation { get; set; }

        ICoordinateSystem CoordinateSystem { get; }

        /// <summary>
        /// The bounding box of the layer in map coordinates.
        /// </summary>
        Envelope Envelope { get; }

        /// <summary>
        /// The layer is drawn anew at the next rendering of the map.
        /// </summary>
        bool RenderRequired { get; set; }

        /// <summary>
        /// Layers with a lower order are drawn on top.
        /// </summary>
        int RenderOrder { get; set; }

        float Opacity { get; set; }

        IFeatureEditor FeatureEditor { get; set; }

        IList<IFeatureRenderer> CustomRenderers { get; set; }

        double MinDataValue { get; }

        double MaxDataValue { get; }

        /// <summary>
        /// The image the layer was last drawn into.
        /// </summary>
        Image Image { get; }

        /// <summary>
        /// Draws the layer into <see cref="Image"/>.
        /// </summary>
        void Render();

        void OnRender(Graphics g, IMap map);

        /// <summary>
        /// The features that the geometry (map coordinates) touches.
        /// </summary>
        IEnumerable<IFeature> GetFeatures(IGeometry geometry, bool useCustomRenderers = true);

        IEnumerable<IFeature> GetFeatures(Envelope box, bool useCustomRenderers = true);
    }
}
