// Stand-in for AvalonEdit: reads highlighting definitions (.xshd files).
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    /// <summary>
    /// Reads a highlighting definition in the rule set format:
    /// SyntaxDefinition(name) / RuleSets / RuleSet(ignorecase) with Span(name, color, bold, italic,
    /// stopateol, escapecharacter; Begin and End texts) and KeyWords(name, color, bold, italic; Key
    /// word) elements. Colours are names or #RRGGBB.
    /// </summary>
    public static class HighlightingLoader
    {
        public static IHighlightingDefinition Load(XmlReader reader, IHighlightingDefinitionReferenceResolver resolver)
        {
            var document = XDocument.Load(reader);
            var root = document.Root;
            if (root == null || root.Name.LocalName != "SyntaxDefinition")
            {
                throw new FormatException("not a highlighting definition: the root element is no SyntaxDefinition");
            }

            var definition = new RuleSetHighlightingDefinition((string) root.Attribute("name"));
            // All RuleSet elements are merged into one flat definition, and ignorecase on any of
            // them applies to all. Only Span and KeyWords rules are read, so MarkPrevious,
            // MarkFollowing, Digits and a span's own rule set have no effect in this stub, unlike
            // AvalonEdit.
            foreach (var ruleSet in root.Descendants().Where(e => e.Name.LocalName == "RuleSet"))
            {
                definition.IgnoreCase |= string.Equals((string) ruleSet.Attribute("ignorecase"), "true", StringComparison.OrdinalIgnoreCase);
                foreach (var rule in ruleSet.Elements())
                {
                    if (rule.Name.LocalName == "Span" && !string.IsNullOrEmpty(ChildText(rule, "Begin")))
                    {
                        var escape = (string) rule.Attribute("escapecharacter");
                        definition.Spans.Add(new SpanRule
                                                 {
                                                     Begin = ChildText(rule, "Begin"),
                                                     End = ChildText(rule, "End"),
                                                     StopAtEndOfLine = string.Equals((string) rule.Attribute("stopateol"), "true", StringComparison.OrdinalIgnoreCase),
                                                     EscapeCharacter = string.IsNullOrEmpty(escape) ? (char?) null : escape[0],
                                                     Color = ReadColor(rule)
                                                 });
                    }
                    else if (rule.Name.LocalName == "KeyWords")
                    {
                        var color = ReadColor(rule);
                        foreach (var key in rule.Elements().Where(e => e.Name.LocalName == "Key"))
                        {
                            definition.KeyWords[(string) key.Attribute("word")] = color;
                        }
                    }
                }
            }

            // AvalonEdit's loader only returns the definition; registering it with the manager is
            // an addition of this stub.
            var manager = resolver as HighlightingManager;
            if (manager != null && definition.Name != null)
            {
                manager.RegisterHighlighting(definition);
            }
            return definition;
        }

        private static string ChildText(XElement element, string name)
        {
            var child = element.Elements().FirstOrDefault(e => e.Name.LocalName == name);
            return child != null ? child.Value : null;
        }

        private static HighlightingColor ReadColor(XElement rule)
        {
            var color = new HighlightingColor { Name = (string) rule.Attribute("name") };
            var colorText = (string) rule.Attribute("color");
            if (!string.IsNullOrEmpty(colorText))
            {
                color.Foreground = new SimpleHighlightingBrush((Color) ColorConverter.ConvertFromString(colorText));
            }
            if (string.Equals((string) rule.Attribute("bold"), "true", StringComparison.OrdinalIgnoreCase))
            {
                color.FontWeight = FontWeights.Bold;
            }
            if (string.Equals((string) rule.Attribute("italic"), "true", StringComparison.OrdinalIgnoreCase))
            {
                color.FontStyle = FontStyles.Italic;
            }
            return color;
        }
    }
}
