/*
 * Maps a reflection member kind to an icon bitmap from the plugin's resources. Constructors share
 * the method icon, and fields share the property icon.
 */
using System.Drawing;
using System.Reflection;
using DalreNix.Plugins.Scripting.Gui.Properties;

namespace DalreNix.Plugins.Scripting.Gui
{
    public static class MemberTypesImageExtensions
    {
        public static Bitmap GetAsBitmap(this MemberTypes memberType)
        {
            switch (memberType)
            {
                case MemberTypes.Constructor:
                case MemberTypes.Method:
                    return Resources.asterisk_small;
                case MemberTypes.Field:
                case MemberTypes.Property:
                    return Resources.control_stop_square;
                case MemberTypes.Event:
                    return Resources.lightning;
                case MemberTypes.TypeInfo:
                    return Resources.status;
                case MemberTypes.Custom:
                    return Resources.status_away;
                case MemberTypes.NestedType:
                    return Resources.status_offline;
            }

            // Any other value has no icon and gives null, including combined flags such as
            // MemberTypes.All.
            return null;
        }
    }
}
