/*
 * Runs the view model's validation function on a pool thread and writes the report, progress text,
 * percentage and timing back onto the view model. The constructor subscribes to the view model's
 * property changes so that setting the item or the function raises CanExecuteChanged. Execute also
 * works as a toggle: calling it while IsValidating is true requests cancellation through the
 * shared token source instead of starting a second run. Dispose requests cancellation of a run in
 * progress and drops the task reference.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ObraZo.Utils.Reflection;

namespace ObraZo.Shell.Gui.Wpf.Validation
{
    /// <summary>
    /// Validate command for validation view wpf
    /// </summary>
    public class ValidateItemCommand : ICommand, IDisposable
    {
        private readonly ValidationViewWpfViewModel viewModel;

        /// <summary>
        /// Created fresh for each run and set back to null after it ends; both Execute's cancel
        /// branch and Dispose cancel through it.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        public ValidateItemCommand(ValidationViewWpfViewModel viewModel)
        {
            this.viewModel = viewModel;

            var inpc = viewModel as INotifyPropertyChanged;
            // A view model without INotifyPropertyChanged gets no subscription, so this command
            // never raises CanExecuteChanged for it.
            if (inpc == null)
            {
                return;
            }

            inpc.PropertyChanged += (sender, args) =>
                                        {
                                            if (CanExecuteChanged == null)
                                            {
                                                return;
                                            }

                                            // Only the two properties that CanExecute reads can
                                            // change its answer, so all other property changes are
                                            // ignored.
                                            if (args.PropertyName == TypeUtils.GetMemberName<ValidationViewWpfViewModel>(vm => vm.ItemToValidate)
                                                || args.PropertyName == TypeUtils.GetMemberName<ValidationViewWpfViewModel>(vm => vm.ValidateFunction))
                                            {
                                                CanExecuteChanged(this, EventArgs.Empty);
                                            }
                                        };
        }

        /// <summary>
        /// Returns true when item and validate function are known
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return viewModel != null && viewModel.ItemToValidate != null && viewModel.ValidateFunction != null;
        }

        /// <summary>
        /// Run validation in separate thread + supply a Progress parameter that has validation description and
        /// a percentage that can be used to update view.
        /// </summary>
        public async void Execute(object parameter)
        {
            if (viewModel.IsValidating)
            {
                cancellationTokenSource.Cancel();
                return;
            }

            var timer = new Stopwatch();
            timer.Start();

            using (cancellationTokenSource = new CancellationTokenSource())
            {
                viewModel.IsValidating = true;
                // Clearing the old report first keeps the previous run's result from showing while
                // this run is in progress.
                viewModel.RootValidationReport = null;

                // Progress<T> posts each report to the synchronization context captured here, so
                // when Execute is called on the UI thread these bindable properties are updated
                // there and not on the pool thread running the validation.
                var progress = new Progress<Tuple<string, int>>(tuple =>
                {
                    viewModel.ValidationProgressDescription = tuple.Item1;
                    viewModel.ProgressPercentage = tuple.Item2;
                });

                var cancellationToken = cancellationTokenSource.Token;

                // The token is also passed to Task.Run, so a cancel that happens before the task
                // starts ends it as cancelled without calling the function at all.
                var validationTask = Task.Run(() => viewModel.ValidateFunction(viewModel.ItemToValidate, progress, cancellationToken),
                                              cancellationToken);
                RunningTask = validationTask;

                // If the task ends cancelled or faulted, the exception is caught here so it does not
                // leave this async void method, and no report is shown for that run.
                try
                {
                    viewModel.RootValidationReport = await validationTask;
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception exception)
                {
                    Trace.TraceError(exception.ToString());
                }
                finally
                {
                    viewModel.IsValidating = false;
                }
            }

            timer.Stop();

            cancellationTokenSource = null;
            // This point is also reached after cancelled and failed runs, so the time and duration
            // are recorded for every run.
            viewModel.LastValidationTime = DateTime.Now;
            viewModel.TimeTakenForValidation = timer.Elapsed;
        }

        public Task RunningTask { get; set; }
        public event EventHandler CanExecuteChanged;

        public void Dispose()
        {
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
            }
            RunningTask = null;
        }
    }
}
