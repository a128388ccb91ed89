/*
 * The kinds of case the wizard can build: substances, ecology, or both together, each with a
 * Description.
 */
using System.ComponentModel;

namespace DalreNix.Plugins.WFDExplorer.Forms.CaseWizard
{
    public enum CaseType
    {
        [Description("Substances")]
        Substances,

        [Description("Substances and ecology")]
        SubstancesAndEcology,

        [Description("Ecology")]
        Ecology
    }
}
