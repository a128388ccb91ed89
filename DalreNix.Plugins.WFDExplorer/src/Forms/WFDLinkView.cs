/*
 * Edits one WFD link: its name and tag through bound text boxes, its source and target node names
 * through labels, and its flows in a table with value, percentage, year and period columns. Data
 * switches the link. Given null, it removes the bindings; with the next link, it puts them back.
 * Once Gui is set, a link selected in the GUI switches the view as well. Validation refuses an
 * empty tag and keeps the last non-empty tag in bufferedLinkTag, which Escape, or moving to
 * another link, writes back.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Functions;
using ObraZo.Functions.Generic;
using ObraZo.Shell.Core;
using ObraZo.Shell.Gui;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.Forms
{
    public partial class WFDLinkView : UserControl, IView
    {
        private IWFDLink data;
        private IGui gui;
        /// <summary>
        /// Last non-empty tag the link held when the tag box was emptied; used to restore the tag.
        /// </summary>
        private string bufferedLinkTag;
        /// <summary>
        /// Bindings taken off the name and tag boxes while no link is shown, each paired with its
        /// control.
        /// </summary>
        private readonly List<KeyValuePair<Control, System.Windows.Forms.Binding>> clearedBindings = new List<KeyValuePair<Control, System.Windows.Forms.Binding>>();

        public WFDLinkView()
        {
            InitializeComponent();
            InitializeTableView();
        }

        public object Data
        {
            get
            {
                return data;
            }
            set
            {
                // Before switching, an outgoing link left with an empty tag gets the buffered tag
                // back, and the error marker is cleared.
                if (data != null && string.IsNullOrEmpty(data.Tag))
                {
                    data.Tag = bufferedLinkTag;
                    errorProvider.Clear();
                }

                data = (IWFDLink)value;

                // With no link, the bindings are removed so the controls stop reading the previous
                // link's properties; those of the name and tag boxes are put back with the next link.
                if (data == null)
                {
                    StoreBindings(nameTextBox);
                    StoreBindings(tagTextBox);
                    nameTextBox.DataBindings.Clear();
                    tagTextBox.DataBindings.Clear();
                    sourceLabel.DataBindings.Clear();
                    targetLabel.DataBindings.Clear();
                }
                else
                {
                    // The binding sources are pointed at the new link and its flows before the
                    // stored bindings are re-added, so those bindings read this link from the
                    // start.
                    linkBindingSource.DataSource = data;
                    flowBindingSource.DataSource = data.Flows;
                    foreach (var pair in clearedBindings)
                    {
                        pair.Key.DataBindings.Add(pair.Value);
                    }
                    // Emptied so that a later null can store the bindings again without
                    // duplicates.
                    clearedBindings.Clear();

                    // Under Mono a binding to a member's member of the binding source ("Source.Name")
                    // keeps reading what the source held when the binding was made (no link), so the
                    // node labels are bound to the link itself.
                    sourceLabel.DataBindings.Clear();
                    sourceLabel.DataBindings.Add("Text", data, "Source.Name", true);
                    targetLabel.DataBindings.Clear();
                    targetLabel.DataBindings.Add("Text", data, "Target.Name", true);

                    tableView1.BestFitColumns(false);
                }
            }
        }

        public Image Image { 
            get
            {
                return Resources.Link;
            }
            set { }
        }
        public void EnsureVisible(object item) {}

        public ViewInfo ViewInfo { get; set; }

        public IGui Gui
        {
            get
            {
                return gui;
            }
            set
            {
                // Detaching from the old GUI stops its selection changes from switching this view;
                // Dispose does this by setting Gui to null.
                if (gui != null)
                {
                    gui.SelectionChanged -= GuiSelectionChanged;
                }
                gui = value;
                if (gui != null)
                {
                    gui.SelectionChanged += GuiSelectionChanged;
                }
            }
        }

        private void StoreBindings(Control control)
        {
            // Records each binding with its control so it can be re-added later. A second null in
            // a row finds the boxes already cleared and records nothing, so the list holds no
            // duplicates.
            foreach (System.Windows.Forms.Binding binding in control.DataBindings)
            {
                clearedBindings.Add(new KeyValuePair<Control, System.Windows.Forms.Binding>(control, binding));
            }
        }

        private void InitializeTableView()
        {
            // Columns are named by Flow property. The designer turns column auto-generation off,
            // so only these four show.
            tableView1.Data = flowBindingSource;
            tableView1.AddColumn("Value", Resources.WFDLinkView_InitializeTableView_Flow_Value);
            tableView1.AddColumn("IsPercentage", Resources.WFDLinkView_InitializeTableView_Percentage);
            tableView1.AddColumn("Year", Resources.WFDLinkView_InitializeTableView_Year);
            tableView1.AddColumn("Period", Resources.WFDLinkView_InitializeTableView_Period);
        }

        private void GuiSelectionChanged(object sender, SelectedItemChangedEventArgs e)
        {
            var linkFocused = e.Item as IWFDLink;

            // Only a selected link changes the view; any other selection keeps the current link.
            if(linkFocused != null)
            {
                Data = linkFocused;
            }
        }

        private void TagTextBoxValidating(object sender, CancelEventArgs e)
        {
            // An empty tag box with a link shown cancels validation, which keeps focus in the box,
            // and shows the error. If the link still has a non-empty tag, that tag is saved to the
            // buffer first.
            if (data != null && string.IsNullOrEmpty(tagTextBox.Text))
            {
                if (!string.IsNullOrEmpty(data.Tag))
                {
                    this.bufferedLinkTag = data.Tag;
                }

                errorProvider.SetError(tagTextBox, Resources.Tag_value_cannot_be_empty);

                e.Cancel = true;
            }
            else
            {
                errorProvider.Clear();
            }
        }

        private void TextBoxTagKeyPress(object sender, KeyPressEventArgs e)
        {
            // Key 27 is Escape. When the link's tag is empty and a tag is buffered, the tag is
            // written back, the error is removed and focus moves off the box to the label.
            if (e.KeyChar == 27 && data != null && string.IsNullOrEmpty(data.Tag) && !string.IsNullOrEmpty(bufferedLinkTag))
            {
                data.Tag = this.bufferedLinkTag;
                errorProvider.Clear();
                tagLabel.Focus();
            }
        }
    }
}
