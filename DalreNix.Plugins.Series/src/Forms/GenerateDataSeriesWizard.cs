using System;
using System.Windows.Forms;
using ObraZo.Controls.Swf;
using ObraZo.Controls.Swf.Editors;
using ObraZo.Functions;
using DalreNix.Plugins.CommonTools.Functions;
using MessageBox = ObraZo.Controls.Swf.MessageBox;

namespace DalreNix.Plugins.Series.Forms
{
    /// <summary>
    /// Dialog that fills a function with a generated series: argument values from start to end by
    /// the interval, each paired with one fixed value per component. It closes with OK after
    /// generating and with Cancel otherwise.
    /// </summary>
    public class GenerateDataSeriesWizard : global::System.Windows.Forms.Form
    {
        /// <summary>
        /// Used alone, this leaves Function and GenerationArgument unset, and the three argument
        /// editors keep the int value type from InitializeComponent.
        /// </summary>
        public GenerateDataSeriesWizard()
        {
            InitializeComponent();
        }

        public object StartValue
        {
            set
            {
                objStart.Value = value;
            }
        }

        public object EndValue
        {
            set
            {
                objEnd.Value = value;
            }
        }

        public object IntervalValue
        {
            set
            {
                objInterval.Value = value;
            }
        }

        public object Value
        {
            set
            {
                // Only the component constant editors live in layoutPanel, while start, interval
                // and end sit in gbxArgument, so this gives every component the same constant.
                foreach (var control in layoutPanel.Controls)
                {
                    if (control is ObjectEditor)
                    {
                        ((ObjectEditor)control).Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// This constructor expects a function including one or more components (constant values) and the argument of the function.
        /// A gui will be generated for the argument and the component values. After the generate button is clicked, a data series is
        /// added to the given function. 
        /// </summary>
        /// <param name="function">Function to add the data series to.</param>
        /// <param name="generationArgument">Argument of the function to be filled with argument values that are applied on the component values for this generated series.</param>
        public GenerateDataSeriesWizard(IFunction function, IVariable generationArgument)
            : this()
        {
            GenerationArgument = generationArgument;
            Function = function;
        }

        protected IFunction Function
        {
            get
            {
                return function;
            }
            set
            {
                // The value must not be null, since its Components are read right after.
                function = value;

                // Only functions with components can be visualized correctly.
                if (function.Components.Count > 0)
                {
                    // Every constant editor gets the first component's value type, so all
                    // components are taken to share one value type.
                    componentConstantsType = function.Components[0].ValueType;

                    // Create a columns layout: first columns for labels, second for input controls.
                    // One row per component.
                    layoutPanel.RowCount = function.Components.Count;

                    int contantIndex = 0;
                    foreach (var component in function.Components)
                    {
                        // Controls are appended and never removed; a second assignment of Function
                        // adds a second set of rows whose tags restart at 0.
                        AddComponentConstantInputControls(component, contantIndex);
                        contantIndex++;
                    }
                }
                else
                {
                    // No components found, the controls cannot be made.
                    componentConstantsType = null;
                }
            }
        }

        public IVariable GenerationArgument
        {
            get
            {
                return generationArgument;
            }
            set
            {
                // The value must not be null, since its ValueType is read right after.
                generationArgument = value;
                generationArgumentType = value.ValueType;

                objStart.ValueType = generationArgumentType;

                // When the generationArgument type is DateTime, the interval value type should be a TimeSpan.
                objInterval.ValueType = generationArgumentType == typeof(DateTime) ? typeof(TimeSpan) : generationArgumentType;
                objEnd.ValueType = generationArgumentType;
            }
        }

        /// <summary>
        /// This functions creates two controls. One label to show the name of the component
        /// and one object control where we can enter the constant value.
        /// A new row will be added.
        /// </summary>
        /// <param name="component">Component to create the input controls for.</param>
        /// <param name="constantIndex">Index of the constant value in the list of constants.</param>
        private void AddComponentConstantInputControls(IVariable component, int constantIndex)
        {
            var lbl = new Label { Text = component.Name };

            layoutPanel.Controls.Add(lbl);

            // Starts empty so that CheckInput makes the user enter every constant.
            var objectEditor = new ObjectEditor
                                   {
                                       Tag = constantIndex,
                                       ValueType = componentConstantsType,
                                       Value = null
                                   };

            // The panel has two columns and fills row by row, so adding the label before the
            // editor puts the label in the first column and the editor in the second.
            layoutPanel.Controls.Add(objectEditor);
        }

        /// <summary>
        /// Calculates the number of rows between start and end, taking the steps in the argument
        /// interval into account (from start to end with step x). This method assumes that every input is ok.
        /// </summary>
        private void CalculateRowsFromStartAndEnd()
        {
            var tmp = (IComparable)objStart.Value;

            int values = 0;
            // Counts argument values from start up to and including end. With start 0, end 10 and
            // a step of 3 the loop sees 0, 3, 6 and 9 and stops at 12, so four values; start equal
            // to end gives one value. The loop ends only because CheckInput first rejects a zero
            // or negative interval.
            while (tmp.CompareTo(objEnd.Value) <= 0)
            {
                // The interval can have another type than the argument (a TimeSpan for a
                // DateTime), so the step is taken by the service rather than by arithmetic here.
                tmp = (IComparable)GenerateDataService.AddOneIntervalStep(tmp, objInterval.Value);
                values++;
            }

            // The count is zero only when start lies after end.
            if (values < 1)
            {
                // No space between start and end, at least one row should be added
                MessageBox.Show("There should be at least one interval step between the start and end values.", MessageBoxHeader,
                                global::System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Hand);
                nValuesToAdd = 0;
            }
            else
            {
                nValuesToAdd = values;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Handles a click on the button.
        /// </summary>
        private void btnGenerate_Click(object sender, EventArgs e)
        {
            // See if there is any error with the controls or the values in them.
            if (!CheckInput())
            {
                return;
            }

            // At this point all values are filled and OK.
            // Calculate the number of values when start, end and interval are set.
            if (objStart.Value != null && objEnd.Value != null && objInterval.Value != null)
            {
                CalculateRowsFromStartAndEnd();
            }
            // nothing to add (start after end): the data stays as it is
            if (nValuesToAdd < 1)
            {
                return;
            }

            // Now generate the table. First capture the component values
            var componentValues = new object[Function.Components.Count];

            // Now capture all component constants.
            foreach (Control control in layoutPanel.Controls)
            {
                if (control is ObjectEditor)
                {
                    // Tag holds the component's index from the Function setter, so each value
                    // lands in its own component's slot whatever the order of the panel's
                    // controls.
                    var index = (int)control.Tag;
                    object value = ((ObjectEditor)control).Value;

                    componentValues[index] = value;
                }
            }

            // Build up the function.
            var generator = new GenerateDataService(
                Function,
                generationArgument,
                objStart.Value,
                objInterval.Value,
                componentValues,
                nValuesToAdd);

            generator.GenerateData();

            // Set the dialogresult to OK - we were able to build a function.
            DialogResult = DialogResult.OK;

            // One data series was added, close down.
            Close();
        }

        /// <summary>
        /// This method checks if the filled in start, end, interval and constant values are valid.
        /// </summary>
        private bool CheckInput()
        {
            // At first, all arguments should be filled in.
            if (objStart.Value == null)
            {
                MessageBox.Show("The starting value of the data series to generate isn't set yet. All argument interval fields are mandatory.",
                                MessageBoxHeader, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            if (objInterval.Value == null)
            {
                MessageBox.Show("The interval value of the data series to generate isn't set yet. All argument interval fields are mandatory.",
                                MessageBoxHeader, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            if (objEnd.Value == null)
            {
                MessageBox.Show("The end value of the data series to generate isn't set yet. All argument interval fields are mandatory.",
                                MessageBoxHeader, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            // At second, the interval should have a non-default value, i.e. greater than zero.
            var defaultValue = Activator.CreateInstance(objInterval.ValueType);
            // Activator gives the zero of a value type, such as 0 for int or TimeSpan.Zero for
            // TimeSpan. A zero interval is always rejected, and a negative one only when the
            // interval is IComparable.
            var comparableInterval = objInterval.Value as IComparable;
            if (objInterval.Value.Equals(defaultValue) ||
                (comparableInterval != null && comparableInterval.CompareTo(defaultValue) < 0))
            {
                MessageBox.Show("Please enter a interval > 0.", MessageBoxHeader, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            // At third, all the component constants should be filled in.
            foreach (Control control in layoutPanel.Controls)
            {
                if (control is ObjectEditor)
                {
                    if (((ObjectEditor)control).Value == null)
                    {
                        // Tag is also the index into Function.Components, which supplies the name
                        // to show.
                        MessageBox.Show("The constant value of the component '" +
                                        Function.Components[(int)control.Tag].Name + "' isn't set yet. All component fields are mandatory.",
                                        MessageBoxHeader, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Cleanup all the resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null and only the base
            // disposal runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbxArgument = new global::System.Windows.Forms.GroupBox();
            this.objEnd = new ObraZo.Controls.Swf.Editors.ObjectEditor();
            this.objInterval = new ObraZo.Controls.Swf.Editors.ObjectEditor();
            this.objStart = new ObraZo.Controls.Swf.Editors.ObjectEditor();
            this.lblEnd = new global::System.Windows.Forms.Label();
            this.lblInterval = new global::System.Windows.Forms.Label();
            this.lblStart = new global::System.Windows.Forms.Label();
            this.gbxComponents = new global::System.Windows.Forms.GroupBox();
            this.layoutPanel = new global::System.Windows.Forms.TableLayoutPanel();
            this.btnCancel = new global::System.Windows.Forms.Button();
            this.btnGenerate = new global::System.Windows.Forms.Button();
            this.gbxArgument.SuspendLayout();
            this.gbxComponents.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbxArgument
            // 
            this.gbxArgument.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left)
                        | global::System.Windows.Forms.AnchorStyles.Right)));
            this.gbxArgument.Controls.Add(this.objEnd);
            this.gbxArgument.Controls.Add(this.objInterval);
            this.gbxArgument.Controls.Add(this.objStart);
            this.gbxArgument.Controls.Add(this.lblEnd);
            this.gbxArgument.Controls.Add(this.lblInterval);
            this.gbxArgument.Controls.Add(this.lblStart);
            this.gbxArgument.Location = new global::System.Drawing.Point(12, 12);
            this.gbxArgument.Name = "gbxArgument";
            this.gbxArgument.Size = new global::System.Drawing.Size(428, 104);
            this.gbxArgument.TabIndex = 0;
            this.gbxArgument.TabStop = false;
            this.gbxArgument.Text = "Argument interval settings";
            // 
            // objEnd
            // 
            this.objEnd.Label = null;
            this.objEnd.Location = new global::System.Drawing.Point(134, 68);
            this.objEnd.Name = "objEnd";
            this.objEnd.Size = new global::System.Drawing.Size(231, 21);
            this.objEnd.TabIndex = 7;
            this.objEnd.Value = null;
            this.objEnd.ValueType = typeof(int); 
            // 
            // objInterval
            // 
            this.objInterval.Label = null;
            this.objInterval.Location = new global::System.Drawing.Point(134, 43);
            this.objInterval.Name = "objInterval";
            this.objInterval.Size = new global::System.Drawing.Size(231, 21);
            this.objInterval.TabIndex = 3;
            this.objInterval.Value = null;
            this.objInterval.ValueType = typeof(int); 
            // 
            // objStart
            // 
            this.objStart.Label = null;
            this.objStart.Location = new global::System.Drawing.Point(134, 19);
            this.objStart.Name = "objStart";
            this.objStart.Size = new global::System.Drawing.Size(231, 21);
            this.objStart.TabIndex = 1;
            this.objStart.Value = null;
            this.objStart.ValueType = typeof(int); 
            // 
            // lblEnd
            // 
            this.lblEnd.AutoSize = true;
            this.lblEnd.Location = new global::System.Drawing.Point(6, 71);
            this.lblEnd.Name = "lblEnd";
            this.lblEnd.Size = new global::System.Drawing.Size(68, 13);
            this.lblEnd.TabIndex = 6;
            this.lblEnd.Text = "End of series";
            // 
            // lblInterval
            // 
            this.lblInterval.AutoSize = true;
            this.lblInterval.Location = new global::System.Drawing.Point(6, 46);
            this.lblInterval.Name = "lblInterval";
            this.lblInterval.Size = new global::System.Drawing.Size(42, 13);
            this.lblInterval.TabIndex = 2;
            this.lblInterval.Text = "Interval";
            // 
            // lblStart
            // 
            this.lblStart.AutoSize = true;
            this.lblStart.Location = new global::System.Drawing.Point(6, 23);
            this.lblStart.Name = "lblStart";
            this.lblStart.Size = new global::System.Drawing.Size(71, 13);
            this.lblStart.TabIndex = 0;
            this.lblStart.Text = "Start of series";
            // 
            // gbxComponents
            // 
            this.gbxComponents.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom)
                        | global::System.Windows.Forms.AnchorStyles.Left)
                        | global::System.Windows.Forms.AnchorStyles.Right)));
            this.gbxComponents.Controls.Add(this.layoutPanel);
            this.gbxComponents.Location = new global::System.Drawing.Point(12, 122);
            this.gbxComponents.Name = "gbxComponents";
            this.gbxComponents.Size = new global::System.Drawing.Size(428, 195);
            this.gbxComponents.TabIndex = 1;
            this.gbxComponents.TabStop = false;
            this.gbxComponents.Text = "Component values";
            // 
            // layoutPanel
            // 
            this.layoutPanel.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom)
                        | global::System.Windows.Forms.AnchorStyles.Left)
                        | global::System.Windows.Forms.AnchorStyles.Right)));
            this.layoutPanel.ColumnCount = 2;
            this.layoutPanel.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle());
            this.layoutPanel.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle());
            this.layoutPanel.Location = new global::System.Drawing.Point(7, 20);
            this.layoutPanel.Name = "layoutPanel";
            this.layoutPanel.RowCount = 1;
            this.layoutPanel.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.layoutPanel.Size = new global::System.Drawing.Size(415, 169);
            this.layoutPanel.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new global::System.Drawing.Point(365, 323);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new global::System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new global::System.EventHandler(this.btnCancel_Click);
            // 
            // btnGenerate
            // 
            this.btnGenerate.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right)));
            this.btnGenerate.Location = new global::System.Drawing.Point(253, 323);
            this.btnGenerate.Name = "btnGenerate";
            this.btnGenerate.Size = new global::System.Drawing.Size(106, 23);
            this.btnGenerate.TabIndex = 2;
            this.btnGenerate.Text = "&Generate data";
            this.btnGenerate.UseVisualStyleBackColor = true;
            this.btnGenerate.Click += new global::System.EventHandler(this.btnGenerate_Click);
            // 
            // GenerateDataSeriesWizard
            // 
            this.AcceptButton = this.btnGenerate;
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new global::System.Drawing.Size(452, 358);
            this.Controls.Add(this.btnGenerate);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.gbxComponents);
            this.Controls.Add(this.gbxArgument);
            this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GenerateDataSeriesWizard";
            this.Opacity = 0.99;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = global::System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Generate Data Series";
            this.gbxArgument.ResumeLayout(false);
            this.gbxArgument.PerformLayout();
            this.gbxComponents.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Caption of every validation message box.
        /// </summary>
        private const string MessageBoxHeader = "Data generation settings error";

