/*
 * Tests the script runner as the application uses it, and the Python host underneath it. RunScript
 * passes input variables into a script and returns its variables. The host either keeps errors for
 * later reading or turns them into messages with shifted line numbers. GetScriptSummary lists a
 * script's classes and public functions with their docstrings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DalreNix.Core;
using Xunit;

namespace DalreNix.Plugins.Scripting.Tests
{
    public class ScriptingApplicationPluginTest
    {
        [Fact]
        public void ApplicationRunsScriptWithVariablesInAndResultsOut()
        {
            using (var app = new DalreNixApplication())
            {
                // the plugin takes over the runner's settings; Run waits for the engine warm-up
                app.ScriptRunner.SkipDefaultLibraries = true;
                app.ScriptRunner.SkipStartUpSpeedUpUsingSeparateThread = true;
                app.Run();

                Assert.IsType<ScriptingApplicationPlugin>(app.ScriptRunner);
                Assert.True(app.ScriptRunner.SkipDefaultLibraries);
                // RunScript returns the script's variables as key-value pairs; 3 * 4.5 gives 13.5,
                // and CurrentProject is the application's open project.
                var variables = app.ScriptRunner.RunScript("area = width * height\nname = CurrentProject.Name",
                                                           new Dictionary<string, object> { { "width", 3 }, { "height", 4.5 } })
                                   .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

                Assert.Equal(13.5, variables["area"]);
                Assert.Equal(app.Project.Name, variables["name"]);
            }
        }

        [Fact]
        public void ScriptErrorIsKeptWithItsLine()
        {
            var host = new ScriptHost();
            // Execute does not throw on a runtime error; the error text is kept for ReadError.
            host.Execute("x = 1\ny = x / 0");
            Assert.Contains("ZeroDivisionError", host.ReadError());

            var exception = Assert.ThrowsAny<Exception>(() => host.CompileAndExecute("a = 1\nb = (", Microsoft.Scripting.SourceCodeKind.Statements));
            Assert.StartsWith("Error at line 12", host.CreateMessageForLastError(exception, 10, null));
        }

        [Fact]
        public void SummaryListsClassesThenPublicFunctionsWithDocStrings()
        {
            var summary = ScriptingApplicationPlugin.GetScriptSummary(
                "class Pond:\n    \"\"\"A pond\"\"\"\n    def depth(self):\n        \"\"\"Mean depth\"\"\"\n        return 2\n" +
                "def area(w, h):\n    \"\"\"Area of a rectangle\"\"\"\n    return w * h\n" +
                "def _helper():\n    pass\n");

            // Pond comes first as a class, followed by area and the method depth; "_helper" is
            // left out as non-public, and parameters are shown as "( w, h )".
            Assert.Equal(new[] { "Pond", "area ( w, h )", "depth ( self )" }, summary.Select(m => m.Name));
            Assert.Equal(new[] { "A pond", "Area of a rectangle", "Mean depth" }, summary.Select(m => m.GetDocumentation()));
            Assert.Equal(MemberTypes.NestedType, summary[0].MemberType);
            // LineNumber is 1-based: "def area" is the sixth line of the script.
            Assert.Equal(6, summary[1].LineNumber);

            // Code that does not parse gives an empty summary, not an exception.
            Assert.Empty(ScriptingApplicationPlugin.GetScriptSummary("def broken(:"));
        }
    }
}
