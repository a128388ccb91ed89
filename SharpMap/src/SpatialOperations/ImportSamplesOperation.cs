/*
 * Reads point samples from a file with XyzFile and returns them from GetPoints, reprojecting X and
 * Y when both a source and a target coordinate system are set and differ. Each setter marks the
 * operation dirty. GetPoints returns the existing output features without reading the file only
 * while the operation is clean and Output has a provider. Transform records the new target system,
 * so the next read reprojects into it. SwitchToDirectory copies the sample file and repoints
 * FilePath at the copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObraZo.Utils.Aop;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Coverages;
using log4net;
using SharpMap.Api;
using SharpMap.CoordinateSystems;
using SharpMap.SpatialOperations;

namespace SharpMap.SpatialOperations
{
    /// <summary>
    /// Spatial operation to import sample sets (wrapper around XyzFile)
    /// </summary>
    [Entity]
    public class ImportSamplesOperation : SampleSpatialOperation
    {
        /// <summary>
        /// Used only to warn about files without the .xyz extension; such files are still read.
        /// </summary>
        private readonly ILog log = LogManager.GetLogger(typeof(ImportSamplesOperation));
        private string filePath;
        private ICoordinateSystem sourceCoordinateSystem;
        private ICoordinateSystem targetCoordinateSystem;

        /// <summary>
        /// Default constructor useful for deep cloning when there is no Input yet.
        /// </summary>
        protected ImportSamplesOperation()
        {
        }

        public ImportSamplesOperation(bool hasMainInput) : base(hasMainInput)
        {
        }

        public virtual string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                SetDirty();
            }
        }

        /// <summary>
        /// Copies the sample file into newDirectory, overwriting any file of the same name there,
        /// then points FilePath at the copy, which also marks the operation dirty.
        /// </summary>
        public virtual void SwitchToDirectory(string newDirectory)
        {
            var oldPath = Path.GetDirectoryName(FilePath);
            if (oldPath == null)
            {
                throw new ArgumentNullException("FilePath", "FilePath cannot be null, something serious is wrong");
            }
            // Full paths are compared, so relative and absolute forms of the same directory count
            // as equal and no copy is made; the string comparison is case-sensitive.
            if (Path.GetFullPath(oldPath) == Path.GetFullPath(newDirectory))
            {
                return;
            }
            var newPath = Path.Combine(newDirectory, Path.GetFileName(FilePath));
            File.Copy(FilePath, newPath, true);
            FilePath = newPath;
        }

        public virtual ICoordinateSystem SourceCoordinateSystem
        {
            get { return sourceCoordinateSystem; }
            set
            {
                sourceCoordinateSystem = value;
                SetDirty();
            }
        }

        public virtual ICoordinateSystem TargetCoordinateSystem
        {
            get { return targetCoordinateSystem; }
            set
            {
                targetCoordinateSystem = value;
                SetDirty();
            }
        }

        /// <summary>
        /// After the base transform, the transformation's target system becomes
        /// TargetCoordinateSystem, and its setter marks the operation dirty.
        /// </summary>
        public override void Transform(ICoordinateTransformation transformation)
        {
            base.Transform(transformation);
            // TargetCS must implement ICoordinateSystem, or this cast throws.
            TargetCoordinateSystem = (ICoordinateSystem) transformation.TargetCS;
        }

        public override IEnumerable<IPointValue> GetPoints()
        {
            // Shortcut that reuses the output features instead of reading the file again.
            if (!Dirty && Output.Provider != null)
            {
                return Output.Provider.Features.OfType<IPointValue>();
            }

            if (!File.Exists(FilePath))
            {
                throw new ArgumentException("Cannot find file " + FilePath);
            }

            if (Path.GetExtension(FilePath) != ".xyz")
            {
                log.WarnFormat("File {0} does not have the extension .xyz (only .xyz import supported for now)", FilePath);
            }

            IList<IPointValue> points = new XyzFile().Read(FilePath, true);

            // A missing or empty result gives null rather than an empty sequence, so callers must
            // check for null.
            if (points == null || !points.Any())
            {
                return null;
            }

            // Interfaces cannot overload !=, so this is reference inequality: two distinct but
            // equivalent systems still cause a transformation.
            if (SourceCoordinateSystem != null && TargetCoordinateSystem != null && SourceCoordinateSystem != TargetCoordinateSystem)
            {
                ICoordinateTransformation ct = SharpMap.Map.CoordinateSystemFactory.CreateTransformation(SourceCoordinateSystem,
                                                                                                         TargetCoordinateSystem);
                foreach (IPointValue point in points)
                {
                    // Only X and Y pass through the transform; each point is changed in place and
                    // its other members stay as read.
                    double[] newPoint = ct.MathTransform.Transform(new[]{point.X, point.Y});
                    point.X = newPoint[0];
                    point.Y = newPoint[1];
                }
            }

            return points;
        }
    }
}
