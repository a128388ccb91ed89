/*
 * Output report kinds: one for ecology, one for assessment.
 */
namespace DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output
{
    public enum ReportType
    {
        Ecology,
        Assessment,
    }
}
