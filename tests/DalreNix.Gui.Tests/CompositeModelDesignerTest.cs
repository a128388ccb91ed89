/*
 * Opens a composite model with two child models in the designer view and checks that the diagram
 * shows one model shape per child, in order. It then adds a third child and checks that the
 * diagram follows. Application.DoEvents lets the change reach the view before the shapes are
 * counted. The main window is closed before the GUI and the application are disposed.
 */
using System.Linq;
using System.Windows.Forms;
using DalreNix.Core;
using DalreNix.Gui.Forms.CompositeModelDesigner;
using Netron.NetronLight.Win;
using ObraZo.Shell.Core.Workflow;
using Xunit;

namespace DalreNix.Gui.Tests
{
    public class CompositeModelDesignerTest
    {
        [Fact]
        public void OpenedCompositeModelShowsOneShapePerModelAndFollowsAnAddedModel()
        {
            using (var application = new DalreNixApplication())
            using (var gui = new DalreNixGui(application))
            {
                gui.Run();
                var compositeModel = new CompositeModel { Name = "case" };
                compositeModel.Activities.Add(new CompositeModel { Name = "flow" });
                compositeModel.Activities.Add(new CompositeModel { Name = "quality" });
                application.Project.RootFolder.Add(compositeModel);

                Assert.True(gui.CommandHandler.OpenView(compositeModel));
                var designer = (CompositeModelDesigner) gui.DocumentViews.ActiveView;
                // The designer hosts exactly one diagram control, and each of its shapes carries
                // the model it draws.
                var diagram = designer.Controls.OfType<DiagramControl>().Single();
                Assert.Equal(new[] { "flow", "quality" }, diagram.Document.Model.Shapes.Cast<ModelShape>().Select(s => s.Model.Name));

                compositeModel.Activities.Add(new CompositeModel { Name = "ecology" });
                Application.DoEvents();

                Assert.Equal(3, diagram.Document.Model.Shapes.Count);
                // The new shape comes last and refers to the model just added.
                Assert.Same(compositeModel.Models.Last(), ((ModelShape) diagram.Document.Model.Shapes[2]).Model);
                gui.MainWindow.Close();
            }
        }
    }
}
