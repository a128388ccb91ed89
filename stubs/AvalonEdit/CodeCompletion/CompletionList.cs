// Stand-in for AvalonEdit: the list of a completion window.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ICSharpCode.AvalonEdit.CodeCompletion
{
    /// <summary>
    /// The entries of a completion window (all of them until SelectItem filters them by the text
    /// typed so far: the entries holding it, ignoring case, the first one starting with it
    /// selected).
    /// </summary>
    public class CompletionList : ContentControl
    {
        public CompletionList()
        {
            CompletionData = new ObservableCollection<ICompletionData>();
            ListBox = new ListBox { ItemTemplate = CreateItemTemplate(), ItemContainerStyle = CreateItemStyle(), ItemsSource = CompletionData };
            ListBox.MouseDoubleClick += (s, e) => RequestInsertion(e);
            Content = ListBox;
        }

        /// <summary>
        /// Raised when the selected entry is to be put in the text.
        /// </summary>
        public event EventHandler InsertionRequested;

        public ListBox ListBox { get; private set; }

        public IList<ICompletionData> CompletionData { get; private set; }

        public ICompletionData SelectedItem
        {
            get { return ListBox.SelectedItem as ICompletionData; }
            set { ListBox.SelectedItem = value; }
        }

        /// <summary>
        /// Shows the entries holding the text and selects the best: the first starting with it
        /// (same case first). All entries are shown when none holds it.
        /// </summary>
        public void SelectItem(string text)
        {
            text = text ?? "";
            var matches = CompletionData.Where(d => d.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            ListBox.ItemsSource = matches.Count > 0 ? matches : CompletionData.ToList();
            var best = matches.FirstOrDefault(d => d.Text.StartsWith(text, StringComparison.Ordinal))
                       ?? matches.FirstOrDefault(d => d.Text.StartsWith(text, StringComparison.OrdinalIgnoreCase))
                       ?? matches.FirstOrDefault();
            SelectedItem = best;
            if (best != null)
            {
                ListBox.ScrollIntoView(best);
            }
        }

        public void RequestInsertion(EventArgs e)
        {
            if (InsertionRequested != null)
            {
                InsertionRequested(this, e);
            }
        }

        /// <summary>
        /// Moves the selection by the number of entries.
        /// </summary>
        internal void MoveSelection(int count)
        {
            if (ListBox.Items.Count == 0)
            {
                return;
            }
            ListBox.SelectedIndex = Math.Max(0, Math.Min(ListBox.Items.Count - 1, ListBox.SelectedIndex + count));
            ListBox.ScrollIntoView(ListBox.SelectedItem);
        }

        private static DataTemplate CreateItemTemplate()
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            var image = new FrameworkElementFactory(typeof(Image));
            image.SetBinding(Image.SourceProperty, new Binding("Image"));
            image.SetValue(WidthProperty, 16.0);
            image.SetValue(HeightProperty, 16.0);
            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetBinding(ContentPresenter.ContentProperty, new Binding("Content"));
            panel.AppendChild(image);
            panel.AppendChild(content);
            return new DataTemplate { VisualTree = panel };
        }

        private static Style CreateItemStyle()
        {
            var style = new Style(typeof(ListBoxItem));
            style.Setters.Add(new Setter(ToolTipProperty, new Binding("Description")));
            return style;
        }
    }
}
