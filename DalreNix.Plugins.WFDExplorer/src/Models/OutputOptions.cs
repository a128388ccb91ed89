/*
 * Chooses whether output covers the full year or the summer only.
 */
namespace DalreNix.Plugins.WFDExplorer.Models
{
    public enum OutputOptions
    {
        Year,
        Summer
    }
}
