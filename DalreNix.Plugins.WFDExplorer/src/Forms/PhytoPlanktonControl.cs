/*
 * Displays the phytoplankton definitions of an EcotopeData in a read-only table, beside a
 * drop-down that the designer disables and that is bound to the data's quantile type. Assigning
 * EcotopeData rebuilds the view: the quantile binding is replaced and the columns are cleared. The
 * definitions are then copied into wrapper rows, and the first definition decides the row kind and
 * so the column set. Because the rows are copies, the table is not linked back to the definitions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf.Editors;
using ObraZo.Controls.Swf.Table;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.Forms
{
    public partial class PhytoPlanktonControl : UserControl
    {
        /// <summary>
        /// Row type for plain definitions; its property names are the ones the table columns bind
        /// to.
        /// </summary>
        private class phytoplanktonDefinitionWrapper
        {
            public float N { get; set; }
            public float P { get; set; }
            public int Year { get; set; }
        }

        /// <summary>
        /// Row type for transparency definitions, adding the value shown in the Transparency
        /// column.
        /// </summary>
        private class phytoplanktonDefinitionTransparencyWrapper
        {
            public PhytoPlanktonTransparencyType Transparency { get; set; }
            public float N { get; set; }
            public float P { get; set; }
            public int Year { get; set; }
        }

        private IEnumerable<PhytoPlanktonDefinition> phytoPlanktonDefinitions;
        private EcotopeData ecotopeData;

        public PhytoPlanktonControl()
        {
            InitializeComponent();
            quantileComboBox.DataSource = Enum.GetValues(typeof(PhytoPlanktonQuantileType));
            // Runs the null branch of the setter, so the control starts with no columns and no
            // quantile binding.
            EcotopeData = null;
        }

        public EcotopeData EcotopeData
        {
            get { return ecotopeData; }
            set
            {
                ecotopeData = value;

                if (ecotopeData != null)
                {
                    // The old binding is removed first because WinForms refuses a second binding
                    // to the same Text property. Formatting is enabled so the enum value converts
                    // to and from the combo's text.
                    quantileComboBox.DataBindings.Clear();
                    quantileComboBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", ecotopeData, "PhytoPlanktonQuantileType", true));

                    phytoPlanktonDefinitions = ecotopeData.PhytoPlanktonDefinitions;
                    // Columns are cleared on every assignment, so switching ecotopes does not
                    // stack duplicate columns.
                    phytoplanktonDefinitionsTableView.Columns.Clear();

                    if (phytoPlanktonDefinitions != null && phytoPlanktonDefinitions.Any())
                    {
                        // Only the first definition decides the layout. In the transparency case
                        // OfType drops any definition that is not a
                        // PhytoPlanktonDefinitionTransparency; in the other case every definition
                        // is shown, without transparency.
                        if (phytoPlanktonDefinitions.First() is PhytoPlanktonDefinitionTransparency)
                        {
                            phytoplanktonBindingSource.DataSource =
                                phytoPlanktonDefinitions.OfType<PhytoPlanktonDefinitionTransparency>().Select(
                                    ppd => new phytoplanktonDefinitionTransparencyWrapper
                                    {
                                        N = ppd.N,
                                        P = ppd.P,
                                        Transparency = ppd.TransparencyType,
                                        Year = ppd.Year
                                    }).ToList();
                            InitializeTableViewForPhytoPlanktonDefinitionTransparency();
                        }
                        else
                        {
                            phytoplanktonBindingSource.DataSource =
                                phytoPlanktonDefinitions.Select(
                                    ppd => new phytoplanktonDefinitionWrapper() { N = ppd.N, P = ppd.P, Year = ppd.Year }).ToList();
                            InitializeTableViewForPhytoPlanktonDefinition();
                        }
                    }
                    else
                    {
                        // A null or empty list gives the table an empty list, and with its columns
                        // just cleared it shows no columns.
                        phytoplanktonBindingSource.DataSource = new List<PhytoPlanktonDefinition>();
                    }
                }
                else
                {
                    // Only the columns and the quantile binding are removed; the binding source
                    // keeps whatever list it had.
                    phytoplanktonDefinitionsTableView.Columns.Clear();
                    quantileComboBox.DataBindings.Clear();
                }
            }
        }


        private void InitializeTableViewForPhytoPlanktonDefinition()
        {
            phytoplanktonDefinitionsTableView.Data = phytoplanktonBindingSource;
            phytoplanktonDefinitionsTableView.AddColumn("N", Resources.PhytoPlanktonControl_InitializeTableView_N);
            phytoplanktonDefinitionsTableView.AddColumn("P", Resources.PhytoPlanktonControl_InitializeTableView_P);
            phytoplanktonDefinitionsTableView.AddColumn("Year", Resources.PhytoPlanktonControl_InitializeTableView_Year);
            phytoplanktonDefinitionsTableView.BestFitColumns(/*resetWidth*/ false);
        }

        private void InitializeTableViewForPhytoPlanktonDefinitionTransparency()
        {
            phytoplanktonDefinitionsTableView.Data = phytoplanktonBindingSource;
            phytoplanktonDefinitionsTableView.AddColumn("Transparency",
                                                        Resources.
                                                            PhytoPlanktonControl_InitializeTableView_Transparency);
            phytoplanktonDefinitionsTableView.AddColumn("N", Resources.PhytoPlanktonControl_InitializeTableView_N);
            phytoplanktonDefinitionsTableView.AddColumn("P", Resources.PhytoPlanktonControl_InitializeTableView_P);
            phytoplanktonDefinitionsTableView.AddColumn("Year", Resources.PhytoPlanktonControl_InitializeTableView_Year);

            var transparencyTypeEditor =
                new ComboBoxTypeEditor { Items = Enum.GetValues(typeof(PhytoPlanktonTransparencyType)) };
            // Index 0 is the Transparency column because it is added first; its editor offers
            // every PhytoPlanktonTransparencyType value.
            phytoplanktonDefinitionsTableView.Columns[0].Editor = transparencyTypeEditor;
            phytoplanktonDefinitionsTableView.BestFitColumns(/*resetWidth*/ false);
        }
    }
}
