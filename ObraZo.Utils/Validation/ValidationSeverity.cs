namespace ObraZo.Utils.Validation
{
    /// <summary>
    /// How serious a validation issue is.
    /// </summary>
    public enum ValidationSeverity
    {
        None,
        Info,
        Warning,
        Error
    }
}
