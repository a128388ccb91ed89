// Stand-in for AvalonEdit: the highlighting rules of a language.
using System.Collections.Generic;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    /// <summary>
    /// The highlighting rules of a language.
    /// </summary>
    public interface IHighlightingDefinition
    {
        string Name { get; }
    }

    /// <summary>
    /// Finds highlighting definitions by name.
    /// </summary>
    public interface IHighlightingDefinitionReferenceResolver
    {
        IHighlightingDefinition GetDefinition(string name);
    }

    /// <summary>
    /// The highlighting definitions loaded in the program, by name.
    /// </summary>
    public class HighlightingManager : IHighlightingDefinitionReferenceResolver
    {
        private static readonly HighlightingManager instance = new HighlightingManager();
        private readonly Dictionary<string, IHighlightingDefinition> definitions = new Dictionary<string, IHighlightingDefinition>();

        public static HighlightingManager Instance
        {
            get { return instance; }
        }

        public IHighlightingDefinition GetDefinition(string name)
        {
            IHighlightingDefinition definition;
            return name != null && definitions.TryGetValue(name, out definition) ? definition : null;
        }

        public void RegisterHighlighting(IHighlightingDefinition definition)
        {
            definitions[definition.Name] = definition;
        }
    }

    /// <summary>
    /// Rules read from a highlighting file: spans (from a begin text to an end text or the line
    /// end, e.g. comments and strings) tried first, in file order, then key words.
    /// </summary>
    internal class RuleSetHighlightingDefinition : IHighlightingDefinition
    {
        public RuleSetHighlightingDefinition(string name)
        {
            Name = name;
            Spans = new List<SpanRule>();
            KeyWords = new Dictionary<string, HighlightingColor>();
        }

        public string Name { get; private set; }

        public bool IgnoreCase { get; set; }

        public IList<SpanRule> Spans { get; private set; }

        public IDictionary<string, HighlightingColor> KeyWords { get; private set; }
    }

    internal class SpanRule
    {
        public string Begin;
        public string End;
        public bool StopAtEndOfLine;
        public char? EscapeCharacter;
        public HighlightingColor Color;
    }
}
