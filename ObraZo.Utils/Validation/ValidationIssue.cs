namespace ObraZo.Utils.Validation
{
    /// <summary>
    /// One finding of a validation: the object it is about, its severity and message, and the
    /// object whose view shows it (the subject itself unless given).
    /// </summary>
    public class ValidationIssue
    {
        public ValidationIssue(object subject, ValidationSeverity severity, string message, object viewData = null)
        {
            Subject = subject;
            Severity = severity;
            Message = message;
            ViewData = viewData ?? subject;
        }

        public object Subject { get; private set; }

        public ValidationSeverity Severity { get; private set; }

        public string Message { get; private set; }

        /// <summary>
        /// The object to open a view for, in which the subject is then made visible.
        /// </summary>
        public object ViewData { get; private set; }

        public override string ToString()
        {
            return string.Format("{0}: {1}", Severity, Message);
        }
    }
}
