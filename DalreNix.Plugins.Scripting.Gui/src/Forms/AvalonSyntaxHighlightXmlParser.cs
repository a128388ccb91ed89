using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using System.Drawing;
using System.IO;
using System.Xml;

namespace DalreNix.Plugins.Scripting.Gui.Forms
{
    /// <summary>
    /// Xml handler to manage ruleset config files. Will not work on older avalon config files (such as Cs.xml) because it is generated programmatically.
    /// Assuming that attribute values reference the formatting as typed but it must not, refer to RuleSet.ValidateFormatting
    /// </summary>
    public static class AvalonSyntaxHighlightXmlParser
    {
        /// <summary>
        /// Return an enumerator over a valid XmlHighlighting syntax highlighting configuration file
        /// </summary>
        /// <param name="path">The file path to the config xml file</param>
        /// <param name="getXDocument">Injection parameter, will use File.Exists and System.Xml.Linq.XDocument if null</param>
        /// <returns></returns>
        public static IEnumerable<RuleSet> ReadConfig(string path, Func<string, XDocument> getXDocument = null)
        {
            // With an injected loader the file check is skipped and the loader decides; without
            // one a missing file yields nothing.
            var fileExists = getXDocument == null ? File.Exists(path) : true;
            var doc = getXDocument == null ? (fileExists ? XDocument.Load(path) : null) : getXDocument(path);
            if (doc != null)
            {
                var rulesets = doc.Descendants("RuleSet");
                foreach (var ruleset in rulesets)
                {
                    // All Span rules are returned before all KeyWords rules within each RuleSet,
                    // regardless of document order.
                    var rules = ruleset.Descendants("Span").Concat(ruleset.Descendants("KeyWords"));
                    foreach (var rule in rules)
                    {
                        yield return CreateRuleSet(rule);
                    }
                }
            }
        }


        /// <summary>
        /// Write the available rulesets to an existing XmlHighlightingDefinition file.
        /// Will only attempt to sync the <Span/> and <KeyWords/> elements.
        /// May not cause full overwrite of given file, see XElement.WriteTo() => content will be overwritten.
        /// Ex:
        ///
        /// 1. given <Span/> or <KeyWords/> element - pass
        /// 2. RuleSet exists but <Span/> or <KeyWords/> does not - add new row
        /// 3. <Span/> or <KeyWords/> exists but RuleSet does not - remove row
        /// </summary>
        /// <param name="path">the config path to write to</param>
        /// <param name="ruleSets">List of rulesets</param>
        /// <param name="getXDocument">Injection parameter, will use XDocument.Load if null</param>
        /// <param name="writeXDocument">Injection parameter, will use XDocument.WriteTo if null</param>
        public static void WriteConfig(string path,
                                       List<RuleSet> ruleSets,
                                       Func<string, XDocument> getXDocument = null,
                                       Action<XDocument, string> writeXDocument = null)
        {
            var doc = getXDocument != null ? getXDocument(path) : XDocument.Load(path);
            var rulesets = doc.Descendants("RuleSet");
            foreach (var ruleset in rulesets)
            {
                // Rule names must be unique in ruleSets and name attributes unique within a
                // RuleSet element, otherwise ToDictionary throws; an element without a name
                // attribute throws too.
                var rulesLookup = ruleSets.ToDictionary(r => r.Name);
                var elementLookup = ruleset.Descendants("Span")
                                           .Concat(ruleset.Descendants("KeyWords"))
                                           .ToDictionary(e => e.Attribute("name").Value);

                var onlyInElements = elementLookup.Keys.Except(rulesLookup.Keys);
                var onlyInRuleset = rulesLookup.Keys.Except(elementLookup.Keys);
                var shouldBeInBoth = elementLookup.Keys.Intersect(rulesLookup.Keys);

                //update existing
                foreach (var key in shouldBeInBoth)
                {
                    SyncElement(elementLookup[key], rulesLookup[key]);
                }
                // add new
                foreach (var name in onlyInRuleset)
                {
                    // New rules are always written as KeyWords elements, even when the RuleSet has
                    // IsSpan set.
                    ruleset.Add(CreateElement(rulesLookup[name]));
                }
                // remove val
                foreach (var element in onlyInElements.Select(n => elementLookup[n]))
                {
                    // Removal runs last and over the precomputed lookup, so the added elements are
                    // never removed.
                    element.Remove();
                }
            }

            (writeXDocument ?? WriteXDocument)(doc, path);
        }

