/*
 * Code-behind for a WPF view whose IAdditionalView members for the item, its name, the validate
 * function, the progress flag and the view opener read and write straight through to ViewModel.
 * When the view first loads and the validate command can run, it starts validation once on its
 * own. Double-clicking inside a tree item hands that item's data to the view model as a validation
 * issue, so that a view can be opened for it.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObraZo.Controls;
using ObraZo.Controls.Wpf.Extensions;
using ObraZo.Utils.Validation;
using Image = System.Drawing.Image;

namespace ObraZo.Shell.Gui.Wpf.Validation
{
    /// <summary>
    /// View for performing validation and showing the result in a tree.
    /// </summary>
    public partial class ValidationViewWpf : IAdditionalView
    {
        private object data;
        /// <summary>
        /// Cleared only once an automatic run starts; if the command cannot run yet, a later Loaded
        /// event tries again.
        /// </summary>
        private bool firstLoaded = true;

        public ValidationViewWpf()
        {
            InitializeComponent();
        }

        public object Data
        {
            get { return ViewModel.ItemToValidate; }
            set { ViewModel.ItemToValidate = value; }
        }

        public string ItemToValidateName
        {
            get { return ViewModel.ItemToValidateName; }
            set { ViewModel.ItemToValidateName = value; }
        }

        public Func<object, IProgress<Tuple<string, int>>, CancellationToken, ValidationReport> ValidateFunction
        {
            get { return ViewModel.ValidateFunction; }
            set { ViewModel.ValidateFunction = value; }
        }

        public bool HasProgressIndication
        {
            get { return ViewModel.HasProgressIndication; }
            set { ViewModel.HasProgressIndication = value; }
        }

        public Func<object, IView> OpenViewForObject
        {
            get { return ViewModel.OpenViewForObject; }
            set { ViewModel.OpenViewForObject = value; }
        }

        public string Text { get; set; }
        public Image Image { get; set; }
        public bool Visible { get; set; }
        public ViewInfo ViewInfo { get; set; }

        public void EnsureVisible(object item)
        {
            
        }

        public void Dispose()
        {
            ViewModel.Dispose();
        }

        #region UI handling

        private void TreeViewOnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var dependencyObject = e.OriginalSource as DependencyObject;
            // Returns quietly when the click source is not a DependencyObject, leaving the event
            // unhandled.
            if (dependencyObject == null)
            {
                return;
            }

            var treeViewItem = dependencyObject.TryFindParent<TreeViewItem>();
            if (treeViewItem == null)
            {
                return;
            }

            // The as cast yields null when the clicked item holds a report rather than an issue,
            // and that null is passed on unchanged.
            ViewModel.OpenViewForValidationIssue(treeViewItem.DataContext as ValidationIssue);
        }

        private void ValidationViewWpf_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!firstLoaded || !ViewModel.ValidateCommand.CanExecute(""))
            {
                return;
            }

            firstLoaded = false;
            ViewModel.ValidateCommand.Execute("");
        }

        #endregion
    }
}
