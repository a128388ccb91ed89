/*
 * Shows one network tag as a boolean row in a property grid. Reading the row reports whether the
 * tag is in the link or node tag filter chosen by the type. Writing true or false adds the tag to
 * that filter or removes it. TagFilterPropertyGridAdapter creates one instance per tag. Each
 * instance keeps only the tag, the network and the filter kind.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Network
{
    internal class TagFilterPropertyDescriptor : PropertyDescriptor
    {
        private readonly string tag;
        private readonly IWFDNetwork network;
        private readonly TagFilterPropertyGridAdapterType type;

        /// <summary>
        /// The tag is also the property name, so each grid row is labelled with its tag. Null
        /// passes no attributes.
        /// </summary>
        public TagFilterPropertyDescriptor(string tag, IWFDNetwork network, TagFilterPropertyGridAdapterType type)
            : base(tag, null)
        {
            this.tag = tag;
            this.network = network;
            this.type = type;
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        /// <summary>
        /// Matches case-insensitively under the current culture, so a filter entry "Road" makes the
        /// tag "road" read as true. The component argument is ignored, and any type other than
        /// Links or Nodes reads false.
        /// </summary>
        public override object GetValue(object component)
        {
            switch (type)
            {
                case TagFilterPropertyGridAdapterType.Links:
                    return network.WFDLinkTagFilter.Any(t => t.Equals(tag, StringComparison.CurrentCultureIgnoreCase));
                case TagFilterPropertyGridAdapterType.Nodes:
                    return network.WFDNodeTagFilter.Any(t => t.Equals(tag, StringComparison.CurrentCultureIgnoreCase));
                default:
                    return false;
            }
        }

        public override void ResetValue(object component)
        {
        }

        /// <summary>
        /// The value is unboxed straight to bool, so a null or non-bool value throws. Any type
        /// other than Links or Nodes makes this call do nothing, whether the value is true or
        /// false.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            if ((bool)value)
            {
                switch (type)
                {
                    case TagFilterPropertyGridAdapterType.Links:
                        network.WFDLinkTagFilter.Add(tag);
                        break;
                    case TagFilterPropertyGridAdapterType.Nodes:
                        network.WFDNodeTagFilter.Add(tag);
                        break;
                }
            }
            else
            {
                switch (type)
                {
                    case TagFilterPropertyGridAdapterType.Links:
                        network.WFDLinkTagFilter.Remove(tag);
                        break;
                    case TagFilterPropertyGridAdapterType.Nodes:
                        network.WFDNodeTagFilter.Remove(tag);
                        break;
                }
            }
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        public override Type ComponentType
        {
            get { return null; }
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override Type PropertyType
        {
            get { return typeof(bool); }
        }
    }
}
