// Stand-in for BruTile.Web (outside code, not served): the kinds of Bing map tiles.
namespace BruTile.Web
{
    public enum BingMapType
    {
        Roads,
        Aerial,
        Hybrid
    }
}
