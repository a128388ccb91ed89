using System.Drawing;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Shell.Gui;
using DalreNix.Plugins.SharpMapGis.Properties;
using SharpMap.Api;
using TreeView = ObraZo.Controls.Swf.TreeViewControls.TreeView;

namespace DalreNix.Plugins.SharpMapGis.Forms.MapLegendView
{
    /// <summary>
    /// The legend of a map (a tool window beside the map view): the map with its layers, a check
    /// box per layer switching it on and off, and below each layer its theme items or style with
    /// their symbols. The tree follows the changes of the map.
    /// </summary>
    public class MapLegendView : UserControl, IView
    {
        private readonly TreeView treeView;
        private IMap map;

        public MapLegendView() : this(null)
        {
        }

        public MapLegendView(GuiPlugin guiPlugin)
        {
            treeView = new TreeView { Dock = DockStyle.Fill, CheckBoxes = true };
            treeView.NodePresenters.Add(new MapTreeViewNodePresenter(guiPlugin));
            treeView.NodePresenters.Add(new LayerTreeViewNodePresenter(guiPlugin));
            treeView.NodePresenters.Add(new ThemeTreeViewNodePresenter(guiPlugin));
            treeView.NodePresenters.Add(new ThemeItemTreeViewNodePresenter(guiPlugin));
            treeView.NodePresenters.Add(new VectorStyleTreeViewNodePresenter(guiPlugin));
            Controls.Add(treeView);
            Text = "Map Contents";
        }

        public TreeView TreeView
        {
            get { return treeView; }
        }

        public object Data
        {
            get { return map; }
            set
            {
                map = value as IMap;
                treeView.Data = map;
            }
        }

        public Image Image
        {
            get { return Resources.Map; }
            set { }
        }

        public ViewInfo ViewInfo { get; set; }

        public void EnsureVisible(object item)
        {
            var node = treeView.GetNodeByTag(item);
            if (node != null)
            {
                treeView.SelectedNode = node;
                ((System.Windows.Forms.TreeNode) node).EnsureVisible();
            }
        }
    }
}
