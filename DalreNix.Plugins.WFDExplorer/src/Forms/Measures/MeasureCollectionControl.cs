/*
 * Shows two measure tables side by side: the left one lists the definitions passed in through
 * DefinedDefinitions, and the right one lists the definitions of the MeasureCollection being
 * edited. The buttons copy the rows selected on the left into that collection, or remove the rows
 * selected on the right from it. Both setters move a CollectionChanged handler from the old list
 * to the new one, so each table redraws itself when its backing list changes. The buttons only
 * edit the collection's Definitions list, and the selection table is refreshed by that change
 * event. Dispose sets both properties to null so the handlers are detached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;

namespace DalreNix.Plugins.WFDExplorer.Forms.Measures
{
    public partial class MeasureCollectionControl : UserControl
    {
        private MeasureCollection measureCollection;

        public MeasureCollectionControl()
        {
            InitializeComponent();
        }

        public IEventedList<IMeasureDefinition> DefinedDefinitions
        {
            set
            {
                // Detach from the old list before replacing it, or a list no longer shown would
                // keep refreshing this table; assigning null only detaches.
                if (measureTableControlTotal.Definitions != null)
                {
                    measureTableControlTotal.Definitions.CollectionChanged -= RefreshTableControlTotal;
                }
                measureTableControlTotal.Definitions = value;
                if (measureTableControlTotal.Definitions != null)
                {
                    measureTableControlTotal.Definitions.CollectionChanged += RefreshTableControlTotal;
                }
            }
        }

        public MeasureCollection MeasureCollection
        {
            set
            {
                // Detach from the previous collection first, otherwise switching collections would
                // leave the old list refreshing the selection table.
                if (measureCollection != null)
                {
                    measureCollection.Definitions.CollectionChanged -= RefreshTableControlSelection;
                }
                measureCollection = value;
                // update if not null
                measureTableControlSelection.Definitions = measureCollection != null ? measureCollection.Definitions : null;
                if (measureCollection != null)
                {
                    measureCollection.Definitions.CollectionChanged += RefreshTableControlSelection;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Assigning null runs both setters, which remove this control's handlers from
                // lists that may outlive it.
                DefinedDefinitions = null;
                MeasureCollection = null;
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void RefreshTableControlTotal(object sender,
                                              NotifyCollectionChangingEventArgs e)
        {
            measureTableControlTotal.RefreshTable();
        }

        private void RefreshTableControlSelection(object sender,
                                                  NotifyCollectionChangingEventArgs e)
        {
            measureTableControlSelection.RefreshTable();
        }

        private void MeasureTableControlTotalMouseEnter(object sender,
                                                        EventArgs e)
        {
            measureTableControlTotal.Focus();
        }

        private void MeasureTableControlSelectionMouseEnter(object sender,
                                                            EventArgs e)
        {
            measureTableControlSelection.Focus();
        }

        private void ButtonAddToSelectedClick(object sender,
                                              EventArgs e)
        {
            var selectedDefinitions = measureTableControlTotal.GetSelectedObjects();
            if (measureCollection == null ||
                measureCollection.Definitions == null ||
                selectedDefinitions == null ||
                !selectedDefinitions.Any())
            {
                return;
            }

            // Skips definitions the collection already holds, so nothing is added twice. For
            // example, selecting A and B while the collection holds A adds only B. Because Where
            // is lazy, Contains runs during the loop, so an item selected twice is also added
            // once.
            IEnumerable<IMeasureDefinition> definitionsToAdd =
                selectedDefinitions.Where(i => !measureCollection.Definitions.Contains(i));

            foreach (var definition in definitionsToAdd)
            {
                measureCollection.Definitions.Add(definition);
            }
        }

        private void ButtonRemoveFromSelectedClick(object sender,
                                                   EventArgs e)
        {
            var selectedDefinitions = measureTableControlSelection.GetSelectedObjects();
            if (measureCollection == null ||
                measureCollection.Definitions == null ||
                selectedDefinitions == null ||
                !selectedDefinitions.Any())
            {
                return;
            }
            // Each removal raises the change event that refreshes this table, and the selection is
            // cleared afterwards because it still points at rows that have just been removed.
            foreach (var definition in selectedDefinitions)
            {
                measureCollection.Definitions.Remove(definition);
            }
            measureTableControlSelection.ClearSelection();
        }
    }
}
