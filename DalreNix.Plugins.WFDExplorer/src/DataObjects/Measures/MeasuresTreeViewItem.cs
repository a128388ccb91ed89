/*
 * Holds the measure definitions shown under one tree node. It exposes the whole list unchanged,
 * plus two filtered views that split it by whether an entry is a MeasureCollection.
 */
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.Containers;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Measures
{
    public class MeasuresTreeViewItem : Unique<long>
    {
        public MeasuresTreeViewItem(IEventedList<IMeasureDefinition> measureDefinitions)
        {
            // A null argument is replaced by an empty list, so every getter below can use
            // MeasureDefinitions without a null check.
            MeasureDefinitions = measureDefinitions ?? new EventedList<IMeasureDefinition>();
        }

        public IEventedList<IMeasureDefinition> MeasureDefinitions { get; private set; }

        public bool UseAsCollectionList { get; set; }

        public IEventedList<IMeasureDefinition> AllMeasures
        {
            get { return MeasureDefinitions; }
        }

        /// <summary>
        /// Each read builds a new FilteredList over the stored list. Its predicate is the exact
        /// complement of the one in MeasuresWithoutCollections, so every entry passes exactly one
        /// of the two filters.
        /// </summary>
        public FilteredList<IMeasureDefinition> Collections
        {
            get
            {
                return new FilteredList<IMeasureDefinition>(MeasureDefinitions,
                                                      measureDefinition =>
                                                      measureDefinition is MeasureCollection);
            }
        }

        public FilteredList<IMeasureDefinition> MeasuresWithoutCollections
        {
            get
            {
                return new FilteredList<IMeasureDefinition>(MeasureDefinitions,
                                                      measureDefinition =>
                                                      !(measureDefinition is MeasureCollection));
            }
        }
    }
}
