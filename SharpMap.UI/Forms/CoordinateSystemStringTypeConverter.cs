/*
 * Converts a coordinate system to and from the text ToText builds. ConvertTo shows null as the
 * "<empty>" marker, and ConvertFrom maps that marker or blank text back to null. Any other text is
 * looked up among the supported systems of Map.CoordinateSystemFactory, so a round trip works only
 * for systems that factory offers.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GeoAPI.Extensions.CoordinateSystems;

namespace SharpMap.UI.Forms
{
    /// <summary>
    /// Shows a coordinate system by its name (and EPSG code) and reads it back from that text
    /// among the coordinate systems of the map's factory.
    /// </summary>
    public class CoordinateSystemStringTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string))
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
            var coordinateSystem = value as ICoordinateSystem;
            return coordinateSystem != null ? ToText(coordinateSystem) : "<empty>";
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }
            // Without a factory nothing can be looked up, so any text yields null.
            if (text.Trim().Length == 0 || text == "<empty>" || Map.CoordinateSystemFactory == null)
            {
                return null;
            }
            // Exact, case-sensitive match on either the full text or the bare name, so a typed
            // name without its code is found too; the first match wins and no match gives null.
            return Map.CoordinateSystemFactory.SupportedCoordinateSystems.FirstOrDefault(cs => ToText(cs) == text || cs.Name == text);
        }

        /// <summary>
        /// "Name (EPSG:code)", or the name for a system without an authority code.
        /// </summary>
        public static string ToText(ICoordinateSystem coordinateSystem)
        {
            // Example: name "WGS 84" with code 4326 gives "WGS 84 (EPSG:4326)"; a code of zero or
            // below gives just the name.
            return coordinateSystem.AuthorityCode > 0
                       ? string.Format("{0} (EPSG:{1})", coordinateSystem.Name, coordinateSystem.AuthorityCode)
                       : coordinateSystem.Name;
        }
    }
}
