/*
 * Holds one static view model filled with a fixed, hand-built report tree, created once when the
 * class is first used and then shared by every reader of DesignTimeData.
 */
using System;
using System.Collections.ObjectModel;
using ObraZo.Utils.Validation;

namespace ObraZo.Shell.Gui.Wpf.Validation
{
    internal static class ValidationReportDesignTimeData
    {
        /// <summary>
        /// Internal and not readonly, so code in the same assembly can replace or mutate it, and
        /// every reader sees the same instance.
        /// </summary>
        internal static ValidationViewWpfViewModel DesignTimeData;

        /// <summary>
        /// A static constructor runs once, before the first access to the class's static members,
        /// so the whole sample tree is built only once per application domain.
        /// </summary>
        static ValidationReportDesignTimeData()
        {
            // The root report has five issues: one None, one Info, two Warning and one Error. It
            // also has two sub-reports holding one and two issues, so every severity and two
            // nesting levels appear. Each issue targets a bare new object(). ItemToValidate and
            // ValidateFunction stay unset, so ValidateItemCommand.CanExecute returns false for
            // this model. The root wrapper's Level stays 0, so its sub-report wrappers get Level
            // 1. TimeSpan(1, 2, 3, 4) means 1 day, 2 hours, 3 minutes and 4 seconds.
            DesignTimeData = new ValidationViewWpfViewModel
                            {
                                ItemToValidateName = "test model",
                                ValidationReports = new ObservableCollection<ValidationReportViewModel>
                                                        {
                                                            new ValidationReportViewModel(
                                                                new ValidationReport("Test report",
                                                                                     new[]
                                                                                         {
                                                                                             new ValidationIssue(new object(), ValidationSeverity.None, "None message"),
                                                                                             new ValidationIssue(new object(), ValidationSeverity.Info, "Info message"),
                                                                                             new ValidationIssue(new object(), ValidationSeverity.Warning, "Warning message"),
                                                                                             new ValidationIssue(new object(), ValidationSeverity.Warning, "Second warning message"),
                                                                                             new ValidationIssue(new object(), ValidationSeverity.Error, "Error message")
                                                                                         },
                                                                                     new[]
                                                                                         {
                                                                                             new ValidationReport("Sub report 1",
                                                                                                                  new[]
                                                                                                                      {
                                                                                                                          new ValidationIssue(new object(),
                                                                                                                                              ValidationSeverity.Info,
                                                                                                                                              "info message")
                                                                                                                      }),
                                                                                             new ValidationReport("Sub report 2",
                                                                                                                  new[]
                                                                                                                      {
                                                                                                                          new ValidationIssue(new object(),
                                                                                                                                              ValidationSeverity.Info,
                                                                                                                                              "info message"),
                                                                                                                          new ValidationIssue(new object(),
                                                                                                                                              ValidationSeverity.Error,
                                                                                                                                              "Error message")
                                                                                                                      })
                                                                                         })
                                                                    )
                                                        },
                                TimeTakenForValidation = new TimeSpan(1, 2, 3, 4)
                            };
        }
    }
}
