/*
 * Scans a document line by line for region tags and pairs each closing tag with the latest
 * unclosed opening tag to produce fold ranges. Opening tags go onto a stack with their offset and
 * label, so nested regions close innermost first.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;

namespace DalreNix.Plugins.Scripting.Gui.Forms
{
    public static class RegionFoldingStrategy
    {
        private const string StartTag = "#region";
        private const string EndTag = "#endregion";

        public static IEnumerable<NewFolding> CreateNewFoldings(TextDocument textDocument)
        {
            var newFoldings = new List<NewFolding>();
            var startOffsets = new Stack<Tuple<int, string>>();

            foreach (DocumentLine line in textDocument.Lines)
            {
                var text = textDocument.GetText(line);
                var lineText = text.TrimStart('\t', ' ');

                if(lineText.StartsWith(StartTag))
                {
                    var startOffset = line.Offset + GetNumberOfWhitespaceCharacters(text);
                    // TrimStart strips any leading characters that appear in the tag, not the tag
                    // as one string, so '#region Setup' becomes ' Setup ...'.
                    var foldingName = lineText.TrimStart(StartTag.ToCharArray()) + " ...";
                    startOffsets.Push(new Tuple<int, string>(startOffset, foldingName));
                }
                else
                    if (lineText.StartsWith(EndTag) && startOffsets.Count != 0)
                {
                    var startOffset = startOffsets.Pop();
                    var endOffset = line.Offset + GetNumberOfWhitespaceCharacters(text);
                    // The fold runs from the opening tag's first character to just past the
                    // closing tag text.
                    newFoldings.Add(new NewFolding(startOffset.Item1, endOffset + EndTag.Length) { Name = startOffset.Item2});
                }
            }
            return newFoldings;
        }

        private static int GetNumberOfWhitespaceCharacters(string s)
        {
            var i = 0;
            // This is only called on lines whose trimmed text begins with a tag, so a
            // non-whitespace character stops the loop.
            while(char.IsWhiteSpace(s[i]))
            {
                i ++;
            }
            return i;
        }
    }
}
