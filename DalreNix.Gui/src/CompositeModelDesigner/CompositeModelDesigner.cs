/*
 * Shows a composite model as a diagram of shapes. Assigning CompositeModel, directly or through
 * Data, sets the control's text to the model's name, subscribes to the model's PropertyChanged
 * event and calls UpdateShapes. Every later property change reruns UpdateShapes, which only adds a
 * ModelShape for each model not yet on the diagram and never removes a shape.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using ObraZo.Controls;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Utils;
using Netron.NetronLight;
using Point=System.Drawing.Point;


namespace DalreNix.Gui.Forms.CompositeModelDesigner
{
    public partial class CompositeModelDesigner : UserControl, IView
    {
        public CompositeModelDesigner()
        {
            InitializeComponent();
        }

        private ICompositeModel compositeModel;
  
        /// <summary>
        /// Workflow to display and manipulate
        /// </summary>
        public ICompositeModel CompositeModel 
        { 
            get{ return compositeModel;}
            set
            {
                // The model must implement INotifyPropertyChanged or the cast below throws
                // InvalidCastException, and each assignment adds one more handler to the event.
                compositeModel = value;
                Text = compositeModel.Name;

                ((INotifyPropertyChanged)(compositeModel)).PropertyChanged += task_Changed;
 
                UpdateShapes();
            }
        }

        void task_Changed(object sender, EventArgs e)
        {   
            UpdateShapes();
        }

        public object Data
        {
            get { return compositeModel; }
            // A value that is not an ICompositeModel turns into null through the as cast before it
            // reaches CompositeModel.
            set { CompositeModel = value as ICompositeModel; }
        }

        private Image image;

        public Image Image
        {
            get { return image; }
            set { image = value; }
        }

        public ViewInfo ViewInfo { get; set; }

        public void EnsureVisible(object item)
        {
            
        }

        private void UpdateShapes()
        {
            //add models aggregated by workflow to the diagram.
            int index = 1;
            // Each model is compared by reference against every shape on the diagram, so the work
            // grows with the number of models times the number of shapes.
            foreach (IModel model in compositeModel.Models)
            {   
                //check if there is a modelshape -> if not, create one
                bool shapeExists = false;
                foreach (IShape shape in diagram.Document.Model.Shapes)
                {
                    ModelShape modelShape = shape as ModelShape;
                    if (modelShape != null && modelShape.Model == model)
                    {
                        shapeExists = true;
                        break;
                    }
                }

                if (!shapeExists)
                {
                    ModelShape modelShape = new ModelShape(model);
                    diagram.AddShape(modelShape);
                    // Only newly created shapes advance index, so the first new shape goes to (50,
                    // 50) and the second to (100, 100). Because index starts at 1 on every call,
                    // shapes added by a later call start again at (50, 50).
                    modelShape.Location = new Point(50 * index, 50 * index);
                    index++;
                }
            }
        }
    }
}
