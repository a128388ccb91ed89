using System.Collections.Generic;
using System.Drawing;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Geometries;
using ObraZo.Utils;
using ObraZo.Utils.Collections.Generic;
using SharpMap.Api.Layers;

namespace SharpMap.Api
{
    /// <summary>
    /// A map: layers drawn into an image of <see cref="Size"/> pixels that shows the part of the
    /// world around <see cref="Center"/>, <see cref="Zoom"/> world units wide.
    /// </summary>
    public interface IMap : INameable
    {
        /// <summary>
        /// The layers; the first layer is drawn on top.
        /// </summary>
        IEventedList<ILayer> Layers { get; set; }

        /// <summary>
        /// The size of the map image in pixels.
        /// </summary>
        Size Size { get; set; }

        /// <summary>
        /// The centre of the view in world (map) coordinates.
        /// </summary>
        Coordinate Center { get; set; }

        /// <summary>
        /// The width of the view in world units.
        /// </summary>
        double Zoom { get; set; }

        double WorldHeight { get; }

        double WorldLeft { get; }

        double WorldTop { get; }

        /// <summary>
        /// The width of a pixel in world units.
        /// </summary>
        double PixelWidth { get; }

        double PixelHeight { get; }

        double PixelSize { get; }

        /// <summary>
        /// The part of the world shown.
        /// </summary>
        Envelope Envelope { get; }

        Color BackColor { get; set; }

        /// <summary>
        /// The system of the map coordinates; layers in another system are transformed into it.
        /// </summary>
        ICoordinateSystem CoordinateSystem { get; set; }

        /// <summary>
        /// The last rendered image.
        /// </summary>
        Image Image { get; }

        /// <summary>
        /// Draws the visible layers into <see cref="Image"/> and returns it.
        /// </summary>
        Image Render();

        void ZoomToExtents();

        /// <summary>
        /// Shows the box (grown to the aspect ratio of the image).
        /// </summary>
        void ZoomToFit(Envelope bbox);

        /// <summary>
        /// The bounding box of all layers.
        /// </summary>
        Envelope GetExtents();

        /// <summary>
        /// All layers, those inside group layers too; the group layers themselves when
        /// <paramref name="includeGroupLayers"/>.
        /// </summary>
        IEnumerable<ILayer> GetAllLayers(bool includeGroupLayers);

        /// <summary>
        /// Puts <paramref name="newLayer"/> where <paramref name="layer"/> is (also inside a group).
        /// </summary>
        void ReplaceLayer(ILayer layer, ILayer newLayer);

        PointF WorldToImage(Coordinate p);

        Coordinate ImageToWorld(PointF p);
    }
}
