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
    public class QBWat {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal QBWat() {
        }
        
        /// <summary>
        ///   Retourneert de in de cache opgeslagen ResourceManager-exemplaar dat door deze klasse wordt gebruikt.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WFDFileLibrary.QBWat", typeof(QBWat).Assembly);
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
        
        public static byte[] AANTAL_K_SCH {
            get {
                object obj = ResourceManager.GetObject("AANTAL_K_SCH", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] IPSS_SCH {
            get {
                object obj = ResourceManager.GetObject("IPSS_SCH", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] PISCES_DTC {
            get {
                object obj = ResourceManager.GetObject("PISCES_DTC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] PISCES_IXC {
            get {
                object obj = ResourceManager.GetObject("PISCES_IXC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATA_DTA {
            get {
                object obj = ResourceManager.GetObject("QBW_DATA_DTA", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATA_DTB {
            get {
                object obj = ResourceManager.GetObject("QBW_DATA_DTB", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATA_DTX {
            get {
                object obj = ResourceManager.GetObject("QBW_DATA_DTX", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATA_DTY {
            get {
                object obj = ResourceManager.GetObject("QBW_DATA_DTY", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATA_IXA {
            get {
                object obj = ResourceManager.GetObject("QBW_DATA_IXA", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATA_IXB {
            get {
                object obj = ResourceManager.GetObject("QBW_DATA_IXB", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATA_IXX {
            get {
                object obj = ResourceManager.GetObject("QBW_DATA_IXX", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATA_IXY {
            get {
                object obj = ResourceManager.GetObject("QBW_DATA_IXY", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATA_OPS {
            get {
                object obj = ResourceManager.GetObject("QBW_DATA_OPS", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATB_DTA {
            get {
                object obj = ResourceManager.GetObject("QBW_DATB_DTA", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATB_DTB {
            get {
                object obj = ResourceManager.GetObject("QBW_DATB_DTB", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATB_DTX {
            get {
                object obj = ResourceManager.GetObject("QBW_DATB_DTX", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATB_DTY {
            get {
                object obj = ResourceManager.GetObject("QBW_DATB_DTY", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATB_IXA {
            get {
                object obj = ResourceManager.GetObject("QBW_DATB_IXA", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATB_IXB {
            get {
                object obj = ResourceManager.GetObject("QBW_DATB_IXB", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATB_IXX {
            get {
                object obj = ResourceManager.GetObject("QBW_DATB_IXX", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATB_IXY {
            get {
                object obj = ResourceManager.GetObject("QBW_DATB_IXY", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATB_OPS {
            get {
                object obj = ResourceManager.GetObject("QBW_DATB_OPS", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATC_DTA {
            get {
                object obj = ResourceManager.GetObject("QBW_DATC_DTA", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATC_DTB {
            get {
                object obj = ResourceManager.GetObject("QBW_DATC_DTB", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATC_DTC {
            get {
                object obj = ResourceManager.GetObject("QBW_DATC_DTC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATC_DTX {
            get {
                object obj = ResourceManager.GetObject("QBW_DATC_DTX", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATC_DTY {
            get {
                object obj = ResourceManager.GetObject("QBW_DATC_DTY", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATC_IXA {
            get {
                object obj = ResourceManager.GetObject("QBW_DATC_IXA", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATC_IXB {
            get {
                object obj = ResourceManager.GetObject("QBW_DATC_IXB", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATC_IXC {
            get {
                object obj = ResourceManager.GetObject("QBW_DATC_IXC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATC_IXX {
            get {
                object obj = ResourceManager.GetObject("QBW_DATC_IXX", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATC_IXY {
            get {
                object obj = ResourceManager.GetObject("QBW_DATC_IXY", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATC_OPS {
            get {
                object obj = ResourceManager.GetObject("QBW_DATC_OPS", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATD_DIY {
            get {
                object obj = ResourceManager.GetObject("QBW_DATD_DIY", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATD_DTA {
            get {
                object obj = ResourceManager.GetObject("QBW_DATD_DTA", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATD_DTB {
            get {
                object obj = ResourceManager.GetObject("QBW_DATD_DTB", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATD_DTX {
            get {
                object obj = ResourceManager.GetObject("QBW_DATD_DTX", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATD_DTY {
            get {
                object obj = ResourceManager.GetObject("QBW_DATD_DTY", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATD_IXA {
            get {
                object obj = ResourceManager.GetObject("QBW_DATD_IXA", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATD_IXB {
            get {
                object obj = ResourceManager.GetObject("QBW_DATD_IXB", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATD_IXX {
            get {
                object obj = ResourceManager.GetObject("QBW_DATD_IXX", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATD_IXY {
            get {
                object obj = ResourceManager.GetObject("QBW_DATD_IXY", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATD_OPS {
            get {
                object obj = ResourceManager.GetObject("QBW_DATD_OPS", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATV_DIY {
            get {
                object obj = ResourceManager.GetObject("QBW_DATV_DIY", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATV_DTA {
            get {
                object obj = ResourceManager.GetObject("QBW_DATV_DTA", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATV_DTB {
            get {
                object obj = ResourceManager.GetObject("QBW_DATV_DTB", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATV_DTX {
            get {
                object obj = ResourceManager.GetObject("QBW_DATV_DTX", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATV_DTY {
            get {
                object obj = ResourceManager.GetObject("QBW_DATV_DTY", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATV_IXA {
            get {
                object obj = ResourceManager.GetObject("QBW_DATV_IXA", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATV_IXB {
            get {
                object obj = ResourceManager.GetObject("QBW_DATV_IXB", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATV_IXX {
            get {
                object obj = ResourceManager.GetObject("QBW_DATV_IXX", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATV_IXY {
            get {
                object obj = ResourceManager.GetObject("QBW_DATV_IXY", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_DATV_OPS {
            get {
                object obj = ResourceManager.GetObject("QBW_DATV_OPS", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static byte[] QBW_EXE {
            get {
                object obj = ResourceManager.GetObject("QBW_EXE", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static System.Drawing.Icon qbw_ico {
            get {
                object obj = ResourceManager.GetObject("qbw_ico", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static byte[] QBW_INDC_SCH {
            get {
                object obj = ResourceManager.GetObject("QBW_INDC_SCH", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_INDW_SCH {
            get {
                object obj = ResourceManager.GetObject("QBW_INDW_SCH", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] qbw_opm {
            get {
                object obj = ResourceManager.GetObject("qbw_opm", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_OVR {
            get {
                object obj = ResourceManager.GetObject("QBW_OVR", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_VISS_SCH {
            get {
                object obj = ResourceManager.GetObject("QBW_VISS_SCH", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_WRD_SCH {
            get {
                object obj = ResourceManager.GetObject("QBW_WRD_SCH", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] QBW_WRDE_SCH {
            get {
                object obj = ResourceManager.GetObject("QBW_WRDE_SCH", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] qbwat_exe {
            get {
                object obj = ResourceManager.GetObject("qbwat_exe", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static System.Drawing.Icon qbwat_ico {
            get {
                object obj = ResourceManager.GetObject("qbwat_ico", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        public static string qbwat_reg {
            get {
                return ResourceManager.GetString("qbwat_reg", resourceCulture);
            }
        }

        public static byte[] TCNDIA03_DTC {
            get {
                object obj = ResourceManager.GetObject("TCNDIA03_DTC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TCNDIA03_IXC {
            get {
                object obj = ResourceManager.GetObject("TCNDIA03_IXC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TCNMIN03_DTC {
            get {
                object obj = ResourceManager.GetObject("TCNMIN03_DTC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TCNMIN03_IXC {
            get {
                object obj = ResourceManager.GetObject("TCNMIN03_IXC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] Tvflora_dtc {
            get {
                object obj = ResourceManager.GetObject("Tvflora_dtc", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TVFLORA_IXC {
            get {
                object obj = ResourceManager.GetObject("TVFLORA_IXC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TVW_NLD_DTC {
            get {
                object obj = ResourceManager.GetObject("TVW_NLD_DTC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TVW_NLD_IXC {
            get {
                object obj = ResourceManager.GetObject("TVW_NLD_IXC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TWN4_DIA_DTC {
            get {
                object obj = ResourceManager.GetObject("TWN4_DIA_DTC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TWN4_DIA_IXC {
            get {
                object obj = ResourceManager.GetObject("TWN4_DIA_IXC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TWN4_FPL_DTC {
            get {
                object obj = ResourceManager.GetObject("TWN4_FPL_DTC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TWN4_FPL_IXC {
            get {
                object obj = ResourceManager.GetObject("TWN4_FPL_IXC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TWN4_MEV_DTC {
            get {
                object obj = ResourceManager.GetObject("TWN4_MEV_DTC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TWN4_MEV_IXC {
            get {
                object obj = ResourceManager.GetObject("TWN4_MEV_IXC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TWN4_MFY_DTC {
            get {
                object obj = ResourceManager.GetObject("TWN4_MFY_DTC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TWN4_MFY_IXC {
            get {
                object obj = ResourceManager.GetObject("TWN4_MFY_IXC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TWN4_VIS_DTC {
            get {
                object obj = ResourceManager.GetObject("TWN4_VIS_DTC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TWN4_VIS_IXC {
            get {
                object obj = ResourceManager.GetObject("TWN4_VIS_IXC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TWN4_VSL_DTC {
            get {
                object obj = ResourceManager.GetObject("TWN4_VSL_DTC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TWN4_VSL_IXC {
            get {
                object obj = ResourceManager.GetObject("TWN4_VSL_IXC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TWN4XMEV_DTC {
            get {
                object obj = ResourceManager.GetObject("TWN4XMEV_DTC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TWN4XMEV_IXC {
            get {
                object obj = ResourceManager.GetObject("TWN4XMEV_IXC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] Twndiat_dtc {
            get {
                object obj = ResourceManager.GetObject("Twndiat_dtc", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TWNDIAT_IXC {
            get {
                object obj = ResourceManager.GetObject("TWNDIAT_IXC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TWNPHYT_DTC {
            get {
                object obj = ResourceManager.GetObject("TWNPHYT_DTC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] TWNPHYT_IXC {
            get {
                object obj = ResourceManager.GetObject("TWNPHYT_IXC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] VISSEN_DTC {
            get {
                object obj = ResourceManager.GetObject("VISSEN_DTC", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static byte[] VISSEN_IXC {
            get {
                object obj = ResourceManager.GetObject("VISSEN_IXC", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
