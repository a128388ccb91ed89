namespace DalreNix.Gui.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DalreNix.Gui.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plugin {0} does not have an image..
        /// </summary>
        internal static string PluginStatusControl_UpdateInfo_Plugin__0__does_not_have_an_image_ {
            get { return ResourceManager.GetString("PluginStatusControl_UpdateInfo_Plugin__0__does_not_have_an_image_", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable.
        /// </summary>
        internal static string PluginStatusControl_UpdateInfo_Disable {
            get { return ResourceManager.GetString("PluginStatusControl_UpdateInfo_Disable", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable.
        /// </summary>
        internal static string PluginStatusControl_UpdateInfo_Enable {
            get { return ResourceManager.GetString("PluginStatusControl_UpdateInfo_Enable", resourceCulture); }
        }
    }
}
