using Netron.NetronLight;
using ObraZo.Shell.Core.Workflow;

namespace DalreNix.Gui.Forms.CompositeModelDesigner
{
    /// <summary>
    /// The shape of a model in the model designer: a box showing the model's name.
    /// </summary>
    public class ModelShape : ShapeBase
    {
        public ModelShape(IModel model)
        {
            Model = model;
        }

        public IModel Model { get; private set; }

        public override string Text
        {
            get { return Model.Name; }
        }
    }
}
