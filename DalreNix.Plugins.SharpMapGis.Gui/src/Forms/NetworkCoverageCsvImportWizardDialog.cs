/*
 * Wizard dialog for importing network coverage values from CSV. It creates its own mapping page
 * and keeps a reference to it. When the user finishes mapping, it copies the file path, mapping,
 * snap tolerance and location format into the importer held in Data.
 */
using System.Collections.Generic;
using ObraZo.Controls;
using ObraZo.Controls.Swf.Csv;
using ObraZo.Utils.Csv.Importer;
using DalreNix.Plugins.SharpMapGis.ImportExport;
using NetTopologySuite.Utilities;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms
{
    public class NetworkCoverageCsvImportWizardDialog : CsvImportWizardDialog
    {
        private NetworkCoverageCsvMappingPage mappingPage;

        protected override ICsvDataSelectionWizardPage CreateCsvMappingPage()
        {
            mappingPage = new NetworkCoverageCsvMappingPage();
            return mappingPage;
        }

        protected override void OnUserFinishedMapping(string filePath, CsvMappingData mappingData)
        {
            var importer = Data as NetworkCoverageCsvFileImporter;
            // If Data is not a NetworkCoverageCsvFileImporter, nothing is set and the call has no
            // effect.
            if (importer == null)
            {
                return;
            }

            importer.FilePath = filePath;
            importer.CsvMappingData = mappingData;
            importer.SnapTolerance = mappingPage.SnapTolerance;
            importer.NetworkLocationFormat = mappingPage.UseBranchChainageAsCoordinates
                                             ? NetworkLocationImportFormat.BranchIdAndChainage
                                             : NetworkLocationImportFormat.XYCoordinates;
        }

        protected override IEnumerable<CsvRequiredField> GetRequiredFields()
        {
            // The mapping page builds its own field set, so the dialog reports none.
            yield break;
        }
    }
}
