/*
 * Adapts a WFDLink for a property grid, showing it under the General category in the order set by
 * PropertyOrder. Name and Tag read and write the link directly, while the source node name, the
 * target node name and the number of flows are read-only values taken from the link each time they
 * are read.
 */
using System;
using System.ComponentModel;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches;
using DalreNix.Plugins.WFDExplorer.Properties;
using NetTopologySuite.Extensions.Networks;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Network.Branches
{
    [DisplayName("WFD link")]
    public class WFDLinkProperties : ObjectProperties<WFDLink>
    {
        [DisplayName("Name")]
        [Description("Name of the link")]
        [Category("General")]
        [PropertyOrder(1)]
        public string Name
        {
            get
            {
                return data.Name;
            }
            set
            {
                data.Name = value;
            }
        }


        [DisplayName("Tag")]
        [Description("Tag which can be used for filtering")]
        [Category("General")]
        [PropertyOrder(2)]
        public string Tag
        {
            get
            {
                return data.Tag;
            }
            set
            {
                // A null or empty tag is rejected with an exception before assignment, so the link
                // keeps its previous tag.
                if(string.IsNullOrEmpty(value))
                {
                    throw new Exception(Resources.Tag_value_cannot_be_empty);
                }
                data.Tag = value;
            }
        }

        [DisplayName("Source node")]
        [Description("Source node of the link")]
        [Category("General")]
        [PropertyOrder(3)]
        public string SourceNode
        {
            // Shows the source node's name rather than the node object, and it cannot be edited
            // here.
            get { return data.Source.Name; }
        }

        [DisplayName("Target node")]
        [Description("Target node of the link")]
        [Category("General")]
        [PropertyOrder(4)]
        public string TargetNode
        {
            get { return data.Target.Name; }
        }

        [DisplayName("Number of flows")]
        [Description("Number of flows in the link")]
        [Category("General")]
        [PropertyOrder(5)]
        public int NumberOfFlows
        {
            get
            {
                // A link whose Flows list is null is reported as having 0 flows instead of
                // failing.
                if (data.Flows == null)
                    return 0;
                else
                    return data.Flows.Count;
            }
        }

        /// <summary>
        /// Overrides the ToString() method to display an empty string in the properties panel below the list view
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "";
        }
    }
}
