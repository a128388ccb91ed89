// Stand-in for AvalonEdit: text with highlighting, made into WPF runs.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    /// <summary>
    /// The highlighting of a text: colours over parts of it (offsets in the text). A later part
    /// overrides an earlier one where they overlap.
    /// </summary>
    public sealed class RichTextModel
    {
        private readonly List<HighlightedSection> sections = new List<HighlightedSection>();

        public void SetHighlighting(int offset, int length, HighlightingColor color)
        {
            sections.Add(new HighlightedSection { Offset = offset, Length = length, Color = color });
        }

        internal HighlightingColor GetColorAt(int offset)
        {
            var section = sections.LastOrDefault(s => s.Offset <= offset && offset < s.EndOffset);
            return section != null ? section.Color : null;
        }
    }

    /// <summary>
    /// A text with its highlighting.
    /// </summary>
    public sealed class RichText
    {
        private readonly string text;
        private readonly RichTextModel model;

        public RichText(string text, RichTextModel model)
        {
            this.text = text;
            this.model = model ?? new RichTextModel();
        }

        public string Text
        {
            get { return text; }
        }

        /// <summary>
        /// One run per part of the text with one colour.
        /// </summary>
        public Run[] CreateRuns()
        {
            var runs = new List<Run>();
            var start = 0;
            for (var i = 1; i <= text.Length; i++)
            {
                if (i < text.Length && model.GetColorAt(i) == model.GetColorAt(start))
                {
                    continue;
                }
                var run = new Run(text.Substring(start, i - start));
                var color = model.GetColorAt(start);
                if (color != null)
                {
                    if (color.Foreground != null)
                    {
                        run.Foreground = color.Foreground.GetBrush();
                    }
                    if (color.FontWeight.HasValue)
                    {
                        run.FontWeight = color.FontWeight.Value;
                    }
                    if (color.FontStyle.HasValue)
                    {
                        run.FontStyle = color.FontStyle.Value;
                    }
                }
                runs.Add(run);
                start = i;
            }
            return runs.ToArray();
        }
    }
}
