/*
 * A WinForms control that edits a network location as a branch chosen from a combo box plus an
 * offset typed into a numeric box. Network must be set first, since it binds the combo box to the
 * network's branches. Setting EditableValue keeps the incoming object and edits a clone, so the
 * combo box and offset handlers change only the clone. CanAcceptEditValue raises
 * AcceptingEditValue and, unless a handler cancels, copies the clone's branch and chainage back
 * onto the original.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf.Editors;
using ObraZo.Utils;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Networks;
using NetTopologySuite.Extensions.Coverages;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.CoverageViews
{
    public class NetworkLocationEditor : UserControl, ITypeEditor<INetworkLocation>, ITypeEditor
    {
        private INetworkLocation networkLocation;
        private INetwork network;
        private INetworkLocation editValue;

        private IContainer components;
        private GroupBox groupBox1;
        private ComboBox featureComboBox;
        private Label label1;
        private Label label2;
        private NumEdit chainageTextBox;

        public NetworkLocationEditor()
        {
            InitializeComponent();
            featureComboBox.SelectedIndexChanged += featureComboBox_SelectedIndexChanged;
            featureComboBox.Format += featureComboBox_Format;
            chainageTextBox.TextChanged += ChainageTextBoxTextChanged;
            CausesValidation = true;
        }

        private void ChainageTextBoxTextChanged(object sender, EventArgs e)
        {
            string newText = chainageTextBox.Text;
            if (!string.IsNullOrEmpty(newText) && ((newText.Trim()) != "") && ((newText.Trim()) != "-")) //no need to create error event if we cannot parse.
            {
                networkLocation.Chainage = Convert.ToDouble(newText);
            }
        }

        private void featureComboBox_Format(object sender, ListControlConvertEventArgs e)
        {
            // The combo box can ask for formatting with no item, for example while its list is
            // empty.
            if (e.ListItem == null) return;
            e.Value = ((IBranch)e.ListItem).Name;
        }

        private void featureComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Binding the data source in Network fires this handler before any value is set, so
            // this guard prevents a null dereference there.
            if (networkLocation != null)
            {
                networkLocation.Branch = (IBranch)featureComboBox.SelectedItem;
            }
        }

        #region ITypeEditor Members

        public INetworkLocation EditableValue
        {
            get { return networkLocation; }
            set
            {
                // A null value becomes a new location at offset 0 on the selected branch, which
                // requires Network to be set and a branch selected.
                editValue = value ?? new NetworkLocation(Network.Branches[featureComboBox.SelectedIndex], 0);
                
                networkLocation = (INetworkLocation)editValue.Clone();
                // The clone's branch is set back to the original's branch object, so the combo
                // box's SelectedItem can match it in its list.
                networkLocation.Branch = editValue.Branch;
                // This fires ChainageTextBoxTextChanged, which parses the text back into the
                // clone.
                chainageTextBox.Text = networkLocation.Chainage.ToString();

                featureComboBox.SelectedItem = networkLocation.Branch;
            }
        }

        object ITypeEditor.EditableValue
        {
            get { return EditableValue; }
            set { EditableValue = (INetworkLocation)value; }
        }

        public INetwork Network
        {
            get { return network; }
            set
            {
                network = value;
                featureComboBox.DataSource = Network.Branches;
                featureComboBox.DisplayMember = "Name";
            }
        }

        private void NetworkLocationEditor_Load(object sender, EventArgs e)
        {

        }
        public bool Validate() // (ITypeEditor Member)
        {
            return base.Validate();
        }
        /// <summary>
        /// The interface's event is routed to the control's own Validating event.
        /// </summary>
        event CancelEventHandler ITypeEditor.Validating { add { Validating += value; } remove { Validating -= value; } }
        public event CancelEventHandler AcceptingEditValue;
        public bool CanAcceptEditValue()
        {
            // With no subscribers the edit is accepted but the clone's values are not copied back
            // to the original.
            if (AcceptingEditValue != null)
            {
                CancelEventArgs c = new CancelEventArgs();
                AcceptingEditValue(this, c);
                if (!c.Cancel)
                {
                    editValue.Branch = networkLocation.Branch;
                    editValue.Chainage = networkLocation.Chainage;
                    return true;
                }
                return false;
            }
            return true;
        }
        public bool CanPopup()
        {
            // Network must be set before this is called.
            return Network.Branches.Count > 0;
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            groupBox1 = new GroupBox();
            chainageTextBox = new NumEdit();
            featureComboBox = new ComboBox();
            label2 = new Label();
            label1 = new Label();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.Controls.Add(chainageTextBox);
            groupBox1.Controls.Add(featureComboBox);
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(label1);
            groupBox1.Location = new Point(8, 3);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(192, 75);
            groupBox1.TabIndex = 3;
            groupBox1.TabStop = false;
            groupBox1.Text = "Network Location";
            // 
            // chainageTextBox
            // 
            chainageTextBox.InputType = NumEdit.NumEditType.Double;
            chainageTextBox.Location = new Point(52, 46);
            chainageTextBox.Name = "chainageTextBox";
            chainageTextBox.Size = new Size(134, 20);
            chainageTextBox.TabIndex = 9;
            // 
            // featureComboBox
            // 
            featureComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            featureComboBox.FormattingEnabled = true;
            featureComboBox.Location = new Point(52, 19);
            featureComboBox.Name = "featureComboBox";
            featureComboBox.Size = new Size(134, 21);
            featureComboBox.TabIndex = 6;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(12, 49);
            label2.Name = "label2";
            label2.Size = new Size(38, 13);
            label2.TabIndex = 8;
            label2.Text = "Offset:";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(6, 22);
            label1.Name = "label1";
            label1.Size = new Size(44, 13);
            label1.TabIndex = 7;
            label1.Text = "Branch:";
            // 
            // NetworkLocationEditor
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            Controls.Add(groupBox1);
            Name = "NetworkLocationEditor";
            Size = new Size(208, 85);
            Load += NetworkLocationEditor_Load;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
