/*
 * The ecotope metric sets that can be chosen, from 2007 or 2012, each with a Description.
 */
using System.ComponentModel;

namespace DalreNix.Plugins.WFDExplorer.Models.QbwatRunner
{
    public enum EcotopesMethodType
    {
        [Description("Metrics 2007")]
        Metrics2007,

        [Description("Metrics 2012")]
        Metrics2012
    }
}
