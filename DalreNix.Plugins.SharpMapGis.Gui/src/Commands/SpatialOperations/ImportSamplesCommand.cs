/*
 * Creates an import-samples operation for an .xyz file the user picks, after asking which
 * coordinate conversion to apply. Point-value layers and grid-like coverages other than network
 * and feature coverages are supported. CreateSpatialOperation runs two dialogs in order: the file
 * choice, then the coordinate conversion. Cancelling either returns null, and no operation is
 * made. The operation gets the file path and the chosen source and target coordinate systems, and
 * its output form comes from DetermineOutputType for the target layer.
 */
using System;
using System.Windows.Forms;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.Extensions.Coverages;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Extensions.CoordinateSystems;
using SharpMap;
using SharpMap.Api.Layers;
using SharpMap.Api.SpatialOperations;
using SharpMap.Layers;
using SharpMap.Rendering.Thematics;
using SharpMap.SpatialOperations;
using SharpMap.UI.Forms;

namespace DalreNix.Plugins.SharpMapGis.Gui.Commands.SpatialOperations
{
    public class ImportSamplesCommand : SpatialOperationCommandBase
    {
        protected override bool FeatureTypeIsSupported(Type type)
        {
            return base.FeatureTypeIsSupported(type) && (typeof (IPointValue).IsAssignableFrom(type) ||
                                                         typeof (ICoverage).IsAssignableFrom(type) &&
                                                         !typeof (INetworkCoverage).IsAssignableFrom(type) &&
                                                         !typeof (IFeatureCoverage).IsAssignableFrom(type));
        }

        protected override bool IsEnabledForLayer(ILayer layer)
        {
            return layer != null && FeatureTypeIsSupported(GetFeatureTypeForLayer(layer));
        }

        protected override string GetOperationPrefix()
        {
            return Resources.ImportSamplesCommand_GetOperationPrefix_Import_samples;
        }

        protected override ISpatialOperation CreateSpatialOperation(ILayer targetLayer)
        {
            // CheckFileExists makes the dialog refuse names of files that do not exist.
            var openFileDialog = new OpenFileDialog
            {
                Filter = string.Format("{0} (*.xyz)|*.xyz", Resources.ImportSamplesCommand_CreateSpatialOperation_xyz_files),
                CheckFileExists = true,
            };

            if (openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return null;
            }

            var sourceCoordinateSystem = SourceLayer.CoordinateSystem;
            var coordinateSystemFactory = Map.CoordinateSystemFactory;
            // Wraps the factory's method as a delegate, so the dialog can build transformations
            // between the systems it offers.
            var createTransformation = new Func<ICoordinateSystem, ICoordinateSystem, ICoordinateTransformation>(
                coordinateSystemFactory.CreateTransformation);

            // Both the source and target start as the source layer's system, so accepting without
            // changes passes that same system as both.
            var coordinateConversionDialog = new CoordinateConversionDialog(sourceCoordinateSystem,
                                                                            sourceCoordinateSystem,
                                                                            coordinateSystemFactory.
                                                                                SupportedCoordinateSystems,
                                                                            createTransformation);
            if (coordinateConversionDialog.ShowDialog() != DialogResult.OK)
            {
                return null;
            }

            // The systems come from the dialog's final choice, not from the layer, so a conversion
            // picked there is applied by the import.
            return new ImportSamplesOperation(DetermineOutputType(targetLayer, typeof(IPointValue)))
                {
                    FilePath = openFileDialog.FileName,
                    SourceCoordinateSystem = coordinateConversionDialog.FromCS,
                    TargetCoordinateSystem = coordinateConversionDialog.ToCS
                };
        }

        private static string GetDataDirectory()
        {
            var sharpMapGisGuiPlugin = SharpMapGisGuiPlugin.Instance;

            return sharpMapGisGuiPlugin != null ? sharpMapGisGuiPlugin.Gui.Application.ProjectDataDirectory : null;
        }
    }
}
