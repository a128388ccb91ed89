namespace DalreNix.Plugins.WFDExplorer.Models
{
    /// <summary>
    /// Fixed codes of the ecology data.
    /// </summary>
    public static class EcologyConstants
    {
        /// <summary>
        /// The abundance codes (lower case) that give the zone of an ecotope sample; the zone is the
        /// last character of the code, e.g. "zoneb" gives zone B.
        /// </summary>
        public static readonly string[] QbwatAbundanceCodesZone = { "zonea", "zoneb", "zonec" };
    }
}
