#pragma warning disable 1591

namespace DalreNix.Plugins.NetCDF.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DalreNix.Plugins.NetCDF.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string DiscreteGridPointCoverageBuilder_ValidateInputProperties_Index1VariableName_is_undefined {
            get {
                return ResourceManager.GetString("DiscreteGridPointCoverageBuilder_ValidateInputProperties_Index1VariableName" +
                        "_is_undefined", resourceCulture);
            }
        }
        
        internal static string DiscreteGridPointCoverageBuilder_ValidateInputProperties_Index2VariableName_is_undefined {
            get {
                return ResourceManager.GetString("DiscreteGridPointCoverageBuilder_ValidateInputProperties_Index2VariableName" +
                        "_is_undefined", resourceCulture);
            }
        }
        
        internal static string DiscreteGridPointCoverageBuilder_ValidateInputProperties_ValuesVariableName_is_undefined {
            get {
                return ResourceManager.GetString("DiscreteGridPointCoverageBuilder_ValidateInputProperties_ValuesVariableName" +
                        "_is_undefined", resourceCulture);
            }
        }
        
        internal static string DiscreteGridPointCoverageBuilder_ValidateInputProperties_XVariableName_is_undefined {
            get {
                return ResourceManager.GetString("DiscreteGridPointCoverageBuilder_ValidateInputProperties_XVariableName_is_u" +
                        "ndefined", resourceCulture);
            }
        }
        
        internal static string DiscreteGridPointCoverageBuilder_ValidateInputProperties_YVariableName_is_undefined {
            get {
                return ResourceManager.GetString("DiscreteGridPointCoverageBuilder_ValidateInputProperties_YVariableName_is_u" +
                        "ndefined", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap NetCDF {
            get {
                object obj = ResourceManager.GetObject("NetCDF", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string NetCdfApplicationPlugin_Description {
            get {
                return ResourceManager.GetString("NetCdfApplicationPlugin_Description", resourceCulture);
            }
        }
        
        internal static string NetCdfApplicationPlugin_DisplayName_NetCDF_Plugin {
            get {
                return ResourceManager.GetString("NetCdfApplicationPlugin_DisplayName_NetCDF_Plugin", resourceCulture);
            }
        }
        
        internal static string NetCdfFileImporter_FileFilter_NetCDF_Files {
            get {
                return ResourceManager.GetString("NetCdfFileImporter_FileFilter_NetCDF_Files", resourceCulture);
            }
        }
        
        internal static string NetCdfFileImporter_Name_NetCDF_Regular_2D_Grid {
            get {
                return ResourceManager.GetString("NetCdfFileImporter_Name_NetCDF_Regular_2D_Grid", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_BeginChanges_Already_started_doing_changes__call_RollbackChanges___or_CommitChanges___first_before_calling_BeginChanges__ {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_BeginChanges_Already_started_doing_changes__call_Roll" +
                        "backChanges___or_CommitChanges___first_before_calling_BeginChanges__", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_CheckFileVersionAndThrowOnNotSupported_Error_reading_NetCdf_file__0___File_has_invalid_version___1___Supported___2_____3__ {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_CheckFileVersionAndThrowOnNotSupported_Error_reading_N" +
                        "etCdf_file__0___File_has_invalid_version___1___Supported___2_____3__", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_CreateComponentArrayFromFilters_NetCDF_file_is_closed_ {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_CreateComponentArrayFromFilters_NetCDF_file_is_closed_", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_CreateNewNetCdfFunctionStore_Unable_to_overwrite_existing_NetCDF_file_ {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_CreateNewNetCdfFunctionStore_Unable_to_overwrite_exist" +
                        "ing_NetCDF_file_", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_FindMatchingFunction_No_matching_cloned_function {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_FindMatchingFunction_No_matching_cloned_function", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_GetDateTimeValues_Invalid_array_type_for_datetime___0_ {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_GetDateTimeValues_Invalid_array_type_for_datetime___0" +
                        "_", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_GetMinMaxValues_Cannot_compare_value_type_which_is_not_IComparable {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_GetMinMaxValues_Cannot_compare_value_type_which_is_no" +
                        "t_IComparable", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_GetMinMaxValues_Multiple_nodatavalues_is_not_yet_implemented__hint__hint {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_GetMinMaxValues_Multiple_nodatavalues_is_not_yet_impl" +
                        "emented__hint__hint", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_GetNcVariables_Variable_not_found__Did_you_rename_a_variable_after_writing_the_NetCdf_file__ {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_GetNcVariables_Variable_not_found__Did_you_rename_a_v" +
                        "ariable_after_writing_the_NetCdf_file__", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_GetTypeConverter_Multiple_typeconverters_found_for_type__0___unable_to_choose_ {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_GetTypeConverter_Multiple_typeconverters_found_for_ty" +
                        "pe__0___unable_to_choose_", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_GetValuesList_Expecting_primitive_type_here__is_this_char___ {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_GetValuesList_Expecting_primitive_type_here__is_this_" +
                        "char___", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_GetValuesSimpleRanges_Multiple_ranges_per_slice_is_currently_not_supported__ {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_GetValuesSimpleRanges_Multiple_ranges_per_slice_is_cu" +
                        "rrently_not_supported__", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_GetValuesSimpleRanges_NetCDF_reading_does_currently_not_support_descending_indices {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_GetValuesSimpleRanges_NetCDF_reading_does_currently_n" +
                        "ot_support_descending_indices", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_GetValuesSpanningComplexRanges_Multiple_filters_per_argument_is_only_supported_up_to_2_arguments_ {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_GetValuesSpanningComplexRanges_Multiple_filters_per_a" +
                        "rgument_is_only_supported_up_to_2_arguments_", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_GetValuesSpanningComplexRanges_Reversed_ranges_combined_with_multiple_filters_per_argument_is_not_supported_ {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_GetValuesSpanningComplexRanges_Reversed_ranges_combin" +
                        "ed_with_multiple_filters_per_argument_is_not_supported_", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_GetVariableValuesCount_Variable_not_found {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_GetVariableValuesCount_Variable_not_found", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_Open_The_following_file_does_not_exist___0_ {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_Open_The_following_file_does_not_exist___0_", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_Path_Can_not_set_path_while_NetCdfFunctionStore_is_being_changed {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_Path_Can_not_set_path_while_NetCdfFunctionStore_is_be" +
                        "ing_changed", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_ReadSchemaFromFile_File_not_found__ {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_ReadSchemaFromFile_File_not_found__", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_RemoveFunctionValues_Removing_values_from_NetCDF_is_not_implemented_yet__only_clear_works_for_now {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_RemoveFunctionValues_Removing_values_from_NetCDF_is_n" +
                        "ot_implemented_yet__only_clear_works_for_now", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_RemoveFunctionValues_Removing_variable_values_is_not_supported_yet {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_RemoveFunctionValues_Removing_variable_values_is_not_" +
                        "supported_yet", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_SetIndependentVariableValues_Number_of_argument_values_does_not_match_with_fixed_size_of_the_variable_ {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_SetIndependentVariableValues_Number_of_argument_value" +
                        "s_does_not_match_with_fixed_size_of_the_variable_", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_SetIndependentVariableValues_Replacing_existing_values_in_NetCDF_is_not_supported_yet {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_SetIndependentVariableValues_Replacing_existing_value" +
                        "s_in_NetCDF_is_not_supported_yet", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_SwitchTo_Current_path_not_a___changes__path_as_expected_ {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_SwitchTo_Current_path_not_a___changes__path_as_expected_", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_SwitchTo_reason {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_SwitchTo_reason", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_SwitchTo_Unable_to_open_file__data_lost_ {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_SwitchTo_Unable_to_open_file__data_lost_", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_ThrowIfVariableNotPartOfStore_Function_is_not_a_part_of_the_store__add_it_to_the_Functions_first_ {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_ThrowIfVariableNotPartOfStore_Function_is_not_a_part_" +
                        "of_the_store__add_it_to_the_Functions_first_", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_ThrowWhenChangingStateIsNotAllowed_NetCDF_file_structure_can_t_be_changed_anymore_once_file_was_created {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_ThrowWhenChangingStateIsNotAllowed_NetCDF_file_struct" +
                        "ure_can_t_be_changed_anymore_once_file_was_created", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_ThrowWhenChangingStateIsNotAllowed_Store_is_closed_or_not_created_yet__call_Open_or_CreateNew {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_ThrowWhenChangingStateIsNotAllowed_Store_is_closed_or" +
                        "_not_created_yet__call_Open_or_CreateNew", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_ToString_NetCdf_function_store {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_ToString_NetCdf_function_store", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_WriteNetCdfSchema_File_not_defined_ {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_WriteNetCdfSchema_File_not_defined_", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_WriteNetCdfSchema_NetCDF_currently_supports_only_1_unlimited_dimension {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_WriteNetCdfSchema_NetCDF_currently_supports_only_1_un" +
                        "limited_dimension", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStore_WriteNetCdfSchema_NetCDF_dependent_variable_came_unexpected {
            get {
                return ResourceManager.GetString("NetCdfFunctionStore_WriteNetCdfSchema_NetCDF_dependent_variable_came_unex" +
                        "pected", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStoreHelper_CreateVariable_No_type_converter_for_type__0__specified {
            get {
                return ResourceManager.GetString("NetCdfFunctionStoreHelper_CreateVariable_No_type_converter_for_type__0__s" +
                        "pecified", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStoreHelper_GetDateTime_Failed_to_parse_NetCdf_date_unit_string___0_ {
            get {
                return ResourceManager.GetString("NetCdfFunctionStoreHelper_GetDateTime_Failed_to_parse_NetCdf_date_unit_st" +
                        "ring___0_", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStoreHelper_GetFillValueAttribute_Unable_to_create__FillValue_attribute_because_variable_NoDataValue_is_undefined {
            get {
                return ResourceManager.GetString("NetCdfFunctionStoreHelper_GetFillValueAttribute_Unable_to_create__FillVal" +
                        "ue_attribute_because_variable_NoDataValue_is_undefined", resourceCulture);
            }
        }
        
        internal static string NetCdfFunctionStoreHelper_GetFillValueAttribute_Using__FillValue_for_variable_of_type___0___is_not_supported_ {
            get {
                return ResourceManager.GetString("NetCdfFunctionStoreHelper_GetFillValueAttribute_Using__FillValue_for_var" +
                        "iable_of_type___0___is_not_supported_", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
