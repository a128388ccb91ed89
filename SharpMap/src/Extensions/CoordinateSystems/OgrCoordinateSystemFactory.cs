/*
 * Serves coordinate systems from a fixed table keyed by EPSG code, where each entry holds the WKT
 * and the PROJ.4 definition. CreateFromEPSG builds a new OgrCoordinateSystem on every call, so two
 * calls give separate objects that still compare equal by WKT. CreateTransformation hands both
 * systems to a new CoordinateTransformationFactory. SupportedCoordinateSystems builds one system
 * for each key in the table.
 */
using System.Collections.Generic;
using System.Linq;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Extensions.CoordinateSystems;
using log4net;

namespace SharpMap.Extensions.CoordinateSystems
{
    /// <summary>
    /// Makes the coordinate systems of the program from their EPSG codes and the transformations
    /// between them. The systems come from a table of their well-known text (no EPSG database is
    /// at hand): WGS 84 (4326), Amersfoort / RD New (28992) and WGS 84 / Pseudo-Mercator (3857).
    /// </summary>
    public class OgrCoordinateSystemFactory : ICoordinateSystemFactory
    {
        /// <summary>
        /// Used to warn about codes missing from the table.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(OgrCoordinateSystemFactory));

        /// <summary>
        /// The geographic base of 4326. The 3857 text embeds it whole, so both systems name the
        /// same datum and ellipsoid.
        /// </summary>
        private const string Wgs84 =
            "GEOGCS[\"WGS 84\",DATUM[\"WGS_1984\",SPHEROID[\"WGS 84\",6378137,298.257223563,AUTHORITY[\"EPSG\",\"7030\"]],AUTHORITY[\"EPSG\",\"6326\"]]," +
            "PRIMEM[\"Greenwich\",0,AUTHORITY[\"EPSG\",\"8901\"]],UNIT[\"degree\",0.0174532925199433,AUTHORITY[\"EPSG\",\"9122\"]],AUTHORITY[\"EPSG\",\"4326\"]]";

        /// <summary>
        /// Each value is a pair: index 0 is the WKT passed to OgrCoordinateSystem's base, and index
        /// 1 is the PROJ.4 text. A new code needs both entries, in that order.
        /// </summary>
        private static readonly Dictionary<int, string[]> systems = new Dictionary<int, string[]>
            {
                {
                    4326, new[]
                              {
                                  Wgs84,
                                  "+proj=longlat +datum=WGS84 +no_defs"
                              }
                },
                {
                    28992, new[]
                               {
                                   "PROJCS[\"Amersfoort / RD New\",GEOGCS[\"Amersfoort\",DATUM[\"Amersfoort\",SPHEROID[\"Bessel 1841\",6377397.155,299.1528128,AUTHORITY[\"EPSG\",\"7004\"]]," +
                                   "TOWGS84[565.2369,50.0087,465.658,-0.406857,0.350733,-1.87035,4.0812],AUTHORITY[\"EPSG\",\"6289\"]],PRIMEM[\"Greenwich\",0,AUTHORITY[\"EPSG\",\"8901\"]]," +
                                   "UNIT[\"degree\",0.0174532925199433,AUTHORITY[\"EPSG\",\"9122\"]],AUTHORITY[\"EPSG\",\"4289\"]],PROJECTION[\"Oblique_Stereographic\"]," +
                                   "PARAMETER[\"latitude_of_origin\",52.15616055555555],PARAMETER[\"central_meridian\",5.38763888888889],PARAMETER[\"scale_factor\",0.9999079]," +
                                   "PARAMETER[\"false_easting\",155000],PARAMETER[\"false_northing\",463000],UNIT[\"metre\",1,AUTHORITY[\"EPSG\",\"9001\"]],AUTHORITY[\"EPSG\",\"28992\"]]",
                                   "+proj=sterea +lat_0=52.15616055555555 +lon_0=5.38763888888889 +k=0.9999079 +x_0=155000 +y_0=463000 +ellps=bessel " +
                                   "+towgs84=565.2369,50.0087,465.658,-0.406857,0.350733,-1.87035,4.0812 +units=m +no_defs"
                               }
                },
                {
                    3857, new[]
                              {
                                  "PROJCS[\"WGS 84 / Pseudo-Mercator\"," + Wgs84 + ",PROJECTION[\"Pseudo-Mercator\"]," +
                                  "PARAMETER[\"latitude_of_origin\",0],PARAMETER[\"central_meridian\",0],PARAMETER[\"scale_factor\",1]," +
                                  "PARAMETER[\"false_easting\",0],PARAMETER[\"false_northing\",0],UNIT[\"metre\",1,AUTHORITY[\"EPSG\",\"9001\"]],AUTHORITY[\"EPSG\",\"3857\"]]",
                                  "+proj=merc +a=6378137 +b=6378137 +lat_ts=0 +lon_0=0 +x_0=0 +y_0=0 +k=1 +units=m +nadgrids=@null +wktext +no_defs"
                              }
                }
            };

        /// <summary>
        /// The system of the code; null (with a warning) for a code that is not in the table.
        /// </summary>
        public virtual ICoordinateSystem CreateFromEPSG(int code)
        {
            string[] definition;
            // A code missing from the table logs a warning and returns null instead of throwing,
            // so callers must check for null.
            if (!systems.TryGetValue(code, out definition))
            {
                log.WarnFormat("Coordinate system EPSG:{0} is not known", code);
                return null;
            }
            // A new object on every call. Equality by WKT still holds between objects built for
            // the same code.
            return new OgrCoordinateSystem(definition[0], definition[1]);
        }

        public virtual ICoordinateTransformation CreateTransformation(ICoordinateSystem src, ICoordinateSystem dst)
        {
            // A new factory is created for each call, and both systems are passed to it as they
            // are.
            return new CoordinateTransformationFactory().CreateFromCoordinateSystems(src, dst);
        }

        public virtual IList<ICoordinateSystem> SupportedCoordinateSystems
        {
            // Builds new systems on every read. Every key comes from the table, so CreateFromEPSG
            // never returns null or logs a warning here.
            get { return systems.Keys.Select(CreateFromEPSG).ToList(); }
        }
    }
}
