namespace WFDFileLibrary {
    /// <summary>
    ///   A strongly typed resource class for the DOSBox files that QBWAT runs in.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class DosBox {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DosBox() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WFDFileLibrary.DosBox", typeof(DosBox).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static byte[] DOSBox_exe {
            get {
                object obj = ResourceManager.GetObject("DOSBox_exe", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] SDL_dll {
            get {
                object obj = ResourceManager.GetObject("SDL_dll", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] SDL_net_dll {
            get {
                object obj = ResourceManager.GetObject("SDL_net_dll", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] dosbox_0_74 {
            get {
                object obj = ResourceManager.GetObject("dosbox_0_74", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
