/*
 * Hosts an AvalonEdit text editor as a WPF user control for editing scripts. It adds syntax
 * highlighting from a Python.xshd file beside the assembly, folding of #region and keyword blocks,
 * breakpoints, code completion from ScriptHost, triple-quote comment toggling and printing with
 * line numbers. The constructor runs InitializeTextEditor first because most members dereference
 * the margin, renderers, transformers and folding manager it creates. Every document edit flows
 * through OnTextChanged, which raises TextModified once, rebuilds the foldings and moves the
 * breakpoints. Breakpoints are line numbers in one list, handed to the margin, the line renderer
 * and, through the margin, the text color transformer; each line also has a TextAnchor in
 * anchorLookup so its line can be followed as text changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using DalreNix.Plugins.Scripting.Gui.Properties;
using ObraZo.Controls.Swf;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Extensions;
using ObraZo.Utils.Collections.Generic;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using ICSharpCode.AvalonEdit.Rendering;
using Microsoft.Scripting;

namespace DalreNix.Plugins.Scripting.Gui.Forms
{
    public partial class AvalonScriptControl : UserControl, IDisposable
    {
        /// <summary>
        /// Breakpoint line numbers; the list object itself is shared with the breakpoint visuals,
        /// and its CollectionChanged handler keeps anchorLookup in step with every add and remove.
        /// </summary>
        private readonly IEventedList<int> breakPoints = new EventedList<int>();
        /// <summary>
        /// Maps each breakpoint line number to an anchor placed at that line's start; anchors move
        /// with edits, so UpdateBreakPoints can read back the line the breakpoint now sits on.
        /// </summary>
        private readonly IDictionary<int, TextAnchor> anchorLookup = new Dictionary<int, TextAnchor>();
        /// <summary>
        /// Set to -1 in InitializeTextEditor; the setter of CurrentBreakLine copies it into all
        /// three breakpoint visuals.
        /// </summary>
        private int currentBreakLine;
        private bool allowDebugging;
        private CompletionWindow completionWindow;
        private FoldingManager foldingManager;
        private BreakPointMargin breakPointMargin;
        private HighlightBreakPointLineBackgroundRenderer highlightBreakPointLineBackgroundRenderer;
        private BreakPointTextColorTransformer breakPointTextColorTransformer;
        private HighLightDocumentColorizingTransformer highLightDocument;
        /// <summary>
        /// True only while the DocumentText setter replaces the text, so loading a script does not
        /// count as a user modification.
        /// </summary>
        private bool settingText;
        /// <summary>
        /// Raised by FireTextModified at most once until IsTextModified is reset to false.
        /// </summary>
        private event EventHandler textModified;

        /// <summary>
        /// AllowDebugging = false runs after InitializeTextEditor has installed the breakpoint
        /// visuals and removes them again, so debugging visuals start hidden.
        /// </summary>
        public AvalonScriptControl()
        {
            InitializeComponent();
            InitializeTextEditor();
            AllowDebugging = false;

            breakPoints.CollectionChanged += BreakPointsCollectionChanged;
        }

        private Color ToWPFColor(Color color)
        {
            // Rebuilds a Color with the same alpha, red, green and blue channels as the argument.
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public string DocumentText
        {
            get
            {
                return TextEditor.Document.Text;
            }
            // Null is stored as an empty document; the undo stack is cleared so the user cannot
            // undo back to the previous script, and UpdateBreakPoints then drops breakpoints whose
            // anchors were deleted with the replaced text.
            set
            {
                settingText = true;
                TextEditor.Document.Text = (value ?? "");
                settingText = false;
                TextEditor.Document.UndoStack.ClearAll();

                UpdateBreakPoints();
            }
        }

        public Cursor Cursor
        {
            get
            {
                return TextEditor.TextArea.Cursor;
            }
            set
            {
                TextEditor.TextArea.Cursor = value;
            }
        }

        public ScriptHost ScriptHost { get; set; }
        public ICollection<int> BreakPoints
        {
            // Returns the live list: adding or removing a line number here also creates or drops
            // its anchor through BreakPointsCollectionChanged.
            get
            {
                return breakPoints;
            }
        }

        public int CurrentBreakLine
        {
            get
            {
                return currentBreakLine;
            }
            // Pushes the line to the background renderer, the margin and the text color
            // transformer, then redraws so the change shows at once.
            set
            {
                currentBreakLine = value;
                highlightBreakPointLineBackgroundRenderer.CurrentBreakLine = currentBreakLine;
                breakPointMargin.CurrentBreakLine = currentBreakLine;
                breakPointTextColorTransformer.CurrentBreakLine = currentBreakLine;
                Invalidate();
            }
        }

        public bool ShowPythonVariables { get; set; }

        public string SelectedText
        {
            get
            {
                return TextEditor.SelectedText;
            }
        }

        /// <summary>
        /// Set to true by the first edit; callers reset it to false to re-arm the TextModified
        /// event.
        /// </summary>
        public bool IsTextModified { get; set; }

        public bool HighlightCurrentLine
        {
            get
            {
                return TextEditor.Options.HighlightCurrentLine;
            }
            set
            {
                TextEditor.Options.HighlightCurrentLine = value;
            }
        }

        public Color ForegroundColor
        {
            get
            {
                // The getter assumes the brush is a SolidColorBrush; any other brush makes the
                // cast throw.
                return ((SolidColorBrush)TextEditor.Foreground).Color;
            }
            set
            {
                TextEditor.Foreground = new SolidColorBrush(value);
            }
        }

        public Color BackgroundColor
        {
            get
            {
                return ((SolidColorBrush)TextEditor.Background).Color;
            }
            set
            {
                TextEditor.Background = new SolidColorBrush(value);
            }
        }

        public bool RegionsPresent
        {
            // Counts every folding from the last UpdateFoldings, keyword blocks included, not only
            // #region blocks.
            get
            {
                return foldingManager.AllFoldings.Any();
            }
        }

        public bool AllowDebugging
        {
            get
            {
                return allowDebugging;
            }
            // Adds or removes the breakpoint margin, line background renderer and text color
            // transformer; the Contains checks make repeated sets harmless. The margin goes in at
            // index 0 so it stays leftmost, and the breakpoint list and highLightDocument are left
            // untouched.
            set
            {
                allowDebugging = value;

                IList<IVisualLineTransformer> lineTransformers = TextEditor.TextArea.TextView.LineTransformers;
                IList<IBackgroundRenderer> backgroundRenderers = TextEditor.TextArea.TextView.BackgroundRenderers;
                ObservableCollection<UIElement> leftMargins = TextEditor.TextArea.LeftMargins;

                if (!allowDebugging)
                {
                    if (leftMargins.Contains(breakPointMargin))
                    {
                        leftMargins.Remove(breakPointMargin);
                    }

                    if (backgroundRenderers.Contains(highlightBreakPointLineBackgroundRenderer))
                    {
                        backgroundRenderers.Remove(highlightBreakPointLineBackgroundRenderer);
                    }

                    if (lineTransformers.Contains(breakPointTextColorTransformer))
                    {
                        lineTransformers.Remove(breakPointTextColorTransformer);
                    }
                }
                else
                {
                    if (!leftMargins.Contains(breakPointMargin))
                    {
                        leftMargins.Insert(0,breakPointMargin);
                    }

                    if (!backgroundRenderers.Contains(highlightBreakPointLineBackgroundRenderer))
                    {
                        backgroundRenderers.Add(highlightBreakPointLineBackgroundRenderer);
                    }

                    if (!lineTransformers.Contains(breakPointTextColorTransformer))
                    {
                        lineTransformers.Add(breakPointTextColorTransformer);
                    }
                }
            }
        }

        public bool ShowLineEndings
        {
            get
            {
                return TextEditor.Options.ShowEndOfLine;
            }
            set
            {
                TextEditor.Options.ShowEndOfLine = value;
            }
        }

        public bool ShowSpaces
        {
            get
            {
                return TextEditor.Options.ShowSpaces;
            }
            set
            {
                TextEditor.Options.ShowSpaces = value;
            }
        }

        public bool ShowTabs
        {
            get
            {
                return TextEditor.Options.ShowTabs;
            }
            set
            {
                TextEditor.Options.ShowTabs = value;
            }
        }

        public bool ConvertTabsToSpaces 
        {
            get {
                return TextEditor.Options.ConvertTabsToSpaces;
            }
            set {
                TextEditor.Options.ConvertTabsToSpaces = value;
            }
        }

        public int IndentationSize {
            get {
                return TextEditor.Options.IndentationSize;
            }
            set {
                TextEditor.Options.IndentationSize = value;
            }
        }
        
        public event EventHandler TextModified
        {
            add
            {
                textModified += value;
            }
            remove
            {
                textModified -= value;
            }
        }

        public void Invalidate()
        {
            // The margin is repainted separately from the text view; Redraw reruns the background
            // renderers and line transformers over the visible lines.
            breakPointMargin.InvalidateVisual();
            TextEditor.TextArea.TextView.Redraw();
        }

        /// <summary>
        /// A negative index means the caret offset, so AddText("x") inserts at the caret and
        /// AddText("x", 0) at the document start; the insert raises TextChanged like typing.
        /// </summary>
        public void AddText(string text, int index = -1)
        {
            int idx = (index < 0) ? TextEditor.CaretOffset : index;
            TextEditor.Document.Insert(idx, text);
        }

        /// <summary>
        /// Replaces every run of IndentationSize spaces wherever it occurs, not only at line
        /// starts: with size 4, "a        b" (eight spaces) becomes "a\t\tb". Setting Text marks
        /// the document modified because settingText is false here.
        /// </summary>
        public void ConvertToTabIndent()
        {
            TextEditor.Document.Text = TextEditor.Document.Text.Replace(new string(' ', TextEditor.Options.IndentationSize), "\t");
        }
        
        /// <summary>
        /// Each tab anywhere in the text becomes IndentationSize spaces.
        /// </summary>
        public void ConvertToSpaceIndent()
        {
            TextEditor.Document.Text = TextEditor.Document.Text.Replace("\t", new string(' ', TextEditor.Options.IndentationSize));
        }

        /// <summary>
        /// Foldings are rebuilt first so their offsets match the current text. Both ends are
        /// inclusive, and with nested folds the first match in AllFoldings is returned; null means
        /// the caret is in no folding.
        /// </summary>
        public FoldingSection GetCurrentRegion()
        {
            UpdateFoldings();

            var currentPosition = TextEditor.TextArea.Caret.Offset;
            return foldingManager.AllFoldings.FirstOrDefault(rg => rg.StartOffset <= currentPosition && rg.EndOffset >= currentPosition);
        }

        public void HighLightText(string text)
        {
            // The colorizing transformer reads this text on the next redraw, which Invalidate
            // forces.
            highLightDocument.Text = text;
            Invalidate();
        }

        /// <summary>
        /// The dialog is a Windows Forms one; an empty name gives a bare "#region" line. With the
        /// name "Setup" and the selection "x = 1" the result is "#region Setup\r\nx =
        /// 1\r\n#endregion", all of it left selected.
        /// </summary>
        public void CreateRegion()
        {
            if (TextEditor.IsReadOnly)
            {
                return;
            }

            var inputTextDialog = new InputTextDialog { Text = Properties.Resources.AvalonScriptControl_CreateRegion_Name_of_the_region };
            if (inputTextDialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            string idString = !string.IsNullOrEmpty(inputTextDialog.EnteredText) ? " " + inputTextDialog.EnteredText : "";
            SurroundSelectionWith(string.Format("#region{0}\r\n", idString), "\r\n#endregion");
        }

        /// <summary>
        /// Applies to every folding, keyword blocks included: true folds them all, false unfolds
        /// them all.
        /// </summary>
        public void CollapseAllRegions(bool collapse)
        {
            UpdateFoldings();
            foldingManager.AllFoldings.ForEach(f => f.IsFolded = collapse);
        }

        /// <summary>
        /// Toggles a triple-quote wrapper around the selection. If the selection already starts and
        /// ends with the token, both tokens are removed, otherwise the selection is wrapped.
        /// </summary>
        public void CommentSelection()
        {
            if (SelectedText == null || TextEditor.IsReadOnly)
            {
                return;
            }

            string selection = TextEditor.SelectedText;
            int selectionStart = TextEditor.SelectionStart;

            const string comment = "\"\"\"";

            if (selection.StartsWith(comment) && selection.EndsWith(comment))
            {
                // The closing token is removed first so that selectionStart still points at the
                // opening token for the second removal.
                TextEditor.Document.Remove(selectionStart + selection.Length - comment.Length, comment.Length);
                TextEditor.Document.Remove(selectionStart, comment.Length);
            }
            else
            {
                SurroundSelectionWith(comment, comment);

                // add comment start and move caret between the comment tokens if nothing is selected
                if (selection == "")
                {
                    TextEditor.SelectionLength = 0;
                    TextEditor.CaretOffset = selectionStart + comment.Length;
                }   
            }            
        }

        public void RemoveSelection()
        {
            // A zero-length selection leaves the document unchanged.
            TextEditor.Document.Remove(TextEditor.SelectionStart, TextEditor.SelectionLength);
        }

        /// <summary>
        /// Opens a completion list at the caret. When the text before the caret has a dot inside
        /// the current statement, members of the expression before the dot are listed; otherwise
        /// scope variables are listed. For "x = obj.Na" the list starts at line offset + 8, lists
        /// members of "obj" and preselects "Na".
        /// </summary>
        public void ShowCodeCompletionWindow(bool showInstancesOnly)
        {
            completionWindow = new CompletionWindow(TextEditor.TextArea)
                                   {
                                       WindowStyle = WindowStyle.None,
                                       AllowsTransparency = false,
                                       ResizeMode = ResizeMode.NoResize,
                                       SizeToContent = SizeToContent.WidthAndHeight,
                                       MaxHeight = 250,                                       
                                   };

            completionWindow.CompletionList.ListBox.Padding = new Thickness(3,1,5,1);
       
            IList<ICompletionData> data = completionWindow.CompletionList.CompletionData;
            string memberString = GetMemberString();
            bool members = memberString != null;
            
            var startOfMemberIndex = members ? StartOfMemberIndex() : StartOfStatementIndex();
            var statement = members ? memberString : GetStatement();

            AddCompletionItems(data, members, showInstancesOnly);

         
            // Text between StartOffset and the caret is replaced when an item is inserted, so the
            // offset must point at the start of the partial word.
            completionWindow.StartOffset = GetCurrentDocumentLine().Offset + startOfMemberIndex;

            if (!string.IsNullOrEmpty(statement))
            {
                completionWindow.CompletionList.SelectItem(statement);
            }
            
            completionWindow.Show();
            // Clearing the field stops TextEditorTextEntering from forwarding keys to a closed
            // window.
            completionWindow.Closed += (param0, param1) =>
                                      {
                                          completionWindow = null;
                                      };
        }

        public void SetCaretPosition(int position)
        {
            TextEditor.CaretOffset = position;
        }

        /// <summary>
        /// Evaluates the statement before the caret through ScriptHost and, if that gives null, the
        /// word under the caret. If the resulting object's type has a property named like that
        /// word, the property's type is returned, otherwise the object's type. For "obj.Name" with
        /// the caret inside Name, obj is evaluated and the type of its Name property is returned;
        /// ScriptHost must be set.
        /// </summary>
        public Type GetTypeAtCaret()
        {
            var statement = GetStatement();
            var statementPartAtCaret = GetStatementPartAtCaret();

            object o = ScriptHost.TryToExecuteStatement(statement) ?? ScriptHost.TryToExecuteStatement(statementPartAtCaret);
            if (o == null)
            {
                return null;
            }

            Type type = o.GetType();
            PropertyInfo pi = type.GetProperty(statementPartAtCaret);

            return pi != null ? pi.PropertyType : type;
        }

        /// <summary>
        /// Returns the whole word around the caret, bounded by '.', ' ', '(' or ')'. For
        /// "foo.Bar(x)" with the caret after 'B' (column 6, index 5), the part before is "B" (after
        /// the dot at 3) and the part after is "ar" (up to the '(' at 2), giving "Bar". Tabs are
        /// not separators.
        /// </summary>
        public string GetStatementPartAtCaret()
        {
            var line = TextEditor.Document.GetText(GetCurrentDocumentLine());
            
            // Caret columns are 1-based, so subtracting one turns the column into a string index.
            int caretColumn = TextEditor.TextArea.Caret.Column - 1;

            var lineTextBeforeCaret = line.Substring(0, caretColumn);
            var lineTextAfterCaret = line.Substring(caretColumn, line.Length - caretColumn);

            char[] splitCharacters = new[] { '.', ' ', '(', ')' };

            int maxBeforeCaret = splitCharacters.Select(c => lineTextBeforeCaret.LastIndexOf(c)).Max();
            var tempList = splitCharacters.Select(c => lineTextAfterCaret.IndexOf(c)).Where(i => i != -1).ToList();
            int minAfterCaret = tempList.Any() ? tempList.Min() : lineTextAfterCaret.Length;

            string stringBeforeCaret = lineTextBeforeCaret.Substring(maxBeforeCaret + 1);
            string stringAfterCaret = lineTextAfterCaret.Substring(0, minAfterCaret);


            return stringBeforeCaret + stringAfterCaret;
        }

        public void Dispose()
        {
            // Only drops the two references; after this, members that use foldingManager, such as
            // UpdateFoldings, RegionsPresent and Print, can no longer be used.
            completionWindow = null;
            foldingManager = null;
        }

        /// <summary>
        /// Renders the highlighted text, with line numbers and folded blocks shown as "...", into a
        /// FlowDocument in the editor's font and writes it to XPS. CreateXpsDocumentWriter with a
        /// ref area shows the system print dialog; a null writer or area means nothing is printed.
        /// </summary>
        public void Print()
        {
            var highlighter = TextEditor.TextArea.GetService(typeof(IHighlighter)) as IHighlighter;
            
            var fd = new FlowDocument(ConvertTextDocumentToBlock(TextEditor.Document, highlighter))
            {
                FontFamily = TextEditor.FontFamily,
                FontSize = TextEditor.FontSize
            };

            PrintDocumentImageableArea documentPrintableArea = null;
            var xpsWriter = PrintQueue.CreateXpsDocumentWriter(ref documentPrintableArea);

            if (xpsWriter == null || documentPrintableArea == null)
            {
                return ;
            }

            var paginatedDocument = ((IDocumentPaginatorSource)fd).DocumentPaginator;
            
            // The page is the full media size, and each padding is the larger of the printer's
            // unprintable edge and 72 device-independent units. For example, a width of 816 with
            // origin 24 and extent 768 gives a right edge of 24, so 72 is used.
            paginatedDocument.PageSize = new Size(documentPrintableArea.MediaSizeWidth, documentPrintableArea.MediaSizeHeight);
            var margin = new Thickness(72);
            fd.PagePadding = new Thickness(
                Math.Max(documentPrintableArea.OriginWidth, margin.Left),
                Math.Max(documentPrintableArea.OriginHeight, margin.Top),
                Math.Max(documentPrintableArea.MediaSizeWidth - (documentPrintableArea.OriginWidth + documentPrintableArea.ExtentWidth), margin.Right),
                Math.Max(documentPrintableArea.MediaSizeHeight - (documentPrintableArea.OriginHeight + documentPrintableArea.ExtentHeight), margin.Bottom));

            // An infinite column width keeps the flow document to one column across the printable
            // width.
            fd.ColumnWidth = double.PositiveInfinity;
            
            xpsWriter.Write(paginatedDocument);
        }

        /// <summary>
        /// Builds a single paragraph with each line prefixed by its number right-aligned in five
        /// characters in dark gray, followed by its syntax-highlighted runs. A folded block prints
        /// only its first line, then a "..." line, and skips the lines through the fold's end line.
        /// </summary>
        private Block ConvertTextDocumentToBlock(TextDocument document, IHighlighter highlighter)
        {
            if (document == null)
            {
                throw new ArgumentNullException(Properties.Resources.AvalonScriptControl_ConvertTextDocumentToBlock_document);
            }

            // Keyed by folding, valued by its start line; line numbers come from
            // TextEditor.Document, which is the document Print passes in.
            var foldingStarts = foldingManager.AllFoldings.Where(f => f.IsFolded)
                .ToDictionary(f => f, f => TextEditor.Document.GetLineByOffset(f.StartOffset).LineNumber);

            var paragraph = new Paragraph { TextAlignment = TextAlignment.Left };
            var foldingsToSkipLinesFor = 0;

            foreach (var line in document.Lines)
            {
                if (foldingsToSkipLinesFor > 0)
                {
                    foldingsToSkipLinesFor--;
                    continue;
                }

                var modelForSyntaxHighlight = new RichTextModel();
                AddTextToParagraph(paragraph, (line.LineNumber + " ").PadLeft(5), Colors.DarkGray);

                var highlightedLine = highlighter != null ? highlighter.HighlightLine(line.LineNumber) : null;
                foreach (HighlightedSection section in highlightedLine != null ? highlightedLine.Sections : Enumerable.Empty<HighlightedSection>())
                {
                    // Highlighter sections use document offsets, so subtracting the line offset
                    // makes them relative to this line's text.
                    modelForSyntaxHighlight.SetHighlighting(section.Offset - line.Offset, section.Length, section.Color);
                }

                paragraph.Inlines.AddRange(new RichText(document.GetText(line), modelForSyntaxHighlight).CreateRuns());
                paragraph.Inlines.Add(new LineBreak());

                var fold = foldingStarts.FirstOrDefault(c => c.Value == line.LineNumber).Key;
                if (fold == null)
                {
                    continue;
                }

                foldingsToSkipLinesFor = TextEditor.Document.GetLineByOffset(fold.EndOffset).LineNumber - line.LineNumber;
                var lineLength = 8 + fold.StartOffset - line.Offset + 3;
                paragraph.Inlines.Add("...".PadLeft(lineLength));
                paragraph.Inlines.Add(new LineBreak());
            }

            return paragraph;
        }

        private void AddTextToParagraph(Paragraph paragraph, string text, Color foreColor)
        {
            // Wraps the whole text in one highlighting section of a single foreground color and
            // appends the resulting runs.
            var model = new RichTextModel();
            var color = new HighlightingColor
            {
                Foreground = new SimpleHighlightingBrush(ToWPFColor(foreColor))
            };

            model.SetHighlighting(0, text.Length, color);
            paragraph.Inlines.AddRange(new RichText(text, model).CreateRuns());
        }

        private DocumentLine GetCurrentDocumentLine()
        {
            // Caret lines are 1-based while the Lines list is 0-based.
            return TextEditor.Document.Lines[TextEditor.TextArea.Caret.Line - 1];
        }

        private string GetTextBeforeCaret()
        {
            // Returns the current line's text up to the caret: at column 5, the first 4
            // characters.
            return TextEditor.Text.Substring(GetCurrentDocumentLine().Offset, TextEditor.TextArea.Caret.Column - 1);
        }

        private void BreakPointsCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            // Only Add and Remove are handled. Adding a line that already has an anchor makes
            // Dictionary.Add throw, and the anchor is placed at the offset GetOffset gives for
            // that line at column 0.
            var lineNumber = (int)e.Item;

            switch (e.Action)
            {
                case NotifyCollectionChangeAction.Add:
                    anchorLookup.Add(lineNumber, TextEditor.Document.CreateAnchor(TextEditor.Document.GetOffset(lineNumber, 0)));
                    break;
                case NotifyCollectionChangeAction.Remove:
                    anchorLookup.Remove(lineNumber);
                    break;
            }
        }

        /// <summary>
        /// The end text is inserted first so selectionStart is still valid for the begin text. With
        /// a selection at 10 of length 5 and three-character tokens, the new selection is at 10
        /// with length 11, covering both tokens.
        /// </summary>
        private void SurroundSelectionWith(string beginText, string endText)
        {
            int selectionStart = TextEditor.SelectionStart;
            int selectionLength = TextEditor.SelectionLength;

            TextEditor.Document.Insert(selectionStart + selectionLength, endText);
            TextEditor.Document.Insert(selectionStart, beginText);

            TextEditor.SelectionStart = selectionStart;
            TextEditor.SelectionLength = selectionLength + beginText.Length + endText.Length;
        }

        /// <summary>
        /// Works in two passes so line numbers can be swapped without collisions. It first records,
        /// for each anchor, its current line, or -1 if the anchor was deleted, skipping the current
        /// break line unless its anchor was deleted. It then removes every recorded key and adds
        /// back each new line not already present. Breakpoints at 3 and 5 with a line inserted
        /// above both become 4 and 6, each with a fresh anchor.
        /// </summary>
        private void UpdateBreakPoints()
        {
            var updates = new Dictionary<int, int>();
            foreach (var anchorKeyValuePair in anchorLookup)
            {
                if (anchorKeyValuePair.Value.IsDeleted)
                {
                    updates[anchorKeyValuePair.Key] = -1;
                    continue;
                }

                int lineNumber = TextEditor.Document.GetLineByOffset(anchorKeyValuePair.Value.Offset).LineNumber;
               
                if (anchorKeyValuePair.Key != currentBreakLine)
                {
                    updates[anchorKeyValuePair.Key] = lineNumber;
                }
            }

            // Removing after the loop keeps anchorLookup from changing while it is being
            // enumerated, since each removal also drops the anchor.
            updates.ForEach(kvp => BreakPoints.Remove(kvp.Key));
            updates.ForEach(kvp =>
                                 {
                                     // Two anchors that end up on one line keep a single
                                     // breakpoint, which also keeps the Add handler from seeing a
                                     // duplicate key.
                                     if (kvp.Value != -1 && !BreakPoints.Contains(kvp.Value)) BreakPoints.Add(kvp.Value);                                     
                                 });
        }

        private void InitializeTextEditor()
        {
            // install syntax highlighting rules
            string xshd = Uri.UnescapeDataString(new UriBuilder(typeof(AvalonScriptControl).Assembly.CodeBase).Path);
            // The highlighting file must sit in the directory of the assembly file; without it the
            // editor has no highlighting.
            string code = Path.Combine(Path.GetDirectoryName(xshd), "Python.xshd");            
            
            if (File.Exists(code))
            {
                var reader = new XmlTextReader(code);
                // With no resolver, the reader does not fetch external resources referenced by the
                // XML.
                reader.XmlResolver = null;
                TextEditor.SyntaxHighlighting = HighlightingLoader.Load(reader, HighlightingManager.Instance);
            }

            breakPointMargin = new BreakPointMargin { BreakPoints = breakPoints, BackGroundColor = Colors.White };
            // The transformer gets the margin's BreakPoints, which the line above set to the same
            // breakPoints list.
            breakPointTextColorTransformer = new BreakPointTextColorTransformer { BreakPoints = breakPointMargin.BreakPoints };
            highLightDocument = new HighLightDocumentColorizingTransformer();
            highlightBreakPointLineBackgroundRenderer = new HighlightBreakPointLineBackgroundRenderer {BreakPoints = breakPoints};
            
            // -1 stands for no current break line.
            currentBreakLine = -1;
            
            TextEditor.TextArea.LeftMargins.Insert(0, breakPointMargin);
            TextEditor.TextArea.TextView.BackgroundRenderers.Add(highlightBreakPointLineBackgroundRenderer);
            TextEditor.TextArea.TextView.LineTransformers.Add(breakPointTextColorTransformer);
            // highLightDocument is installed only here and is not touched by AllowDebugging.
            TextEditor.TextArea.TextView.LineTransformers.Add(highLightDocument);
            
            TextEditor.TextArea.TextEntering += TextEditorTextEntering;
            TextEditor.TextArea.TextEntered += TextEditorTextEntered;

            // always allow to scroll below the end of the file
            TextEditor.Options.AllowScrollBelowDocument = true;

            TextEditor.Document.TextChanged += OnTextChanged;

            // Clicking the editor gives it keyboard focus when it does not already have it.
            TextEditor.PreviewMouseDown += delegate
                                    {
                                        if (!TextEditor.IsKeyboardFocused)
                                        {
                                            Keyboard.Focus(TextEditor);
                                        }
                                    };
            
            // UpdateFoldings needs foldingManager, so the manager must be installed before the
            // first update.
            foldingManager = FoldingManager.Install(TextEditor.TextArea);
            UpdateFoldings();
        }

        /// <summary>
        /// Merges #region foldings with keyword-started foldings and installs them. The sort is
        /// needed because FoldingManager.UpdateFoldings expects the list ordered by start offset,
        /// and -1 as the error offset lets foldings missing from the new list be removed.
        /// </summary>
        private void UpdateFoldings()
        {
            TextDocument document = TextEditor.Document;

            var keywords = new[] { "def ", "for ", "class ", "if ", "if(", "else ", "else:",
                                   "elif ", "elif(", "try ", "try:", "except ", "except:", "finally ",
                                   "finally:", "with", "with(", "while ", "while("};

            List<NewFolding> foldings = RegionFoldingStrategy.CreateNewFoldings(document)
                .Concat(CodingElementFoldingStrategy.CreateNewFoldings(document, keywords)).ToList();

            foldings.Sort((a, b) => a.StartOffset.CompareTo(b.StartOffset));


            foldingManager.UpdateFoldings(foldings, -1);
        }
        
        /// <summary>
        /// Runs on every edit, so foldings and breakpoint lines are recomputed per keystroke.
        /// </summary>
        private void OnTextChanged(object s, EventArgs a)
        {
            FireTextModified();
            UpdateFoldings();
            UpdateBreakPoints();
        }

        /// <summary>
        /// Returns the index in the text before the caret where the current statement starts: one
        /// past the last space, tab, '(', ',', '=' or unmatched '['. For "foo(bar, ba" the space at
        /// 8 wins, giving 9. For "x = [a" the unmatched '[' at 4 gives 5, while in "a[0].b" the
        /// brackets balance and '[' is ignored; with no separator the result is 0.
        /// </summary>
        private int StartOfStatementIndex()
        {
            var textLeft = GetTextBeforeCaret();
            
            int index = new[]
                                {
                                    textLeft.LastIndexOf(' '),
                                    textLeft.LastIndexOf('\t'), 
                                    textLeft.LastIndexOf('('),
                                    textLeft.LastIndexOf(','),
                                    textLeft.LastIndexOf('='),
                                    textLeft.Count(c => c == '[') != textLeft.Count(c => c == ']') ?
                                        textLeft.LastIndexOf('[') : -1
                                }.Max();
            
            return index == -1 ? 0 : index + 1;
        }

        /// <summary>
        /// Returns the index just after the last dot, or -1 when there is no dot or the dot lies
        /// before the statement start. In "f(x.y, z" the dot at 3 precedes the start at 7, so the
        /// result is -1.
        /// </summary>
        private int StartOfMemberIndex()
        {
            string textLeft = GetTextBeforeCaret();

            int index = textLeft.LastIndexOf('.');
            int start = StartOfStatementIndex();

            return index == -1 || start > index ? -1 : index + 1;
        }

        /// <summary>
        /// The partial member name after the dot: "obj.Na" gives "Na", "obj." gives "", and no
        /// member context gives null.
        /// </summary>
        private string GetMemberString()
        {
            int index = StartOfMemberIndex();
            return index == -1 ? null : GetTextBeforeCaret().Substring(index);
        }

        /// <summary>
        /// Returns the text from the statement start up to the last dot, or up to the caret when
        /// the statement has no dot. "x = obj.Na" gives "obj", "x = ob" gives "ob", and "x = "
        /// gives "".
        /// </summary>
        private string GetStatement()
        {
            var beforeCaret = GetTextBeforeCaret();

            var start = StartOfStatementIndex();
            var end = beforeCaret.LastIndexOf('.');
            end = (end == -1 || end < start) ? beforeCaret.Length : end;
            var length = end - start;
            
            return length == 0 ? "" : beforeCaret.Substring(start, length );
        }

        private void FireTextModified()
        {
            // Fires only on the first user edit; later edits, and any made while DocumentText is
            // being set, are ignored until IsTextModified is reset.
            if (IsTextModified || settingText)
            {
                return;
            }
           
            IsTextModified = true;
            if (textModified != null)
            {
                textModified(this, new EventArgs());
            }
        }

        private void TextEditorTextEntered(object sender, TextCompositionEventArgs e)
        {
            // After Enter, if the previous line's last character is ':', one indent unit (spaces
            // or a tab, per ConvertTabsToSpaces) is inserted at the caret. Caret.Line - 2 is the
            // previous line in the 0-based list, and an end offset below 1 means that line is
            // empty at the document start.
            if(e.Text == "\n" && !TextEditor.IsReadOnly)
            {
                var startOfPreviousLine = TextEditor.Document.Lines[TextEditor.TextArea.Caret.Line-2].EndOffset;

                if (startOfPreviousLine < 1)
                {
                    return;
                }
                
                string previousCharacter = TextEditor.Document.GetText(startOfPreviousLine - 1, 1);
            
                if (previousCharacter == ":")
                {
                    AddText((ConvertTabsToSpaces) ? new string(' ', IndentationSize) : "\t");
                }
            }

            double d;
            // A dot after a number opens no list: for "x = 3." the statement is "3", which parses
            // as a double.
            if(e.Text == "." && !double.TryParse(GetStatement(),out d))
            {
                ShowCodeCompletionWindow(false);
            }
        }

        private void TextEditorTextEntering(object sender, TextCompositionEventArgs e)
        {
            // While the list is open, a typed character that is not a letter or digit, such as
            // '.', '(' or a space, first asks the list to insert its selected item.
            if (e.Text.Length > 0 && completionWindow != null)
            {
                if (!char.IsLetterOrDigit(e.Text[0]))
                {
                    completionWindow.CompletionList.RequestInsertion(e);
                }
            }
        }

        /// <summary>
        /// Any error while gathering items becomes one list entry showing the message, so the
        /// window still opens; syntax errors report their line and column.
        /// </summary>
        private void AddCompletionItems(IList<ICompletionData> data, bool members, bool showInstancesOnly)
        {
            try
            {
                data.AddRange(CreateCompletionItems(members, showInstancesOnly));
            }
            catch (SyntaxErrorException ex)
            {
                data.Add(new CompletionData(string.Format(Properties.Resources.AvalonScriptControl_AddCompletionItems_Could_not_completion_data___syntax_error_at_line__0___column__1_, ex.Line, ex.Column)));
            }
            catch (Exception ex)
            {
                data.Add(new CompletionData(ex.Message));
            }
        }

        /// <summary>
        /// In member context, lists members of the value of GetStatement(); otherwise lists scope
        /// variables, filtered to MemberTypes.TypeInfo entries when showInstancesOnly is set. The
        /// Select is lazy and is enumerated by AddRange inside AddCompletionItems' try, and
        /// GetDescription holds the documentation delegate rather than its text.
        /// </summary>
        private IEnumerable<CompletionData> CreateCompletionItems(bool members, bool showInstancesOnly)
        {
            var memberInformation = members
                          ? ScriptingDocumentationBuilder.GetMembersInformation(GetStatement(), ScriptHost, ShowPythonVariables)
                          : (!showInstancesOnly
                                 ? ScriptingDocumentationBuilder.GetScopeVariables(ScriptHost, ShowPythonVariables)
                                 : ScriptingDocumentationBuilder.GetScopeVariables(ScriptHost, ShowPythonVariables).Where(mi => mi.MemberType == MemberTypes.TypeInfo));

            return memberInformation.Select(item =>
                                                new CompletionData(item.Name)
                                                    {
                                                        GetDescription = item.GetDocumentation,
                                                        Image = GetImage(item.MemberType),
                                                        IsError = item.IsError
                                                    });
        }

        /// <summary>
        /// Frees the GDI bitmap handle that GetHbitmap allocates, since that handle is not released
        /// by disposing the bitmap.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Converts the member-type icon into a WPF BitmapSource, or null when there is no icon.
        /// The finally block deletes the handle and disposes the bitmap even if the conversion
        /// throws.
        /// </summary>
        private static BitmapSource GetImage(MemberTypes memberType)
        {
            var bitmap = memberType.GetAsBitmap();
            if (bitmap == null)
            {
                return null;
            }

            var hBitmap = bitmap.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(
                           hBitmap, IntPtr.Zero, Int32Rect.Empty,
                           BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
                bitmap.Dispose();
            }
        }
    }
}
