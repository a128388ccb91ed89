/*
 * Holds a view's name, view type and item type.
 */
using System;

namespace DalreNix.Plugins.WFDExplorer
{
    internal class ViewBuildInfo
    {
        public string Name { get; set; }
        public Type ViewType { get; set; }
        public Type ItemType { get; set; }
    }
}
