/*
 * Lists the two ways ecology can be calculated, each member tagged with readable description text.
 */
using System.ComponentModel;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Ecology
{
    public enum EcologyCalculationMethod
    {
        [Description("Regional knowledge rules")]
        RegionalKnowledgeRules = 0,
        [Description("Ecotopes")]
        Ecotopes = 1
    }
}
