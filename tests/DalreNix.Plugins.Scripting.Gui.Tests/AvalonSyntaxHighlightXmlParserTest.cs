/*
 * Tests reading a syntax-highlighting definition into RuleSet objects and writing edited ones
 * back. Both calls take the document loader as a delegate, and WriteConfig also takes a saver.
 * This lets the test parse an inline definition and capture the written XDocument without touching
 * files.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using DalreNix.Plugins.Scripting.Gui.Forms;
using Xunit;

namespace DalreNix.Plugins.Scripting.Gui.Tests
{
    public class AvalonSyntaxHighlightXmlParserTest
    {
        private const string Xshd = "<SyntaxDefinition name='Python'><RuleSets><RuleSet>" +
                                    "<Span name='Comment' color='Green' stopateol='true'><Begin>#</Begin></Span>" +
                                    "<KeyWords name='Keywords' color='Blue' bold='true'><Key word='def' /><Key word='if' /></KeyWords>" +
                                    "<KeyWords name='Old' color='Red'><Key word='print' /></KeyWords>" +
                                    "</RuleSet></RuleSets></SyntaxDefinition>";

        [Fact]
        public void EditedRuleSetsAreWrittenBackToTheHighlightingFile()
        {
            // ReadConfig gives one RuleSet per Span or KeyWords element in document order, and a
            // Span sets IsSpan.
            var ruleSets = AvalonSyntaxHighlightXmlParser.ReadConfig("Python.xshd", p => XDocument.Parse(Xshd)).ToList();

            Assert.Equal(new[] { "Comment", "Keywords", "Old" }, ruleSets.Select(r => r.Name));
            Assert.True(ruleSets[0].IsSpan);
            Assert.Equal(Color.Blue.ToArgb(), ruleSets[1].Color.ToArgb());
            Assert.True(ruleSets[1].Bold);

            // the user edits a colour and the key words, adds a rule and deletes one
            ruleSets[0].Color = Color.Gray;
            ruleSets[1].KeyWords.Remove("if");
            ruleSets[1].KeyWords.Add("while");
            var added = new RuleSet { Name = "Builtins", Italic = true };
            added.KeyWords.Add("len");
            var edited = new List<RuleSet> { ruleSets[0], ruleSets[1], added };

            XDocument written = null;
            // WriteConfig starts from the loaded document: rule sets missing from the list, such
            // as "Old", are dropped, added ones are appended, and parts RuleSet does not model,
            // such as the span's Begin element, are kept.
            AvalonSyntaxHighlightXmlParser.WriteConfig("Python.xshd", edited, p => XDocument.Parse(Xshd), (d, p) => written = d);

            var rules = written.Descendants("RuleSet").Single().Elements().ToList();
            Assert.Equal(new[] { "Comment", "Keywords", "Builtins" }, rules.Select(e => (string) e.Attribute("name")));
            Assert.Equal("Gray", (string) rules[0].Attribute("color"));
            Assert.Equal("#", rules[0].Element("Begin").Value);
            // Key order follows the edited list: "if" is removed and "while" is appended after
            // "def".
            Assert.Equal(new[] { "def", "while" }, rules[1].Elements("Key").Select(k => (string) k.Attribute("word")));
            Assert.Equal("true", (string) rules[2].Attribute("italic"));
            Assert.Equal("len", (string) rules[2].Element("Key").Attribute("word"));
        }
    }
}
