/*
 * Supplies the tree-view children of a network node as five overview entries: nodes, links and
 * flows, point sources, diffuse sources and ecological variables. Children appear only when the
 * network's tree node sits directly under a Folder whose name equals the project-data folder
 * resource; anywhere else the network shows no children. Each entry wraps the same network in a
 * WFDNetworkTreeViewItem with a different item type. That item is then packaged as an input
 * DataItem owned by the folder. Because GetChildNodeObjects is an iterator, the folder check and
 * item creation run only when the caller enumerates the result.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using ObraZo.Controls;
using ObraZo.Controls.Swf.TreeViewControls;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow.DataItems;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;

using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.NodePresenters
{
    public class WFDNetworkNodePresenter : TreeViewNodePresenterBase<WFDNetwork>
    {
        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, WFDNetwork nodeData)
        {
            node.Image = Resources.WFDNetwork;
        }

        public override IEnumerable GetChildNodeObjects(WFDNetwork parentNodeData, ITreeNode node)
        {
            Folder folder = null;
            // Any other parent ends the sequence at once, including a missing parent or a parent
            // whose tag is not a Folder, so the caller gets an empty list.
            if (node.Parent != null && node.Parent.Tag is Folder)
            {
                folder = (Folder)node.Parent.Tag;
                // The folder name is matched against the localized resource string, so only a
                // folder with exactly that display name lets the overview children appear.
                if (folder.Name != Resources.WFDProject_CreateProjectSettingsFolder_Project_data)
                {
                    yield break;
                }
            }
            else
            {
                yield break;
            }
            var treeViewNetworkNodesItem = new WFDNetworkTreeViewItem
                                               {
                                                   Network = parentNodeData,
                                                   WFDNetworkTreeViewItemType = WFDNetworkTreeViewItemType.Nodes,
                                               };

            var treeViewNetworkLinkFlowsItem = new WFDNetworkTreeViewItem
                                                   {
                                                       Network = parentNodeData,
                                                       WFDNetworkTreeViewItemType = WFDNetworkTreeViewItemType.LinksAndFlows,
                                                   };

            var treeViewNetworkPointSourcesItem = new WFDNetworkTreeViewItem
                                                      {
                                                          Network = parentNodeData,
                                                          WFDNetworkTreeViewItemType = WFDNetworkTreeViewItemType.PointSources,
                                                      };

            var treeViewNetworkDiffuseSourcesItem = new WFDNetworkTreeViewItem
                                                        {
                                                            Network = parentNodeData,
                                                            WFDNetworkTreeViewItemType = WFDNetworkTreeViewItemType.DiffuseSources,
                                                        };

            var treeViewNetworkEcologicalVariablesItem = new WFDNetworkTreeViewItem
                                                        {
                                                            Network = parentNodeData,
                                                            WFDNetworkTreeViewItemType = WFDNetworkTreeViewItemType.EcologicalVariables,
                                                        };


            // These yields set the order in which the five entries appear under the network, from
            // the nodes overview down to the ecological variables overview.
            yield return CreateDataItem(Resources.Nodes_overview, treeViewNetworkNodesItem, "", folder);
            yield return CreateDataItem(Resources.Links_and_flows_overview, treeViewNetworkLinkFlowsItem, "", folder);
            yield return CreateDataItem(Resources.Point_source_emissions_overview, treeViewNetworkPointSourcesItem, "", folder);
            yield return CreateDataItem(Resources.Diffuse_source_emissions_overview, treeViewNetworkDiffuseSourcesItem, "", folder);
            yield return CreateDataItem(Resources.Ecological_variables_overview, treeViewNetworkEcologicalVariablesItem, "", folder);
            
        }

        /// <summary>
        /// The data type recorded on the item is taken from the generic argument T, not from the
        /// runtime value. With a WFDNetworkTreeViewItem argument it is
        /// typeof(WFDNetworkTreeViewItem). Setting Owner links the item back to the project-data
        /// folder it was listed under.
        /// </summary>
        private static DataItem CreateDataItem<T>(string name, T item, string tag, IDataItemOwner owner)
        {
            var dataItem = new DataItem(null, name, typeof(T), DataItemRole.Input, tag) { Value = item, Owner = owner };
            return dataItem;
        }
    }
}
