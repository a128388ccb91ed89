namespace DalreNix.Plugins.WFDExplorer.Services.Configuration
{
    using System.Configuration;

    /// <summary>
    /// Class to manage the 'ecology' section of DalreNix.Plugins.WFDExplorer.dll.config.
    /// The section contains information for configuring the method for calculating ecology.
    /// It can also specify if it is allowed to override these method.
    /// </summary>
    /// <remarks>Section is added if missing.</remarks>
    public class EcologyConfigurationSection : ConfigurationSection
    {
        /// <summary>
        /// Identifier of the 'ecology' section in DalreNix.Plugins.WFDExplorer.dll.config.
        /// </summary>
        public const string Id = "ecology";

        #region Ecology Method

        /// <summary>
        /// Identifier of the 'ecology method' value, which is part of the 'ecology' section
        /// in DalreNix.Plugins.WFDExplorer.dll.config.
        /// </summary>
        private const string EcologyMethodId = "ecologyMethod";

        /// <summary>
        /// Value that indicates that results will be calculated using decision tree ecology.
        /// </summary>
        public const string DecisionTrees_Value = "DecisionTrees";

        /// <summary>
        /// Value that indicates that results will be calculated using PUNN1.
        /// </summary>
        public const string PUNN1_Value = "PUNN1";

        /// <summary>
        /// Value that indicates that results will be calculated using PUNN3.
        /// </summary>
        public const string PUNN3_Value = "PUNN3";

        /// <summary>
        /// Value that indicates that results are preferably calculated using 
        /// neural nets with three output classes.
        /// </summary>
        public const string NeuralNetwork3_Value = "NeuralNetwork3";

        /// <summary>
        /// Value that indicates that results are preferably calculated using 
        /// neural nets with four output classes.
        /// </summary>
        public const string NeuralNetwork4_Value = "NeuralNetwork4";

        /// <summary>
        /// Property for the 'ecology method' value in the 'ecology' section 
        /// of DalreNix.Plugins.WFDExplorer.dll.config.
        /// </summary>
        [RegexStringValidator("\\A(" +
            EcologyConfigurationSection.DecisionTrees_Value + "|" +
            EcologyConfigurationSection.PUNN1_Value + "|" +
            EcologyConfigurationSection.PUNN3_Value + "|" +
            EcologyConfigurationSection.NeuralNetwork3_Value + "|" +
            EcologyConfigurationSection.NeuralNetwork4_Value +
            ")\\Z")]
        [ConfigurationProperty(EcologyConfigurationSection.EcologyMethodId, DefaultValue = EcologyConfigurationSection.PUNN3_Value, IsRequired = true)]
        public string EcologyMethod
        {
            get
            {
                // The cast cannot fail for a value that passed the regex validator, which only
                // admits the five method names listed above.
                return (string)this[EcologyConfigurationSection.EcologyMethodId];
            }
            set
            {
                // Assigning a value outside the five names fails validation when the property is
                // set, so invalid methods never reach the stored section.
                this[EcologyConfigurationSection.EcologyMethodId] = value;
            }
        }

        #endregion

        #region EcologyOverride

        /// <summary>
        /// Identifier of the 'allow override' value, which is part of the 'ecology' section
        /// in DalreNix.Plugins.WFDExplorer.dll.config.
        /// </summary>
        private const string AllowEcologyOverrideId = "allowOverride";

        /// <summary>
        /// Property for the 'allow override' value in the 'ecology' section 
        /// of DalreNix.Plugins.WFDExplorer.dll.config.
        /// </summary>
        [ConfigurationProperty(AllowEcologyOverrideId, DefaultValue = false, IsRequired = true)]
        public bool AllowOverride
        {
            get
            {
                // A missing 'allowOverride' attribute yields the default of false.
                return (bool)this[AllowEcologyOverrideId];
            }
            set
            {
                this[AllowEcologyOverrideId] = value;
            }
        }
        #endregion
    }
}
