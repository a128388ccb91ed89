/*
 * Lets a property grid pick the xyz file and the source and target coordinate systems for an
 * ImportSamplesOperation. The File property shows only the file name of the stored path. Its
 * setter turns what the user typed into a full path: a name without a root is joined to the
 * directory of the current file, and a rooted path is taken as it is. The result is stored only if
 * it names an existing file whose extension is .xyz; otherwise the setter returns and the old path
 * stays. The coordinate systems pass straight through, edited with a coordinate system editor and
 * shown as text by a type converter.
 */
using System.ComponentModel;
using ObraZo.Controls.Swf;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using ObraZo.Utils;
using SharpMap.SpatialOperations;
using GeoAPI.Extensions.CoordinateSystems;
using SharpMap.UI.Forms;
using System.IO;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    [ResourcesDisplayName(typeof (Resources), "ImportSamplesOperationProperties_DisplayName")]
    public class ImportSamplesOperationProperties : SpatialOperationProperties<ImportSamplesOperation>
    {
        [ResourcesCategory(typeof (Resources), "Categories_Input")]
        [ResourcesFileDialogFilter(typeof (Resources), "FileDialogFilter_File_Xyz_file___xyz____xyz")]
        [ResourcesDisplayName(typeof (Resources), "ImportSamplesOperation_File_Displayname")]
        [ResourcesDescription(typeof (Resources), "ImportSamplesOperation_File_Description")]
        [PropertyOrder(3)]
        [Editor(typeof (FileNameUITypeEditor), typeof (System.Drawing.Design.UITypeEditor))]
        public string File
        {
            get
            {
                // Only the name part is shown, so typing the same text back resolves it against
                // the existing directory.
                return Path.GetFileName(data.FilePath);
            }
            set
            {
                // Null input is ignored; empty or whitespace-only input is dropped after Trim
                // below.
                if (value == null)
                {
                    return;
                }

                string filename = value.Trim();
                if(string.IsNullOrEmpty(filename))
                {
                    return;
                }

                string path = null;
                // Example: with FilePath C:\data\a.xyz, typing b.xyz has no root and becomes
                // C:\data\b.xyz, while typing D:\x\c.xyz has a root and is used as it is.
                if(string.IsNullOrEmpty(Path.GetPathRoot(filename)))
                {
                    // assume this truncated filename is relative to original path of existing file. 
                    var directoryName = Path.GetDirectoryName(data.FilePath);
                    // When the current path gives no directory, path stays null; File.Exists(null)
                    // returns false, so the input is dropped.
                    if(directoryName != null)
                    {
                        path = Path.Combine(directoryName, filename);
                    }
                }
                else
                {
                    // Assume path is complete.
                    path = filename;
                }

                // Check if it is a valid file
                if(!System.IO.File.Exists(path))
                {// file does not exist
                    return;
                }
                // The comparison is exact, so a file ending in .XYZ is rejected.
                if(Path.GetExtension(path) != ".xyz")
                {// not an xyz file
                    return;
                }
                // Reached only for an existing file with the .xyz extension.
                data.FilePath = path;
            }
        }

        [ResourcesCategory(typeof (Resources), "Categories_Input")]
        [ResourcesDisplayName(typeof (Resources), "ImportSamplesOperation_Source_CS_Displayname")]
        [ResourcesDescription(typeof (Resources), "ImportSamplesOperation_Source_CS_Description")]
        [PropertyOrder(4)]
        [Editor(typeof (CoordinateSystemTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof (CoordinateSystemStringTypeConverter))]
        public ICoordinateSystem SourceCoordinateSystem
        {
            get
            {
                return data.SourceCoordinateSystem;
            }
            set
            {
                data.SourceCoordinateSystem = value;
            }
        }

        [ResourcesCategory(typeof (Resources), "Categories_Output")]
        [ResourcesDisplayName(typeof (Resources), "ImportSamplesOperation_Target_CS_Displayname")]
        [ResourcesDescription(typeof (Resources), "ImportSamplesOperation_Target_CS_Description")]
        [PropertyOrder(4)]
        [Editor(typeof (CoordinateSystemTypeEditor), typeof (System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof (CoordinateSystemStringTypeConverter))]
        public ICoordinateSystem TargetCoordinateSystem
        {
            get
            {
                return data.TargetCoordinateSystem;
            }
            set
            {
                data.TargetCoordinateSystem = value;
            }
        }
    }
}
