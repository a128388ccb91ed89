using System.Text;
using BruTile.Web;
using SharpMap.Api.Layers;

namespace SharpMap.Extensions.Layers
{
    /// <summary>
    /// Bing maps as background: aerial photos, roads or both (<see cref="MapType"/>, the name of a
    /// <see cref="BingMapType"/>).
    /// </summary>
    public class BingLayer : BackGroundMapLayer
    {
        public BingLayer()
        {
            Name = "Bing";
            MapType = BingMapType.Roads.ToString();
        }

        public virtual string MapType { get; set; }

        protected override string GetTileUrl(int x, int y, int level)
        {
            string kind, extension;
            switch (MapType)
            {
                case "Aerial":
                    kind = "a";
                    extension = "jpeg";
                    break;
                case "Hybrid":
                    kind = "h";
                    extension = "jpeg";
                    break;
                default:
                    kind = "r";
                    extension = "png";
                    break;
            }
            var quadKey = GetQuadKey(x, y, level);
            return string.Format("https://ecn.t{0}.tiles.virtualearth.net/tiles/{1}{2}.{3}?g=1", (x + y) % 4, kind, quadKey, extension);
        }

        /// <summary>
        /// The tile number as Bing writes it: per level from the top, the quadrant digit (x bit +
        /// 2 * y bit).
        /// </summary>
        private static string GetQuadKey(int x, int y, int level)
        {
            var key = new StringBuilder();
            for (var i = level; i > 0; i--)
            {
                var mask = 1 << (i - 1);
                var digit = ((x & mask) != 0 ? 1 : 0) + ((y & mask) != 0 ? 2 : 0);
                key.Append(digit);
            }
            return key.ToString();
        }
    }
}
