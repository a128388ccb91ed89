/*
 * Presents the link or node tags of a network as a changing set of boolean properties, so a
 * property grid can show one checkbox per tag. GetProperties builds a new
 * TagFilterPropertyDescriptor for every tag on each call, so the rows follow the network's current
 * tags. Those descriptors write straight into the network's tag filters. Most other descriptor
 * members fall back to TypeDescriptor's defaults for this instance. ToString supplies the summary
 * shown beside the collapsed entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.Extensions;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Network
{
    public class TagFilterPropertyGridAdapter : ICustomTypeDescriptor
    {
        private readonly TagFilterPropertyGridAdapterType type;
        private readonly IWFDNetwork network;

        public TagFilterPropertyGridAdapter(IWFDNetwork network, TagFilterPropertyGridAdapterType type)
        {
            this.network = network;
            this.type = type;
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        /// <summary>
        /// There is no default property, so the grid preselects no tag row.
        /// </summary>
        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        /// <summary>
        /// Routes through the interface with an empty attribute array. The attributes are never
        /// used for filtering, so both overloads give the same rows.
        /// </summary>
        public PropertyDescriptorCollection GetProperties()
        {
            return ((ICustomTypeDescriptor)this).GetProperties(new Attribute[] { });
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var propertyDescriptors = new ArrayList();

            // Starts empty, so a type other than Links or Nodes gives a collection with no
            // properties.
            IEnumerable<string> tags = Enumerable.Empty<string>();
            switch (type)
            {
                case TagFilterPropertyGridAdapterType.Links:
                    tags = network.GetLinkTags();
                    break;
                case TagFilterPropertyGridAdapterType.Nodes:
                    tags = network.GetNodeTags();
                    break;
            }

            foreach (var tag in tags)
            {
                propertyDescriptors.Add(new TagFilterPropertyDescriptor(tag, network, type));
            }
            // ArrayList.ToArray with an element type returns a typed PropertyDescriptor array,
            // which the collection constructor accepts.
            return new PropertyDescriptorCollection((PropertyDescriptor[])propertyDescriptors.ToArray(typeof(PropertyDescriptor)));
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // The network, not this adapter, is reported as the owner of every tag property,
            // whichever descriptor is passed in.
            return network;
        }

        /// <summary>
        /// Gives summary text such as Count (3) when the network has three link tags. The tags are
        /// counted again on each call, and any other type shows Count (0).
        /// </summary>
        public override string ToString()
        {
            string number = "0";
            switch (type)
            {
                case TagFilterPropertyGridAdapterType.Links:
                    number = network.GetLinkTags().Count().ToString(CultureInfo.InvariantCulture);
                    break;
                case TagFilterPropertyGridAdapterType.Nodes:
                    number = network.GetNodeTags().Count().ToString(CultureInfo.InvariantCulture);
                    break;
            }
            return string.Format("Count ({0})", number);
        }
    }
}
