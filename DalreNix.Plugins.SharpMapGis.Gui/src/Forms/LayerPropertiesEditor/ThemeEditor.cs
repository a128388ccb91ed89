/*
 * A Windows Forms control that edits a map layer's theme, with a ThemeEditorController holding all
 * editing state and serving as the data source for every binding. bindingSource points at the
 * controller, and child binding sources expose its theme item list to the grid and its layer
 * attributes to the attribute combo. Setting Layer, ThemeType or Theme passes the value to the
 * controller and then calls SetControlsForTheme. That method rebinds the grid to the item list for
 * the current theme type and shows or hides the controls that type uses. The generate button
 * copies the chosen attribute into the controller, asks it to generate, and refreshes the
 * bindings, while the controller's ThemeChanged events are re-raised to the host.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Rendering.Thematics;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.LayerPropertiesEditor
{
    /// <summary>
    /// User control that is used throughout all applications to edit themes.
    /// </summary>
    public class ThemeEditor : UserControl
    {
        /// <summary>
        /// Keys are the localized texts shown in comboBoxMode; the selected text is looked up here,
        /// so each key must match an item exactly.
        /// </summary>
        readonly Dictionary<string, QuantityThemeIntervalType> intervalDictionary =
            new Dictionary<string, QuantityThemeIntervalType>
            {
                {Resources.ThemeEditor_intervalDictionary_Equal_Intervals, QuantityThemeIntervalType.EqualIntervals},
                {Resources.ThemeEditor_intervalDictionary_Natural_Breaks, QuantityThemeIntervalType.NaturalBreaks}
            };
        
        /// <summary>
        /// Single source of editing state, created once in the constructor. Every binding source
        /// reads through it, and the Layer setter moves the ThemeChanged subscription onto it.
        /// </summary>
        private readonly ThemeEditorController themeEditorController;

        /// <summary>
        /// Owns the binding sources created with it, so Dispose releases them along with the
        /// container.
        /// </summary>
        private IContainer components;
        private GroupBox groupBoxStyleItems;
        private GroupBox groupBoxEditStyle;
        private NumericUpDown classes;
        private NumericUpDown sizeMax;
        private Button buttonGenerate;
        private NumericUpDown sizeMin;
        private Label label6;
        private Label label5;
        private CheckBox checkBoxSize;
        private CheckBox checkBoxColors;
        private ComboBox comboBoxColorBlend;
        private Label labelMode;
        private ComboBox comboBoxMode;
        private Label label2;
        private Label label1;
        private ComboBox comboBoxAttributes;
        private BindingSource bindingSource;
        private DataGridView dataGridViewSymbology;
        private Panel panel1;
        private Panel panelSize;
        private VectorStyleEditorControl vectorStyleEditorControl1;
        private BindingNavigator bindingNavigator1;
        private ToolStripButton bindingNavigatorAddNewItem;
        private ToolStripButton bindingNavigatorDeleteItem;
        private ToolStripButton bindingNavigatorMoveFirstItem;
        private ToolStripButton bindingNavigatorMoveLastItem;
        private ToolStripSeparator bindingNavigatorSeparator2;
        private BindingSource themeItemsBindingSource;
        private SplitContainer splitContainer1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewImageColumn symbolColumn;
        private DataGridViewTextBoxColumn rangeColumn;
        private DataGridViewTextBoxColumn MinColumn;
        private DataGridViewTextBoxColumn MaxColumn;
        private DataGridViewTextBoxColumn labelColumn;
        private Panel panelAutoUpdate;
        private CheckBox checkBoxAutoUpdateLegend;
        private BindingSource layerAttributesBindingSource;
        private Label labelColors;
        private Panel panelCustomRange;
        private CheckBox chkCustomRange;
        private TextBox txtRangeFrom;
        private TextBox txtRangeTo;
        private Label label3;

        public ThemeEditor()
        {
            // The designer code binds against the ThemeEditorController type only, so no values
            // flow until InitializeControls supplies the instance.
            InitializeComponent();

            themeEditorController = new ThemeEditorController();

            // The controller must exist first because the binding source is pointed at it here,
            // and the mode items must be loaded before SetControlsForTheme selects index 0.
            InitializeControls();
            
            // Stays disabled until a layer with attributes is assigned.
            Enabled = false;
        }

        private void InitializeControls()
        {
            // Replaces the type placeholder set in InitializeComponent with the live controller,
            // so every child binding source starts reading real values.
            bindingSource.DataSource = themeEditorController;
            // Under Mono the member is lost while the designer code binds the combo box first.
            layerAttributesBindingSource.DataMember = "LayerAttributes";
            // The items are the dictionary keys themselves, so ComboBoxModeSelectedIndexChanged
            // can turn the selected text straight back into an interval type.
            comboBoxMode.Items.AddRange(intervalDictionary.Keys.ToArray());
            // Each item is cast to ColorBlend in ComboBoxColorBlendDrawItem, so only ColorBlend
            // values may be added here.
            comboBoxColorBlend.Items.AddRange(ThemeEditorController.StandardColorBlends.ToArray());
            comboBoxColorBlend.SelectedIndex = 0;

            // override default
            symbolColumn.DefaultCellStyle.NullValue = null; 
        }

        /// <summary>
        /// The layer the theme will be applied on
        /// </summary>
        public ILayer Layer
        {
            get { return themeEditorController.Layer; }
            set
            {
                // A null layer is ignored, so the previous layer and its controls stay as they
                // were.
                if (value == null) return;

                // Unsubscribing first keeps the handler from being attached twice when Layer is
                // set again, and keeps theme changes raised while the controller takes the new
                // layer from being forwarded as ThemeChanged.
                themeEditorController.ThemeChanged -= ThemeItemEditorControlDataThemeChanged;
                themeEditorController.Layer = value;
                themeEditorController.ThemeChanged += ThemeItemEditorControlDataThemeChanged;

                SetControlsForTheme();
            }
        }

        /// <summary>
        /// Type of theme. Quantity, categorial or gradient.
        /// </summary>
        public ThemeType ThemeType
        {
            get { return themeEditorController.CurrentThemeType; }
            set
            {
                // The controller takes the type first, because SetControlsForTheme reads
                // CurrentThemeType to choose the grid's list and the visible controls.
                themeEditorController.CurrentThemeType = value;
                SetControlsForTheme();
            }
        }
 
        /// <summary>
        /// Usually a layer theme. If your layer has a theme property this it the property to bind to.
        /// </summary>
        public ITheme Theme
        {
            get { return themeEditorController.Theme; }
            set
            {
                themeEditorController.Theme = value;
                // The controller's state changes wholesale with a new theme, so all bindings are
                // refreshed before the controls are adjusted.
                bindingSource.ResetBindings(true);
                SetControlsForTheme();
            }
        }

        /// <summary>
        /// Brings the controls into line with the controller's current state: enabled state, grid
        /// data member, per-type visibility and group box height. For a Categorial theme, it binds
        /// CategorialThemeItems, hides the mode combo and the add/delete buttons, disables the
        /// class count, shows Range, and hides Min and Max.
        /// </summary>
        private void SetControlsForTheme()
        {
            // With no attributes there is nothing to classify, so the editor is disabled before
            // the grid's data member is touched.
            if (themeEditorController.LayerAttributes.Count == 0)
            {
                bindingSource.ResetBindings(true);
                Enabled = false;
                return;
            }
            Enabled = true;

            var dataMember = GetThemeItemsDataMember();

            // An unknown theme type leaves the grid bound to its previous list, with the editor
            // still enabled.
            if (dataMember == null) return;

            // Rebinding only when the list name changes avoids resetting the grid's columns and
            // current row on every refresh.
            if (themeItemsBindingSource.DataMember != dataMember)
            {
                themeItemsBindingSource.DataMember = dataMember;
                // Under Mono the grid keeps the column mapping of the list it was bound to first;
                // bound anew, its columns read the members of the new theme items.
                dataGridViewSymbology.DataSource = null;
                dataGridViewSymbology.DataSource = themeItemsBindingSource;
            }

            // Makes the grid and every bound control reread the controller, whether or not the
            // data member changed.
            bindingSource.ResetBindings(true);

            var isQuantityTheme = themeEditorController.CurrentThemeType == ThemeType.Quantity;
            var isCategorialTheme = themeEditorController.CurrentThemeType == ThemeType.Categorial;

            // Setting the index raises ComboBoxModeSelectedIndexChanged, which resets the
            // controller's IntervalType to the first mode every time the controls are refreshed.
            comboBoxMode.SelectedIndex = 0;
            comboBoxMode.Visible = isQuantityTheme;
            labelMode.Visible = isQuantityTheme;

            classes.Enabled = !isCategorialTheme;
            // The controller's Sizeable flag alone decides whether the size range and its check
            // box can be edited.
            panelSize.Enabled = themeEditorController.Sizeable;
            labelColors.Visible = !isQuantityTheme;

            checkBoxColors.Visible = isQuantityTheme;
            // checkBoxColors is bound to ColorsEnabled with OnPropertyChanged. If the box was
            // unchecked, this line also writes true back to the controller.
            checkBoxColors.Checked = true;

            // Adding and deleting items is offered only for quantity themes, both in the navigator
            // and by deleting grid rows.
            bindingNavigatorAddNewItem.Visible = isQuantityTheme;
            bindingNavigatorDeleteItem.Visible = isQuantityTheme;
            dataGridViewSymbology.AllowUserToDeleteRows = isQuantityTheme;
            UpdateGridColumns(isQuantityTheme);

            // The controller's ShowAutoScaleCheckBox flag shows or hides both the auto-update and
            // custom range panels together.
            if (themeEditorController.ShowAutoScaleCheckBox)
            {
                panelAutoUpdate.Visible = true;
                panelCustomRange.Visible = true;
                // Taller group box to make room for the auto-update and custom range panels.
                groupBoxEditStyle.Height = 185;
            }
            else
            {
                // Without those panels, the group box shrinks to 115 so no empty space is left
                // below the other settings.
                panelAutoUpdate.Visible = false;
                panelCustomRange.Visible = false;
                groupBoxEditStyle.Height = 115;
            }

            // This comes after the layout so a layer with attributes but no chosen attribute still
            // gets its controls set up, only disabled.
            if (themeEditorController.LayerAttribute == null)
                Enabled = false;
        }

        private void SetColorBlend(ComboBox comboBox, ColorBlend fillColorBlend)
        {
            foreach (var v in comboBox.Items)
            {
            }
        }

        /// <summary>
        /// Switches the grid between editable Min/Max columns and the read-only Range column. For a
        /// quantity theme, Min and Max show, while Range is hidden and shrunk to its MinimumWidth.
        /// </summary>
        private void UpdateGridColumns(bool isQuantityTheme)
        {
            // Quantity themes edit Min and Max directly; other types only show the read-only
            // Range.
            rangeColumn.Visible = !isQuantityTheme;
            MinColumn.Visible = isQuantityTheme;
            MaxColumn.Visible = isQuantityTheme;
            // Mono counts the width of hidden columns when it scrolls to the current cell.
            foreach (var column in new[] { rangeColumn, MinColumn, MaxColumn }.Where(c => !c.Visible))
            {
                column.Width = column.MinimumWidth;
            }
        }

        /// <summary>
        /// Maps the current theme type to the name of the controller property that holds its items.
        /// BindingSource resolves DataMember by this name, so each string must match a property on
        /// ThemeEditorController. A null result means the type has no list.
        /// </summary>
        private string GetThemeItemsDataMember()
        {
            switch (themeEditorController.CurrentThemeType)
            {
                case ThemeType.Gradient:
                    return "GradientThemeItems";
                case ThemeType.Categorial:
                    return "CategorialThemeItems";
                case ThemeType.Quantity:
                    return "QuantityThemeItems";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Relays the controller's event to this control's subscribers, passing the original sender
        /// and arguments through unchanged.
        /// </summary>
        private void ThemeItemEditorControlDataThemeChanged(object sender, EventArgs eventArgs)
        {// throw in event
            // With no subscribers, the event is dropped.
            if (ThemeChanged != null)
                ThemeChanged(sender, eventArgs);
        }

        /// <summary>
        /// Gets raised after a theme has been changed on the layer
        /// </summary>
        public event EventHandler ThemeChanged;
        
        /// <summary>
        /// Draw an example of the blended color
        /// </summary>
        private void ComboBoxColorBlendDrawItem(object sender, DrawItemEventArgs e)
        {
            // Index is -1 when the combo has no current item to draw.
            if(e.Index >= 0)
            {
                // This changes  the size of the example color blend
                Rectangle textureRect = new Rectangle(e.Bounds.X + 1, e.Bounds.Y + 1, e.Bounds.Width - 2, e.Bounds.Height - 2);

                // The brush comes from the blend for the inset rectangle, so each entry shows its
                // colours instead of text.
                Brush b = ((ColorBlend)((ComboBox)sender).Items[e.Index]).ToBrush(textureRect, 0);

                e.Graphics.FillRectangle(b, textureRect);
            }
        }

        private void buttonGenerate_Click(object sender, EventArgs e)
        {
            // The attribute combo's SelectedItem binding uses the default OnValidation update
            // mode, so the selection is copied explicitly to make sure the theme is generated for
            // what is shown.
            themeEditorController.LayerAttribute = themeEditorController.LayerAttributes[comboBoxAttributes.SelectedIndex];
            // Generation uses the attribute assigned just above, not whatever the binding last
            // wrote.
            themeEditorController.GenerateTheme();
            // Regenerating replaces the theme items, so every bound control, the grid included,
            // has to reread the controller.
            bindingSource.ResetBindings(true); // update all controls
        }

        /// <summary>
        /// The style editor's Style is bound to the current theme item with OnPropertyChanged, so
        /// the item is already updated. Only the grid's symbol cells need repainting.
        /// </summary>
        private void VectorStyleEditorControl1VectorStyleChanged(object sender, EventArgs e)
        {
            // just update the dataGridViewSymbology
            dataGridViewSymbology.Invalidate();
        }

        private void DataGridViewSymbologyCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Only range, min or max edits repaint the whole grid; label edits do not.
            if (e.ColumnIndex == rangeColumn.Index || e.ColumnIndex == MaxColumn.Index || e.ColumnIndex == MinColumn.Index)
            {
                dataGridViewSymbology.Invalidate();
            }
        }

        /// <summary>
        /// Add-new from the navigator raises ItemAdded on this binding source, and that is how the
        /// controller learns of rows added by the user.
        /// </summary>
        private void ThemeItemsBindingSourceListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                // Only additions are reported to the controller; removals and edits are not.
                case ListChangedType.ItemAdded:
                    themeEditorController.NotifyRowAdded();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Get the rows with invalid theme items, and set the color to red
        /// </summary>
        private void UpdateInvalidRows()
        {
            // Set all rows to default background color.
            foreach (DataGridViewRow row in dataGridViewSymbology.Rows)
            {
                // Every row is reset first so rows that became valid lose their red background.
                row.DefaultCellStyle.BackColor = dataGridViewSymbology.DefaultCellStyle.BackColor;
            }

            // Rows are reset before this check, so with no controller every row keeps the default
            // colour.
            if (themeEditorController == null) return;
            // Materialised once so the Contains check per row does not re-run the query.
            var rows = GetGridViewRows(themeEditorController.GetInvalidThemeItems().ToList());
            // Get the Rows with incorrect values and set the color to red.

            foreach (DataGridViewRow row in rows)
            {
                row.DefaultCellStyle.BackColor = Color.Red;
            }
        }

        /// <summary>
        /// Lazily yields the grid rows whose bound theme item is in items, in grid order. With 10
        /// rows and 2 invalid items, it yields those 2 rows. Each row costs one Contains call on
        /// the collection.
        /// </summary>
        private IEnumerable<DataGridViewRow> GetGridViewRows(ICollection<IThemeItem> items)
        {
            foreach (DataGridViewRow row in dataGridViewSymbology.Rows)
            {
                // Rows are matched by their bound theme item, so a row shows red only if its item
                // is in the invalid list.
                if (items.Contains((IThemeItem)row.DataBoundItem))
                {
                    yield return row;
                }
            };
        }

        private void ComboBoxModeSelectedIndexChanged(object sender, EventArgs e)
        {
            // Throws if the selected text is not a key of intervalDictionary.
            themeEditorController.IntervalType = intervalDictionary[comboBoxMode.SelectedItem.ToString()];
        }

        /// <summary>
        /// Call this to apply pending changes
        /// </summary>
        public void ApplyPendingChanges()
        {
            // do the commit
            bindingSource.EndEdit();
        }

        private void groupBoxStyleItems_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Only the component container is disposed here. Child controls are disposed by the base
        /// class through the Controls collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and the bindings. themeItemsBindingSource starts on GradientThemeItems
        /// and sits on bindingSource, which starts on the controller type. The style editor is
        /// bound to the current item's Style. The size, class-count and check-box controls write to
        /// the controller on every change. The custom range text boxes write on validation with N2
        /// formatting, and their Enabled state follows UseCustomRange. The generate button's
        /// Enabled state follows CanGenerateTheme.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThemeEditor));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dataGridViewSymbology = new System.Windows.Forms.DataGridView();
            this.symbolColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.rangeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MinColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.themeItemsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.bindingNavigator1 = new System.Windows.Forms.BindingNavigator(this.components);
            this.bindingNavigatorAddNewItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorDeleteItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorMoveFirstItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorMoveLastItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.vectorStyleEditorControl1 = new VectorStyleEditorControl();
            this.groupBoxStyleItems = new System.Windows.Forms.GroupBox();
            this.groupBoxEditStyle = new System.Windows.Forms.GroupBox();
            this.buttonGenerate = new System.Windows.Forms.Button();
            this.panelCustomRange = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.txtRangeTo = new System.Windows.Forms.TextBox();
            this.txtRangeFrom = new System.Windows.Forms.TextBox();
            this.chkCustomRange = new System.Windows.Forms.CheckBox();
            this.labelColors = new System.Windows.Forms.Label();
            this.panelAutoUpdate = new System.Windows.Forms.Panel();
            this.checkBoxAutoUpdateLegend = new System.Windows.Forms.CheckBox();
            this.panelSize = new System.Windows.Forms.Panel();
            this.checkBoxSize = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.sizeMax = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.sizeMin = new System.Windows.Forms.NumericUpDown();
            this.classes = new System.Windows.Forms.NumericUpDown();
            this.checkBoxColors = new System.Windows.Forms.CheckBox();
            this.comboBoxColorBlend = new System.Windows.Forms.ComboBox();
            this.labelMode = new System.Windows.Forms.Label();
            this.comboBoxMode = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxAttributes = new System.Windows.Forms.ComboBox();
            this.layerAttributesBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSymbology)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.themeItemsBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingNavigator1)).BeginInit();
            this.bindingNavigator1.SuspendLayout();
            this.groupBoxStyleItems.SuspendLayout();
            this.groupBoxEditStyle.SuspendLayout();
            this.panelCustomRange.SuspendLayout();
            this.panelAutoUpdate.SuspendLayout();
            this.panelSize.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sizeMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sizeMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.classes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerAttributesBindingSource)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
            this.splitContainer1.Panel1.Controls.Add(this.dataGridViewSymbology);
            this.splitContainer1.Panel1.Controls.Add(this.bindingNavigator1);
            // 
            // splitContainer1.Panel2
            // 
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            this.splitContainer1.Panel2.Controls.Add(this.vectorStyleEditorControl1);
            // 
            // dataGridViewSymbology
            // 
            resources.ApplyResources(this.dataGridViewSymbology, "dataGridViewSymbology");
            this.dataGridViewSymbology.AllowUserToAddRows = false;
            this.dataGridViewSymbology.AllowUserToResizeColumns = false;
            this.dataGridViewSymbology.AllowUserToResizeRows = false;
            this.dataGridViewSymbology.AutoGenerateColumns = false;
            this.dataGridViewSymbology.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewSymbology.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewSymbology.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.symbolColumn,
            this.rangeColumn,
            this.MinColumn,
            this.MaxColumn,
            this.labelColumn});
            this.dataGridViewSymbology.DataSource = this.themeItemsBindingSource;
            this.dataGridViewSymbology.Name = "dataGridViewSymbology";
            this.dataGridViewSymbology.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridViewSymbologyCellEndEdit);
            // 
            // symbolColumn
            // 
            this.symbolColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.symbolColumn.DataPropertyName = "Symbol";
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.symbolColumn.DefaultCellStyle = dataGridViewCellStyle1;
            this.symbolColumn.FillWeight = 20F;
            resources.ApplyResources(this.symbolColumn, "symbolColumn");
            this.symbolColumn.Name = "symbolColumn";
            // 
            // rangeColumn
            // 
            this.rangeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.rangeColumn.DataPropertyName = "Range";
            this.rangeColumn.FillWeight = 40F;
            resources.ApplyResources(this.rangeColumn, "rangeColumn");
            this.rangeColumn.Name = "rangeColumn";
            this.rangeColumn.ReadOnly = true;
            // 
            // MinColumn
            // 
            this.MinColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.MinColumn.DataPropertyName = "Min";
            dataGridViewCellStyle2.Format = "N2";
            dataGridViewCellStyle2.NullValue = null;
            this.MinColumn.DefaultCellStyle = dataGridViewCellStyle2;
            this.MinColumn.FillWeight = 40F;
            resources.ApplyResources(this.MinColumn, "MinColumn");
            this.MinColumn.Name = "MinColumn";
            // 
            // MaxColumn
            // 
            this.MaxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.MaxColumn.DataPropertyName = "Max";
            dataGridViewCellStyle3.Format = "N2";
            dataGridViewCellStyle3.NullValue = null;
            this.MaxColumn.DefaultCellStyle = dataGridViewCellStyle3;
            this.MaxColumn.FillWeight = 40F;
            resources.ApplyResources(this.MaxColumn, "MaxColumn");
            this.MaxColumn.Name = "MaxColumn";
            // 
            // labelColumn
            // 
            this.labelColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.labelColumn.DataPropertyName = "Label";
            this.labelColumn.FillWeight = 40F;
            resources.ApplyResources(this.labelColumn, "labelColumn");
            this.labelColumn.Name = "labelColumn";
            // 
            // themeItemsBindingSource
            // 
            this.themeItemsBindingSource.AllowNew = true;
            this.themeItemsBindingSource.DataMember = "GradientThemeItems";
            this.themeItemsBindingSource.DataSource = this.bindingSource;
            this.themeItemsBindingSource.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.ThemeItemsBindingSourceListChanged);
            // 
            // bindingSource
            // 
            this.bindingSource.DataSource = typeof(ThemeEditorController);
            // 
            // bindingNavigator1
            // 
            resources.ApplyResources(this.bindingNavigator1, "bindingNavigator1");
            this.bindingNavigator1.AddNewItem = this.bindingNavigatorAddNewItem;
            this.bindingNavigator1.BindingSource = this.themeItemsBindingSource;
            this.bindingNavigator1.CountItem = null;
            this.bindingNavigator1.DeleteItem = this.bindingNavigatorDeleteItem;
            this.bindingNavigator1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.bindingNavigator1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bindingNavigatorMoveFirstItem,
            this.bindingNavigatorMoveLastItem,
            this.bindingNavigatorSeparator2,
            this.bindingNavigatorAddNewItem,
            this.bindingNavigatorDeleteItem});
            this.bindingNavigator1.MoveFirstItem = this.bindingNavigatorMoveFirstItem;
            this.bindingNavigator1.MoveLastItem = this.bindingNavigatorMoveLastItem;
            this.bindingNavigator1.MoveNextItem = null;
            this.bindingNavigator1.MovePreviousItem = null;
            this.bindingNavigator1.Name = "bindingNavigator1";
            this.bindingNavigator1.PositionItem = null;
            this.bindingNavigator1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // bindingNavigatorAddNewItem
            // 
            resources.ApplyResources(this.bindingNavigatorAddNewItem, "bindingNavigatorAddNewItem");
            this.bindingNavigatorAddNewItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorAddNewItem.Name = "bindingNavigatorAddNewItem";
            // 
            // bindingNavigatorDeleteItem
            // 
            resources.ApplyResources(this.bindingNavigatorDeleteItem, "bindingNavigatorDeleteItem");
            this.bindingNavigatorDeleteItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorDeleteItem.Name = "bindingNavigatorDeleteItem";
            // 
            // bindingNavigatorMoveFirstItem
            // 
            resources.ApplyResources(this.bindingNavigatorMoveFirstItem, "bindingNavigatorMoveFirstItem");
            this.bindingNavigatorMoveFirstItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMoveFirstItem.Name = "bindingNavigatorMoveFirstItem";
            // 
            // bindingNavigatorMoveLastItem
            // 
            resources.ApplyResources(this.bindingNavigatorMoveLastItem, "bindingNavigatorMoveLastItem");
            this.bindingNavigatorMoveLastItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMoveLastItem.Name = "bindingNavigatorMoveLastItem";
            // 
            // bindingNavigatorSeparator2
            // 
            resources.ApplyResources(this.bindingNavigatorSeparator2, "bindingNavigatorSeparator2");
            this.bindingNavigatorSeparator2.Name = "bindingNavigatorSeparator2";
            // 
            // vectorStyleEditorControl1
            // 
            resources.ApplyResources(this.vectorStyleEditorControl1, "vectorStyleEditorControl1");
            this.vectorStyleEditorControl1.CompactVersion = true;
            this.vectorStyleEditorControl1.DataBindings.Add(new System.Windows.Forms.Binding("Style", this.themeItemsBindingSource, "Style", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.vectorStyleEditorControl1.Name = "vectorStyleEditorControl1";
            this.vectorStyleEditorControl1.Style = null;
            this.vectorStyleEditorControl1.VectorStyleChanged += new System.EventHandler(this.VectorStyleEditorControl1VectorStyleChanged);
            // 
            // groupBoxStyleItems
            // 
            resources.ApplyResources(this.groupBoxStyleItems, "groupBoxStyleItems");
            this.groupBoxStyleItems.Controls.Add(this.splitContainer1);
            this.groupBoxStyleItems.Name = "groupBoxStyleItems";
            this.groupBoxStyleItems.TabStop = false;
            this.groupBoxStyleItems.Enter += new System.EventHandler(this.groupBoxStyleItems_Enter);
            // 
            // groupBoxEditStyle
            // 
            resources.ApplyResources(this.groupBoxEditStyle, "groupBoxEditStyle");
            this.groupBoxEditStyle.Controls.Add(this.buttonGenerate);
            this.groupBoxEditStyle.Controls.Add(this.panelCustomRange);
            this.groupBoxEditStyle.Controls.Add(this.labelColors);
            this.groupBoxEditStyle.Controls.Add(this.panelAutoUpdate);
            this.groupBoxEditStyle.Controls.Add(this.panelSize);
            this.groupBoxEditStyle.Controls.Add(this.classes);
            this.groupBoxEditStyle.Controls.Add(this.checkBoxColors);
            this.groupBoxEditStyle.Controls.Add(this.comboBoxColorBlend);
            this.groupBoxEditStyle.Controls.Add(this.labelMode);
            this.groupBoxEditStyle.Controls.Add(this.comboBoxMode);
            this.groupBoxEditStyle.Controls.Add(this.label2);
            this.groupBoxEditStyle.Controls.Add(this.label1);
            this.groupBoxEditStyle.Controls.Add(this.comboBoxAttributes);
            this.groupBoxEditStyle.Name = "groupBoxEditStyle";
            this.groupBoxEditStyle.TabStop = false;
            // 
            // buttonGenerate
            // 
            resources.ApplyResources(this.buttonGenerate, "buttonGenerate");
            this.buttonGenerate.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bindingSource, "CanGenerateTheme", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.buttonGenerate.Image = Resources.theme;
            this.buttonGenerate.Name = "buttonGenerate";
            this.buttonGenerate.UseVisualStyleBackColor = true;
            this.buttonGenerate.Click += new System.EventHandler(this.buttonGenerate_Click);
            // 
            // panelCustomRange
            // 
            resources.ApplyResources(this.panelCustomRange, "panelCustomRange");
            this.panelCustomRange.Controls.Add(this.label3);
            this.panelCustomRange.Controls.Add(this.txtRangeTo);
            this.panelCustomRange.Controls.Add(this.txtRangeFrom);
            this.panelCustomRange.Controls.Add(this.chkCustomRange);
            this.panelCustomRange.Name = "panelCustomRange";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // txtRangeTo
            // 
            resources.ApplyResources(this.txtRangeTo, "txtRangeTo");
            this.txtRangeTo.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "CustomRangeTo", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation, null, "N2"));
            this.txtRangeTo.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bindingSource, "UseCustomRange", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.txtRangeTo.Name = "txtRangeTo";
            // 
            // txtRangeFrom
            // 
            resources.ApplyResources(this.txtRangeFrom, "txtRangeFrom");
            this.txtRangeFrom.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "CustomRangeFrom", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation, null, "N2"));
            this.txtRangeFrom.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bindingSource, "UseCustomRange", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.txtRangeFrom.Name = "txtRangeFrom";
            // 
            // chkCustomRange
            // 
            resources.ApplyResources(this.chkCustomRange, "chkCustomRange");
            this.chkCustomRange.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bindingSource, "UseCustomRange", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.chkCustomRange.Name = "chkCustomRange";
            this.chkCustomRange.UseVisualStyleBackColor = true;
            // 
            // labelColors
            // 
            resources.ApplyResources(this.labelColors, "labelColors");
            this.labelColors.Name = "labelColors";
            // 
            // panelAutoUpdate
            // 
            resources.ApplyResources(this.panelAutoUpdate, "panelAutoUpdate");
            this.panelAutoUpdate.Controls.Add(this.checkBoxAutoUpdateLegend);
            this.panelAutoUpdate.Name = "panelAutoUpdate";
            // 
            // checkBoxAutoUpdateLegend
            // 
            resources.ApplyResources(this.checkBoxAutoUpdateLegend, "checkBoxAutoUpdateLegend");
            this.checkBoxAutoUpdateLegend.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bindingSource, "AutoScaleTheme", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBoxAutoUpdateLegend.Name = "checkBoxAutoUpdateLegend";
            this.checkBoxAutoUpdateLegend.UseVisualStyleBackColor = true;
            // 
            // panelSize
            // 
            resources.ApplyResources(this.panelSize, "panelSize");
            this.panelSize.Controls.Add(this.checkBoxSize);
            this.panelSize.Controls.Add(this.label5);
            this.panelSize.Controls.Add(this.sizeMax);
            this.panelSize.Controls.Add(this.label6);
            this.panelSize.Controls.Add(this.sizeMin);
            this.panelSize.Name = "panelSize";
            // 
            // checkBoxSize
            // 
            resources.ApplyResources(this.checkBoxSize, "checkBoxSize");
            this.checkBoxSize.Checked = true;
            this.checkBoxSize.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSize.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bindingSource, "SizeEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBoxSize.Name = "checkBoxSize";
            this.checkBoxSize.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // sizeMax
            // 
            resources.ApplyResources(this.sizeMax, "sizeMax");
            this.sizeMax.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.bindingSource, "MaxThemeItemSize", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.sizeMax.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.sizeMax.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.sizeMax.Name = "sizeMax";
            this.sizeMax.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // sizeMin
            // 
            resources.ApplyResources(this.sizeMin, "sizeMin");
            this.sizeMin.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.bindingSource, "MinThemeItemSize", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.sizeMin.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.sizeMin.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.sizeMin.Name = "sizeMin";
            this.sizeMin.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // classes
            // 
            resources.ApplyResources(this.classes, "classes");
            this.classes.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.bindingSource, "NumberOfClasses", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.classes.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.classes.Name = "classes";
            // 
            // checkBoxColors
            // 
            resources.ApplyResources(this.checkBoxColors, "checkBoxColors");
            this.checkBoxColors.Checked = true;
            this.checkBoxColors.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxColors.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bindingSource, "ColorsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBoxColors.Name = "checkBoxColors";
            this.checkBoxColors.UseVisualStyleBackColor = true;
            // 
            // comboBoxColorBlend
            // 
            resources.ApplyResources(this.comboBoxColorBlend, "comboBoxColorBlend");
            this.comboBoxColorBlend.DataBindings.Add(new System.Windows.Forms.Binding("SelectedItem", this.bindingSource, "ColorBlend", true));
            this.comboBoxColorBlend.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxColorBlend.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxColorBlend.FormattingEnabled = true;
            this.comboBoxColorBlend.Name = "comboBoxColorBlend";
            this.comboBoxColorBlend.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ComboBoxColorBlendDrawItem);
            // 
            // labelMode
            // 
            resources.ApplyResources(this.labelMode, "labelMode");
            this.labelMode.Name = "labelMode";
            // 
            // comboBoxMode
            // 
            resources.ApplyResources(this.comboBoxMode, "comboBoxMode");
            this.comboBoxMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMode.FormattingEnabled = true;
            this.comboBoxMode.Name = "comboBoxMode";
            this.comboBoxMode.SelectedIndexChanged += new System.EventHandler(this.ComboBoxModeSelectedIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // comboBoxAttributes
            // 
            resources.ApplyResources(this.comboBoxAttributes, "comboBoxAttributes");
            this.comboBoxAttributes.DataBindings.Add(new System.Windows.Forms.Binding("SelectedItem", this.bindingSource, "LayerAttribute", true));
            this.comboBoxAttributes.DataSource = this.layerAttributesBindingSource;
            this.comboBoxAttributes.DisplayMember = "DisplayName";
            this.comboBoxAttributes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAttributes.FormattingEnabled = true;
            this.comboBoxAttributes.Name = "comboBoxAttributes";
            // 
            // layerAttributesBindingSource
            // 
            this.layerAttributesBindingSource.DataMember = "LayerAttributes";
            this.layerAttributesBindingSource.DataSource = this.bindingSource;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.groupBoxStyleItems);
            this.panel1.Name = "panel1";
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.DataPropertyName = "Min";
            dataGridViewCellStyle4.NullValue = null;
            this.dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewTextBoxColumn1.FillWeight = 40F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.DataPropertyName = "Max";
            dataGridViewCellStyle5.NullValue = null;
            this.dataGridViewTextBoxColumn2.DefaultCellStyle = dataGridViewCellStyle5;
            this.dataGridViewTextBoxColumn2.FillWeight = 40F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // ThemeEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.groupBoxEditStyle);
            this.Name = "ThemeEditor";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSymbology)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.themeItemsBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingNavigator1)).EndInit();
            this.bindingNavigator1.ResumeLayout(false);
            this.bindingNavigator1.PerformLayout();
            this.groupBoxStyleItems.ResumeLayout(false);
            this.groupBoxEditStyle.ResumeLayout(false);
            this.groupBoxEditStyle.PerformLayout();
            this.panelCustomRange.ResumeLayout(false);
            this.panelCustomRange.PerformLayout();
            this.panelAutoUpdate.ResumeLayout(false);
            this.panelAutoUpdate.PerformLayout();
            this.panelSize.ResumeLayout(false);
            this.panelSize.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sizeMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sizeMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.classes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layerAttributesBindingSource)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
