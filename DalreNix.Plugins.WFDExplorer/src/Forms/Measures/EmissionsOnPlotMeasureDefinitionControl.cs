/*
 * Keeps two drop-downs, an area division and one of its subsets, in step with an emissions-on-plot
 * measure. Setting AreaDivisions moves the change subscriptions to the new list and rebuilds the
 * area box. Setting EmissionsOnPlotMeasure runs SyncMeasureAndComboBoxes. That copies the
 * measure's choice into the boxes when the choice is still present in the lists, and otherwise
 * writes the boxes' selection into the measure. Picking an area rebinds the subset box to that
 * area's SubSets. Two flags let the selection handlers tell code-driven changes, which must not
 * touch the measure, from user choices.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.EmissionsOnPlotMeasures;

namespace DalreNix.Plugins.WFDExplorer.Forms.Measures
{
    public partial class EmissionsOnPlotMeasureDefinitionControl : UserControl
    {
        private EmissionsOnPlotMeasureDefinition emissionsOnPlotMeasure;
        private IEventedList<AreaDivision> areaDivisions;

        /// <summary>
        /// True while the area box is being rebound, so selection events raised by the rebinding
        /// leave the measure unchanged.
        /// </summary>
        private bool updatingComboBoxes;
        /// <summary>
        /// True while the measure and the boxes are being reconciled, so setting SelectedItem from
        /// the measure does not write back into it.
        /// </summary>
        private bool syncingMeasureAndComboBoxes;

        public EmissionsOnPlotMeasureDefinitionControl()
        {
            InitializeComponent();
        }

        public EmissionsOnPlotMeasureDefinition EmissionsOnPlotMeasure
        {
            set
            {
                emissionsOnPlotMeasure = value;
                // Does nothing until both the measure and AreaDivisions are set.
                SyncMeasureAndComboBoxes();
            }

        }

        public IEventedList<AreaDivision> AreaDivisions
        {
            set
            {
                // Unsubscribes from the old list first so that its later changes no longer rebuild
                // this control. The casts assume the list also implements INotifyPropertyChanged.
                if (areaDivisions != null)
                {
                    // Unsubscribe event handler.
                    areaDivisions.CollectionChanged -= UpdateAreaDivisionAndSubSetComboBoxes;
                    ((INotifyPropertyChanged)areaDivisions).PropertyChanged -= UpdateAreaDivisionAndSubSetComboBoxes;
                }

                areaDivisions = value;

                if (areaDivisions != null)
                {
                    // Subscribe event handlers.
                    areaDivisions.CollectionChanged += UpdateAreaDivisionAndSubSetComboBoxes;
                    ((INotifyPropertyChanged)areaDivisions).PropertyChanged += UpdateAreaDivisionAndSubSetComboBoxes;
                }

                // Runs even for a null list, which unbinds the area box.
                UpdateAreaDivisionAndSubSetComboBoxes();
            }
        }

        private AreaDivision SelectedAreaDivision
        {
            get
            {
                return selectedAreaDivisionComboBox.SelectedItem as AreaDivision;
            }
            set
            {
                selectedAreaDivisionComboBox.SelectedItem = value;
            }
        }

        private SubSet SelectedSubSet
        {
            get
            {
                return selectedSubSetComboBox.SelectedItem as SubSet;
            }
            set
            {
                selectedSubSetComboBox.SelectedItem = value;
            }
        }

        /// <summary>
        /// Picks the first area division and its first subset only where nothing is selected yet,
        /// so an existing selection survives a rebuild. Empty lists leave the selection null.
        /// </summary>
        private void InitializeAreaDivisionAndSubSetComboBoxes()
        {
            // Initialize selected item based on contents of AreaDivisions.
            if (SelectedAreaDivision == null && areaDivisions != null)
            {
                SelectedAreaDivision = areaDivisions.FirstOrDefault();
            }

            if (areaDivisions == null)
            {
                return;
            }

            if (SelectedSubSet == null && SelectedAreaDivision != null)
            {
                SelectedSubSet = SelectedAreaDivision.SubSets.FirstOrDefault();
            }
        }

        /// <summary>
        /// Reconciles the area first and the subset second, because the subset check depends on
        /// which area ends up selected.
        /// </summary>
        private void SyncMeasureAndComboBoxes()
        {
            if (emissionsOnPlotMeasure == null || areaDivisions == null) return;

            syncingMeasureAndComboBoxes = true;

            // Sync emissionsOnPlotMeasure with the ComboBoxes and vice versa.

            if (emissionsOnPlotMeasure.AreaDivision == null ||
                !areaDivisions.Contains(emissionsOnPlotMeasure.AreaDivision))
            {
                // The measure takes the box selection when its own area is missing or no longer in
                // the list. That selection may be null.
                emissionsOnPlotMeasure.AreaDivision = SelectedAreaDivision;
            }
            else
            {
                // Setting SelectedItem raises the area box's SelectedIndexChanged, which rebinds
                // the subset box. The syncing flag keeps that handler from clearing the measure's
                // subset.
                SelectedAreaDivision = emissionsOnPlotMeasure.AreaDivision;
            }

            // The measure keeps its subset only when the selected area's SubSets contains it. A
            // null subset, no selected area and a null SubSets list all make the measure take the
            // subset box's selection.
            if (emissionsOnPlotMeasure.SubSet == null ||
                SelectedAreaDivision == null)
            {
                emissionsOnPlotMeasure.SubSet = SelectedSubSet;
            }
            else if (SelectedAreaDivision.SubSets == null)
            {
                emissionsOnPlotMeasure.SubSet = SelectedSubSet;
            } 
            else if (!SelectedAreaDivision.SubSets.Contains(emissionsOnPlotMeasure.SubSet))
            {
                emissionsOnPlotMeasure.SubSet = SelectedSubSet;
            }
            else
            {
                SelectedSubSet = emissionsOnPlotMeasure.SubSet;
            }

            syncingMeasureAndComboBoxes = false;
        }

        private void UpdateAreaDivisionAndSubSetComboBoxes(object sender, EventArgs e)
        {
            UpdateAreaDivisionAndSubSetComboBoxes();
        }

        private void UpdateAreaDivisionAndSubSetComboBoxes()
        {
            updatingComboBoxes = true;

            // This code assumes that the AreaDivisions list has been set BEFORE setting the EmissionsOnPlotMeasure.
            selectedAreaDivisionComboBox.DataSource = null;
            // Clearing first makes the reassignment rebind the box even when the same list
            // instance is passed again after a change event.
            selectedAreaDivisionComboBox.DataSource = areaDivisions;

            if (areaDivisions != null)
            {
                // Name is used both as the shown text and as the value member.
                selectedAreaDivisionComboBox.DisplayMember = "Name";
                selectedAreaDivisionComboBox.ValueMember = "Name";

                InitializeAreaDivisionAndSubSetComboBoxes();
                SyncMeasureAndComboBoxes();
            }

            updatingComboBoxes = false;
        }

        /// <summary>
        /// Runs both for user picks and for selection changes made by code. Only the write to the
        /// measure is guarded by the flags.
        /// </summary>
        private void SelectedAreaDivisionComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // Unsubscribe and loose old SubSets.
            if (selectedSubSetComboBox.DataSource != null)
            {
                // Stops listening to the previous area's subset list so that its edits no longer
                // trigger rebuilds.
                var dataSource = selectedSubSetComboBox.DataSource;
                ((INotifyCollectionChanged)dataSource).CollectionChanged -= UpdateAreaDivisionAndSubSetComboBoxes;
                ((INotifyPropertyChanged)dataSource).PropertyChanged -= UpdateAreaDivisionAndSubSetComboBoxes;
            }

            // Set new AreaDivision and SubSets.
            var selectedAreaDivision = SelectedAreaDivision;

            // Don't write to emissionsOnPlotMeasure if updating or syncing comboBoxes.
            if (!updatingComboBoxes && !syncingMeasureAndComboBoxes)
            {
                // A user pick of an area clears the measure's subset. The subset box's own
                // selection change, raised when it is rebound below, can then write a subset back.
                emissionsOnPlotMeasure.AreaDivision = selectedAreaDivision;
                emissionsOnPlotMeasure.SubSet = null;
            }

            if (selectedAreaDivision == null)
            {
                // With no area selected, the subset box is unbound and nothing is subscribed.
                selectedSubSetComboBox.DataSource = null;
                return;
            }

            selectedSubSetComboBox.DataSource = selectedAreaDivision.SubSets;

            if (selectedSubSetComboBox.DataSource != null)
            {
                selectedSubSetComboBox.DisplayMember = "Name";
                selectedSubSetComboBox.ValueMember = "Name";

                // Any change to the shown subset list triggers a full rebuild of both boxes. The
                // casts require the SubSets list to implement both notification interfaces.
                var dataSource = selectedSubSetComboBox.DataSource;
                ((INotifyCollectionChanged)dataSource).CollectionChanged += UpdateAreaDivisionAndSubSetComboBoxes;
                ((INotifyPropertyChanged)dataSource).PropertyChanged += UpdateAreaDivisionAndSubSetComboBoxes;
            }
        }

        private void SelectedSubSetComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // Only user choices reach the measure. Selection changes made while rebinding or
            // syncing are ignored.
            if (syncingMeasureAndComboBoxes || updatingComboBoxes) return;

            emissionsOnPlotMeasure.SubSet = SelectedSubSet;
        }
    }
}
