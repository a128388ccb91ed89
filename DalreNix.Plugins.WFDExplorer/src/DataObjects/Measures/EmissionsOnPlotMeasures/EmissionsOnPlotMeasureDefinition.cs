/*
 * Holds one emissions-on-plot measure definition as an entity keyed by a long identity: an area
 * division, a subset, and a short and long name. VariableInfo builds a display label from the area
 * division and subset, and Clone hands copying to TypeUtils.
 */
using ObraZo.Utils.Aop;
using ObraZo.Utils.Data;
using ObraZo.Utils.Reflection;
using DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Measures.EmissionsOnPlotMeasures
{
    [Entity]
    public class EmissionsOnPlotMeasureDefinition : Unique<long>, IMeasureDefinition
    {
        private AreaDivision areaDivision;
        /// <summary>
        /// Backing field of the SubSet property despite its name, so VariableInfo reads the subset
        /// name from here.
        /// </summary>
        private SubSet variable;
        private string name;
        private string longname;
        public AreaDivision AreaDivision
        {
            get
            {
                return areaDivision;
            }
            set
            {
                areaDivision = value;
            }
        }
        public SubSet SubSet
        {
            get
            {
                return variable;
            }
            set
            {
                variable = value;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        public string LongName
        {
            get
            {
                return longname;
            }
            set
            {
                longname = value;
            }
        }
        public string VariableInfo
        {
            get
            {
                // An empty string is returned when either part is unset, so no half-built label
                // appears; with "North" and "Total" the result is "North: Total".
                if ((AreaDivision == null) || (SubSet == null))
                {
                    return "";
                }
                return AreaDivision.Name + ": " + SubSet.Name;
            }
        } // string VariableInfo

        public string ObjectsInfo
        {
            // Always empty for this definition type.
            get { return ""; }
        }

        public object Clone()
        {
            // The copy is made by TypeUtils.MemberwiseClone.
            return TypeUtils.MemberwiseClone(this);
        }
    }
}
