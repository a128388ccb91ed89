// Stand-in for AvalonEdit: highlighting of the lines of a document.
using System;
using System.Collections.Generic;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    /// <summary>
    /// Highlights the lines of a document.
    /// </summary>
    public interface IHighlighter
    {
        HighlightedLine HighlightLine(int lineNumber);
    }

    /// <summary>
    /// A line with its highlighted parts (document offsets).
    /// </summary>
    public class HighlightedLine
    {
        public HighlightedLine(DocumentLine documentLine)
        {
            DocumentLine = documentLine;
            Sections = new List<HighlightedSection>();
        }

        public DocumentLine DocumentLine { get; private set; }

        public IList<HighlightedSection> Sections { get; private set; }
    }

    /// <summary>
    /// A highlighted part of a line.
    /// </summary>
    public class HighlightedSection : ISegment
    {
        public int Offset { get; set; }

        public int Length { get; set; }

        public int EndOffset
        {
            get { return Offset + Length; }
        }

        public HighlightingColor Color { get; set; }
    }

    /// <summary>
    /// Highlights lines by the rules of a definition: a span that does not end on its line (a
    /// multi-line string) goes on in the next lines.
    /// </summary>
    internal class DocumentHighlighter : IHighlighter
    {
        private readonly TextDocument document;
        private readonly RuleSetHighlightingDefinition definition;
        private readonly List<SpanRule> openSpanAtLineStart = new List<SpanRule>();
        private string textOfOpenSpans;

        public DocumentHighlighter(TextDocument document, IHighlightingDefinition definition)
        {
            this.document = document;
            this.definition = definition as RuleSetHighlightingDefinition ?? new RuleSetHighlightingDefinition(definition.Name);
        }

        public HighlightedLine HighlightLine(int lineNumber)
        {
            UpdateOpenSpans();
            var line = document.GetLineByNumber(lineNumber);
            var highlightedLine = new HighlightedLine(line);
            HighlightLine(line, openSpanAtLineStart[lineNumber - 1], highlightedLine.Sections);
            return highlightedLine;
        }

        /// <summary>
        /// Finds, after each change of the text, the span open at the start of each line.
        /// </summary>
        private void UpdateOpenSpans()
        {
            // Any text change makes this stub highlight the whole document again from its first
            // line; AvalonEdit re-highlights only from the first changed line on.
            if (ReferenceEquals(textOfOpenSpans, document.Text))
            {
                return;
            }
            textOfOpenSpans = document.Text;
            openSpanAtLineStart.Clear();
            SpanRule open = null;
            foreach (var line in document.Lines)
            {
                openSpanAtLineStart.Add(open);
                open = HighlightLine(line, open, null);
            }
        }

        /// <summary>
        /// Adds the sections of the line to the list (when given); returns the span still open at
        /// the line end.
        /// </summary>
        private SpanRule HighlightLine(DocumentLine line, SpanRule openSpan, IList<HighlightedSection> sections)
        {
            var text = document.GetText(line);
            var comparison = definition.IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            var position = 0;
            while (position < text.Length)
            {
                var start = position;
                if (openSpan == null)
                {
                    foreach (var span in definition.Spans)
                    {
                        if (string.Compare(text, position, span.Begin, 0, span.Begin.Length, comparison) == 0)
                        {
                            openSpan = span;
                            position += span.Begin.Length;
                            break;
                        }
                    }
                }
                // The whole span, delimiters included, gets the span's single colour, and keywords
                // inside it are not highlighted. In AvalonEdit a span can bring a rule set of its
                // own for its content.
                if (openSpan != null)
                {
                    var end = FindSpanEnd(text, position, openSpan, comparison);
                    position = end < 0 ? text.Length : end + openSpan.End.Length;
                    Add(sections, line.Offset + start, position - start, openSpan.Color);
                    if (end >= 0 || openSpan.StopAtEndOfLine)
                    {
                        openSpan = null;
                    }
                    continue;
                }

                if (IsWordPart(text[position]) && (position == 0 || !IsWordPart(text[position - 1])))
                {
                    var end = position;
                    while (end < text.Length && IsWordPart(text[end]))
                    {
                        end++;
                    }
                    HighlightingColor color;
                    if (TryGetKeyWord(text.Substring(position, end - position), out color))
                    {
                        Add(sections, line.Offset + position, end - position, color);
                    }
                    position = end;
                    continue;
                }
                position++;
            }
            return openSpan;
        }

        private static int FindSpanEnd(string text, int position, SpanRule span, StringComparison comparison)
        {
            if (string.IsNullOrEmpty(span.End))
            {
                return -1;
            }
            for (var i = position; i <= text.Length - span.End.Length; i++)
            {
                if (span.EscapeCharacter.HasValue && text[i] == span.EscapeCharacter.Value)
                {
                    i++;
                    continue;
                }
                if (string.Compare(text, i, span.End, 0, span.End.Length, comparison) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        private bool TryGetKeyWord(string word, out HighlightingColor color)
        {
            if (definition.KeyWords.TryGetValue(word, out color))
            {
                return true;
            }
            if (!definition.IgnoreCase)
            {
                return false;
            }
            foreach (var keyWord in definition.KeyWords)
            {
                if (string.Equals(keyWord.Key, word, StringComparison.OrdinalIgnoreCase))
                {
                    color = keyWord.Value;
                    return true;
                }
            }
            return false;
        }

        private static bool IsWordPart(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_';
        }

        private static void Add(IList<HighlightedSection> sections, int offset, int length, HighlightingColor color)
        {
            if (sections != null && length > 0 && color != null)
            {
                sections.Add(new HighlightedSection { Offset = offset, Length = length, Color = color });
            }
        }
    }
}
