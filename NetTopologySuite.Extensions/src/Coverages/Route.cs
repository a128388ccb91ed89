namespace NetTopologySuite.Extensions.Coverages
{
    /// <summary>
    /// A route over a network: its locations, in order, with the chainage along the route as
    /// value.
    /// </summary>
    public class Route : NetworkCoverage
    {
        public Route() : base("route", false)
        {
        }
    }
}
