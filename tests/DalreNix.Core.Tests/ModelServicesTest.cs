/*
 * Checks the model and data item services of a running application against two small models, each
 * owning two double values and a string. The first test asks which inputs of one model can take
 * outputs of the other, links the one pair offered, and checks that the offer disappears and the
 * value flows across. The second places both models in a composite and checks how owning, linked
 * and root models are found. Each test calls Run on the application before it adds anything to the
 * project.
 */
using System.Linq;
using DalreNix.Core;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Shell.Core.Workflow.DataItems;
using Xunit;

namespace DalreNix.Core.Tests
{
    public class ModelServicesTest
    {
        /// <summary>
        /// The constructor registers the data items, so every instance has one double output, one
        /// double input and one string input. Initializing and executing do nothing.
        /// </summary>
        private class FlowModel : ModelBase
        {
            public FlowModel(string name) : base(name)
            {
                Discharge = AddDataItem(1.5, "discharge", DataItemRole.Output, null);
                Level = AddDataItem(2.5, "level", DataItemRole.Input, null);
                Label = AddDataItem("upstream", "label", DataItemRole.Input, null);
            }

            public IDataItem Discharge { get; private set; }
            public IDataItem Level { get; private set; }
            public IDataItem Label { get; private set; }

            protected override void OnInitialize()
            {
            }

            protected override void OnExecute()
            {
            }
        }

        [Fact]
        public void InputsAreOfferedTheOutputsOfAnotherModelOfTheirTypeUntilLinked()
        {
            using (var app = new DalreNixApplication())
            {
                app.Run();
                var upstream = new FlowModel("upstream");
                var downstream = new FlowModel("downstream");
                app.Project.RootFolder.Add(upstream);
                app.Project.RootFolder.Add(downstream);

                // Single requires exactly one offered pair: the downstream input Level with the
                // upstream output Discharge.
                var option = app.DataItemService.GetValidLinkOptions(app.Project, downstream, upstream).Single();
                Assert.Same(downstream.Level, option.First);
                Assert.Same(upstream.Discharge, option.Second);

                option.First.LinkTo(option.Second);

                // Once the pair is linked, it is no longer offered. The input reads the upstream
                // value 1.5, and the upstream output reports this input as the only item linked to
                // it.
                Assert.Empty(app.DataItemService.GetValidLinkOptions(app.Project, downstream, upstream));
                Assert.Equal(1.5, downstream.Level.Value);
                Assert.Same(downstream.Level, app.DataItemService.GetLinkedByDataItems(app.Project, upstream.Discharge).Single());
            }
        }

        [Fact]
        public void OwningAndLinkedModelsAreFound()
        {
            using (var app = new DalreNixApplication())
            {
                app.Run();
                var upstream = new FlowModel("upstream");
                var downstream = new FlowModel("downstream");
                // Both models are activities of the composite, and only the composite sits in the
                // project's root folder.
                var composite = new CompositeModel { Name = "case" };
                composite.Activities.Add(upstream);
                composite.Activities.Add(downstream);
                app.Project.RootFolder.Add(composite);
                downstream.Level.LinkTo(upstream.Discharge);

                var modelService = app.ModelService;
                Assert.Same(upstream, modelService.GetModelByDataItem(app.Project, upstream.Discharge));
                Assert.Equal(new IModel[] { downstream }, modelService.GetModelsLinkedBy(upstream));
                Assert.Equal(new IModel[] { downstream }, modelService.GetModelsLinkedFrom(upstream));
                Assert.True(modelService.HasParent(downstream));
                Assert.False(modelService.HasParent(upstream));
                // The composite is the root of a model inside it, while the composite itself has
                // nothing above it and yields null.
                Assert.Same(composite, modelService.GetRootModel(downstream));
                Assert.Null(modelService.GetRootModel(composite));
            }
        }
    }
}
