/*
 * Represents one entry of an AvalonEdit completion list, with its text, an optional icon and a
 * description that can be built on demand. Choosing the entry replaces the completion segment with
 * Text unless the entry is flagged as an error.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace DalreNix.Plugins.Scripting.Gui.Forms
{
    public class CompletionData : ICompletionData
    {
        private string description;

        public CompletionData(string text)
        {
            Text = text;
        }

        public ImageSource Image { get; set; }
        public string Text { get; private set; }
        public Func<string> GetDescription { get; set; }
        public bool IsError { get; set; }

        public object Content
        {
            get
            {
                //Wrap in a text block to thin up the spacing a little bit.
                //Otherwise there tends to be too much empty space between the icons.
                return new TextBlock
                           {
                               Padding = new Thickness(0, 3, 5, 3),
                               Text = Text
                           };
            }
        }

        public object Description
        {
            get
            {
                // GetDescription is called only while no description is stored, and the result is
                // then cached. A null or empty result leads to another call on the next read.
                if (string.IsNullOrEmpty(description) && GetDescription != null)
                        description = GetDescription();
                    
                return description;
            }
            // The value must be a string or null; any other type makes the cast throw
            // InvalidCastException.
            set { description = (string)value; }
        }

        public void Complete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs)
        {
            // Error entries can appear in the list but insert nothing when chosen.
            if (IsError)
                return;

            textArea.Document.Replace(completionSegment, Text);
        }

        public double Priority { get; private set; }
    }
}
