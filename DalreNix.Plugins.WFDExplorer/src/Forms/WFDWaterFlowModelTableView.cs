/*
 * Shows an IFunction as a table in a docked FunctionView. Setting Gui subscribes to its selection
 * changes, so selecting any IFunction makes it the Data. Setting Data moves the PropertyChanged
 * subscription to the new function and passes the function to the inner view. Each property change
 * of the function rewrites its rows. For a function whose ToString is "Water flows", From and To
 * string components are added and filled with branch end names. Dispose clears both properties so
 * their setters detach the handlers.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Functions;
using ObraZo.Functions.Generic;
using ObraZo.Shell.Gui;
using DalreNix.Plugins.Series.Forms;

namespace DalreNix.Plugins.WFDExplorer.Forms
{
    public class WFDWaterFlowModelTableView : UserControl, IView<IFunction>, IGuiView
    {
        private IGui gui;
        private IContainer components;
        private FunctionView functionView1;

        public WFDWaterFlowModelTableView()
        {
            InitializeComponent();
        }

        public IGui Gui
        {
            get
            {
                return gui;
            }
            set
            {
                // Unsubscribing from the previous gui before the swap stops the control from
                // reacting to a gui it no longer belongs to.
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

        object IView.Data
        {
            get
            {
                return Data;
            }
            set
            {
                Data = (IFunction)value;
            }
        }

        public Image Image { get; set; }

        public void EnsureVisible(object item)
        {
            
        }

        private void GuiSelectionChanged(object sender, SelectedItemChangedEventArgs e)
        {
            var function = e.Item as IFunction;
            if (function != null)
            {
                Data = function;
            }
        }

        private IFunction viewModel;

        public IFunction Data
        {
            get
            {
                return viewModel;
            }
            set
            {
                // The cast requires every assigned function to implement INotifyPropertyChanged,
                // or it throws InvalidCastException.
                if (viewModel != null)
                    ((INotifyPropertyChanged)viewModel).PropertyChanged -= ViewModelPropertyChanged;

                viewModel = value;

                if (viewModel != null)
                    ((INotifyPropertyChanged)viewModel).PropertyChanged += ViewModelPropertyChanged;

                functionView1.Data = viewModel;
            }
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InitializeView();
        }

        private void InitializeView()
        {
            var function = viewModel;

            if (function.ToString() == "Water flows")
            {
                // Adding only when exactly one component exists keeps repeated property changes
                // from appending From and To again.
                if (function.Components.Count == 1)
                {
                    function.Components.Add(new Variable<string>("From"));
                    function.Components.Add(new Variable<string>("To"));
                }
                for (int i = 0; i < function.Arguments[0].Values.Count; i++)
                {
                    var branch = function.Arguments[0].Values[i] as GeoAPI.Extensions.Networks.IBranch;
                    // A non-branch argument value or a missing node gives "-", so a branch with no
                    // Target yields the row {value, sourceName, "-"}.
                    var sourceName = (branch != null && branch.Source != null) ? branch.Source.Name : "-";
                    var targetName = (branch != null && branch.Target != null) ? branch.Target.Name : "-";
                    // The same index i selects both the argument value and the first component
                    // value, so both lists must stay the same length.
                    function[function.Arguments[0].Values[i]] = new object[] {function.Components[0].Values[i], sourceName, targetName};
                }
                return;
            }

            if (function.Arguments.Count != 0)
            {
                for (var i = 0; i < function.Arguments[0].Values.Count; i++)
                {
                   // Each row is rewritten with only its first component value.
                   function[function.Arguments[0].Values[i]] = new object[] { function.Components[0].Values[i] };
                } 
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Assigning null runs the property setters, which detach the event handlers.
                Gui = null;
                Data = null;
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(WFDWaterFlowModelTableView));
            functionView1 = new FunctionView();
            SuspendLayout();
            // 
            // functionView1
            // 
            functionView1.CurrentTime = null;
            functionView1.Data = null;
            functionView1.Dock = DockStyle.Fill;
            functionView1.Function = null;
            functionView1.Functions = null;
            functionView1.Image = (Image)resources.GetObject("functionView1.Image");
            functionView1.Location = new Point(0, 0);
            functionView1.Name = "functionView1";
            functionView1.ChartViewOption = ChartViewOptions.AllSeries;
            functionView1.ShowTableView = true;
            functionView1.Size = new Size(516, 328);
            functionView1.TabIndex = 0;
            // 
            // WFDWaterFlowModelTableView
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(functionView1);
            Name = "WFDWaterFlowModelTableView";
            Size = new Size(516, 328);
            ResumeLayout(false);
        }
    }
}
