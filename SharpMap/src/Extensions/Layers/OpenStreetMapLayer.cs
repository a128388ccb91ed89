/*
 * A background map layer whose tiles come from the OpenStreetMap tile server. The layer is named
 * on construction.
 */
using System.Globalization;
using SharpMap.Api.Layers;

namespace SharpMap.Extensions.Layers
{
    /// <summary>
    /// The OpenStreetMap street map as background.
    /// </summary>
    public class OpenStreetMapLayer : BackGroundMapLayer
    {
        public OpenStreetMapLayer()
        {
            Name = "OpenStreetMap";
        }

        protected override string GetTileUrl(int x, int y, int level)
        {
            // The tile path is level, then x, then y. The numbers are formatted with the invariant
            // culture whatever the current culture is.
            return string.Format(CultureInfo.InvariantCulture, "https://tile.openstreetmap.org/{0}/{1}/{2}.png", level, x, y);
        }
    }
}
