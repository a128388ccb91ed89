/*
 * Extends the generic topology network with typed views over its nodes and branches, picked out by
 * runtime type with OfType. Every typed collection and filter is a lazy query, so it reflects the
 * network's current contents each time it is enumerated. Two editable tag lists restrict which
 * links and nodes the filtered views yield. Links and nodes are added and removed through the base
 * Branches and Nodes collections. Removing a node also removes the links attached to it, so that
 * no link is left pointing at a node that has gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.Properties;
using NetTopologySuite.Extensions.Networks;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Network
{
    [Entity]
    public class WFDNetwork : global::NetTopologySuite.Extensions.Networks.Network, IWFDNetwork
    {
        public WFDNetwork()
        {
            WFDLinkTagFilter = new EventedList<string>();
            WFDNodeTagFilter = new EventedList<string>();
            Name = Resources.WFDNetwork_WFDNetwork_WFD_network;

            
        }

        public IEnumerable<IWFDLink> WFDLinks
        {
            get { return Branches.OfType<IWFDLink>(); }
        }

        public IEnumerable<IWFDNode> WFDNodes
        {
            get { return Nodes.OfType<IWFDNode>(); }
        }
        
        public IEnumerable<ISourceNode> SourceNodes
        {
            get { return Nodes.OfType<ISourceNode>(); }
        }

        public IEnumerable<SurfaceWaterUnit> SurfaceWaterUnits
        {
            get { return Nodes.OfType<SurfaceWaterUnit>(); }
        }

        public IEnumerable<DrainageBasin> DrainageBasins
        {
            get { return Nodes.OfType<DrainageBasin>(); }
        }

        public IEnumerable<WaterBody> WaterBodies
        {
            get
            {
                // Units without a water body are skipped, and a water body shared by several units
                // appears once.
                return SurfaceWaterUnits.Select(swu => swu.WaterBody).Where(wb => wb != null).Distinct();
            }
        }
       
        public IEventedList<string> WFDLinkTagFilter { get; private set; }

        public IEventedList<string> WFDNodeTagFilter { get; private set; }

        public IEnumerable<IWFDLink> FilteredWFDLinks
        {
            get
            {
                // A link is kept only if its tag matches some filter entry, ignoring case. An
                // empty filter therefore yields no links. For example, with filter ["River"], a
                // link tagged "river" is kept and one tagged "lake" is dropped.
                IEnumerable<IWFDLink> links = WFDLinks.Where(l => WFDLinkTagFilter.Any(t => t.Equals(l.Tag, StringComparison.InvariantCultureIgnoreCase)));
                return links;
            }
        }

        public IEnumerable<IWFDNode> FilteredWFDNodes
        {
            get
            {
                // Same rule as for links: a node passes only if its tag matches a filter entry
                // regardless of case, so an empty node filter yields nothing.
                IEnumerable<IWFDNode> Nodes = WFDNodes.Where(n => WFDNodeTagFilter.Any(t => t.Equals(n.Tag, StringComparison.InvariantCultureIgnoreCase)));
                return Nodes;
            }
        }

        /// <summary>
        /// Yields all nodes first and then all links, lazily in that order.
        /// </summary>
        public IEnumerable<object> GetDirectChildren()
        {
            foreach (var wfdNode in WFDNodes) yield return wfdNode;
            foreach (var wfdLink in WFDLinks) yield return wfdLink;
           
        }

        #region IWFDNetwork Members

        public void Add(IWFDLink wfdLink)
        {
            Branches.Add(wfdLink);
        }

        public void Remove(IWFDLink wfdLink)
        {
            Branches.Remove(wfdLink);
        }

        public bool Contains(IWFDLink wfdLink)
        {
            return WFDLinks.Contains(wfdLink);
        }

        public void Add(IWFDNode wfdNode)
        {
            Nodes.Add(wfdNode);
        }

        public void Remove(IWFDNode wfdNode)
        {
            Nodes.Remove(wfdNode);
            // The matching links are copied into a list first, because removing them from Branches
            // while still enumerating Branches would change the collection being iterated.
            var listLinks = Branches.Where(link => link.Target == wfdNode || link.Source == wfdNode).ToList();
            foreach (var link in listLinks)
            {
                Remove((IWFDLink) link);
            }
        }

        public bool Contains(IWFDNode wfdNode)
        {
            return WFDNodes.Contains(wfdNode);
        }

        #endregion
    }
}
