/*
 * A network branch between two WFD nodes that also carries a tag string and an evented list of
 * Flow objects. The constructors pass the name, endpoints and length to Branch, set the tag to a
 * resource default and start with an empty flow list. The parameterless constructor uses a
 * resource name, null endpoints and zero length. Flows are turned into bytes and back through
 * SaveLoadFlows.
 */
using System;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.Properties;
using DalreNix.Plugins.WFDExplorer.Services;
using NetTopologySuite.Extensions.Networks;
using ObraZo.Utils.Aop;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches
{
    [Entity]
    public class WFDLink : Branch, IWFDLink
    {
        private IEventedList<Flow> flows;
        private string tag;

        public WFDLink() : this(Resources.WFDLink_WFDLink_Link, null, null, 0)
        {
        }

        public WFDLink(string name, IWFDNode sourceNode, IWFDNode targetNode, float length)
            : base(name, sourceNode, targetNode, length)
        {
            Tag = Resources.Default_tag_for_nodes_and_links;
            Flows = new EventedList<Flow>();
        }

        public IEventedList<Flow> Flows
        {
            get { return flows; }
            private set { flows = value; }
        }

        /// <summary>
        /// The getter serializes Flows. The setter hands the existing Flows list and the bytes to
        /// the serializer, so Flows must already exist, which both constructors ensure.
        /// </summary>
        protected byte[] SaveLoadFlows
        {
            get { return Serializer.SerializeList(Flows); }
            set { Serializer.DeserializeList(Flows, value); }
        }

        [NoNotifyPropertyChange]
        public IWFDNode Source
        {
            // Because of the as cast, this returns null when the base source is a node that is not
            // an IWFDNode.
            get { return base.Source as IWFDNode; }
            set { base.Source = value; }
        }

        [NoNotifyPropertyChange]
        public IWFDNode Target
        {
            get { return base.Target as IWFDNode; }
            set { base.Target = value; }
        }

        public string Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>
        /// A null flow is rejected; duplicates are left to the list.
        /// </summary>
        public void Add(Flow flow)
        {
            if (flow == null)
            {
                throw new ArgumentNullException("flow");
            }
            Flows.Add(flow);
        }

        public void Remove(Flow flow)
        {
            if (flow == null)
            {
                throw new ArgumentNullException("flow");
            }
            Flows.Remove(flow);
        }

        /// <summary>
        /// Unlike Add and Remove, there is no null check here.
        /// </summary>
        public bool Contains(Flow flow)
        {
            return Flows.Contains(flow);
        }
    }
}
