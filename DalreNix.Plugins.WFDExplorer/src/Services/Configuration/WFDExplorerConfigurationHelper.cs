namespace DalreNix.Plugins.WFDExplorer.Services.Configuration
{
    using System;
    using System.Configuration;
    using ObraZo.Utils;
    using log4net;

    using EcologyRunner = DalreNix.Plugins.WFDExplorer.Models.EcologyRunner;

    /// <summary>
    /// Class for handling configuration initialization and retrieval 
    /// information for the WFDExplorer.
    /// </summary>
    public static class WFDExplorerConfigurationHelper
    {
        /// <summary>
        /// Logger for this class.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(WFDExplorerConfigurationHelper));

        /// <summary>
        /// The configuration that is actively being used.
        /// </summary>
        private static Configuration activeConfiguration;

        /// <summary>
        /// Cached section objects; they are filled on first access and replaced by
        /// UpdateConfigurationSection, but ClearLoadedData does not reset them.
        /// </summary>
        private static EcologyConfigurationSection ecologySection;
        private static PeriodConfigurationSection periodSection;

        /// <summary>
        /// Cached values; null means not yet read, so each getter reads the file at most once until
        /// ClearLoadedData or Initialize runs.
        /// </summary>
        private static EcologyRunner.EcologyMethodType? ecologyMethodType;
        private static bool? allowOverride;
        private static bool? displayPeriods;

        /// <summary>
        /// The configuration that is actively being used.
        /// </summary>
        /// <remarks>
        /// This property is introduced to allow for testing purposes.
        /// Values are expected not null in other cases.
        /// </remarks>
        public static Configuration ActiveConfiguration 
        { 
            get
            {
                // With no configuration assigned, the plugin's own config file is opened anew on
                // every access rather than kept.
                return activeConfiguration != null ? activeConfiguration : WFDExplorerConfiguration;
            }
            set
            {
                activeConfiguration = value;
                // Cached values and section objects belong to the previous configuration, so
                // they are dropped.
                ecologySection = null;
                periodSection = null;
                ClearLoadedData();
            }
        }

        /// <summary>
        /// Gets default WFD Explorer Plugin configuration.
        /// </summary>
        private static Configuration WFDExplorerConfiguration
        { 
            get
            {
                // The config file lives next to the plugin assembly, named after it plus
                // ".config".
                string configurationFilePath = typeof(WFDExplorerConfigurationHelper).Assembly.Location + ".config";

                try
                {
                    ExeConfigurationFileMap configurationFileMap = new ExeConfigurationFileMap { ExeConfigFilename = configurationFilePath };
                    return ConfigurationManager.OpenMappedExeConfiguration(configurationFileMap, ConfigurationUserLevel.None);
                }
                catch (ConfigurationErrorsException e)
                {
                    Log.ErrorFormat("An error occurred while attempting to retrieve the configuration file for the WFDExplorer.\nError message: {0}", e.Message);
                    // The error is logged and rethrown, so callers such as
                    // AddNewEcologyConfigurationSectionIfMissing can turn it into a false result.
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets Ecology configuration section of the configuration.
        /// </summary>
        private static EcologyConfigurationSection EcologyConfigurationSection 
        {
            get
            {
                if (ecologySection == null)
                {                    
                    Configuration configuration = ActiveConfiguration;
                    ConfigurationSection configurationSection = configuration.Sections[EcologyConfigurationSection.Id];

                    var configurationSectionCast = configurationSection as EcologyConfigurationSection;

                    if (configurationSectionCast == null)
                    {
                        // A missing section and a section of another type both end up here; the
                        // ArgumentException is what the getters below catch to fall back on
                        // defaults.
                        throw new ArgumentException(string.Format("'{0}' section from {1} is corrupt.", EcologyConfigurationSection.Id, ActiveConfiguration.FilePath));
                    }
                    
                    ecologySection = configurationSectionCast;
                }

                return ecologySection;
            }
        }

        /// <summary>
        /// Gets Periods configuration section of the configuration.
        /// </summary>
        private static PeriodConfigurationSection PeriodConfigurationSection
        {
            get
            {
                if (periodSection == null)
                {
                    Configuration configuration = ActiveConfiguration;
                    ConfigurationSection configurationSection = configuration.Sections[PeriodConfigurationSection.Id];

                    var configurationSectionCast = configurationSection as PeriodConfigurationSection;

                    if (configurationSectionCast == null)
                    {
                        // This message names the 'ecology' section id even though the 'periods'
                        // section is being read.
                        throw new ArgumentException(string.Format("'{0}' section from {1} is corrupt.", EcologyConfigurationSection.Id, ActiveConfiguration.FilePath));
                    }

                    periodSection = configurationSectionCast;
                }

                return periodSection;
            }
        }

        /// <summary>
        /// Initializes all configuration data.
        /// </summary>
        /// <remarks>
        /// Will clear any previously loaded data.
        /// </remarks>
        public static void Initialize()
        {
            // Clearing first forces each getter below to read from the configuration instead of
            // returning a stale cached value.
            ClearLoadedData();

            ecologyMethodType = EcologyMethod;
            allowOverride = AllowEcologyRunnerOverride;
            displayPeriods = DisplayPeriods;
        }

        /// <summary>
        /// Clears all previously loaded data.
        /// </summary>
        public static void ClearLoadedData()
        {
            ecologyMethodType = null;
            allowOverride = null;
            displayPeriods = null;
        }

        #region Ecology
        /// <summary>
        /// Gets the method for calculation on ecology.
        /// Will return previously loaded data if available.
        /// </summary>        
        public static EcologyRunner.EcologyMethodType EcologyMethod
        {
            get
            {
                // Once a value is cached, including a fallback value from an earlier error, the
                // file is not read again.
                if (ecologyMethodType.HasValue)
                {
                    return ecologyMethodType.Value;
                }

                string readValue;

                try
                {
                    readValue = EcologyConfigurationSection.EcologyMethod;
                }
                catch (ConfigurationErrorsException)
                {
                    // Invalid value is set.

                    EnumDescriptionAttributeTypeConverter converter = new EnumDescriptionAttributeTypeConverter(typeof(EcologyRunner.EcologyMethodType));
                    // An invalid method in the file falls back on PUNN3, the same as the section's
                    // declared default.
                    ecologyMethodType = EcologyRunner.EcologyMethodType.PUNN3;

                    Log.ErrorFormat("An error occurred "
                                  + " while attempting to read calculation method from DalreNix.Plugins.WFDExplorer.dll.config. "
                                  + "An invalid value is specified. "
                                  + "Falling back on {0}",
                        converter.ConvertTo(null, null, ecologyMethodType, typeof(string)));

                    // EcologyMethodType is not null in this case so return.

                    return ecologyMethodType.Value;
                }
                catch (ArgumentException)
                {         
                    // No ecology element or it's not an EcologyConfigurationSection.

                    EnumDescriptionAttributeTypeConverter converter = new EnumDescriptionAttributeTypeConverter(typeof(EcologyRunner.EcologyMethodType));
                    // A missing or wrong-typed 'ecology' section also falls back on PUNN3 and
                    // caches it, so the error is logged only once.
                    ecologyMethodType = EcologyRunner.EcologyMethodType.PUNN3;

                    Log.ErrorFormat("An error occurred "
                                  + "while attempting to read calculation method from DalreNix.Plugins.WFDExplorer.dll.config. "
                                  + "'ecology' section missing or corrupt. "
                                  + "Falling back on {0}",
                        converter.ConvertTo(null, null, ecologyMethodType, typeof(string)));

                    // EcologyMethodType is not null in this case so return.

                    return ecologyMethodType.Value;
                }

                // Maps each accepted config string to its enum member; adding a method needs a new
                // constant, a new regex alternative and a new branch here.
                if (readValue.Equals(EcologyConfigurationSection.PUNN1_Value))
                {
                    ecologyMethodType = EcologyRunner.EcologyMethodType.PUNN1;
                }
                else if (readValue.Equals(EcologyConfigurationSection.PUNN3_Value))
                {
                    ecologyMethodType = EcologyRunner.EcologyMethodType.PUNN3;
                }
                else if (readValue.Equals(EcologyConfigurationSection.DecisionTrees_Value))
                {
                    ecologyMethodType = EcologyRunner.EcologyMethodType.DecisionTrees;
                }
                else if (readValue.Equals(EcologyConfigurationSection.NeuralNetwork3_Value))
                {
                    ecologyMethodType = EcologyRunner.EcologyMethodType.NeuralNetwork3;
                }
                else if (readValue.Equals(EcologyConfigurationSection.NeuralNetwork4_Value))
                {
                    ecologyMethodType = EcologyRunner.EcologyMethodType.NeuralNetwork4;
                }
                else
                {
                    // Should never get here due to validation.
                    throw new ArgumentException(string.Format(@"{0} is not a supported value for EcologyRunner.", readValue));
                }

                    return ecologyMethodType.Value;
            }
        }

        /// <summary>
        /// Gets whether the assumed order in ecosystem services is allowed to be 
        /// overridden by loaded data.
        /// Will return previously loaded data if available.
        /// </summary>       
        public static bool AllowEcologyRunnerOverride
        {
            get
            {
                if (allowOverride.HasValue)
                {
                    return allowOverride.Value;
                }

                try
                {
                    // Errors while reading fall back on false, meaning loaded data may not
                    // override the configured method.
                    allowOverride = EcologyConfigurationSection.AllowOverride;
                    return allowOverride.Value;
                }
                catch (ConfigurationErrorsException)
                {
                    // Invalid value is set.

                    allowOverride = false;

                    Log.ErrorFormat("An error occurred "
                                  + " while attempting to read calculation method override policy from DalreNix.Plugins.WFDExplorer.dll.config. "
                                  + "An invalid value is specified. "
                                  + "Falling back on {0}",
                       allowOverride);

                    return allowOverride.Value;
                }
                catch (ArgumentException)
                {
                    // No ecology element or it's not an EcologyConfigurationSection.

                    allowOverride = false;
    
                    Log.ErrorFormat("An error occurred "
                                  + "while attempting to read calculation method override policy from DalreNix.Plugins.WFDExplorer.dll.config. "
                                  + "'ecology' section missing or corrupt. "
                                  + "Falling back on {0}",
                        allowOverride);

                    return allowOverride.Value;
                }
            }
        }
        #endregion

        #region Periods

        /// <summary>
        /// Gets whether the periods is allowed to be displayed.
        /// Will return previously loaded data if available.
        /// </summary>
        public static bool DisplayPeriods
        {
            get
            {
                if (displayPeriods.HasValue)
                {
                    return displayPeriods.Value;
                }

                try
                {
                    // Errors while reading fall back on false, so periods are hidden.
                    displayPeriods = PeriodConfigurationSection.DisplayPeriods;
                    return displayPeriods.Value;
                }
                catch (ConfigurationErrorsException)
                {
                    // Invalid value is set.

                    displayPeriods = false;

                    Log.ErrorFormat("An error occurred "
                                  + " while attempting to read period display override policy from DalreNix.Plugins.WFDExplorer.dll.config. "
                                  + "An invalid value is specified. "
                                  + "Falling back on {0}",
                       displayPeriods);

                    return displayPeriods.Value;
                }
                catch (ArgumentException)
                {
                    // No periods element or it's not a PeriodConfigurationSection.

                    displayPeriods = false;

                    Log.ErrorFormat("An error occurred "
                                  + "while attempting to read period display override policy from DalreNix.Plugins.WFDExplorer.dll.config. "
                                  + "'ecology' section missing or corrupt. "
                                  + "Falling back on {0}",
                        displayPeriods);

                    return displayPeriods.Value;
                }
            }
        }
        #endregion

        #region Update

        /// <summary>
        /// Adds an ecology section if it's missing.
        /// </summary>
        /// <returns>Whether the method was successful.</returns>
        public static bool AddNewEcologyConfigurationSectionIfMissing()
        {
            Configuration config;

            // If the configuration file cannot be opened, this reports failure instead of
            // throwing.
            try
            {
                config = ActiveConfiguration;
            }
            catch (ConfigurationErrorsException)
            {
                return false;
            }

            return AddNewEcologyConfigurationSectionIfMissing(config);
        }

        /// <summary>
        /// Adds an ecology section if it's missing.
        /// </summary>
        /// <param name="config">The configuration to add to.</param>
        /// <returns>Whether the method was successful.</returns>
        private static bool AddNewEcologyConfigurationSectionIfMissing(Configuration config)
        {
            try
            {
                // An existing section, valid or not, is left untouched and still counts as
                // success.
                if (config.Sections[EcologyConfigurationSection.Id] == null)
                {
                    // Create new section if missing and save.

                    var ecologyConfigurationSection = new EcologyConfigurationSection();
                    // A new section carries only its defaults: PUNN3 as method and no override.
                    AddConfigurationSectionToConfigurationAndSave(config, ecologyConfigurationSection);
                }

                return true;
            }
            catch (ConfigurationErrorsException e)
            {
                Log.ErrorFormat("An error occurred while attempting to add the '{0}' configuration section.\nError message: {1}", EcologyConfigurationSection.Id, e.Message);
                return false;
            }
            catch (InvalidOperationException e)
            {
                Log.ErrorFormat("An error occurred while attempting to add the '{0}' configuration section.\nError message: {1}", EcologyConfigurationSection.Id, e.Message);
                return false;
            }
        }

        /// <summary>
        /// Adds a configuration section to a configuration and saves it.
        /// </summary>
        /// <param name="config">The configuration to add and save to.</param>
        /// <param name="section">The section to be added.</param>
        private static void AddConfigurationSectionToConfigurationAndSave(Configuration config, ConfigurationSection section)
        {
            // Only period and ecology sections are registered; any other section type is not
            // added, but the save below still runs.
            if (section is PeriodConfigurationSection)
            {
                config.Sections.Add(PeriodConfigurationSection.Id, section);
            }

            if (section is EcologyConfigurationSection)
            {
                config.Sections.Add(EcologyConfigurationSection.Id, section);
            }

            // ForceSave together with Full mode writes the section even when every value equals
            // its default, so the file gets explicit entries.
            section.SectionInformation.ForceSave = true;
            config.Save(ConfigurationSaveMode.Full);
        }

        /// <summary>
        /// Removes the ecology section, if it exists.
        /// </summary>
        /// <returns>Whether the method was successful removing the section and saving.</returns>
        public static bool RemoveEcologyConfigurationIfExisting()
        {
            Configuration config;

            try
            {
                config = ActiveConfiguration;
            }
            catch (ConfigurationErrorsException)
            {
                return false;
            }

            return RemoveConfigurationIfExisting(config, EcologyConfigurationSection.Id);
        }

        /// <summary>
        /// Removes the period section, if it exists.
        /// </summary>
        /// <returns>Whether the method was successful removing the section and saving.</returns>
        public static bool RemovePeriodConfigurationIfExisting()
        {
            Configuration config;

            try
            {
                config = ActiveConfiguration;
            }
            catch (ConfigurationErrorsException)
            {
                return false;
            }

            return RemoveConfigurationIfExisting(config, PeriodConfigurationSection.Id);
        }

        /// <summary>
        /// Removes a configuration section, if it exists.
        /// </summary>
        /// <param name="sectionId">The section to be removed.</param>
        /// <returns>Whether the method was successful removing the section and saving.</returns>
        private static bool RemoveConfigurationIfExisting(Configuration config, string sectionId)
        {
            try
            {
                // Removing an id that is not present is allowed, so an absent section still leads
                // to a save and a true result.
                config.Sections.Remove(sectionId);

                config.Save(ConfigurationSaveMode.Full);
                return true;
            }
            catch (ConfigurationErrorsException e)
            {
                Log.ErrorFormat("An error occurred while attempting to add the configuration section.\nError message: {0}", e.Message);
                return false;
            }
        }

        /// <summary>
        /// Updates the ecology or period section in the configuration by removing and saving them and then adding and saving again.
        /// </summary>
        /// <param name="configurationSection">The section to be added to the configuration.</param>
        public static bool UpdateConfigurationSection(ConfigurationSection configurationSection)
        {
            if (configurationSection is PeriodConfigurationSection)
            {
                // The cache is switched to the new section before the removal, so it holds the new
                // object even if the save later fails.
                periodSection = configurationSection as PeriodConfigurationSection;

                // The old section has to be removed and saved first, because adding an id that is
                // already present fails.
                if (!RemoveConfigurationIfExisting(ActiveConfiguration, PeriodConfigurationSection.Id))
                {
                    // Something went wrong while removing the period section.

                    return false;
                }
            }

            if (configurationSection is EcologyConfigurationSection)
            {
                ecologySection = configurationSection as EcologyConfigurationSection;

                if (!RemoveConfigurationIfExisting(ActiveConfiguration, EcologyConfigurationSection.Id))
                {
                    // Something went wrong while removing the ecology section.

                    return false;
                }
            }

            try
            {
                // Re-adds the section and saves a second time; when this fails the section has
                // already been removed from the file.
                AddConfigurationSectionToConfigurationAndSave(ActiveConfiguration, configurationSection);

                return true;
            }
            catch (ConfigurationErrorsException e)
            {
                Log.ErrorFormat("An error occurred while attempting to update the configuration section.\nError message: {0}", e.Message);
                return false;
            }
            catch (InvalidOperationException e)
            {
                Log.ErrorFormat("An error occurred while attempting to update the configuration section.\nError message: {0}", e.Message);
                return false;
            }
        }
        #endregion
    }
}
