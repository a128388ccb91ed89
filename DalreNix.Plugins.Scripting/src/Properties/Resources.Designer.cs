namespace DalreNix.Plugins.Scripting.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DalreNix.Plugins.Scripting.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        
        public static global::System.Drawing.Bitmap script_code {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("script_code", resourceCulture))); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DalreNix Scripting Plugin.
        /// </summary>
        public static string ScriptingApplicationPlugin_DisplayName_DalreNix_Scripting_Plugin {
            get { return ResourceManager.GetString("ScriptingApplicationPlugin_DisplayName_DalreNix_Scripting_Plugin", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Runs Python scripts (IronPython) in the application.
        /// </summary>
        public static string ScriptingApplicationPlugin_Description {
            get { return ResourceManager.GetString("ScriptingApplicationPlugin_Description", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading scripting plugin settings from: {0}.config.
        /// </summary>
        public static string ScriptingApplicationPlugin_Application_Loading_scripting_plugin_settings_from___0__config {
            get { return ResourceManager.GetString("ScriptingApplicationPlugin_Application_Loading_scripting_plugin_settings_from___0__config", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Script.
        /// </summary>
        public static string ScriptingApplicationPlugin_GetDataItemInfos_Script {
            get { return ResourceManager.GetString("ScriptingApplicationPlugin_GetDataItemInfos_Script", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Script.
        /// </summary>
        public static string ScriptingApplicationPlugin_GetDataItemInfos_Script_1 {
            get { return ResourceManager.GetString("ScriptingApplicationPlugin_GetDataItemInfos_Script_1", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Running script.
        /// </summary>
        public static string ScriptingApplicationPlugin_RunScript_Running_script {
            get { return ResourceManager.GetString("ScriptingApplicationPlugin_RunScript_Running_script", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to General.
        /// </summary>
        public static string Category_General {
            get { return ResourceManager.GetString("Category_General", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error {0}at line {1}{2} : {3}.
        /// </summary>
        public static string ScriptHost_CreateMessageForLastError_Error__0_at_line__1__2_____3_ {
            get { return ResourceManager.GetString("ScriptHost_CreateMessageForLastError_Error__0_at_line__1__2_____3_", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading assembly {0}.
        /// </summary>
        public static string ScriptHost_CreateRunTime_Loading_assembly__0_ {
            get { return ResourceManager.GetString("ScriptHost_CreateRunTime_Loading_assembly__0_", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not load {0} - because it is not a {1} bit dll.
        /// </summary>
        public static string ScriptHost_AddDllReferences_Could_not_load__0____because_it_is_not_a__1__bit_dll {
            get { return ResourceManager.GetString("ScriptHost_AddDllReferences_Could_not_load__0____because_it_is_not_a__1__bit_dll", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not load {0}.
        /// </summary>
        public static string ScriptHost_AddDllReferences_Could_not_load__0_ {
            get { return ResourceManager.GetString("ScriptHost_AddDllReferences_Could_not_load__0_", resourceCulture); }
        }
    }
}
