/*
 * Lists the ways a period set can be defined; each member carries a Description text.
 */
using System.ComponentModel;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Periods
{
    public enum PeriodDefinitionType
    {
        [Description("Quarters")]
        Quarters,

        [Description("Months")]
        Months,

        [Description("Custom")]
        Custom
    }
}
