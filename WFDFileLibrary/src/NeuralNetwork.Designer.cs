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
    public class NeuralNetwork {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal NeuralNetwork() {
        }
        
        /// <summary>
        ///   Retourneert de in de cache opgeslagen ResourceManager-exemplaar dat door deze klasse wordt gebruikt.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WFDFileLibrary.NeuralNetwork", typeof(NeuralNetwork).Assembly);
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

        public static byte[] EEE3 {
            get {
                object obj = ResourceManager.GetObject("EEE3", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netBekenmacrofauna {
            get {
                object obj = ResourceManager.GetObject("netBekenmacrofauna", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netBekenoverigewaterflora {
            get {
                object obj = ResourceManager.GetObject("netBekenoverigewaterflora", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netBekenvissen {
            get {
                object obj = ResourceManager.GetObject("netBekenvissen", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netBZOwaterenfytoplankton {
            get {
                object obj = ResourceManager.GetObject("netBZOwaterenfytoplankton", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netBZOwaterenmacrofauna {
            get {
                object obj = ResourceManager.GetObject("netBZOwaterenmacrofauna", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netBZOwaterenmacrofyten {
            get {
                object obj = ResourceManager.GetObject("netBZOwaterenmacrofyten", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netBZOwaterenvissen {
            get {
                object obj = ResourceManager.GetObject("netBZOwaterenvissen", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netDmerenfytoplankton {
            get {
                object obj = ResourceManager.GetObject("netDmerenfytoplankton", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netDmerenmacrofauna {
            get {
                object obj = ResourceManager.GetObject("netDmerenmacrofauna", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netDmerenmacrofyten {
            get {
                object obj = ResourceManager.GetObject("netDmerenmacrofyten", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netDmerenvissen {
            get {
                object obj = ResourceManager.GetObject("netDmerenvissen", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netKanalenfytoplankton {
            get {
                object obj = ResourceManager.GetObject("netKanalenfytoplankton", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netKanalenmacrofauna {
            get {
                object obj = ResourceManager.GetObject("netKanalenmacrofauna", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netKanalenmacrofyten {
            get {
                object obj = ResourceManager.GetObject("netKanalenmacrofyten", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netKanalenvissen {
            get {
                object obj = ResourceManager.GetObject("netKanalenvissen", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netOmerenfytoplankton {
            get {
                object obj = ResourceManager.GetObject("netOmerenfytoplankton", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netOmerenmacrofauna {
            get {
                object obj = ResourceManager.GetObject("netOmerenmacrofauna", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netOmerenmacrofyten {
            get {
                object obj = ResourceManager.GetObject("netOmerenmacrofyten", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netOmerenvissen {
            get {
                object obj = ResourceManager.GetObject("netOmerenvissen", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netSlotenmacrofauna {
            get {
                object obj = ResourceManager.GetObject("netSlotenmacrofauna", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netSlotenmacrofyten {
            get {
                object obj = ResourceManager.GetObject("netSlotenmacrofyten", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netSlotenvissen {
            get {
                object obj = ResourceManager.GetObject("netSlotenvissen", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netSsBekenmacrofauna {
            get {
                object obj = ResourceManager.GetObject("netSsBekenmacrofauna", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netSsBekenoverigewaterflora {
            get {
                object obj = ResourceManager.GetObject("netSsBekenoverigewaterflora", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netSsBekenvissen {
            get {
                object obj = ResourceManager.GetObject("netSsBekenvissen", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netZBwaterenfytoplankton {
            get {
                object obj = ResourceManager.GetObject("netZBwaterenfytoplankton", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netZBwaterenmacrofauna {
            get {
                object obj = ResourceManager.GetObject("netZBwaterenmacrofauna", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netZBwaterenmacrofyten {
            get {
                object obj = ResourceManager.GetObject("netZBwaterenmacrofyten", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] netZBwaterenvissen {
            get {
                object obj = ResourceManager.GetObject("netZBwaterenvissen", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
