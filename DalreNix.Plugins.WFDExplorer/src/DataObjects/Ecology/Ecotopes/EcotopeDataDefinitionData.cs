/*
 * Holds one ecotope data definition as a Function table of float values keyed by a string
 * argument, with a scalar Value read from and written to the default of the first component.
 * Assigning a new Type clears all rows and rebuilds the components. The Species layout has a float
 * abundance and three string columns, and AddSpeciesData fills it one row per lower-cased id.
 * Because of this, Type must be set before any species rows are added, and changing it afterwards
 * loses them.
 */
using ObraZo.Functions;
using ObraZo.Functions.Generic;
using ObraZo.Units;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes
{
    public class EcotopeDataDefinitionData : Unique<long>
    {
        private EcotopeDataDefinitionDataType type;

        public EcotopeDataDefinitionData()
        {
            type = EcotopeDataDefinitionDataType.None;

            MetricType = EcotopeDataMetricType.NA;
            SubMetricType = EcotopeDataSubMetricType.NA;

            Data = new Function {IsEditable = false };
            Data.Arguments.Add(new Variable<string>(Resources.EcotopeDataDefinitionData_Parameter));
            Data.Components.Add(new Variable<float>(Resources.EcotopeDataDefinitionData_Value));

            // NaN marks "no value", so Value reads NaN until it is assigned.
            Data.Components[0].DefaultValue = float.NaN;
        }

        public EcotopeDataDefinitionDataType Type
        {
            get
            {
                return type;
            }
            set
            {
                // Assigning the current type again returns here and keeps existing rows; any real
                // change drops every row through Data.Clear.
                if(type == value)
                {
                    return;
                }
                type = value;
                Data.Clear();

                Data.Components[0].DefaultValue = float.NaN;

                switch (type)
                {
                    // Species layout: component 0 is the float abundance, 1 the species name, 2
                    // the code and 3 the code value, with empty-string defaults on the string
                    // columns.
                    case EcotopeDataDefinitionDataType.Species:
                        Data.Arguments[0].Name = "Parameter";
                        Data.Components.Clear();
                        Data.Components.Add(new Variable<float>(Resources.EcotopeDataDefinitionData_Abundance));
                        Data.Components[0].DefaultValue = float.NaN;
                        Data.Components.Add(new Variable<string>("Species"));
                        Data.Components.Add(new Variable<string>("Code"));
                        Data.Components.Add(new Variable<string>("CodeValue"));
                        Data.Components[1].DefaultValue = "";
                        Data.Components[2].DefaultValue = "";
                        Data.Components[3].DefaultValue = "";
                        break;
                    // Every other type gets back the single float value column that the
                    // constructor builds.
                    default:
                        Data.Arguments[0].Name = Resources.EcotopeDataDefinitionData_Parameter;
                        Data.Components.Clear();
                        Data.Components.Add(new Variable<float>(Resources.EcotopeDataDefinitionData_Value));
                        Data.Components[0].DefaultValue = float.NaN;
                        Data.Components[0].Name = Resources.EcotopeDataDefinitionData_Value;
                        break;
                }
            }
        }

        public EcotopeDataMetricType MetricType { get; set; }

        public EcotopeDataSubMetricType SubMetricType { get; set; }

        public Function Data { get; private set; }

        /// <summary>
        /// Reads the component default, not a stored row; under the Species layout this is the
        /// abundance default, still float in both layouts, so the cast holds.
        /// </summary>
        public float Value
        {
            get
            {
                return (float) Data.Components[0].DefaultValue;
            }
            set
            {
                Data.Components[0].DefaultValue = value;
            }
        }
        
        public void AddSpeciesData(string species, float abundance)
        {
            AddSpeciesData(species, abundance, "", "");
        }

        /// <summary>
        /// Throws InvalidOperationException unless Type is Species. The row id comes from the
        /// lower-cased parts: "Daphnia" with empty code and value gives "daphnia", and "Daphnia",
        /// "Ab", "X1" gives "daphnia_ab_x1". A repeated id overwrites that row.
        /// </summary>
        public void AddSpeciesData(string species, float abundance, string code, string codeValue)
        {
            if (Type != EcotopeDataDefinitionDataType.Species)
            {
                throw new System.InvalidOperationException(Resources.EcotopeDataDefinitionData_AddSpeciesData_Can_not_add_species_data_if_type_is_not_Species);
            }
            // Only when both code and codeValue are empty is the short id used; if just one is
            // given, the combined id is built.
            if(string.IsNullOrEmpty(code) && string.IsNullOrEmpty(codeValue))
            {
                // Lower-casing means "Daphnia" and "daphnia" share one row, and the stored species
                // name keeps the casing of the last write.
                var id = (string) species.ToLower();
                Data.Components[0][id] = abundance;
                Data.Components[1][id] = species;
                Data.Components[2][id] = "";
                Data.Components[3][id] = "";
            }
            else
            {
                var id = (string) (species.ToLower() + "_" + code.ToLower() + "_" + codeValue.ToLower());
                Data.Components[0][id] = abundance;
                Data.Components[1][id] = species;
                Data.Components[2][id] = code;
                Data.Components[3][id] = codeValue;
            }
        }
    }
}
