/*
 * Presents a RegularGridCoverage in the project tree. The node shows the coverage name and an icon
 * that marks the coverage invalid when it holds no data. The node can be dragged for a move or
 * copy, and it can be renamed only in the case checked below.
 */
using System;
using ObraZo.Controls;
using ObraZo.Functions;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Shell.Gui.Swf;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using NetTopologySuite.Extensions.Coverages;

namespace DalreNix.Plugins.SharpMapGis.Gui.NodePresenters
{
    public class RegularGridCoverageTreeViewNodePresenter : TreeViewNodePresenterBaseForPluginGui<RegularGridCoverage>
    {
        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, RegularGridCoverage nodeData)
        {
            node.Text = nodeData.Name;

            bool invalid;

            // Any exception while reading components or values counts as invalid rather than
            // breaking the tree update.
            try
            {
                // Invalid when there are no components or the first component has no values; only
                // the first component is checked.
                invalid = nodeData.Components.Count == 0 || nodeData.Components[0].Values.Count == 0;
            }
            catch (Exception)
            {
                invalid = true;
            }

            node.Image = (invalid) ? Resources.grid_2d_Invalid : Resources.FunctionGrid2D;
        }

        public override ObraZo.Controls.DragOperations CanDrag(RegularGridCoverage nodeData)
        {
            return DragOperations.Move | DragOperations.Copy;
        }

        public override bool CanRenameNode(ITreeNode node)
        {
            // Rename is allowed only when the tag is a data item that is not linked; any other
            // tag, including null, blocks it.
            return (node.Tag is IDataItem && !((IDataItem)node.Tag).IsLinked);
        }
    }
}
