/*
 * Shows a period definition set as a table, with a drop-down that picks the set's period
 * definition type. Assigning Data points the binding source at the set's definitions and selects
 * the set's type in the drop-down. A later change in the drop-down makes the table editable only
 * for the Custom type. For any other type it replaces the set's definitions with that type's
 * predefined periods. The set is edited in place through the shared periodDefinitionSet reference.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using DalreNix.Plugins.WFDExplorer.DataObjects.Periods;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Services;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.Forms
{
    public partial class PeriodDefinitionListView : UserControl, IWFDProjectView
    {
        private WFDProject wfdProject;
        private PeriodDefinitionSet periodDefinitionSet;
        /// <summary>
        /// True only while the constructor runs. Setting the drop-down's DataSource fires
        /// SelectedIndexChanged before any set is assigned, and this flag keeps the handler away
        /// from the still-null periodDefinitionSet.
        /// </summary>
        private readonly bool initializing;

        public PeriodDefinitionListView()
        {
            initializing = true;
            InitializeComponent();
            InitializePeriodDefinitionTypeComboBox();
            // The drop-down is filled first, so the read-only state its first change event applies
            // is then overwritten here. The table starts read-only, with adding and deleting off,
            // until a later selection change.
            InitializePeriodDefinitionTable();
            initializing = false;
        }

        private void InitializePeriodDefinitionTable()
        {
            periodDefinitionTableView.Data = periodDefinitionListBindingSource;
            periodDefinitionTableView.AddColumn("Period", "Period");
            periodDefinitionTableView.AddColumn("Month", "Month [m]");
            periodDefinitionTableView.AddColumn("Day", "Day [d]");
            periodDefinitionTableView.AddColumn("Summer", "Summer");
            periodDefinitionTableView.BestFitColumns(true);
            periodDefinitionTableView.ReadOnly = true;
            periodDefinitionTableView.AllowAddNewRow = false;
            periodDefinitionTableView.AllowDeleteRow = false;
        }

        private void InitializePeriodDefinitionTypeComboBox()
        {
            periodDefinitionTypeComboBox.DisplayMember = "Value";
            periodDefinitionTypeComboBox.ValueMember = "Key";
            periodDefinitionTypeComboBox.DataSource =
                EnumHelper.ToList(typeof (PeriodDefinitionType));
        }

        #region IWFDProjectView Members

        public IWFDProject WFDProject
        {
            get { return wfdProject; }
            // The cast lets only a WFDProject, or null, be assigned; any other IWFDProject
            // implementation throws InvalidCastException.
            set { wfdProject = (WFDProject) value; }
        }

        #endregion

        private void periodDefinitionTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Calls where the selected value is null or not a PeriodDefinitionType change nothing.
            if (!(periodDefinitionTypeComboBox.SelectedValue is PeriodDefinitionType))
            {
                return;
            }

            var periodDefinitionType = (PeriodDefinitionType) periodDefinitionTypeComboBox.SelectedValue;

            periodDefinitionTableView.ReadOnly = (periodDefinitionType != PeriodDefinitionType.Custom);
            periodDefinitionTableView.AllowAddNewRow = !periodDefinitionTableView.ReadOnly;
            periodDefinitionTableView.AllowDeleteRow = !periodDefinitionTableView.ReadOnly;

            if (!initializing)
            {
                if (periodDefinitionType != PeriodDefinitionType.Custom)
                {
                    // For a predefined type the set's list is emptied and refilled in place, and
                    // ResetBindings(false) makes the bound table reread it without rebuilding its
                    // columns. For Custom the existing definitions are kept and only the type is
                    // recorded.
                    periodDefinitionSet.PeriodDefinitions.Clear();
                    periodDefinitionSet.PeriodDefinitions.AddRange(PeriodDefinitionFactory.
                                                                       PredefinedPeriods(periodDefinitionType));
                    periodDefinitionListBindingSource.ResetBindings(false);
                }

                periodDefinitionSet.PeriodDefinitionType = periodDefinitionType;
            }
        }

        #region IView Members

        object IView.Data
        {
            get { return Data; }
            set { Data = (PeriodDefinitionSet) value; }
        }

        public PeriodDefinitionSet Data
        {
            get { return periodDefinitionSet; }
            set
            {
                periodDefinitionSet = value;
                if (periodDefinitionSet == null)
                {
                    periodDefinitionListBindingSource.DataSource = null;
                    return;
                }

                // The set is stored before the drop-down changes, because a changed selection
                // fires the handler, which reads periodDefinitionSet. For a non-Custom type that
                // reloads the predefined periods into this set; selecting the value already shown
                // fires no event.
                periodDefinitionTypeComboBox.SelectedValue = periodDefinitionSet.PeriodDefinitionType;
                periodDefinitionListBindingSource.DataSource = periodDefinitionSet.PeriodDefinitions;
            }
        }

        public Image Image
        {
            get { return Resources.script__arrow; }
            set { }
        }

        public ViewInfo ViewInfo { get; set; }

        public void EnsureVisible(object item) {}

        #endregion
    }
}
