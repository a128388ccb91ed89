/*
 * Drives the validation view model. Its validate command runs a supplied validation function,
 * shows the report as a tree and cancels a running validation when executed again. The model also
 * turns a percentage into a progress arc and opens the view for an issue's data. Tests poll with
 * SpinWait because the command returns before the validation ends.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using ObraZo.Controls;
using ObraZo.Shell.Gui.Wpf.Validation;
using ObraZo.Utils.Validation;
using Xunit;

namespace ObraZo.Shell.Gui.Wpf.Tests
{
    public class ValidationViewWpfViewModelTest
    {
        [Fact]
        public void ValidateCommandRunsTheValidationAndShowsTheReportAsTree()
        {
            var model = new object();
            var viewModel = new ValidationViewWpfViewModel { HasProgressIndication = true };
            // Without an item and a validation function the command cannot run.
            Assert.False(viewModel.ValidateCommand.CanExecute(null));

            viewModel.ItemToValidate = model;
            viewModel.ValidateFunction = (item, progress, token) =>
                                             {
                                                 // Progress is reported as a pair of description and
                                                 // percentage.
                                                 progress.Report(Tuple.Create("checking", 50));
                                                 return new ValidationReport("model", new[] { new ValidationIssue(item, ValidationSeverity.Warning, "old data") },
                                                                             new[] { new ValidationReport("input", new[] { new ValidationIssue(item, ValidationSeverity.Error, "missing") }) });
                                             };
            Assert.True(viewModel.ValidateCommand.CanExecute(null));

            viewModel.ValidateCommand.Execute(null);
            // Waits up to ten seconds for the run to finish and a report to appear.
            Assert.True(SpinWait.SpinUntil(() => !viewModel.IsValidating && viewModel.ValidationReports.Any(), 10000));

            var root = Assert.Single(viewModel.ValidationReports);
            Assert.Equal(0, root.Level);
            Assert.Equal("model", root.Description);
            // Counts include sub-reports: the root's own warning plus the error in input give one
            // of each.
            Assert.Equal(1, root.NumberOfErrors);
            Assert.Equal(1, root.NumberOfWarnings);
            Assert.True(root.HasIssues);
            var input = Assert.Single(root.SubReports);
            // Levels count depth from the root at 0.
            Assert.Equal(1, input.Level);
            Assert.Equal("missing", input.Issues.Single().Message);
            Assert.True(viewModel.LastValidationTime > DateTime.MinValue);
        }

        [Fact]
        public void SecondExecuteCancelsTheRunningValidation()
        {
            var started = new ManualResetEventSlim();
            var viewModel = new ValidationViewWpfViewModel { ItemToValidate = new object() };
            viewModel.ValidateFunction = (item, progress, token) =>
                                             {
                                                 started.Set();
                                                 // Blocks until the token is cancelled, then throws,
                                                 // so the run can only end through cancellation.
                                                 token.WaitHandle.WaitOne();
                                                 token.ThrowIfCancellationRequested();
                                                 return null;
                                             };

            viewModel.ValidateCommand.Execute(null);
            Assert.True(started.Wait(10000));
            viewModel.ValidateCommand.Execute(null); // second click cancels

            Assert.True(SpinWait.SpinUntil(() => !viewModel.IsValidating, 10000));
            // A cancelled run leaves no report.
            Assert.Null(viewModel.RootValidationReport);
        }

        [Fact]
        public void ProgressArcFollowsThePercentageWithinAFullCircle()
        {
            var viewModel = new ValidationViewWpfViewModel();
            // Without progress indication the arc is a fixed 60 degrees.
            Assert.Equal(60, viewModel.ProgressAngle);
            Assert.Equal("Validating ...", viewModel.ValidationProgressDescription);

            viewModel.HasProgressIndication = true;
            viewModel.ProgressPercentage = 45;
            // 45 percent of 360 degrees is 45 * 3.6 = 162.
            Assert.Equal(162.0, viewModel.ProgressAngle);
            viewModel.ProgressPercentage = 150;
            // Percentages are clamped, 150 to 360 degrees and -5 to 0.
            Assert.Equal(360.0, viewModel.ProgressAngle);
            viewModel.ProgressPercentage = -5;
            Assert.Equal(0.0, viewModel.ProgressAngle);
        }

        [Fact]
        public void IssueOpensTheViewOfItsDataShowingItsSubject()
        {
            var coverage = new object();
            var feature = new object();
            var view = new TestView();
            object openedFor = null;
            var viewModel = new ValidationViewWpfViewModel { OpenViewForObject = o => { openedFor = o; return view; } };

            // The issue's fourth argument, the coverage, is the object whose view is opened; its
            // subject, the feature, is then passed to EnsureVisible on that view.
            viewModel.OpenViewForValidationIssue(new ValidationIssue(feature, ValidationSeverity.Error, "outside the grid", coverage));

            Assert.Same(coverage, openedFor);
            Assert.Same(feature, view.Shown);
        }

        /// <summary>
        /// View stub that records the item passed to EnsureVisible.
        /// </summary>
        private class TestView : IView
        {
            public object Shown;

            public object Data { get; set; }
            public string Text { get; set; }
            public Image Image { get; set; }
            public bool Visible { get { return true; } }
            public ViewInfo ViewInfo { get; set; }

            public void EnsureVisible(object item)
            {
                Shown = item;
            }

            public void Dispose()
            {
            }
        }
    }
}
