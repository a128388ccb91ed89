namespace DalreNix.Plugins.NetCDF
{
    /// <summary>
    /// Additional attributes and their values written to NetCDF
    /// </summary>
    public static class NetCdfVariableAttributes
    {
        /// <summary>
        /// Name of 'time' attribute
        /// </summary>
        public const string Time = "time";

        /// <summary>
        /// Name of type attribute used to instantiate back converted types (not used yet)
        /// </summary>
        public const string ConvertedType = "converted_type";

        /// <summary>
        /// Name of attribute containing function name(s)
        /// </summary>
        public const string FunctionName = "function_name";

        /// <summary>
        /// Name of attribute containing function type (used for back building back)
        /// </summary>
        public const string FunctionType = "function_type";

        /// <summary>
        /// Name of attribute containing independent/dependent type (0 - dependent, 1 - independent)
        /// </summary>
        public const string IsIndependent = "is_independent";

        /// <summary>
        /// Name of attribute containing the interpolation type used in function associated to this variable
        /// </summary>
        public const string InterpolationType = "interpolation_type";

        /// <summary>
        /// Name of attribute containing the extrapolation type used in function associated to this variable
        /// </summary>
        public const string ExtrapolationType = "extrapolation_type";
    }
}
