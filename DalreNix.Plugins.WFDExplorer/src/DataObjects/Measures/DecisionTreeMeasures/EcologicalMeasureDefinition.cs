/*
 * Summarises a rule-based measure on surface water units as two comma-separated text lines: the
 * names of the ecological variables its rules use, and the names of the selected units.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Measures.DecisionTreeMeasures
{
    public class EcologicalMeasureDefinition : RuleMeasureDefinition<SurfaceWaterUnit, EcologicalMeasureRule>
    {
        public override string VariableInfo
        {
            // Each rule adds its variable name plus ", ", and TrimEnd strips the final separator;
            // variables "Ph" and "N" give "Ph, N, ", which becomes "Ph, N". No rules gives "".
            get { return Rules.Aggregate("", (current, rule) => current + (((rule.EcologicalVariable != null) ? rule.EcologicalVariable.Name : "") + ", ")).TrimEnd(' ', ','); }
        }

        public override string ObjectsInfo
        {
            get { return SelectedObjects.Aggregate("", (current, swu) => current + (swu.Name + ", ")).TrimEnd(' ', ','); }
        }
    }
}
