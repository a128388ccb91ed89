/*
 * Tests the two folding strategies of the script editor on one Python snippet: region markers, and
 * indented blocks opened by given keywords. Both work on an AvalonEdit TextDocument and return
 * folds with start and end offsets and a display name.
 */
using System.Linq;
using DalreNix.Plugins.Scripting.Gui.Forms;
using ICSharpCode.AvalonEdit.Document;
using Xunit;

namespace DalreNix.Plugins.Scripting.Gui.Tests
{
    public class FoldingStrategiesTest
    {
        [Fact]
        public void ScriptFoldsRegionsAndIndentedBlocksOfKeywords()
        {
            const string code = "#region setup\nimport math\n#endregion\n\ndef area(w, h):\n    if w > 0:\n        return w * h\n\n    return 0\n\nx = 1\nwhile x < 3:\n    x += 1\n";
            var document = new TextDocument { Text = code };

            var regions = RegionFoldingStrategy.CreateNewFoldings(document).ToList();
            // Only lines beginning with one of the given keywords open a block, so "import math"
            // and "x = 1" get no fold.
            var blocks = CodingElementFoldingStrategy.CreateNewFoldings(document, new[] { "def ", "if ", "while " }).ToList();

            var region = Assert.Single(regions);
            Assert.Equal(0, region.StartOffset);
            Assert.Equal(code.IndexOf("#endregion") + "#endregion".Length, region.EndOffset);
            // The name is the text after "#region" followed by " ...".
            Assert.Equal(" setup ...", region.Name);

            // a block ends on its last non-blank line; the one open at the end closes at the last line
            Assert.Equal(new[] { "def area(w, h):", "if w > 0:", "while x < 3:" }, blocks.Select(f => f.Name));
            Assert.Equal(new[] { code.IndexOf("def"), code.IndexOf("if w"), code.IndexOf("while") }, blocks.Select(f => f.StartOffset));
            Assert.Equal(new[] { code.IndexOf("return 0") + "return 0".Length, code.IndexOf("w * h") + "w * h".Length, code.IndexOf("x += 1") + "x += 1".Length },
                         blocks.Select(f => f.EndOffset));
        }
    }
}
