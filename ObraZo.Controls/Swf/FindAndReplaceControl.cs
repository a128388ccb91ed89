using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ObraZo.Controls.Swf
{
    /// <summary>
    /// Find and replace panel of a text editor. The editor hands in how to read its text and caret,
    /// select, scroll to, highlight and replace text; the search ignores case and wraps around.
    /// </summary>
    public class FindAndReplaceControl : UserControl
    {
        private readonly TextBox replaceTextBox;

        public FindAndReplaceControl()
        {
            FindTextBox = new TextBox { Left = 60, Top = 4, Width = 160 };
            replaceTextBox = new TextBox { Left = 60, Top = 30, Width = 160 };
            var findNextButton = new Button { Text = "Find next", Left = 226, Top = 3, Width = 80 };
            var replaceButton = new Button { Text = "Replace", Left = 226, Top = 29, Width = 80 };
            var replaceAllButton = new Button { Text = "Replace all", Left = 310, Top = 29, Width = 80 };
            var closeButton = new Button { Text = "x", Left = 366, Top = 3, Width = 24 };

            Controls.AddRange(new Control[]
                                  {
                                      new Label { Text = "Find", Left = 4, Top = 7, Width = 55 }, FindTextBox,
                                      new Label { Text = "Replace", Left = 4, Top = 33, Width = 55 }, replaceTextBox,
                                      findNextButton, replaceButton, replaceAllButton, closeButton
                                  });
            Size = new Size(396, 58);
            BorderStyle = BorderStyle.FixedSingle;

            FindTextBox.TextChanged += (s, e) => { if (HighLightText != null) HighLightText(FindTextBox.Text); };
            FindTextBox.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) FindNext(); };
            findNextButton.Click += (s, e) => FindNext();
            replaceButton.Click += (s, e) => Replace();
            replaceAllButton.Click += (s, e) => ReplaceAll();
            closeButton.Click += (s, e) =>
                                     {
                                         if (HighLightText != null) HighLightText("");
                                         Visible = false;
                                     };
        }

        public TextBox FindTextBox { get; private set; }

        public Action<string> HighLightText { get; set; }

        public Func<string> GetTextToSearch { get; set; }

        public Func<int> GetCurrentPosition { get; set; }

        public Action<int> ScrollToPosition { get; set; }

        /// <summary>
        /// Selects the text from start over the length.
        /// </summary>
        public Action<int, int> SelectText { get; set; }

        /// <summary>
        /// Replaces the text from start over the length by the given text.
        /// </summary>
        public Action<int, int, string> ReplaceText { get; set; }

        /// <summary>
        /// Finds the text from the current position on (from the start when not found after it),
        /// scrolls to it and selects it; -1 when the text holds none.
        /// </summary>
        public int FindNext()
        {
            var index = IndexOf(GetCurrentPosition());
            if (index < 0)
            {
                index = IndexOf(0);
            }
            if (index < 0)
            {
                return -1;
            }

            ScrollToPosition(index);
            SelectText(index, FindTextBox.Text.Length);
            return index;
        }

        /// <summary>
        /// Replaces the found text that is selected (the current position is its end), or else the
        /// next one, and finds the one after it.
        /// </summary>
        public void Replace()
        {
            var found = FindTextBox.Text;
            if (string.IsNullOrEmpty(found))
            {
                return;
            }

            var index = IndexOf(Math.Max(0, GetCurrentPosition() - found.Length));
            if (index < 0)
            {
                index = FindNext();
            }
            if (index < 0)
            {
                return;
            }

            ReplaceText(index, found.Length, replaceTextBox.Text);
            ScrollToPosition(index + replaceTextBox.Text.Length);
            FindNext();
        }

        /// <summary>
        /// Replaces all occurrences, from the last to the first so the offsets stay valid.
        /// </summary>
        public void ReplaceAll()
        {
            var found = FindTextBox.Text;
            if (string.IsNullOrEmpty(found))
            {
                return;
            }

            var indices = new List<int>();
            for (var index = IndexOf(0); index >= 0; index = IndexOf(index + found.Length))
            {
                indices.Add(index);
            }
            for (var i = indices.Count - 1; i >= 0; i--)
            {
                ReplaceText(indices[i], found.Length, replaceTextBox.Text);
            }
        }

        private int IndexOf(int start)
        {
            var text = GetTextToSearch();
            var found = FindTextBox.Text;
            if (string.IsNullOrEmpty(found) || string.IsNullOrEmpty(text) || start > text.Length)
            {
                return -1;
            }
            return text.IndexOf(found, start, StringComparison.OrdinalIgnoreCase);
        }
    }
}
