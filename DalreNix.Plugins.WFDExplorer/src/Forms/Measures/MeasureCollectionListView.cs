/*
 * Edits measure collections. The upper table lists the collections of the MeasuresTreeViewItem set
 * through Data. Focusing a MeasureCollection row shows it in the embedded
 * MeasureCollectionControl, next to the item's measures that belong to no collection. The view
 * listens to the item's MeasureDefinitions list and to each listed collection, so edits elsewhere
 * refresh both tables. The context menu can merge the selected collections or duplicate the
 * focused one. Both actions add to AllMeasures and then call ResetDefinitions, which rebinds the
 * table and subscribes to the new collection as well.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.Forms.Measures
{
    public partial class MeasureCollectionListView : UserControl, IView
    {
        private MeasuresTreeViewItem data;

        public MeasureCollectionListView()
        {
            InitializeComponent();

            measureTableControl1.ContextMenuStrip = contextMenuStrip1;
        }

        public object Data
        {
            get
            {
                return data;
            }
            set
            {
                if (data != null)
                {
                    data.MeasureDefinitions.CollectionChanged -=
                        MeasureDefinitionsCollectionChanged;
                }
                // Any value that is not a MeasuresTreeViewItem makes this cast throw, while null
                // is accepted. ResetDefinitions runs even for null, which unbinds both tables.
                data = (MeasuresTreeViewItem) value;
                ResetDefinitions();
                if (data != null)
                {
                    data.MeasureDefinitions.CollectionChanged +=
                        MeasureDefinitionsCollectionChanged;
                }
            }
        }

        public Image Image
        {
            get { return Resources.wrenchCollection; }
            set { }
        }

        public void EnsureVisible(object item)
        {
            
        }

        bool IView.Visible { get { return Visible; } }

        public ViewInfo ViewInfo { get; set; }

        /// <summary>
        /// Removes the handler from every collection in the current table before rebinding. Without
        /// this, dropped collections would keep refreshing the table, and collections that stay
        /// would get a second handler. Each entry is cast to INotifyCollectionChanged, so every
        /// item in Collections must implement it.
        /// </summary>
        private void ResetDefinitions()
        {
            // unsubscribe from child changes
            if (measureTableControl1.Definitions != null)
            {
                foreach (var definition in measureTableControl1.Definitions)
                {
                    ((INotifyCollectionChanged) definition).CollectionChanged -= DefinitionsCollectionChanged;
                }
            }

            measureTableControl1.Definitions = data != null
                                                   ? data.Collections
                                                   : null;

            // subscribe to changes in each definition
            if (measureTableControl1.Definitions != null)
            {
                foreach (var definition in measureTableControl1.Definitions)
                {
                    ((INotifyCollectionChanged) definition).CollectionChanged += DefinitionsCollectionChanged;
                }
            }

            // The lower control's left table always shows the measures that belong to no
            // collection.
            measureCollectionControl1.DefinedDefinitions = data != null
                                                               ? data.MeasuresWithoutCollections
                                                               : null;
        }

        private void DefinitionsCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            measureTableControl1.RefreshDataOnly();
        }

        /// <summary>
        /// A change to the item's measures recomputes MeasuresWithoutCollections and assigns the
        /// result again. The DefinedDefinitions setter then moves its handler to the new list.
        /// </summary>
        private void MeasureDefinitionsCollectionChanged(
            object sender, NotifyCollectionChangingEventArgs notifyCollectionChangingEventArgs)
        {
            measureCollectionControl1.DefinedDefinitions = data != null
                                                               ? data.MeasuresWithoutCollections
                                                               : null;
        }

        /// <summary>
        /// When the focused row is not a MeasureCollection, or no row is focused, the lower control
        /// is hidden and given null, which detaches it from the previous collection.
        /// </summary>
        private void MeasureTableControl1FocusedRowChanged(object sender,
                                                           EventArgs e)
        {
            var focusedDefinition = measureTableControl1.SelectedDefinition as MeasureCollection;
            measureCollectionControl1.Visible = focusedDefinition != null;
            measureCollectionControl1.MeasureCollection = focusedDefinition;
        }

        private void MergeToolStripMenuItemClick(object sender,
                                                 EventArgs e)
        {
            var selectedMeasureDefinitions = measureTableControl1.GetSelectedObjects();

            var newMeasureCollection =
                MeasureCollectionListViewHelper.MergeCollections(
                    selectedMeasureDefinitions);

            // The helper returns null when fewer than two rows are selected, so nothing is added.
            if (newMeasureCollection == null)
            {
                return;
            }

            data.AllMeasures.Add(newMeasureCollection);

            // Rebinding subscribes to the new collection's changes and shows it before the last
            // row is selected.
            ResetDefinitions();
            measureTableControl1.SelectLastLine();
        }

        private void CreateCopyToolStripMenuItemClick(object sender, EventArgs e)
        {
            var selectedMeasureDefinition = measureTableControl1.SelectedDefinition as MeasureCollection;

            if (selectedMeasureDefinition == null)
            {
                return;
            }

            // The clone is added as a separate collection, and the original stays in the list.
            data.AllMeasures.Add((MeasureCollection)selectedMeasureDefinition.Clone());

            ResetDefinitions();
            measureTableControl1.SelectLastLine();
        }
    }
}
