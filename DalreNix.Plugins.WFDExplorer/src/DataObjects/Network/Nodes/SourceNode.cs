/*
 * Source nodes in the water network: each node keeps its emission sources and a list of yearly,
 * per-period volume and surface values. Sources go in and out through the repository methods Add,
 * Remove and Contains, and PointSources and DiffuseSources filter that same list by type. The
 * definitions list is stored as one byte array, which is written and read through each
 * definition's own WriteSelf and LoadSelf, field by field.
 */
using System.Collections.Generic;
using System.Linq;
using ObraZo.Functions.Aop;
using ObraZo.Units;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.Services;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes
{
    [Entity]
    public abstract class SourceNode : WFDNode, ISourceNode, IRepository<ISource>
    {
        private IEventedList<DimensionalDataDefinition> _dimensionalDataDefinitions;
        private IEventedList<ISource> _sources;

        /// <summary>
        /// Both lists are created here, so Add, Remove and the serialization setter can use them at
        /// once.
        /// </summary>
        protected SourceNode()
        {
            Sources = new EventedList<ISource>();
            DimensionalDataDefinitions = new EventedList<DimensionalDataDefinition>();
        }

        public DimensionalDataType DimensionalDataType { get; set; }
        public float Volume { get; set; }
        public float HorizontalSurface { get; set; }

        public IEventedList<DimensionalDataDefinition> DimensionalDataDefinitions
        {
            get { return _dimensionalDataDefinitions; }
            set { _dimensionalDataDefinitions = value; }
        }

        /// <summary>
        /// The setter is private, so outside code changes the list's contents but cannot swap the
        /// list itself.
        /// </summary>
        public IEventedList<ISource> Sources
        {
            get { return _sources; }
            private set { _sources = value; }
        }

        /// <summary>
        /// The filter is lazy and runs again on each enumeration, so it always reflects the current
        /// Sources.
        /// </summary>
        public IEnumerable<PointSource> PointSources
        {
            get { return Sources.OfType<PointSource>(); }
        }

        public IEnumerable<DiffuseSource> DiffuseSources
        {
            get { return Sources.OfType<DiffuseSource>(); }
        }

        /// <summary>
        /// Add source.
        /// </summary>
        /// <param name="source">The source.</param>
        public void Add(ISource source)
        {
            // Null is rejected here, so the list never gets a null entry through this method.
            if (source == null)
            {
                throw new System.ArgumentNullException("source");
            }

            Sources.Add(source);
        }

        /// <summary>
        /// Removes the specified source.
        /// </summary>
        /// <param name="source">The source.</param>
        public void Remove(ISource source)
        {
            if (source == null)
            {
                throw new System.ArgumentNullException("source");
            }

            Sources.Remove(source);
        }

        /// <summary>
        /// Determines whether the node contains the specified source.
        /// </summary>
        /// <param name="source">The Source.</param>
        /// <returns>
        /// 	<c>true</c> if the node contains the specified Source; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(ISource source)
        {
            // Unlike Add and Remove, a null argument is not checked here; it is passed straight to
            // the list.
            return Sources.Contains(source);
        }

        public override int CompareTo(GeoAPI.Extensions.Networks.INetworkFeature other)
        {
            return CompareTo((object)other);
        }

        public override int CompareTo(object other)
        {
            // Nodes are ordered by Name; anything that is not a WFDNode, including null, gives -1.
            var otherNode = other as WFDNode;
            return (otherNode != null) ? 
                Name.CompareTo(otherNode.Name) : -1;
        }

        #region serialization
        /// <summary>
        /// The getter turns the current list into bytes; the setter fills the existing list from
        /// bytes, so the list must already exist.
        /// </summary>
        protected byte[] SaveLoadDimensionalDataDefinitions
        {
            get { return Serializer.SerializeList(DimensionalDataDefinitions); }
            set { Serializer.DeserializeList(DimensionalDataDefinitions, value); }
        }

        #endregion
    }

    /// <summary>
    /// One value set for a year and period, with volume and horizontal surface, that raises change
    /// events and writes itself in binary.
    /// </summary>
    public class DimensionalDataDefinition : Unique<long>, INotifyPropertyChange, ISelfSerialized
    {
        private short year;
        private byte period;
        private float volume;
        private float horizontalSurface;

        /// <summary>
        /// The value is cast to short, so in an unchecked context numbers outside -32768..32767
        /// wrap; 32768 becomes -32768.
        /// </summary>
        public int Year {
            get { return year; }
            set
            {
                FireChanging("Year");
                year = (short) value;
                FireChanged("Year");
            }
        }

        /// <summary>
        /// The value is cast to byte, so in an unchecked context 256 becomes 0 and -1 becomes 255.
        /// </summary>
        public int Period {
            get { return period; }
            set
            {
                FireChanging("Period");
                period = (byte) value;
                FireChanged("Period");
            }
        }

        public float Volume {
            get { return volume; }
            set
            {
                FireChanging("Volume");
                volume = value;
                FireChanged("Volume");
            }
        }

        public float HorizontalSurface {
            get { return horizontalSurface; }
            set
            {
                FireChanging("HorizontalSurface");
                horizontalSurface = value;
                FireChanged("HorizontalSurface");
            }
        }
        
        #region INotifyPropertyChange Members
        bool INotifyPropertyChange.HasParent { get; set; }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        private void FireChanging(string propertyName)
        {
            if (PropertyChanging != null)
                PropertyChanging(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
        }

        private void FireChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region ISelfSerialized Members

        /// <summary>
        /// Writes 11 bytes in a fixed order: year as 2 bytes, period as 1, then volume and surface
        /// as 4 each.
        /// </summary>
        public void WriteSelf(System.IO.BinaryWriter writer)
        {
            writer.Write(year);
            writer.Write(period);
            writer.Write(volume);
            writer.Write(horizontalSurface);
        }

        /// <summary>
        /// Reads in the same order WriteSelf writes, and sets the fields directly, so no change
        /// events are raised.
        /// </summary>
        public void LoadSelf(System.IO.BinaryReader reader)
        {
            year = reader.ReadInt16();
            period = reader.ReadByte();
            volume = reader.ReadSingle();
            horizontalSurface = reader.ReadSingle();
        }

        #endregion
    }
}
