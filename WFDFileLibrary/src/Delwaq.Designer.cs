namespace WFDFileLibrary {
    /// <summary>
    ///   Een sterk getypeerde resourceklasse voor het opzoeken van gelokaliseerde tekenreeksen e.d.
    /// </summary>
    // Deze klasse is automatisch gegenereerd door de klasse StronglyTypedResourceBuilder
    // met gebruik van een hulpprogramma zoals ResGen of Visual Studio.
    // Als u een lid wilt toevoegen of verwijderen, bewerkt u het .ResX-bestand en voert u ResGen
    // opnieuw uit met de optie /str, of u bouwt uw VS-project opnieuw.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Delwaq {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Delwaq() {
        }
        
        /// <summary>
        ///   Retourneert de in de cache opgeslagen ResourceManager-exemplaar dat door deze klasse wordt gebruikt.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WFDFileLibrary.Delwaq", typeof(Delwaq).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overschrijft de CurrentUICulture-eigenschap van de huidige thread voor alle
        ///   resource-opzoekingen die deze sterk getypeerde resourceklasse gebruiken.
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

        public static byte[] Delwaq_Wasteload {
            get {
                object obj = ResourceManager.GetObject("Delwaq_Wasteload", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] DELWAQ1 {
            get {
                object obj = ResourceManager.GetObject("DELWAQ1", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] DELWAQ2 {
            get {
                object obj = ResourceManager.GetObject("DELWAQ2", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] DFORRT {
            get {
                object obj = ResourceManager.GetObject("DFORRT", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] domain {
            get {
                object obj = ResourceManager.GetObject("domain", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] libiomp5md {
            get {
                object obj = ResourceManager.GetObject("libiomp5md", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] proc_def {
            get {
                object obj = ResourceManager.GetObject("proc_def", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] proc_def1 {
            get {
                object obj = ResourceManager.GetObject("proc_def1", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] pthreadvce {
            get {
                object obj = ResourceManager.GetObject("pthreadvce", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] stofbal {
            get {
                object obj = ResourceManager.GetObject("stofbal", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] stofbal_dioconfig {
            get {
                object obj = ResourceManager.GetObject("stofbal_dioconfig", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] waq_plugin_wasteload {
            get {
                object obj = ResourceManager.GetObject("waq_plugin_wasteload", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
