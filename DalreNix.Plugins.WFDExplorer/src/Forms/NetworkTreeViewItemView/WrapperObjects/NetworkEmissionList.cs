/*
 * Builds a read-only list of display wrappers, one for each emission from each source on a
 * network's source nodes, and labels each with its node, source and substance details. Setting
 * Network or WFDProject clears the list and rebuilds it through RefreshData; the list stays empty
 * until both have been set. SourceFilter is read only during a rebuild, so it must be set before
 * the last Network or WFDProject assignment to take effect. Reads are served from the backing
 * list, while Add, Clear, CopyTo, Remove, Insert, RemoveAt and the indexer setter throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Forms.Wrappers.Substances;
using DalreNix.Plugins.WFDExplorer.Services;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView.WrapperObjects
{
    public class NetworkEmissionList : IList<NetworkEmissionWrapper>
    {
        /// <summary>
        /// Backing store for every read member; it is cleared and refilled in place on each
        /// rebuild.
        /// </summary>
        private readonly List<NetworkEmissionWrapper> emissionList = new List<NetworkEmissionWrapper>();
        private IWFDNetwork network;

        private IWFDProject wfdProject;

        public IWFDNetwork Network
        {
            set
            {
                network = value;
                // Every assignment triggers a full rebuild, so assigning both properties rebuilds
                // twice, and the first rebuild yields nothing while the other value is still null.
                RefreshData();
            }
        }

        public IWFDProject WFDProject
        {
            set
            {
                wfdProject = value;
                RefreshData();
            }
        }

        /// <summary>
        /// Matched against each source's exact runtime type, so subclasses of the filter type are
        /// excluded; null keeps all sources.
        /// </summary>
        public Type SourceFilter { private get; set; }

        #region Methods

        private void RefreshData()
        {
            // Clearing before the null check means a partial setup leaves an empty list rather
            // than rows from an earlier network.
            emissionList.Clear();

            if (wfdProject == null || network == null)
            {
                return;
            }

            foreach (var sourceNode in network.SourceNodes)
            {
                // Any source node that is not a SurfaceWaterUnit gets the drainage basin label.
                string sourcetype = sourceNode is SurfaceWaterUnit ? "Surfacewater unit" : "Drainage basin" ;

                var sources = SourceFilter != null ? sourceNode.Sources.Where(n => n.GetType() == SourceFilter) : sourceNode.Sources;

                // Knowledge base substances come first and user-defined substances follow; this
                // lookup list is rebuilt once per source node.
                var substancesForNetwork = wfdProject != null ? wfdProject.KnowledgeBaseModel.GetAllSubstances(true).Concat(wfdProject.UserDefinedSubstances.OfType<ISubstance>()).ToList() : new List<ISubstance>();

                foreach (var source in sources)
                {
                    foreach (Emission emission in source.Emissions)
                    {
                        // Only point sources carry names; other source types show empty strings.
                        string long_name = source is PointSource ? ((PointSource)source).LongName : "";
                        string name = source is PointSource ? ((PointSource)source).Name : "";
                        string sourceEmissionType = ((Unique<long>)source.SourceEmissionType != null) ? source.SourceEmissionType.UniqueDescription : "";
                        // The first name match wins, so a knowledge base substance hides a
                        // user-defined one with the same name; with no match, the substance type
                        // column is empty.
                        var selectedSubtance = substancesForNetwork.FirstOrDefault(s => s.Name == emission.Substance);
                        var substanceType =
                            selectedSubtance != null
                                ? new SubstanceWasteLoadWrapper(selectedSubtance).
                                      ToString()
                                : "";

                        // Rows are appended in node, source, emission order, which is the order
                        // the enumerator and indexer expose.
                        emissionList.Add(new NetworkEmissionWrapper(emission, substanceType, long_name, name, sourceEmissionType, sourceNode.Name, sourcetype));
                    }
                }
            }
        }
        #endregion
        #region IList Members
        
        public IEnumerator<NetworkEmissionWrapper> GetEnumerator()
        {
            return emissionList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Not implemented because this is a readonly list.
        /// </summary>
        /// <param name="item"></param>
        public void Add(NetworkEmissionWrapper item)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Not implemented because this is a readonly list.
        /// </summary>
        public void Clear()
        {
            throw new NotImplementedException();
        }

        public bool Contains(NetworkEmissionWrapper item)
        {
            // Contains and IndexOf use the list's default equality on wrappers, which are new
            // instances after every rebuild.
            return emissionList.Contains(item);
        }

        /// <summary>
        /// Not implemented because this is a readonly list.
        /// </summary>
        public void CopyTo(NetworkEmissionWrapper[] array, int arrayIndex)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Not implemented because this is a readonly list.
        /// </summary>
        public bool Remove(NetworkEmissionWrapper item)
        {
            throw new NotImplementedException();
        }

        public int Count
        {
            get { return emissionList.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public int IndexOf(NetworkEmissionWrapper item)
        {
            return emissionList.IndexOf(item);
        }

        /// <summary>
        /// Not implemented because this is a readonly list.
        /// </summary>
        public void Insert(int index, NetworkEmissionWrapper item)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Not implemented because this is a readonly list.
        /// </summary>
        public void RemoveAt(int index)
        {
            throw new NotImplementedException();
        }

        public NetworkEmissionWrapper this[int index]
        {
            get { return emissionList[index]; }
            set { throw new NotImplementedException(); }
        }

        #endregion
    }
}
