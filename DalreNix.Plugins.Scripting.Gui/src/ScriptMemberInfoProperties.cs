/*
 * Exposes a script member's name and documentation as read-only properties for display. Their
 * labels and the shared General category come from resource keys.
 */
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using DalreNix.Plugins.Scripting.Gui.Properties;

namespace DalreNix.Plugins.Scripting.Gui
{
    [ResourcesDisplayName(typeof (Resources), "ScriptMemberInfoProperties_DisplayName")]
    public class ScriptMemberInfoProperties : ObjectProperties<ScriptMemberInfo>
    {
        [ResourcesCategory(typeof (Resources), "ScriptMemberInfoProperties_Category_General")]
        [ResourcesDisplayName(typeof (Resources), "ScriptMemberInfoProperties_Name_DisplayName")]
        public string Name
        {
            get { return data.Name; }
        }

        [ResourcesCategory(typeof(Resources), "ScriptMemberInfoProperties_Category_General")]
        [ResourcesDisplayName(typeof(Resources), "ScriptMemberInfoProperties_Documentation_DisplayName")]
        public string Documentation
        {
            // GetDocumentation is called on every read, so this property keeps no copy of the
            // text.
            get { return data.GetDocumentation(); }
        }
    }
}
