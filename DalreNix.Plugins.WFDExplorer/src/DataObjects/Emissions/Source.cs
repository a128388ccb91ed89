/*
 * Holds one emission source's emissions in an evented list that is created in the constructor and
 * cannot be replaced from outside, since its setter is private. Subclasses supply the unique name.
 * For persistence, the list is exposed as a byte array: reading it serializes the current entries,
 * and writing it deserializes into the same list object. Add and Remove reject null and otherwise
 * pass the emission to the list.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using ObraZo.Functions.Conditions;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using ObraZo.Utils.IO;
using DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures;
using DalreNix.Plugins.WFDExplorer.Services;
using SharpMap.Api;
using SharpMap.CoordinateSystems;
using SharpMap.Data;
using SharpMap.Data.Providers;
using SharpMap.Rendering.Thematics;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Emissions
{
    /// <summary>
    /// Source for emissions
    /// </summary>
    [Entity]
    public abstract class Source : Unique<long>, ISource
    {
        protected Source()
        {
            // Created here so Add, Remove, Contains and the deserializing setter always have a
            // list to work on.
            Emissions = new EventedList<Emission>();
        }

        /// <summary>
        /// Each subclass shown builds this from a prefix plus the emission type name, such as "ds_"
        /// or "ss_".
        /// </summary>
        public abstract string UniqueName { get; }

        //emission type when this source is a diffuse source
        [Aggregation]
        public SourceEmissionType SourceEmissionType { get; set; }

        // list of emissions
        public IEventedList<Emission> Emissions { get; private set; }

        #region serialization of the emissions

        // serialized form of the list of emissions
        protected byte[] SaveLoadEmissions //byte, because references cannot be serialized
        {
            get
            {
                // Produces fresh bytes from the list contents on every read.
                return Serializer.SerializeList(Emissions);
            }
            set
            {
                // Fills the existing list rather than assigning a new one, because Emissions is
                // only set in the constructor.
                Serializer.DeserializeList(Emissions, value);
            }
        }
        #endregion

        #region methods to access the list

        public void Add(Emission emission)
        {
            // Null is refused before the list sees it, so Add cannot put a null entry in.
            if (emission == null)
            {
                throw new ArgumentNullException("emission");
            }
            Emissions.Add(emission);
        }

        public void Remove(Emission emission)
        {
            // Only null is checked here; any other emission goes straight to the list's Remove.
            if (emission == null)
            {
                throw new ArgumentNullException("emission");
            }
            Emissions.Remove(emission);
        }

        public bool Contains(Emission emission)
        {
            return Emissions.Contains(emission);
        }

        #endregion

        /// <summary>
        /// Shows the emission type's description, or an empty string when no type is set.
        /// </summary>
        public override string ToString()
        {
            return SourceEmissionType != null ? SourceEmissionType.UniqueDescription : "";
        }
    }
}
