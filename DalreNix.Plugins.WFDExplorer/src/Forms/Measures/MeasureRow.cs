/*
 * Wraps one measure definition for an editable grid row and keeps it in sync with a caller-owned
 * list of definitions. Name and long name are read from the definition but also cached locally, so
 * changing the measure type can replace the definition with a new instance of the matching class
 * while carrying both names over. Each replacement is removed from and added to the shared list,
 * so the list tracks which definition the row currently holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.DecisionTreeMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.EmissionsOnPlotMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures;
using DalreNix.Plugins.WFDExplorer.Extensions;
using PostSharp.Aspects;
using PostSharp.Aspects.Dependencies;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;

namespace DalreNix.Plugins.WFDExplorer.Forms.Measures
{
    [Entity]
    public class MeasureRow
    {
        /// <summary>
        /// Shared with the caller; Type changes remove and add entries here directly.
        /// </summary>
        private readonly IList<IMeasureDefinition> definitions;
        private IMeasureDefinition definition;
        private MeasureType type;
        private string name;
        private string longName;

        /// <summary>
        /// Leaves the definition null, so Type must be set before Name, LongName, VariableInfo or
        /// ObjectsInfo are read.
        /// </summary>
        public MeasureRow(IList<IMeasureDefinition> measureDefinitions)
        {
            definitions = measureDefinitions;
        }

        /// <summary>
        /// Copies the definition's names and type so a later Type change starts from them; the
        /// definition is not added to the list here.
        /// </summary>
        public MeasureRow(IList<IMeasureDefinition> measureDefinitions, IMeasureDefinition definition)
        {
            definitions = measureDefinitions;
            this.definition = definition;
            SubscribeDefinition();
            name = definition.Name;
            longName = definition.LongName;
            type = definition.GetMeasureType();
        }

        public IMeasureDefinition Definition
        {
            get { return definition; }
        }

        public string Name
        {
            get { return definition.Name; }
            // Caching the name lets CreateNewDefinition reuse it when Type replaces the
            // definition.
            set
            {
                name = value;
                definition.Name = value;
            }
        }

        public string LongName
        {
            get { return definition.LongName; }
            set
            {
                longName = value;
                definition.LongName = value;
            }
        }

        public string TypeAsString
        {
            get { return Type.GetEnumDescription(); }
            set { Type = GetMeasureType(value); }
        }

        /// <summary>
        /// Matches by enum description; an unknown string yields the enum's zero value rather than
        /// failing.
        /// </summary>
        private static MeasureType GetMeasureType(string value)
        {
            return
                Enum.GetValues(typeof (MeasureType)).Cast<MeasureType>().FirstOrDefault(
                    mt => mt.GetEnumDescription() == value);
        }

        public MeasureType Type
        {
            get { return type; }
            // Assigning any value, even the current one, discards the old definition and its
            // settings for a fresh instance.
            set
            {
                // Removal must run first, since CreateNewDefinition overwrites the definition
                // field.
                RemoveDefinition();
                CreateNewDefinition(value);
                type = value;
            }
        }

        public string VariableInfo
        {
            get { return definition.VariableInfo; }
        }

        public string ObjectsInfo
        {
            get { return definition.ObjectsInfo; }
        }

        private void SubscribeDefinition()
        {
            var dsDefinition = definition;
        }

        private void UnSubscribeDefinition()
        {
        }

        private void RemoveDefinition()
        {
            UnSubscribeDefinition();
            // Definitions not held by the list are left alone.
            if (!definitions.Contains(definition)) return;
            definitions.Remove(definition);
        }

        private void CreateNewDefinition(MeasureType measureType)
        {
            switch (measureType)
            {
                case MeasureType.MeasureCollection:
                    definition = new MeasureCollection {LongName = longName, Name = name};
                    
                    break;
                case MeasureType.EcologicalMeasure:
                    definition = new EcologicalMeasureDefinition {LongName = longName, Name = name};
                    break;
                case MeasureType.PointSourceMeasure:
                    definition = new PointSourceMeasureDefinition {LongName = longName, Name = name};
                    break;
                case MeasureType.DiffuseSourceMeasure:
                    definition = new DiffuseSourceMeasureDefinition {LongName = longName, Name = name};
                    break;
                case MeasureType.EmissionsOnPlotMeasure:
                    definition = new EmissionsOnPlotMeasureDefinition {LongName = longName, Name = name};
                    break;
                default:
                    // An unmatched type throws after the old definition was already removed,
                    // leaving the row's type and definition field unchanged.
                    throw new ArgumentOutOfRangeException();
            }
            // The new instance joins the shared list so the caller sees the replacement.
            definitions.Add(definition);
            SubscribeDefinition();
        }
    }
}
