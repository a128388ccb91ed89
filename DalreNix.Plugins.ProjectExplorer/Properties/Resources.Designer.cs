namespace DalreNix.Plugins.ProjectExplorer.Properties {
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
                    resourceMan = new global::System.Resources.ResourceManager("DalreNix.Plugins.ProjectExplorer.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        
        public static global::System.Drawing.Bitmap Project {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Project", resourceCulture))); }
        }
        
        public static global::System.Drawing.Bitmap Folder {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Folder", resourceCulture))); }
        }
        
        public static global::System.Drawing.Bitmap DataItem {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("DataItem", resourceCulture))); }
        }
        
        public static global::System.Drawing.Bitmap CompositeModel {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("CompositeModel", resourceCulture))); }
        }
        
        public static global::System.Drawing.Bitmap PlayAll {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("PlayAll", resourceCulture))); }
        }
        
        public static global::System.Drawing.Bitmap DeleteHS {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("DeleteHS", resourceCulture))); }
        }
        
        public static global::System.Drawing.Bitmap cog1 {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("cog1", resourceCulture))); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Project.
        /// </summary>
        public static string ProjectTreeView_Text {
            get { return ResourceManager.GetString("ProjectTreeView_Text", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open.
        /// </summary>
        public static string ProjectTreeView_Open {
            get { return ResourceManager.GetString("ProjectTreeView_Open", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete.
        /// </summary>
        public static string ProjectTreeView_Delete {
            get { return ResourceManager.GetString("ProjectTreeView_Delete", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add.
        /// </summary>
        public static string FolderNodePresenter_Add {
            get { return ResourceManager.GetString("FolderNodePresenter_Add", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to General.
        /// </summary>
        public static string FolderNodePresenter_General {
            get { return ResourceManager.GetString("FolderNodePresenter_General", resourceCulture); }
        }
    }
}
