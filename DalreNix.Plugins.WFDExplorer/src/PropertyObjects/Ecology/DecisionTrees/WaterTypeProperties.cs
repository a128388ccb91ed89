/*
 * Shows a knowledge base water type in the property grid, adding its cluster name and cluster link
 * under a Cluster category.
 */
using System;
using System.ComponentModel;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Ecology;
using ObraZo.Utils;
using global::WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Ecology.DecisionTrees
{
    [DisplayName("Decision trees water type")]
    public class WaterTypeProperties : WaterTypeBaseProperties<WaterType>
    {
        [Description("Cluster name")]
        [PropertyOrder(1)]
        [Category("Cluster")]
        [DisplayName("Cluster")]
        public string Cluster
        {
            get { return data.ClusterName; }
        }

        [Description("Link to cluster information")]
        [DisplayName("Link")]
        [Category("Cluster")]
        [PropertyOrder(2)]
        public string Link
        {
            get
            {
                try
                {
                    // Any exception, such as one from a null data object or a null Link, yields an
                    // empty string, so the grid shows a blank link instead of failing.
                    return data.Link.ToString();
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }
    }
}
