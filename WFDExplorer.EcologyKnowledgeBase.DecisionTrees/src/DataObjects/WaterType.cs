/*
 * Database-keyed water type, named after its own Name in ToString. It exposes its cluster link as
 * a Uri unless the link is marked "n.a.".
 */
using System;
using ObraZo.Utils.Data;

namespace WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects
{
    public class WaterType : Unique<long>, IWaterType
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Cluster { get; set; }
        public string ClusterName { get; set; }
        public string ClusterLink { get; set; }

        /// <summary>
        /// A new Uri is built on every read. A null link throws, and a link that is not a valid
        /// absolute URI throws UriFormatException.
        /// </summary>
        public Uri Link
        {
            get
            {
                return
                    ClusterLink == "n.a." ?
                    null :
                    new Uri(ClusterLink);
            }
        }


        public override string ToString()
        {
            return Name;
        }
    }
}
