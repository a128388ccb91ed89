/*
 * Shows the ecotope definitions of an EcotopeData object in a read-only table. When the focused
 * row changes, it passes that definition's Fish, Abundance, Phytobenthos, Macrophytes and
 * BenthicInvertebrates data, plus its area definitions, to the tab controls. The EcotopeData
 * setter copies the definitions into a local evented list, rebinds the binding source to it, and
 * moves the change subscription from the old data to the new. Property changes on either the data
 * or the list go through one delayed handler, which rebuilds the list.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls.Swf.Table;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Threading;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.Forms
{
    public partial class EcotopeDataControl : UserControl
    {
        private EcotopeData ecotopeData;
        private IEventedList<EcotopeDataDefinition> ecotopeDataDefinitions;
        /// <summary>
        /// One handler serves both subscriptions, the data and the list. It is set to fire only the
        /// last queued event and is synchronized with this control.
        /// </summary>
        private readonly DelayedEventHandler<EventArgs> ecotopeDataPropertyChangedDelayedEventHandler;

        public EcotopeDataControl()
        {
            // Must come first, because InitializeEcotopesTableView uses the table and binding
            // source that the designer creates.
            InitializeComponent();
            InitializeEcotopesTableView();
            ecotopeDataPropertyChangedDelayedEventHandler = new DelayedEventHandler<EventArgs>((s, e) => EcotopeDataChanged())
            {
                SynchronizingObject = this,
                FireLastEventOnly = true
            };
        }

        public EcotopeData EcotopeData
        {
            get
            {
                return ecotopeData;
            }
            set
            {
                // The setter always assigns ecotopeDataDefinitions, so it is non-null whenever
                // ecotopeData is, and both can be unsubscribed here.
                if (ecotopeData != null)
                {
                    ((INotifyPropertyChanged)ecotopeData).PropertyChanged -= ecotopeDataPropertyChangedDelayedEventHandler;
                    ((INotifyPropertyChanged)ecotopeDataDefinitions).PropertyChanged -= ecotopeDataPropertyChangedDelayedEventHandler;
                }

                ecotopeData = value;

                phytoPlanktonControl1.EcotopeData = ecotopeData;

                // A null value still gives an empty list, so the binding source and table always
                // have a list to show.
                ecotopeDataDefinitions = ecotopeData != null ? new EventedList<EcotopeDataDefinition>(ecotopeData.EcotopeDataDefinitions) : new EventedList<EcotopeDataDefinition>();
                // Clearing first detaches the table from the old list before the new one is
                // attached.
                bindingSourceEcotopeDataDefinitions.DataSource = null;
                bindingSourceEcotopeDataDefinitions.DataSource = ecotopeDataDefinitions;

                if (ecotopeData != null)
                {
                    ((INotifyPropertyChanged)ecotopeData).PropertyChanged += ecotopeDataPropertyChangedDelayedEventHandler;
                    ((INotifyPropertyChanged)ecotopeDataDefinitions).PropertyChanged += ecotopeDataPropertyChangedDelayedEventHandler;
                }
            }
        }

        public bool ShowPhytoPlanktonData
        {
            get
            {
                return !splitContainer2.Panel2Collapsed;
            }
            set
            {
                // Panel2 holds phytoPlanktonControl1; collapsing it gives Panel1 the full height.
                splitContainer2.Panel2Collapsed = !value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disabling the handler stops queued events before the setter below detaches it from
            // the data and list.
            ecotopeDataPropertyChangedDelayedEventHandler.Enabled = false;
            ecotopeDataPropertyChangedDelayedEventHandler.Dispose();

            EcotopeData = null;

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeEcotopesTableView()
        {
            ecotopesTableView.Data = bindingSourceEcotopeDataDefinitions;
            // Only this column is shown, since the designer turns off AutoGenerateColumns.
            ecotopesTableView.AddColumn("Ecotope", Properties.Resources.EcotopeDataControl_EcotopeDataControl_Ecotope);
        }

        /// <summary>
        /// Does nothing when ecotopeData is null, as a queued event may still run after the data is cleared.
        /// </summary>
        private void EcotopeDataChanged()
        {
            if (ecotopeData == null)
            {
                return;
            }

            ((INotifyPropertyChanged)ecotopeDataDefinitions).PropertyChanged -= ecotopeDataPropertyChangedDelayedEventHandler;
            // Rebuilds the list from the data's current definitions and moves the subscription to
            // it, so the discarded copy no longer triggers rebuilds.
            ecotopeDataDefinitions = new EventedList<EcotopeDataDefinition>(ecotopeData.EcotopeDataDefinitions);
            ((INotifyPropertyChanged)ecotopeDataDefinitions).PropertyChanged += ecotopeDataPropertyChangedDelayedEventHandler;

            bindingSourceEcotopeDataDefinitions.DataSource = null;
            bindingSourceEcotopeDataDefinitions.DataSource = ecotopeDataDefinitions;
        }

        private void UpdateEcotopeDataControls(EcotopeDataDefinition ecotopeDataDefinition)
        {
            // This happens when no row is focused, for example when the list is empty.
            if (ecotopeDataDefinition == null)
            {
                ecotopeDataControlFish.EcotopeDataDefinitionData = null;
                ecotopeDataControlAbundance.EcotopeDataDefinitionData = null;
                ecotopeDataControlPhytobenthos.EcotopeDataDefinitionData = null;
                ecotopeDataControlMacrophytes.EcotopeDataDefinitionData = null;
                ecotopeDataControlBenthicInvertebrates.EcotopeDataDefinitionData = null;

                ecotopeAreaDefinitionControl.EcotopeAreaDefinitions = null;
            }
            else
            {
                ecotopeDataControlFish.EcotopeDataDefinitionData = ecotopeDataDefinition.Fish;
                ecotopeDataControlAbundance.EcotopeDataDefinitionData = ecotopeDataDefinition.Abundance;
                ecotopeDataControlPhytobenthos.EcotopeDataDefinitionData = ecotopeDataDefinition.Phytobenthos;
                ecotopeDataControlMacrophytes.EcotopeDataDefinitionData = ecotopeDataDefinition.Macrophytes;
                ecotopeDataControlBenthicInvertebrates.EcotopeDataDefinitionData = ecotopeDataDefinition.BenthicInvertebrates;
                // Keeps only the area definitions for this ecotope, sorted by year; entries for
                // 2015 and 2009 are shown as 2009, 2015. ecotopeData is non-null here because the
                // definitions were copied from it.
                ecotopeAreaDefinitionControl.EcotopeAreaDefinitions =
                    ecotopeData.EcotopeAreaDefinitions.Where(ad => ad.Ecotope == ecotopeDataDefinition.Ecotope).OrderBy(ad => ad.Year).ToList();
            }
        }

        private void EcotopesTableViewFocusedRowChanged(object sender, EventArgs e)
        {
            // Current is null when the list is empty, and the cast passes that null on, which
            // clears every tab.
            UpdateEcotopeDataControls((EcotopeDataDefinition)bindingSourceEcotopeDataDefinitions.Current);
        }


    }
}
