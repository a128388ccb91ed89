/*
 * Displays one EcotopeDataDefinitionData as a label strip on top and a read-only table filling the
 * rest. Setting the property rebuilds both. Species data is bound to the table through a
 * FunctionBindingList. EQR and value types show their single Value in the label, using the current
 * culture. Null or None shows only the label, with the table emptied and hidden.
 */
using System.Globalization;
using System.Windows.Forms;
using ObraZo.Controls.Swf.Table;
using ObraZo.Functions.Binding;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.Forms
{
    /// <summary>
    /// Shows the ecotope data of one species group of an ecotope: its kind (none, EQR, value or
    /// species) with the single value, or the table of the species abundances.
    /// </summary>
    public class EcotopeDataDefinitionDataControl : UserControl
    {
        private readonly Label label;
        private readonly TableView tableView;
        private EcotopeDataDefinitionData ecotopeDataDefinitionData;

        public EcotopeDataDefinitionDataControl()
        {
            tableView = new TableView { Dock = DockStyle.Fill, ReadOnly = true };
            label = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 20 };
            // Adding the fill table before the top-docked label lets the label take its strip
            // first and the table fill what is left. In the other order the table would lie under
            // the label.
            Controls.Add(tableView);
            Controls.Add(label);
            // Runs the setter with null, so a new control starts in the None state: None label
            // text and an empty, hidden table.
            EcotopeDataDefinitionData = null;
        }

        public EcotopeDataDefinitionData EcotopeDataDefinitionData
        {
            get { return ecotopeDataDefinitionData; }
            set
            {
                ecotopeDataDefinitionData = value;
                // Null is treated as None, so the members of value are only read when there is
                // data.
                var type = value != null ? value.Type : EcotopeDataDefinitionDataType.None;
                switch (type)
                {
                    case EcotopeDataDefinitionDataType.Species:
                        label.Text = Resources.EcotopeDataDefinitionDataControl_Label_text_species;
                        // Only Species shows the table; the other branches also clear Data so that
                        // no earlier binding stays attached.
                        tableView.Data = new FunctionBindingList(value.Data);
                        tableView.Visible = true;
                        break;
                    case EcotopeDataDefinitionDataType.EQR:
                        // Formatted in the current culture; for example 0.6 shows as "0,6" under a
                        // culture with a comma decimal separator.
                        label.Text = Resources.EcotopeDataDefinitionDataControl_Label_text_EQR + ": " + value.Value.ToString(CultureInfo.CurrentCulture);
                        tableView.Data = null;
                        tableView.Visible = false;
                        break;
                    case EcotopeDataDefinitionDataType.Value:
                        label.Text = Resources.EcotopeDataDefinitionDataControl_Label_text_value + ": " + value.Value.ToString(CultureInfo.CurrentCulture);
                        tableView.Data = null;
                        tableView.Visible = false;
                        break;
                    default:
                        label.Text = Resources.EcotopeDataDefinitionDataControl_Label_text_None;
                        tableView.Data = null;
                        tableView.Visible = false;
                        break;
                }
            }
        }
    }
}
