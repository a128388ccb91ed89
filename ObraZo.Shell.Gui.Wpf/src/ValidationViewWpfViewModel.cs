/*
 * Holds the state a WPF validation view binds to: the item under validation and its display name,
 * a validation function that takes progress reports and a cancellation token, progress display
 * values, and the resulting report tree. The class carries an Entity attribute with
 * FireOnPropertyChange set, and its setters raise no events themselves. Validation runs through
 * ValidateCommand, which is built around this instance and disposed together with it.
 * OpenViewForValidationIssue uses the supplied OpenViewForObject callback to open a view for an
 * issue and select the issue's subject.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using ObraZo.Controls;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Validation;
using ICommand = System.Windows.Input.ICommand;

namespace ObraZo.Shell.Gui.Wpf.Validation
{
    [Entity(FireOnPropertyChange = true)]
    public class ValidationViewWpfViewModel : IDisposable
    {
        private int progressPercentage;
        private bool hasProgressIndication;
        private object itemToValidate;
        private ValidationReport rootValidationReport;
        private Func<object, IProgress<Tuple<string, int>>, CancellationToken, ValidationReport> validateFunction;
        private Func<object, IView> openViewForObject;
        private string itemToValidateName;
        private bool isValidating;
        private DateTime lastValidationTime;
        private TimeSpan timeTakenForValidation;
        private double progressAngle;
        private string validationProgressDescription;
        private ICommand validateCommand;
        private ObservableCollection<ValidationReportViewModel> validationReports;

        public ValidationViewWpfViewModel()
        {
            ValidationReports = new ObservableCollection<ValidationReportViewModel>();
            // The command receives this instance, and Dispose later casts it to IDisposable, so
            // assigning a command that does not implement IDisposable makes Dispose throw
            // InvalidCastException.
            ValidateCommand = new ValidateItemCommand(this);
            // Assigning through the property rather than the field also sets ProgressAngle to 60
            // and the description to "Validating ...".
            HasProgressIndication = false;
        }

        public object ItemToValidate
        {
            get { return itemToValidate; }
            set
            {
                itemToValidate = value;
                // The name is kept in step with the item, and a null item gives an empty name
                // rather than null.
                ItemToValidateName = itemToValidate != null ? itemToValidate.ToString() : "";
            }
        }

        public Func<object, IProgress<Tuple<string, int>>, CancellationToken, ValidationReport> ValidateFunction
        {
            get { return validateFunction; }
            set { validateFunction = value; }
        }

        public Func<object, IView> OpenViewForObject
        {
            get { return openViewForObject; }
            set { openViewForObject = value; }
        }

        public string ItemToValidateName
        {
            get { return itemToValidateName; }
            set { itemToValidateName = value; }
        }

        public bool IsValidating
        {
            get { return isValidating; }
            set { isValidating = value; }
        }

        /// <summary>
        /// Time of last validation
        /// </summary>
        public DateTime LastValidationTime
        {
            get { return lastValidationTime; }
            set { lastValidationTime = value; }
        }

        public TimeSpan TimeTakenForValidation
        {
            get { return timeTakenForValidation; }
            set { timeTakenForValidation = value; }
        }

        public bool HasProgressIndication
        {
            get { return hasProgressIndication; }
            set
            {
                hasProgressIndication = value;
                // Without progress indication the angle is fixed at 60 degrees and a generic text
                // is shown. With it the angle restarts at 0 and the description is cleared.
                ProgressAngle = hasProgressIndication ? 0 : 60;
                ValidationProgressDescription = hasProgressIndication ? "" : "Validating ...";
            }
        }

        public int ProgressPercentage
        {
            get { return progressPercentage; }
            set
            {
                // The raw value is stored unclamped, so the getter can return values outside 0 to
                // 100.
                progressPercentage = value;

                // Only the angle uses the clamped value. For example, 25 gives 90.0 degrees and 33
                // gives 118.8, while 150 is capped at 100 and gives 360, and -5 gives 0.
                var capped = Math.Max(0, Math.Min(100, progressPercentage));
                ProgressAngle = Math.Round(360 * (capped / 100.0), 1);
            }
        }

        public double ProgressAngle
        {
            get { return progressAngle; }
            set { progressAngle = value; }
        }

        public string ValidationProgressDescription
        {
            get { return validationProgressDescription; }
            set { validationProgressDescription = value; }
        }

        public ICommand ValidateCommand
        {
            get { return validateCommand; }
            set { validateCommand = value; }
        }

        public ValidationReport RootValidationReport
        {
            get { return rootValidationReport; }
            set
            {
                rootValidationReport = value;

                // A non-null root becomes the single top-level entry, at Level 0. A null root
                // gives an empty list.
                var reports = rootValidationReport != null ? new[]
                                                                {
                                                                    new ValidationReportViewModel(rootValidationReport)
                                                                        {
                                                                            Level = 0
                                                                        }
                                                                } : Enumerable.Empty<ValidationReportViewModel>();
                // A new collection replaces the old one instead of being cleared, so anything
                // holding the previous instance sees no further changes.
                ValidationReports = new ObservableCollection<ValidationReportViewModel>(reports);
            }
        }

        public ObservableCollection<ValidationReportViewModel> ValidationReports
        {
            get { return validationReports; }
            set { validationReports = value; }
        }

        public void Dispose()
        {
            //needed for cancelling any thread that is busy validating 
            ((IDisposable)ValidateCommand).Dispose();

            //break all references to models as we are being disposed ...
#pragma warning disable 612,618
            ValidateFunction = null;
            // Clearing the delegates lets the models they capture go, and it makes
            // OpenViewForValidationIssue return without doing anything afterwards.
            OpenViewForObject = null;
            // Going through the property also resets ItemToValidateName to an empty string.
            ItemToValidate = null;
            ValidationReports = null;
#pragma warning restore 612,618
        }

        public void OpenViewForValidationIssue(ValidationIssue validationIssue)
        {
            // An issue with no ViewData has nothing to open, so it is ignored, just as a missing
            // callback is.
            if(validationIssue == null || validationIssue.ViewData == null || OpenViewForObject == null)
            {
                return;
            }
            // The view is chosen from ViewData, while the selection below uses Subject, so the two
            // values can differ.
            var openedView = OpenViewForObject(validationIssue.ViewData);
            if(openedView != null)
            {
                // bump selection to current validated item (for example a coverage in which it should be easily
                // recognizable what feature is causing validation issues)
                try
                {
                    // Any exception from EnsureVisible is swallowed, so the view stays open even
                    // when the subject cannot be selected.
                    openedView.EnsureVisible(validationIssue.Subject);
                }
                catch (Exception)
                {
                    // sometimes the wrong view opens and throws an exception
                }
            }
        }
    }
}
