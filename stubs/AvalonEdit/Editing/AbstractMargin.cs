// Stand-in for AvalonEdit: a margin left of the text.
using System.Windows;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit.Editing
{
    /// <summary>
    /// A margin left of the text of a text area (its LeftMargins), told the text view it goes with.
    /// </summary>
    public abstract class AbstractMargin : FrameworkElement
    {
        private TextView textView;

        public TextView TextView
        {
            get { return textView; }
            set
            {
                if (textView == value)
                {
                    return;
                }
                var oldTextView = textView;
                textView = value;
                OnTextViewChanged(oldTextView, value);
            }
        }

        public TextDocument Document { get; private set; }

        protected virtual void OnTextViewChanged(TextView oldTextView, TextView newTextView)
        {
            Document = newTextView != null ? newTextView.Document : null;
        }
    }
}
