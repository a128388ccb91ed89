/*
 * Shows IFunction objects as tree nodes, with the function's name as text and a 16x16 icon chosen
 * from the function's shape. UpdateNode asks GetImage for the icon, and GetImage uses IsEmpty to
 * choose between the filled and empty versions. Renaming writes the new name back to the function.
 * A rename is allowed only for editable functions that are not network coverages, whether the node
 * holds the function directly or through a data item.
 */
using System;
using System.Drawing;
using System.Linq;
using ObraZo.Controls;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Functions;
using ObraZo.Shell.Gui.Swf;
using ObraZo.Utils;
using GeoAPI.Extensions.Coverages;
using DalreNix.Plugins.CommonTools.Gui.Properties;

namespace DalreNix.Plugins.CommonTools.Gui.Forms
{
    public class FunctionNodePresenter : TreeViewNodePresenterBaseForPluginGui<IFunction>
    {
        /// <summary>
        /// Static, so each icon is built once and shared by every presenter instance; each source
        /// resource is scaled to 16x16.
        /// </summary>
        private static readonly Bitmap TimeSeries = new Bitmap(Resources.TimeSeries, 16, 16);
        private static readonly Bitmap TimeSeriesEmpty = new Bitmap(Resources.TimeSeriesEmpty, 16, 16);

        private static readonly Bitmap Function = new Bitmap(Resources.Function, 16, 16);

        private static readonly Bitmap Location = new Bitmap(Resources.LocationDependentFunction, 16, 16);
        private static readonly Bitmap LocationEmpty = new Bitmap(Resources.LocationDependentFunctionEmpty, 16, 16);

        private static readonly Bitmap LocationTimeDep = new Bitmap(Resources.LocationAndTimeDependentFunction, 16, 16);
        private static readonly Bitmap LocationTimeDepEmpty = new Bitmap(Resources.LocationAndTimeDependentFunctionEmpty, 16, 16);
        
        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, IFunction nodeData)
        {
            node.Text = nodeData.Name;
            node.Image = GetImage(nodeData);
        }

        /// <summary>
        /// Coverages are checked first, so a time-dependent coverage gets the location-and-time
        /// icon and never the time-series one. Plain functions have no empty variant.
        /// </summary>
        private static Image GetImage(IFunction nodeData)
        {
            var func = nodeData as ICoverage;

            if (func != null)
            {
                if (func.IsTimeDependent)
                {
                    return !IsEmpty(func) ? LocationTimeDep : LocationTimeDepEmpty;
                }
                return !IsEmpty(func) ? Location : LocationEmpty;
            }

            // Example: a non-coverage function with arguments (DateTime, double) and no values yet
            // gets TimeSeriesEmpty.
            if (nodeData.Arguments.Any(a => a.ValueType == typeof(DateTime)))
                return !IsEmpty(nodeData) ? TimeSeries : TimeSeriesEmpty;
            
            return Function;
        }

        /// <summary>
        /// True when no argument holds any value; a function with zero arguments also counts as
        /// empty.
        /// </summary>
        private static bool IsEmpty(IFunction nodeData)
        {
            return !nodeData.Arguments.Any(a => a.Values.Count > 0);
        }

        /// <summary>
        /// Assigns only when the name actually differs, so renaming to the same name leaves the
        /// function untouched.
        /// </summary>
        public override void OnNodeRenamed(IFunction data, string newName)
        {
            if (data.Name != newName)
                data.Name = newName;
        }

        public override bool CanRenameNode(ITreeNode node)
        {
            var dataItem = node.Tag as IDataItem;
            // The tag is either a data item wrapping a function or the function itself; any other
            // tag leaves nodeData null and falls back to the base rule.
            var nodeData = dataItem != null ? dataItem.Value as IFunction : node.Tag as IFunction;

            if (nodeData != null)
            {
                return nodeData.IsEditable && !(nodeData is INetworkCoverage);
            }

            return base.CanRenameNode(node);
        }
    }
}