        private static void WriteXDocument(XDocument doc, string path)
        {
            // CheckCharacters off lets characters invalid in XML pass through unvalidated instead
            // of throwing.
            var xmlWriterSettings = new XmlWriterSettings { Indent = true, CheckCharacters = false, NewLineChars = "\r\n", NewLineHandling = NewLineHandling.Replace };

            var xmlWriter = XmlWriter.Create(path, xmlWriterSettings);
            try
            {
                doc.WriteTo(xmlWriter);
                xmlWriter.Flush();
            }
            finally
            {
                if (xmlWriter != null)
                    ((IDisposable)xmlWriter).Dispose();
            }


        }

        /// <summary>
        /// Create a ruleset from a given xml element
        /// </summary>
        private static RuleSet CreateRuleSet(XElement element)
        {
            var set = new RuleSet();
            
            foreach (var attribute in element.Attributes())
            {
                // Unknown attributes are ignored; a malformed color or boolean value throws from
                // the conversion.
                if (attribute.Name == "name") set.Name = attribute.Value;
                else if (attribute.Name == "color") set.Color = ColorTranslator.FromHtml(attribute.Value);
                else if (attribute.Name == "bold") set.Bold = Convert.ToBoolean(attribute.Value);
                else if (attribute.Name == "italic") set.Italic = Convert.ToBoolean(attribute.Value);
            }

            set.IsSpan = element.Name == "Span";
            // Every Key element must carry a word attribute, or this throws.
            set.KeyWords.AddRange(element.Descendants("Key").Select(k => k.Attribute("word").Value));
            return set;
        }

        /// <summary>
        /// Create a formatted element from a given ruleSet
        /// </summary>
        private static XElement CreateElement(RuleSet ruleset)
        {
            var element = new XElement("KeyWords");
            element.SetAttributeValue("name", ruleset.Name);
            element.SetAttributeValue("color", ColorTranslator.ToHtml(ruleset.Color));
            element.SetAttributeValue("bold", ruleset.Bold);
            element.SetAttributeValue("italic", ruleset.Italic);
            foreach (var k in ruleset.KeyWords)
            {
                var keyElement = new XElement("Key");
                keyElement.SetAttributeValue("word", k);
                element.Add(keyElement);
            }
            return element;
        }

        /// <summary>
        /// Syncronizes the element is sign with ruleset
        /// </summary>
        private static void SyncElement(XElement element, RuleSet ruleset)
        {
            // The name attribute is left untouched because it is the matching key.
            element.SetAttributeValue("color", ColorTranslator.ToHtml(ruleset.Color));
            element.SetAttributeValue("bold", ruleset.Bold);
            element.SetAttributeValue("italic", ruleset.Italic);

            var fromElement = element.Descendants("Key")
                                     .ToList();
            if (fromElement == null) return;

            var fromElementNames = fromElement.Select(k => k.Attribute("word").Value)
                            .ToList();

            // Keys are removed and added by word so existing Key elements keep their position;
            // duplicated words in the file are all removed if absent from the rule.
            var nameOfElementsToRemove = fromElementNames.Except(ruleset.KeyWords)
                                                         .ToList();
            var elementsToRemove = fromElement.Where(e => nameOfElementsToRemove.Contains(e.Attribute("word").Value))
                .ToList();

            foreach (var e in elementsToRemove)
            {
                e.Remove();
            }

            var keysToAdd = ruleset.KeyWords.Except(fromElementNames)
                                            .ToList();

            foreach (var k in keysToAdd)
            {
                var keyElement = new XElement("Key");
                keyElement.SetAttributeValue("word", k);
                element.Add(keyElement);
            }
        }
    }
}
