/*
 * Builds a new measure collection from a selection of definitions, or returns null when fewer than
 * two are selected. Its name joins the long names of all selected items. Its members are the
 * distinct measures taken only from the selected MeasureCollection items.
 */
using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;

namespace DalreNix.Plugins.WFDExplorer.Forms.Measures
{
    public static class MeasureCollectionListViewHelper
    {
        public static MeasureCollection MergeCollections(
            IEnumerable<IMeasureDefinition> selectedMeasureDefinitions)
        {
            // Count() enumerates the sequence. Non-collection items count toward the minimum of
            // two and their names are used, but they add no members.
            if (selectedMeasureDefinitions == null ||
            selectedMeasureDefinitions.Count() < 2)
            {
                return null;
            }

            // add all measures (distinct) of each selected MeasureCollection
            var collectionsMeasures =
                selectedMeasureDefinitions.OfType<MeasureCollection>()
                                          .Select(mc => mc.Definitions)
                                          .SelectMany(measuresToAdd => measuresToAdd)
                                          .Distinct();

            // With long names "A" and "B", the fold gives " + A + B", and TrimStart gives "A + B".
            // A first name that itself starts with spaces or '+' loses those characters too.
            var mergedName = selectedMeasureDefinitions.Aggregate(
                "", (current, definition) => current + " + " + definition.LongName)
                                        .TrimStart(' ', '+');
            
            var newMeasureCollection = new MeasureCollection()
                                           {
                                               LongName = mergedName,
                                           };

            // The lazy Distinct query runs here and uses the default equality of the definitions,
            // so a measure found in several selected collections is added once.
            foreach (var collectionsMeasure in collectionsMeasures)
            {
                newMeasureCollection.Definitions.Add(collectionsMeasure);
            }
            return newMeasureCollection;
        }
    }
}
