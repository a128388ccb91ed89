/*
 * Gives typed, static access to the strings and bitmaps stored in the assembly's embedded
 * resources named NetTopologySuite.Extensions.Properties.Resources. Each property looks up a fixed
 * key through one shared ResourceManager, which is created on first use. Every lookup passes
 * Culture, so setting Culture switches all the texts and images at once.
 */
namespace NetTopologySuite.Extensions.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The texts and images of the grid layers and coverages, read from Resources.resx.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Created lazily by the ResourceManager getter and then reused by every property.
        /// </summary>
        private static ResourceManager resourceMan;

        /// <summary>
        /// Code outside the assembly cannot create an instance, and all other members are static.
        /// </summary>
        internal Resources()
        {
        }

        public static ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    // The base name is the namespace-qualified resource name. If it or the
                    // assembly does not match the embedded resources, lookups throw
                    // MissingManifestResourceException.
                    resourceMan = new ResourceManager("NetTopologySuite.Extensions.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// While null, lookups use the current UI culture. Once set, they use this culture, with
        /// the usual fallback to the neutral resources.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Categories_General
        {
            // GetString returns null when the key is absent from every culture searched. The other
            // string properties work the same way with their own keys.
            get { return ResourceManager.GetString("Categories_General", Culture); }
        }

        public static string Category_Coordinates
        {
            get { return ResourceManager.GetString("Category_Coordinates", Culture); }
        }

        public static string Category_Rendering
        {
            get { return ResourceManager.GetString("Category_Rendering", Culture); }
        }

        public static string Description_LayerCoordinateSystem
        {
            get { return ResourceManager.GetString("Description_LayerCoordinateSystem", Culture); }
        }

        public static string Description_MapCoordinateSystem
        {
            get { return ResourceManager.GetString("Description_MapCoordinateSystem", Culture); }
        }

        public static string Description_Opacity
        {
            get { return ResourceManager.GetString("Description_Opacity", Culture); }
        }

        public static string Description_OptimizeRendering
        {
            get { return ResourceManager.GetString("Description_OptimizeRendering", Culture); }
        }

        public static string Description_RenderAsynchronous
        {
            get { return ResourceManager.GetString("Description_RenderAsynchronous", Culture); }
        }

        public static string Description_RenderTechnology
        {
            get { return ResourceManager.GetString("Description_RenderTechnology", Culture); }
        }

        public static string DisplayName_Grid_layer
        {
            get { return ResourceManager.GetString("DisplayName_Grid_layer", Culture); }
        }

        public static string DisplayName_LayerCoordinateSystem
        {
            get { return ResourceManager.GetString("DisplayName_LayerCoordinateSystem", Culture); }
        }

        public static string DisplayName_MapCoordinateSystem
        {
            get { return ResourceManager.GetString("DisplayName_MapCoordinateSystem", Culture); }
        }

        public static string DisplayName_Opacity
        {
            get { return ResourceManager.GetString("DisplayName_Opacity", Culture); }
        }

        public static string DisplayName_OptimizeRendering
        {
            get { return ResourceManager.GetString("DisplayName_OptimizeRendering", Culture); }
        }

        public static string DisplayName_RenderAsynchronous
        {
            get { return ResourceManager.GetString("DisplayName_RenderAsynchronous", Culture); }
        }

        public static string DisplayName_RenderTechnology
        {
            get { return ResourceManager.GetString("DisplayName_RenderTechnology", Culture); }
        }

        public static string Shared_empty
        {
            get { return ResourceManager.GetString("Shared_empty", Culture); }
        }

        public static Bitmap GridPoint
        {
            // GetObject returns the stored object or null for a missing key. The cast throws
            // InvalidCastException if the resource under this key is not a bitmap.
            get { return (Bitmap) ResourceManager.GetObject("GridPoint", Culture); }
        }

        public static Bitmap GridPointFixed
        {
            get { return (Bitmap) ResourceManager.GetObject("GridPointFixed", Culture); }
        }
    }
}
