/*
 * Tests the member and scope listings behind code completion in the script editor.
 * GetMembersInformation resolves an expression against the host scope and lists the members of the
 * result, and GetScopeVariables lists the scope's own names. With false as the last argument,
 * names starting with "__" are left out.
 */
using System;
using System.Linq;
using System.Reflection;
using DalreNix.Plugins.Scripting.Gui.Forms;
using Xunit;

namespace DalreNix.Plugins.Scripting.Gui.Tests
{
    public class ScriptingDocumentationBuilderTest
    {
        [Fact]
        public void CompletionListsPublicMembersOfDotNetObjectsAndHidesPythonNames()
        {
            var host = new ScriptHost(true, true);
            host.Scope.SetVariable("uri", new Uri("http://localhost/a"));

            var members = ScriptingDocumentationBuilder.GetMembersInformation("uri", host, false).ToList();

            var hostProperty = members.Single(m => m.Name == "Host");
            Assert.Equal(MemberTypes.Property, hostProperty.MemberType);
            Assert.StartsWith("Property (Read only) : String Host", hostProperty.GetDocumentation());
            Assert.Equal(MemberTypes.Method, members.Single(m => m.Name == "ToString").MemberType);
            Assert.DoesNotContain(members, m => m.Name.StartsWith("__") || m.Name.StartsWith("m_"));
            Assert.Contains(ScriptingDocumentationBuilder.GetMembersInformation("uri", host, true), m => m.Name == "__class__");

            // An expression that does not parse yields a single entry flagged IsError instead of
            // an exception.
            var error = Assert.Single(ScriptingDocumentationBuilder.GetMembersInformation("uri.(", host, false));
            Assert.True(error.IsError);
        }

        [Fact]
        public void ScopeVariablesAreOrderedByKindWithDocumentationOfFunctionsAndClasses()
        {
            var host = new ScriptHost(true, true);
            host.Execute("class Pond:\n    '''A pond'''\n    pass\ndef area(w, h=2):\n    '''Area of\n    a rectangle'''\n    return w * h\nwidth = 3\n__hidden__ = 1");

            var variables = ScriptingDocumentationBuilder.GetScopeVariables(host, false).ToList();

            // functions, then values, then classes
            Assert.Equal(new[] { "area", "width", "Pond" }, variables.Select(v => v.Name));
            // The signature lists parameter names without defaults, and the docstring's lines are
            // joined with CRLF and stripped of their indentation.
            Assert.Equal("area(w, h)\r\n\r\nDescription : Area of\r\na rectangle", variables[0].GetDocumentation());
            Assert.Equal("width\r\n\r\nType : Int32\r\n\r\nModule : System", variables[1].GetDocumentation());
            Assert.Contains("Type : PythonClass", variables[2].GetDocumentation());
        }
    }
}
