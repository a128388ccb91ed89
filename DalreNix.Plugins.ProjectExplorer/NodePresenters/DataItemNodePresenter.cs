using System.Collections;
using System.Linq;
using DalreNix.Plugins.ProjectExplorer.Properties;
using ObraZo.Controls;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Swf;

namespace DalreNix.Plugins.ProjectExplorer.NodePresenters
{
    /// <summary>
    /// Shows a data item by its name; the presenter of its value (when there is one) gives the
    /// image and the child nodes, else the image of the value's data type is used.
    /// </summary>
    public class DataItemNodePresenter : TreeViewNodePresenterBaseForPluginGui<IDataItem>
    {
        public DataItemNodePresenter(GuiPlugin guiPlugin) : base(guiPlugin)
        {
        }

        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, IDataItem dataItem)
        {
            var valuePresenter = GetValuePresenter(dataItem);
            if (valuePresenter != null)
            {
                valuePresenter.UpdateNode(parentNode, node, dataItem.Value);
            }
            else
            {
                var dataItemInfo = Gui == null || dataItem.Value == null
                                       ? null
                                       : Gui.Application.DataItemInfos.FirstOrDefault(i => i.ValueType != null && i.ValueType.IsInstanceOfType(dataItem.Value));
                node.Image = dataItemInfo != null && dataItemInfo.Image != null ? dataItemInfo.Image : Resources.DataItem;
            }
            node.Text = dataItem.Name;
        }

        public override IEnumerable GetChildNodeObjects(IDataItem parentNodeData, ITreeNode node)
        {
            var valuePresenter = GetValuePresenter(parentNodeData);
            return valuePresenter != null ? valuePresenter.GetChildNodeObjects(parentNodeData.Value, node) : base.GetChildNodeObjects(parentNodeData, node);
        }

        public override IMenuItem GetContextMenu(ITreeNode sender, object nodeData)
        {
            var dataItem = nodeData as IDataItem;
            var valuePresenter = dataItem == null ? null : GetValuePresenter(dataItem);
            return valuePresenter != null ? valuePresenter.GetContextMenu(sender, dataItem.Value) : null;
        }

        private ITreeNodePresenter GetValuePresenter(IDataItem dataItem)
        {
            if (TreeView == null || dataItem.Value == null)
            {
                return null;
            }
            var presenter = TreeView.GetTreeViewNodePresenter(dataItem.Value);
            return presenter == this ? null : presenter;
        }
    }
}
