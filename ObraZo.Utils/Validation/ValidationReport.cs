using System.Collections.Generic;
using System.Linq;

namespace ObraZo.Utils.Validation
{
    /// <summary>
    /// The issues a validation found for one category, with the reports of its parts. The counts
    /// cover the sub reports too.
    /// </summary>
    public class ValidationReport
    {
        public ValidationReport(string category, IEnumerable<ValidationIssue> issues, IEnumerable<ValidationReport> subReports = null)
        {
            Category = category;
            Issues = issues != null ? issues.ToList() : new List<ValidationIssue>();
            SubReports = subReports != null ? subReports.ToList() : new List<ValidationReport>();
        }

        public string Category { get; private set; }

        public IList<ValidationIssue> Issues { get; private set; }

        public IList<ValidationReport> SubReports { get; private set; }

        public int ErrorCount
        {
            get { return GetCount(ValidationSeverity.Error); }
        }

        public int WarningCount
        {
            get { return GetCount(ValidationSeverity.Warning); }
        }

        public int InfoCount
        {
            get { return GetCount(ValidationSeverity.Info); }
        }

        /// <summary>
        /// True when neither this report nor any of its sub reports holds an issue.
        /// </summary>
        public bool IsEmpty
        {
            get { return Issues.Count == 0 && SubReports.All(r => r.IsEmpty); }
        }

        public override string ToString()
        {
            return Category;
        }

        private int GetCount(ValidationSeverity severity)
        {
            return Issues.Count(i => i.Severity == severity) + SubReports.Sum(r => r.GetCount(severity));
        }
    }
}
