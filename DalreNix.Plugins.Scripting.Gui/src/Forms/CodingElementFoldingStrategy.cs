/*
 * Builds AvalonEdit folding regions from indentation for indentation-structured code. A line whose
 * trimmed text starts with one of the given coding elements opens a region, and the region closes
 * at the next non-blank line indented no deeper than it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;

namespace DalreNix.Plugins.Scripting.Gui.Forms
{
    /// <summary>
    /// Generic folding strategy.
    /// </summary>
    public static class CodingElementFoldingStrategy
    {
        public static IEnumerable<NewFolding> CreateNewFoldings(TextDocument textDocument, string[] codingElements)
        {
            var newFoldings = new List<NewFolding>();

            // One entry per open region, pushed together: startOffsets holds the trimmed header
            // text used as the fold name, lastNameEncountered the start offset, and the third
            // stack the header's indentation.
            var startOffsets = new Stack<string>();
            var lastNameEncountered = new Stack<int>();
            var lastNumberOfWhitespaceCharacters = new Stack<int>();

            foreach (var documentLine in textDocument.Lines)
            {
                string text = textDocument.GetText(documentLine);
                string trimmedLine = text.TrimStart('\t', ' ');

                if (trimmedLine.Length == 0) continue;

                // A tab and a space each count as one character of indentation.
                int numberOfWhitespaceCharacters = GetNumberOfWhitespaceCharacters(text);

                // Closes every open region indented at least as deep as this line. For example,
                // after "def f():" at indent 0 and a body at indent 4, a later line at indent 0
                // closes f.
                while (startOffsets.Count != 0 && numberOfWhitespaceCharacters <= lastNumberOfWhitespaceCharacters.Peek())
                {
                    // The region ends at the last non-blank line before this one. Its header is
                    // such a line, so the backward walk stops at or before the header.
                    DocumentLine lastNonEmptyLine = GetLastNonEmptyLine(documentLine.PreviousLine, textDocument);
                    newFoldings.Add(new NewFolding(lastNameEncountered.Pop(), lastNonEmptyLine.EndOffset) { 
                        Name = startOffsets.Pop() 
                    });
                    lastNumberOfWhitespaceCharacters.Pop();
                }

                if (codingElements.Any(trimmedLine.StartsWith))
                {
                    // The fold starts at the first non-whitespace character of the header, not at
                    // the start of the line.
                    lastNameEncountered.Push(documentLine.Offset + numberOfWhitespaceCharacters);
                    startOffsets.Push(trimmedLine);
                    lastNumberOfWhitespaceCharacters.Push(numberOfWhitespaceCharacters);
                }
            }
            //close remaining ends of definitions
            while (lastNameEncountered.Count != 0)
            {
                // Regions still open at the end of the document run to its last non-blank line.
                DocumentLine lastLine = GetLastNonEmptyLine(textDocument.Lines.Last(), textDocument);
                newFoldings.Add(new NewFolding(lastNameEncountered.Pop(), lastLine.EndOffset) { Name = startOffsets.Pop() });
            }

            // Inner regions are closed before the regions around them, so the list is sorted by
            // start offset before being returned.
            newFoldings.Sort((a, b) => a.StartOffset.CompareTo(b.StartOffset));
            return newFoldings;
        }

        private static DocumentLine GetLastNonEmptyLine(DocumentLine line, TextDocument textDocument)
        {
            string text = textDocument.GetText(line);
            return string.IsNullOrEmpty(text) || string.IsNullOrEmpty(text.Trim(' ', '\t')) 
                ? GetLastNonEmptyLine(line.PreviousLine, textDocument) 
                : line;
        }

        private static int GetNumberOfWhitespaceCharacters(string s)
        {
            // Blank and whitespace-only lines are skipped before this call, so the -1 for an empty
            // string does not reach CreateNewFoldings.
            if (string.IsNullOrEmpty(s)) return -1;
            int i;
            for (i = 0; i < s.Length; i++)
            {
                if (!char.IsWhiteSpace(s[i]))
                {
                    break;
                }
            }
            return i;
        }
    }
}
