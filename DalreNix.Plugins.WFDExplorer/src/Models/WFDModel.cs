using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Extensions;
using GeoAPI.Extensions.Coverages;

namespace DalreNix.Plugins.WFDExplorer.Models
{
    /// <summary>
    /// A base (abstract) class for different models in the WFD Explorer plugin.
    /// </summary>
    public abstract class WFDModel : ModelBase, IWFDModel, IDisposable
    {
        /// <summary>
        /// Backing field for WFDProject; always set through the property so the PropertyChanged
        /// subscription follows the value.
        /// </summary>
        private IWFDProject wfdProject;

        protected WFDModel(string name, IWFDProject wfdProject) : base(name)
        {
            WFDProject = wfdProject;
        }

        /// <summary>
        /// We don't allow to copy/clone WFD explorer 'data' (e.g. ecotopes)
        /// </summary>
        public override bool IsCopyable => false;

        /// <summary>
        /// All WFD explorer data is stored under a single <see cref="WFDProject"/> object
        /// </summary>
        [Aggregation]
        public virtual IWFDProject WFDProject
        {
            get
            {
                return wfdProject;
            }
            protected set
            {
                // Unsubscribing from the old project first keeps a replaced project from still
                // clearing this model's output.
                if (wfdProject != null)
                {
                    wfdProject.PropertyChanged -= WFDProjectNetworkPropertyChanged;
                }
                wfdProject = value;
                if (wfdProject != null)
                {
                    wfdProject.PropertyChanged += WFDProjectNetworkPropertyChanged;
                }
            }
        }

        /// <summary>
        /// The coverages among the input data items of this model.
        /// </summary>
        public virtual IEnumerable<ICoverage> InputCoverages => DataItems.Where(di => di.Role == DataItemRole.Input && di.Value is ICoverage).Select(di => (ICoverage)di.Value);

        /// <summary>
        /// The coverages among the output data items of this model.
        /// </summary>
        public virtual IEnumerable<ICoverage> OutputCoverages => DataItems.Where(di => di.Role == DataItemRole.Output && di.Value is ICoverage).Select(di => (ICoverage)di.Value);

        public void SetOutputOutOfSync()
        {
            // Once flagged, the flag is left as it is, so repeated input changes cost nothing.
            if (OutputOutOfSync)
            {
                return;
            }
            // Output counts as out of sync only when there is output to be stale; an empty output
            // stays in sync.
            OutputOutOfSync = !OutputIsEmpty;
        }

        public override bool CanCopy(IDataItem item) => false;
        public override bool CanRemove(IDataItem item) => false;
        public override bool CanRename(IDataItem item) => false;

        protected override void OnClearOutput()
        {
            // Clearing output also resets the out-of-sync flag, since nothing stale remains.
            OutputOutOfSync = false;
            foreach (var output in OutputCoverages)
            {
                output.Clear();
            }
            // The output log is removed as a whole data item rather than emptied, unlike the
            // output coverages.
            var outputLog = dataItems.FirstOrDefault(di => di.Role == DataItemRole.Output && di.ValueType == typeof (TextDocument));
            if (outputLog != null)
            {
                dataItems.Remove(outputLog);
            }
        }

        /// <summary>
        /// Left empty so input edits do not reset output; network changes from the project are
        /// handled separately.
        /// </summary>
        protected override void OnInputPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        public virtual void Dispose()
        {
            // Setting null detaches the project event handler, so a disposed model no longer
            // reacts to project changes.
            WFDProject = null;
        }

        /// <summary>
        /// Handle a changed WFD network (initiated from the WFD project), in particular,
        /// check and respond to chanes within the network of interest for this catchment
        /// </summary>
        private void WFDProjectNetworkPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only reacts to edit-state changes, so nodes and links are compared once per edit
            // rather than on every property change.
            if (e.PropertyName != "IsEditing")
            {
                return;
            }
            // Any node or link change in the network makes existing results invalid, so they are
            // cleared.
            if (wfdProject.WFDNetwork.NodesChanged(sender, e) || wfdProject.WFDNetwork.LinksChanged(sender, e))
            {
                ClearOutput();
            }
        }
    }
}
