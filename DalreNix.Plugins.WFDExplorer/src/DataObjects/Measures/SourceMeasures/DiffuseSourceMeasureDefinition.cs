/*
 * Defines a measure over diffuse sources chosen from a list. It applies only to improvements by
 * default, and it describes its selection as a comma-separated list of emission type names.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Serialization;
using ObraZo.Controls;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.DecisionTreeMeasures;
using DalreNix.Plugins.WFDExplorer.Properties;
using SharpMap.Layers;
using SharpMap.Rendering.Thematics;
using SharpMap.Styles;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures
{
    /// <summary>
    /// Measures that are applied to a (set of) sources directly, where the user selects the sources from a list (diffuse sources)
    /// </summary>
    [Entity]
    public class DiffuseSourceMeasureDefinition : SourceMeasureDefinition<DiffuseSource>
    {
        public DiffuseSourceMeasureDefinition()
        {
            // Set in the constructor, so each new definition starts with this flag on.
            ApplyImprovementsOnly = true;
        }

        public override string ObjectsInfo
        {
            get 
            {
                // Appends each name followed by ", ", then trims trailing spaces and commas.
                // Sources typed "A" and "B" give "A, B", and an empty selection gives "". A source
                // without a type adds an empty entry, which is trimmed only when it comes last.
                return SelectedObjects.Aggregate("", (current, source) => current + (source.SourceEmissionType != null ? source.SourceEmissionType.Name : "") + ", ").TrimEnd(' ', ',');
            }
        }

       
    }
}