        /// <summary>
        /// Component to fill with data, for example a function like for temperature you want
        /// to fill with distinct values.
        /// </summary>
        private IVariable generationArgument;

        /// <summary>
        /// Type of the generation argument.
        /// </summary>
        private Type generationArgumentType;

        /// <summary>
        /// Type of the component constants.
        /// </summary>
        private Type componentConstantsType;

        /// <summary>
        /// Function the series is added to.
        /// </summary>
        private IFunction function;

        /// <summary>
        /// Set only by CalculateRowsFromStartAndEnd; it stays 0 until then.
        /// </summary>
        private int nValuesToAdd;

        private global::System.ComponentModel.IContainer components;
        private global::System.Windows.Forms.GroupBox gbxArgument;
        private global::System.Windows.Forms.GroupBox gbxComponents;
        private global::System.Windows.Forms.Button btnCancel;
        private global::System.Windows.Forms.Button btnGenerate;
        private global::System.Windows.Forms.Label lblEnd;
        private global::System.Windows.Forms.Label lblInterval;
        private global::System.Windows.Forms.Label lblStart;
        private ObraZo.Controls.Swf.Editors.ObjectEditor objEnd;
        private ObraZo.Controls.Swf.Editors.ObjectEditor objInterval;
        private ObraZo.Controls.Swf.Editors.ObjectEditor objStart;
        private global::System.Windows.Forms.TableLayoutPanel layoutPanel;
    }
}
