/*
 * Wraps a ValidationReport for display, reading its category, issues and counts straight from the
 * report on each get and tracking its depth in the report tree as Level.
 */
using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils.Validation;

namespace ObraZo.Shell.Gui.Wpf.Validation
{
    public class ValidationReportViewModel
    {
        private readonly ValidationReport report;

        public ValidationReportViewModel(ValidationReport validationReport)
        {
            report = validationReport;
        }

        /// <summary>
        /// Stays 0 unless it is set; in this code only SubReports sets it.
        /// </summary>
        public int Level { get; set; }

        public string Description
        {
            get
            {
                return report.Category;
            }
        }

        public IEnumerable<ValidationReportViewModel> SubReports
        {
            get
            {
                // This sequence is lazy and not cached, so each enumeration builds new wrappers,
                // each with a Level one above this one. A root at 0 gives children 1 and
                // grandchildren 2.
                return report.SubReports.Select(r => new ValidationReportViewModel(r) { Level = Level + 1 });
            }
        }

        public IEnumerable<ValidationIssue> Issues
        {
            get
            {
                return report.Issues;
            }
        }

        public int NumberOfErrors
        {
            get
            {
                return report.ErrorCount;
            }
        }

        public int NumberOfWarnings
        {
            get
            {
                return report.WarningCount;
            }
        }

        public int NumberOfInfos
        {
            get
            {
                return report.InfoCount;
            }
        }

        public bool HasIssues
        {
            get
            {
                return !report.IsEmpty;
            }
        }
    }
}
