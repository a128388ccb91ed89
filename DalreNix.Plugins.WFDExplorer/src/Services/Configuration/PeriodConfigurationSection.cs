namespace DalreNix.Plugins.WFDExplorer.Services.Configuration
{
    using System.Configuration;

    /// <summary>
    /// Manages the 'periods' section of DalreNix.Plugins.WFDExplorer.dll.config, which controls
    /// whether periods are displayed.
    /// </summary>
    public class PeriodConfigurationSection : ConfigurationSection
    {
        /// <summary>
        /// Identifier of the 'periods' section in DalreNix.Plugins.WFDExplorer.dll.config.
        /// </summary>
        public const string Id = "periods";

        #region Display period

        /// <summary>
        /// Identifier of the 'display' value, which is part of the 'periods' section
        /// in DalreNix.Plugins.WFDExplorer.dll.config.
        /// </summary>
        private const string DisplayPeriodsId = "display";

        /// <summary>
        /// Property for the 'display' value in the 'periods' section 
        /// of DalreNix.Plugins.WFDExplorer.dll.config.
        /// </summary>
        [ConfigurationProperty(DisplayPeriodsId, DefaultValue = false, IsRequired = true)]
        public bool DisplayPeriods
        {
            get
            {
                // A missing 'display' attribute yields the default of false, so periods are hidden
                // unless the file turns them on.
                return (bool)this[DisplayPeriodsId];
            }
            set
            {
                this[DisplayPeriodsId] = value;
            }
        }
        #endregion
    }
}
