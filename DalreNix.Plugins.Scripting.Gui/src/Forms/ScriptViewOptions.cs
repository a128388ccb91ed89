/*
 * A WinForms options page for syntax highlighting. It loads rule sets from Python.xshd beside the
 * assembly, edits them in a grid bound through bindingSourceRuleSets, and writes the same list
 * back to that file in AcceptChanges. The colour column is a combo box listing the Color constants
 * plus every colour already used; grid cells and dropdown entries are both owner-drawn by
 * DrawColorItem as a swatch with the colour name. keyWordsBindingSource follows the current rule
 * set's KeyWords for the list box, and textBoxExample previews the current rule. Span rule sets
 * get a greyed name whose edit is cancelled, cannot be deleted, and have their keyword controls
 * disabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using ObraZo.Controls.Swf;
using ObraZo.Shell.Gui.Forms;
using DalreNix.Plugins.Scripting.Gui.Properties;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using System.Windows.Forms;

namespace DalreNix.Plugins.Scripting.Gui.Forms
{
    public class ScriptViewOptions : UserControl, IOptionsControl
    {
        /// <summary>
        /// The grid's data source and the list that is saved, so grid edits change these RuleSet
        /// objects in place.
        /// </summary>
        private readonly List<RuleSet> ruleSets = new List<RuleSet>();

        private IContainer components;
        private ListBox listBoxKeywords;
        private TextBox textBoxExample;
        private Label label3;
        private Label label10;
        private BindingSource keyWordsBindingSource;
        private Button buttonAddKeyword;
        private Button buttonRemoveKeyword;
        private BindingSource bindingSourceRuleSets;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private DataGridViewComboBoxColumn colorDataGridViewTextBoxColumn;
        private DataGridViewCheckBoxColumn boldDataGridViewCheckBoxColumn;
        private DataGridViewCheckBoxColumn italicDataGridViewCheckBoxColumn;
        public ScriptViewOptions()
        {
            InitializeComponent();

            ruleSets.AddRange(AvalonSyntaxHighlightXmlParser.ReadConfig(PythonXshdPath, null));
            // Union drops duplicate colours. The rule sets' own colours must be in the combo
            // column's Items, because a DataGridViewComboBoxCell rejects a bound value that is not
            // in its list. Each item stays a boxed Color, which combobox1_DrawItem casts back.
            object[] items = (from p in ColorPicker.GetConstants(typeof (Color)).Union(
                ruleSets.Select(k => k.Color)) select p as object).ToArray();

            colorDataGridViewTextBoxColumn.Items.AddRange(items);
            // Binding happens after Items is filled, so the cells' bound colours already have
            // matching entries.
            bindingSourceRuleSets.DataSource = ruleSets;
        }
            
        public string Title 
        { 
            get { return Resources.ScriptViewOptions_Title_Syntax_highlighting; }
        }

        public string Category
        {
            get { return Resources.ScriptViewOptions_Category_Scripting; }
        }

        public void AcceptChanges()
        {
            // Writes the edited rule sets back to the same file they were read from.
            AvalonSyntaxHighlightXmlParser.WriteConfig(PythonXshdPath, ruleSets);
        }

        public void DeclineChanges()
        {
            
        }


        /// <summary>
        /// CodeBase is a URI string. UriBuilder.Path keeps escapes such as %20, which
        /// UnescapeDataString turns back into spaces before the directory is taken. Reading and
        /// writing both use this path.
        /// </summary>
        private string PythonXshdPath 
        {
            get
            {
                var thisFile = new UriBuilder(GetType().Assembly.CodeBase);
                var dir = Path.GetDirectoryName(Uri.UnescapeDataString(thisFile.Path));

                string xshdPath = Path.Combine(dir,"Python.xshd");
                return xshdPath;
            }
        }
        
        /// <summary>
        /// The grid reuses one editing ComboBox, so removing the handler before adding it keeps
        /// exactly one DrawItem subscription. OwnerDrawFixed is what makes DrawItem fire.
        /// </summary>
        private void dataGridView1_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (!(e.Control is ComboBox)) return;
            var combobox1 = (ComboBox) e.Control;
            combobox1.DrawMode = DrawMode.OwnerDrawFixed;
            combobox1.DrawItem -= combobox1_DrawItem;
            combobox1.DrawItem += combobox1_DrawItem;
        }
        
        /// <summary>
        /// Column 0 is Name and column 1 is Color, following the column order set in
        /// InitializeComponent. RowIndex -1 is the header row, which has no bound item.
        /// </summary>
        private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
        
            var editedRuleSet = e.RowIndex != -1 ? dataGridView1.Rows[e.RowIndex].DataBoundItem as RuleSet : null;
            // Only the fore colour changes here; normal painting still draws the text in grey.
            if (e.ColumnIndex == 0 && editedRuleSet!=null && editedRuleSet.IsSpan)
            {
                e.CellStyle.ForeColor = Color.Gray;
            }
            if (e.ColumnIndex != 1 || e.RowIndex == -1)
                return;
           
            // If Value is not a Color, for example null on an empty row, the cast throws, Handled
            // stays false and the grid paints the cell itself.
            try
            {
                var color = (Color) e.Value;
                Graphics g = e.Graphics;
                Color backColor = (e.State & DataGridViewElementStates.Selected) ==
                                  DataGridViewElementStates.Selected
                                      ? e.CellStyle.SelectionBackColor
                                      : e.CellStyle.BackColor;
                Color foreColor = (e.State & DataGridViewElementStates.Selected) ==
                                  DataGridViewElementStates.Selected
                                      ? e.CellStyle.SelectionForeColor
                                      : e.CellStyle.ForeColor;
                // The callback paints the grid's own cell background and borders before the swatch
                // and name are drawn on top.
                DrawColorItem(color, g, foreColor, backColor, e.CellBounds, rectangle => e.PaintBackground(rectangle, true));
                e.Handled = true;
            }
        catch(Exception) {}
        }
        /// <summary>
        /// Falls back to "Test" when the rule set has no keywords.
        /// </summary>
        private void UpdateExample(RuleSet ruleset)
        {
            string keyword = ruleset.KeyWords.FirstOrDefault();
            textBoxExample.Text = keyword ?? "Test";
            textBoxExample.ForeColor = ruleset.Color;
            // Maps the two flags to a style; for example Bold true and Italic false gives
            // FontStyle.Bold, and both true give Bold | Italic.
            var fontStyle = ruleset.Bold ? ruleset.Italic ? FontStyle.Bold | FontStyle.Italic : FontStyle.Bold : ruleset.Italic ? FontStyle.Italic : FontStyle.Regular;
            textBoxExample.Font = new Font(textBoxExample.Font, fontStyle); 
            
        }
        private void combobox1_DrawItem(object sender, DrawItemEventArgs e)
        {

            // Index is -1 when there is no item to draw, so there is no Color to read.
            if (e.Index == -1)
            {
                return;
            }
            var metroComboBox = (ComboBox)sender;
            var value = (Color)(metroComboBox.Items[e.Index]);
            Graphics graphics = e.Graphics;
            DrawColorItem(value, graphics, e.ForeColor, e.BackColor, e.Bounds, rectangle =>
                                                                                    {
                                                                                        e.DrawBackground();
                                                                                        e.DrawFocusRectangle();
                                                                                    });
        }
        
        /// <summary>
        /// Fills the back colour, runs the caller's background callback, draws a 16-pixel-wide
        /// swatch inset 2 pixels, then the colour name at X + 20, just past the swatch (2 + 16 +
        /// 2). For bounds (0, 0, 100, 20) the swatch is (2, 2, 16, 16) and the text starts at (20,
        /// 2). The control's own Font is used for the name.
        /// </summary>
        private void DrawColorItem(Color color, Graphics g, Color foreColor, Color backColor, Rectangle bounds,Action<Rectangle> drawBackground)
        {
            using (var brush = new SolidBrush(backColor))
            {
                g.FillRectangle(brush, bounds);
            }
            drawBackground(bounds);
            using (var brush = new SolidBrush(color))
            {
                g.FillRectangle(brush, bounds.X + 2, bounds.Y + 2, 16, bounds.Height - 4);
            }

            using (var brush = new SolidBrush(foreColor))
            {
                g.DrawString(color.Name, Font, brush, bounds.X + 20, bounds.Y + 2);
            }
        }

        private void dataGridView1_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Checks the binding source's current item rather than the row at e.RowIndex.
            var editedRuleSet = bindingSourceRuleSets.Current as RuleSet;
            if (e.ColumnIndex == 0 && editedRuleSet != null && editedRuleSet.IsSpan)
            {
                e.Cancel = true;
            }
        }

        private void bindingSourceRuleSets_CurrentItemChanged(object sender, EventArgs e)
        {
            // Keeps the preview in step with the current rule set's colour, style and first
            // keyword.
            var ruleset = bindingSourceRuleSets.Current as RuleSet;
            if (ruleset == null) return;
            UpdateExample(ruleset);
        }

        private void dataGridView1_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            var ruleSet = e.Row.DataBoundItem as RuleSet;
            if (ruleSet == null) return;
            // Span rows stay in the list; the cancelled delete leaves ruleSets unchanged.
            if (ruleSet.IsSpan)
            {
                e.Cancel = true;
            }
        }

        private void buttonRemoveKeyword_Click(object sender, EventArgs e)
        {
            var editedRuleSet = bindingSourceRuleSets.Current as RuleSet;
            if (editedRuleSet == null|| listBoxKeywords.SelectedItem==null) return;
            // Changes to KeyWords are not reported to the binding sources, so ResetBindings(false)
            // makes the list box re-read the collection.
            editedRuleSet.KeyWords.Remove(listBoxKeywords.SelectedItem as string);
            bindingSourceRuleSets.ResetBindings(false);
        }

        private void buttonAddKeyword_Click(object sender, EventArgs e)
        {
            var editedRuleSet = bindingSourceRuleSets.Current as RuleSet;
            // Span rule sets cannot gain keywords, matching the disabled button.
            if (editedRuleSet == null || editedRuleSet.IsSpan) return;
            var form = new InputTextDialog { Text = Resources.ScriptViewOptions_buttonAddKeyword_Click_Enter_new_keyword };
            if (form.ShowDialog() == DialogResult.OK)
            {
                editedRuleSet.KeyWords.Add(form.EnteredText);
            }
            // Runs even when the dialog is cancelled; the refresh is then harmless.
            bindingSourceRuleSets.ResetBindings(false);
        }

        private void bindingSourceRuleSets_CurrentChanged(object sender, EventArgs e)
        {
            var ruleset = bindingSourceRuleSets.Current as RuleSet;
            if (ruleset == null) return;
            // These three controls share one rule: editable only for non-span rule sets.
            buttonAddKeyword.Enabled = !ruleset.IsSpan;
            buttonRemoveKeyword.Enabled = !ruleset.IsSpan;
            listBoxKeywords.Enabled = !ruleset.IsSpan;
        }


        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">Истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns both binding sources, created with it in InitializeComponent, so
            // disposing it releases them.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptViewOptions));
            this.listBoxKeywords = new System.Windows.Forms.ListBox();
            this.keyWordsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.bindingSourceRuleSets = new System.Windows.Forms.BindingSource(this.components);
            this.textBoxExample = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colorDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.boldDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.italicDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.buttonAddKeyword = new System.Windows.Forms.Button();
            this.buttonRemoveKeyword = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.keyWordsBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceRuleSets)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // listBoxKeywords
            // 
            resources.ApplyResources(this.listBoxKeywords, "listBoxKeywords");
            this.listBoxKeywords.DataSource = this.keyWordsBindingSource;
            this.listBoxKeywords.FormattingEnabled = true;
            this.listBoxKeywords.Name = "listBoxKeywords";
            // 
            // keyWordsBindingSource
            // 
            this.keyWordsBindingSource.DataMember = "KeyWords";
            this.keyWordsBindingSource.DataSource = this.bindingSourceRuleSets;
            // 
            // bindingSourceRuleSets
            // 
            this.bindingSourceRuleSets.DataSource = typeof(DalreNix.Plugins.Scripting.Gui.Forms.RuleSet);
            this.bindingSourceRuleSets.CurrentChanged += new System.EventHandler(this.bindingSourceRuleSets_CurrentChanged);
            this.bindingSourceRuleSets.CurrentItemChanged += new System.EventHandler(this.bindingSourceRuleSets_CurrentItemChanged);
            // 
            // dataGridView1
            // 
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameDataGridViewTextBoxColumn,
            this.colorDataGridViewTextBoxColumn,
            this.boldDataGridViewCheckBoxColumn,
            this.italicDataGridViewCheckBoxColumn});
            this.dataGridView1.DataSource = this.bindingSourceRuleSets;
            this.dataGridView1.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridView1_EditingControlShowing);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dataGridView1.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridView1_CellPainting);
            this.dataGridView1.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridView1_CellBeginEdit);
            this.dataGridView1.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dataGridView1_UserDeletingRow);
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            resources.ApplyResources(this.nameDataGridViewTextBoxColumn, "nameDataGridViewTextBoxColumn");
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            // 
            // colorDataGridViewTextBoxColumn
            // 
            this.colorDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colorDataGridViewTextBoxColumn.DataPropertyName = "Color";
            resources.ApplyResources(this.colorDataGridViewTextBoxColumn, "colorDataGridViewTextBoxColumn");
            this.colorDataGridViewTextBoxColumn.Name = "colorDataGridViewTextBoxColumn";
            this.colorDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colorDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // boldDataGridViewCheckBoxColumn
            // 
            this.boldDataGridViewCheckBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.boldDataGridViewCheckBoxColumn.DataPropertyName = "Bold";
            resources.ApplyResources(this.boldDataGridViewCheckBoxColumn, "boldDataGridViewCheckBoxColumn");
            this.boldDataGridViewCheckBoxColumn.Name = "boldDataGridViewCheckBoxColumn";
            // 
            // italicDataGridViewCheckBoxColumn
            // 
            this.italicDataGridViewCheckBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.italicDataGridViewCheckBoxColumn.DataPropertyName = "Italic";
            resources.ApplyResources(this.italicDataGridViewCheckBoxColumn, "italicDataGridViewCheckBoxColumn");
            this.italicDataGridViewCheckBoxColumn.Name = "italicDataGridViewCheckBoxColumn";
            // 
            // textBoxExample
            // 
            resources.ApplyResources(this.textBoxExample, "textBoxExample");
            this.textBoxExample.Name = "textBoxExample";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // buttonAddKeyword
            // 
            resources.ApplyResources(this.buttonAddKeyword, "buttonAddKeyword");
            this.buttonAddKeyword.Name = "buttonAddKeyword";
            this.buttonAddKeyword.UseVisualStyleBackColor = true;
            this.buttonAddKeyword.Click += new System.EventHandler(this.buttonAddKeyword_Click);
            // 
            // buttonRemoveKeyword
            // 
            resources.ApplyResources(this.buttonRemoveKeyword, "buttonRemoveKeyword");
            this.buttonRemoveKeyword.Name = "buttonRemoveKeyword";
            this.buttonRemoveKeyword.UseVisualStyleBackColor = true;
            this.buttonRemoveKeyword.Click += new System.EventHandler(this.buttonRemoveKeyword_Click);
            // 
            // ScriptViewOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonRemoveKeyword);
            this.Controls.Add(this.buttonAddKeyword);
            this.Controls.Add(this.listBoxKeywords);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.textBoxExample);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label10);
            this.Name = "ScriptViewOptions";
            ((System.ComponentModel.ISupportInitialize)(this.keyWordsBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceRuleSets)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
